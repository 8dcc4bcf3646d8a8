/*
 * Plays TVClick on a confirm key press and falls back to TVKeep whenever no animation is playing;
 * BtnReturn opens the main scene window.
 */
using UnityEngine;

public class UITVClick : UIBase
{
    private Animation anim;
    private KeyCode DPAD_CENTER = (KeyCode)10;

    public void BtnReturn()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIMainScene");
    }
	// Use this for initialization
	void Start ()
    {
        anim = GetComponent<Animation>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Uses the same three confirm keys as TVClick.RayOnClick.
        if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
        {
            anim.Play("TVClick");
        }
        else if (!anim.isPlaying)
        {
            anim.Play("TVKeep");
        }
    }
}
