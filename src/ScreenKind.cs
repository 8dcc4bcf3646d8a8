/// <summary>
/// Screen layout chosen from the aspect ratio (GameManager.Start).
/// </summary>
public enum ScreenKind
{
    Normal,
    Pading
}
