using UnityEngine;

/// <summary>
/// A zone of the drawing that the child colours in. It is living while it is active and not yet
/// finished; AutoWin finishes it at once (the cheat widget of GUI_Reactions_New).
/// </summary>
public class ContourDrawable : MonoBehaviour
{
    bool won;

    public bool IsLiving
    {
        get { return !won && gameObject.activeInHierarchy; }
    }

    public void AutoWin()
    {
        won = true;
    }
}
