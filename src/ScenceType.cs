/// <summary>
/// Whether the drawing scene paints or only shows a painting (DdDrawing).
/// </summary>
public enum ScenceType
{
    NotArtGame,
    Appriciate
}
