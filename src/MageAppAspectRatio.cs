/// <summary>
/// The class of the screen's shape (long side to short side), as AppState.aspect gives it;
/// AspectOthers for any other shape.
/// </summary>
public enum MageAppAspectRatio
{
    AspectOthers,
    Aspect4by3,
    Aspect3by2,
    Aspect16by10,
    Aspect16by9,
}
