/*
 * Holds the play screen's buttons, slider and page texts and passes the player's choices to
 * GameManage.instance. Shoudong switches between manual mode and automatic playback, and PlayAudio
 * toggles the level sound in manual mode. PageControl shows the page position, and
 * PageChangeBoutton asks GameManage for the neighbouring level. These methods read objLevel, so
 * they are meant for use while a level is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUIControl : MonoBehaviour
{
    public Slider slider;

    public Button shoudongButton;
    public Button shoudongingButton;
    public Button playAudioButton;
    public Button playAudioingButton;
    public Button leftPageButton;
    public Button rightPageButton;

    public Text text1;
    public Text text2;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// true (manual) shows the active-state button; false resumes the level's sound if it has
    /// stopped. Either way the page buttons are refreshed for the current level and all voice clips
    /// are stopped.
    /// </summary>
    public void Shoudong(bool shoudong)
    {
        if (shoudong)
        {
            shoudongButton.gameObject.SetActive(false);
            shoudongingButton.gameObject.SetActive(true);
            GameManage.instance.shoudong = true;
        }
        else
        {
            shoudongButton.gameObject.SetActive(true);
            shoudongingButton.gameObject.SetActive(false);
            GameManage.instance.shoudong = false;

            if (!GameManage.instance.objLevel.sound.isPlaying)
            {
                GameManage.instance.objLevel.sound.Play();
            }
        }
        GameManage.instance.LeftAndRightButtonJoudge(GameManage.instance.objLevel.levelID);

        GameManage.instance.StopAllHumenAudio();
    }

    /// <summary>
    /// Acts only in manual mode. true stops all level sounds and shows the pressed button; false
    /// restarts the current level's sound if it is not playing.
    /// </summary>
    public void PlayAudio(bool playing)
    {
        if (GameManage.instance.shoudong)
        {
            if (playing)
            {
                playAudioButton.gameObject.SetActive(false);
                playAudioingButton.gameObject.SetActive(true);
                GameManage.instance.StopAllAudio();
            }
            else
            {
                playAudioButton.gameObject.SetActive(true);
                playAudioingButton.gameObject.SetActive(false);
                if (!GameManage.instance.objLevel.sound.isPlaying)
                {
                    GameManage.instance.objLevel.sound.Play();
                }
            }
        }
    }

    public void PageControl(int level)
    {
        // The slider shows progress as a fraction: level 2 of 8 gives 0.25, and the last level
        // gives 1.
        slider.value = level / (float)KamiLevels.instance.levels.Length;
        text2.text = KamiLevels.instance.levels.Length.ToString();
        text1.text = GameManage.instance.objLevel.levelID.ToString();
    }

    /// <summary>
    /// Ignored outside manual mode or while a flip is animating. Left asks for levelID - 1 and
    /// right for levelID + 1. A number below 1 or above the level count lands on the start page
    /// through SelectLevels' range check.
    /// </summary>
    public void PageChangeBoutton(bool left)
    {
        if (GameManage.instance.shoudong)
        {
            if (!GameManage.instance.booking)
            {
                if (left)
                {
                    GameManage.instance.objLevel.playing = false;
                    GameManage.instance.SelectLevelsOther(GameManage.instance.objLevel.levelID - 1, true);
                }
                else
                {
                    GameManage.instance.objLevel.playing = false;
                    GameManage.instance.SelectLevelsOther(GameManage.instance.objLevel.levelID + 1, false);
                }
            }
        }
    }
}
