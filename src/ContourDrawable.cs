using UnityEngine;

/// <summary>
/// A zone of the drawing that the child colours in. Sequence is the drawing of the item it belongs to
/// (ScenarioStages.Stage_Draw.Sequence); the zones of the other drawings are disabled. It is living
/// while it is active and not yet finished; AutoWin finishes it at once (the cheat widget of
/// GUI_Reactions_New), and the drawing stage ends when the last drawing has no living zone.
/// </summary>
public class ContourDrawable : MonoBehaviour
{
    public int Sequence;

    bool won;

    public bool IsLiving
    {
        get { return !won && gameObject.activeInHierarchy; }
    }

    public void AutoWin()
    {
        won = true;
        ScenarioStages.Stage_Draw.OnZoneFinished();
    }
}
