/// <summary>
/// What a touch on the pixel-drawing canvas does.
/// </summary>
public enum PlayerDrawStatePixel
{
    Paint,
    LineT
}
