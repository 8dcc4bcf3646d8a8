using Beldero.Utils;
using UnityEngine;

/// <summary>
/// One pointer from the mouse or, on a touch screen, the first finger: button 0 is the left button
/// or that finger.
/// </summary>
public class MouseEmulator : MonoBehaviourSingleton<MouseEmulator>
{
    public bool GetButtonDown(int button)
    {
        return Input.GetMouseButtonDown(button) || button == 0 && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
    }

    public bool GetButton(int button)
    {
        if (Input.GetMouseButton(button))
        {
            return true;
        }
        if (button != 0 || Input.touchCount == 0)
        {
            return false;
        }
        TouchPhase phase = Input.GetTouch(0).phase;
        return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
    }

    /// <summary>
    /// The pointer in screen pixels.
    /// </summary>
    public Vector3 position
    {
        get { return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition; }
    }
}
