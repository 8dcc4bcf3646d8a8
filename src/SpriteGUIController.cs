using Beldero.Utils;
using UnityEngine;

/// <summary>
/// The in-game GUI: finds, once a frame, the nearest active SpriteGUIWidget under it that the
/// pointer is over (WidgetUnderMouse), and the one the current press began on (ClickedWidget, kept
/// while the button is held). The GUI camera is guiCamera, else the camera above, else the main one.
/// </summary>
public class SpriteGUIController : MonoBehaviourSingleton<SpriteGUIController>
{
    public Camera guiCamera;

    int _frame = -1;
    SpriteGUIWidget _underMouse;
    SpriteGUIWidget _clicked;

    public SpriteGUIWidget WidgetUnderMouse
    {
        get
        {
            Refresh();
            return _underMouse;
        }
    }

    public SpriteGUIWidget ClickedWidget
    {
        get
        {
            Refresh();
            return _clicked;
        }
    }

    void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        if (_frame == Time.frameCount)
        {
            return;
        }
        _frame = Time.frameCount;
        MouseEmulator mouse = MonoBehaviourSingleton<MouseEmulator>.Instance;
        Vector3 pointer = mouse != null ? mouse.position : Input.mousePosition;
        Camera camera = guiCamera != null ? guiCamera : GetComponentInParent<Camera>();
        if (camera == null)
        {
            camera = Camera.main;
        }
        _underMouse = null;
        float nearest = float.MaxValue;
        foreach (SpriteGUIWidget widget in GetComponentsInChildren<SpriteGUIWidget>())
        {
            float depth;
            if (camera != null && widget.HitTest(camera, pointer, out depth) && depth < nearest)
            {
                nearest = depth;
                _underMouse = widget;
            }
        }
        bool down = mouse != null ? mouse.GetButtonDown(0) : Input.GetMouseButtonDown(0);
        bool held = mouse != null ? mouse.GetButton(0) : Input.GetMouseButton(0);
        if (down)
        {
            _clicked = _underMouse;
        }
        else if (!held)
        {
            _clicked = null;
        }
    }
}
