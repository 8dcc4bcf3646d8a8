/// <summary>
/// How Highlight walks through its buttons.
/// </summary>
public enum HighlightState
{
    successively
}
