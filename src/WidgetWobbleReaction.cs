using UnityEngine;
using Beldero.Utils;

/// <summary>
/// Wobbles a GUI widget's scale when it is pressed, unless Locked. ExtraScale multiplies the
/// widget's scale on top of the wobble (GUI_Reactions_New grows the selected pen with it). The
/// scale is changed relative to what was applied last, so others may still set localScale.
/// </summary>
public class WidgetWobbleReaction : MonoBehaviour
{
    public float Duration = 0.4f;
    public float Amplitude = 0.15f;
    public float Cycles = 2f;

    public bool Locked;
    public Vector2 ExtraScale = Vector2.one;

    SpriteGUIWidget widget;
    bool is_wobbling;
    float start_time;
    Vector2 applied = Vector2.one;

    void Start()
    {
        widget = GetComponent<SpriteGUIWidget>();
    }

    void Update()
    {
        SpriteGUIController controller = SpriteGUIController.Instance;
        MouseEmulator mouse_emu = MonoBehaviourSingleton<MouseEmulator>.Instance;
        if (!Locked && widget != null && controller != null && mouse_emu != null
            && controller.WidgetUnderMouse == widget && mouse_emu.GetButtonDown(0))
        {
            is_wobbling = true;
            start_time = Time.time;
        }

        float wobble = 1f;
        if (is_wobbling)
        {
            float t = (Time.time - start_time) / Duration;
            if (t >= 1f)
            {
                is_wobbling = false;
            }
            else
            {
                // A sine that fades out over the duration.
                wobble = 1f + Amplitude * Mathf.Sin(t * Cycles * 2f * Mathf.PI) * (1f - t);
            }
        }

        Vector2 factor = ExtraScale * wobble;
        if (factor != applied && applied.x != 0f && applied.y != 0f)
        {
            Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(scale.x / applied.x * factor.x, scale.y / applied.y * factor.y, scale.z);
            applied = factor;
        }
    }
}
