/// <summary>
/// The mini-game of a story step (GamePlay.actionGameType holds these as ints from the editor).
/// </summary>
public enum GameType
{
    Puzzle,
    Blow,
    Click,
    Shake
}
