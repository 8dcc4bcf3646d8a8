// Stand-in for the NGUI plug-in's widgets: plain components keeping the values the game sets (no drawing).
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UIPanel : MonoBehaviour
{
    public Vector4 baseClipRegion;
}

namespace AnimationOrTween
{
    public enum EnableCondition { DoNothing = 0, EnableThenPlay, IgnoreDisabledState }
    public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

// A tween player; the tweens are cosmetic and end at once here, so playing only shows or hides the target as set.
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public AnimationOrTween.EnableCondition ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
    public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;

    public void Play(bool forward)
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        if (!target.activeInHierarchy && forward && ifDisabledOnPlay == AnimationOrTween.EnableCondition.EnableThenPlay) target.SetActive(true);
        if ((int)disableWhenFinished == (forward ? 1 : -1)) target.SetActive(false);
    }
}

// NGUI's event camera: a tap (press and release over the same object) on a collider in this camera's layers sends OnClick to that object.
public class UICamera : MonoBehaviour
{
    GameObject pressed;

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) pressed = Hovered();
        else if (Input.GetMouseButtonUp(0))
        {
            GameObject released = Hovered();
            if (released != null && released == pressed) released.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            pressed = null;
        }
    }

    GameObject Hovered()
    {
        Camera cam = GetComponent<Camera>();
        RaycastHit hit;
        return Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane, cam.cullingMask) ? hit.collider.gameObject : null;
    }
}

// NGUI plays the clip as a one-shot on the object holding the AudioListener (or the main camera).
public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;
    public float pitch = 1f;

    public void OnClick()
    {
        if (enabled) Play();
    }

    public void Play()
    {
        if (audioClip == null || volume * AudioListener.volume < 0.01f) return;
        AudioListener listener = FindObjectOfType<AudioListener>();
        GameObject host = listener != null ? listener.gameObject : Camera.main != null ? Camera.main.gameObject : gameObject;
        AudioSource source = host.GetComponent<AudioSource>();
        if (source == null) source = host.AddComponent<AudioSource>();
        source.pitch = pitch;
        source.PlayOneShot(audioClip, volume);
    }
}

// UICamera sends OnClick to the clicked object; the button then runs its onClick delegates.
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public bool Execute()
    {
        if (callback == null) return false;
        callback();
        return true;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var d = new EventDelegate(callback);
        list.Clear();
        list.Add(d);
        return d;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}
