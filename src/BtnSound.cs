/*
 * Toggles global audio between muted and full volume on click and swaps the button sprite to
 * match.
 */
using UnityEngine;

public class BtnSound : MonoBehaviour {

    public string SpriteSoundOn;
    public string SpriteSoundOff;
    public GameObject SpriteSound;
    private UISprite SoundSpriteSc;

    void Awake()
    {
        SoundSpriteSc = SpriteSound.GetComponent("UISprite") as UISprite;
    }

    void OnClick()
    {
        // Any nonzero volume counts as on, so a click then switches to muted.
        if (AudioListener.volume == 0)
        {
            AudioListener.volume = 1f;
            SoundSpriteSc.spriteName = SpriteSoundOn;
        }
        else
        {
            AudioListener.volume = 0;
            SoundSpriteSc.spriteName = SpriteSoundOff;
        }
    }
}
