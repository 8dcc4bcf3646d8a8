/*
 * Spins a GUI widget, or cycles its textures, for Duration seconds after it is pressed, and
 * exposes IsReacting while it runs and ReactionEnded for the one update in which it finishes. The
 * spin rate falls from Speed toward zero along a power curve, and holding the button on the widget
 * restarts the timer each frame, so the spin lasts until Duration after release.
 */
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;
using Beldero.Utils;

public class WidgetSwirlReaction : MonoBehaviour
{
	SpriteGUIWidget widget;
	
    public float Duration = 0.5f;
    public float PowerDecay = 1f;
    public float Speed = 2000f;
    public float RefractoryTime = 1f;

    bool is_reacting;

    public bool IsReacting { get { return is_reacting; } }

    float start_time;
    public bool ReactionEnded { get; private set; }

    public bool rotateTextures;
    public Texture[] textures;
    float texture_t;
    
    void Start ()
    {
        widget = GetComponent<SpriteGUIWidget>();
	}

    void Update ()
    {
        if(widget == null)
        {
            return;
        }
        
        MouseEmulator mouse_emu = MonoBehaviourSingleton<MouseEmulator>.Instance;
        SpriteGUIWidget widget_under_mouse = SpriteGUIController.Instance.WidgetUnderMouse;
        SpriteGUIWidget clicked_widget = SpriteGUIController.Instance.ClickedWidget;
        
        if (widget_under_mouse == widget)
        {
            // A fresh press, or a held button while this widget is the controller's clicked
            // widget, restarts the reaction.
            bool use_the_force = mouse_emu.GetButtonDown(0);

            use_the_force |= mouse_emu.GetButton(0) && clicked_widget == widget;
            
            if (use_the_force)
                TriggerReaction();
        }
        
        // Cleared every update, so true lasts only from the update that ends the reaction to the
        // next one.
        ReactionEnded = false;
        
        if (is_reacting)
        {
            // Duration 0 gives Infinity, or NaN on the press frame; neither compares below 1, so
            // the reaction ends at once.
            float time_to_swirl = (Time.time - start_time) / Duration;

            if (time_to_swirl < 1f)
            {
                float exp_t = Mathf.Pow(time_to_swirl, PowerDecay);
                // Per-frame angle is Speed × (1 − t^PowerDecay) × deltaTime: with Speed 2000, t
                // 0.5 and PowerDecay 1, that is 1000 degrees per second, about 16.7 per frame at
                // 60 fps.
                float spin_angle = Speed * (1f - exp_t) * Time.deltaTime;
                
                if(rotateTextures)
                {
                    if(textures.Length > 0)
                    {
                        texture_t = (texture_t + spin_angle) % 1f;
                        // While Speed is non-negative, texture_t stays in [0,1), so with 4
                        // textures a value of 0.7 picks index 2.
                        int texture_id = Mathf.FloorToInt(texture_t * textures.Length);
                        
                        GetComponent<Renderer>().material.mainTexture = textures[texture_id];
                    }
                }
                else
                {
                    Vector3 euler = transform.localEulerAngles;
                    euler.z += spin_angle;
                    transform.localEulerAngles = euler;
                }
            }
            else
            {
                ReactionEnded = true;
                is_reacting = false;
            }
        }
	}

    public void TriggerReaction()
    {
        is_reacting = true;
        start_time = Time.time;
    }
}
