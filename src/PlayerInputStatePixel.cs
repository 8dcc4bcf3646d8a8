/// <summary>
/// Whether a stroke is in progress on the pixel-drawing canvas.
/// </summary>
public enum PlayerInputStatePixel
{
    Normal,
    Drawing
}
