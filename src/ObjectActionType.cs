/// <summary>
/// What a level does to one of its objects (set as ints in the editor: GamePlay, GameBlow, GameShake).
/// </summary>
public enum ObjectActionType
{
    Hide,
    Show,
    Anim,
    Rewind
}
