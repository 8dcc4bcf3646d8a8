/// <summary>
/// Whether a stroke is in progress on the free-drawing canvas.
/// </summary>
public enum PlayerInputState
{
    Normal,
    Drawing
}
