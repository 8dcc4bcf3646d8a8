/// <summary>
/// What a touch on the free-drawing canvas does.
/// </summary>
public enum PlayerDrawState
{
    Paint,
    Stamp,
    Sticker
}
