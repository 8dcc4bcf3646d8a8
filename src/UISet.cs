/*
 * Settings panel for sound, music and two language marks. Each setting is kept in PlayerPrefs as
 * the string "True" or "False" under its own key. Start calls SetBtnsStart, which reads the stored
 * values, treats missing keys as on, and shows the matching open or close buttons and "Yes" marks.
 * SetBtnSound, SetBtnMusic and BtnLanguages change a flag, store it at once and update the
 * buttons. The other handlers toggle the language panel, swap the Set and Info children, call into
 * the Android activity or destroy the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISet : UIBase
{
    /// <summary>
    /// 声音打开按钮
    /// </summary>
    public GameButton SoundOpen;
    /// <summary>
    /// 音乐打开按钮
    /// </summary>
    public GameButton MusicOpen;
    /// <summary>
    /// 声音关闭按钮
    /// </summary>
    public GameButton SoundClose;
    /// <summary>
    /// 音乐关闭按钮
    /// </summary>
    public GameButton MusicClose;
    /// <summary>
    /// 绑定设备按钮
    /// </summary>
    public GameButton BtnBound;
    /// <summary>
    /// 退出登录按钮
    /// </summary>
    public GameButton BtnLogout;
    /// <summary>
    /// 关于按钮
    /// </summary>
    public GameButton BtnInfo;
    /// <summary>
    /// 语言选择按钮
    /// </summary>
    public GameButton BtnLanguage;
    /// <summary>
    /// 语言中文按钮
    /// </summary>
    public GameButton BtnChinese;
    /// <summary>
    /// 语言英文按钮
    /// </summary>
    public GameButton BtnEnglish;
    //关于按钮
    public GameButton BtnGuanyu; 
    //家长控制按钮
    public GameButton BtnJiazhangkongzhi;
    //背景语言
    public GameObject BgLanguage;
    /// <summary>
    /// 默认为打开背景音乐
    /// </summary>
    public bool musicKey = true;
    /// <summary>
    /// 默认为打开背景音效
    /// </summary>
    public bool soundKey = true;
    /// <summary>
    /// 默认为中文
    /// </summary>
    public bool chineseKey = true;
    /// <summary>
    /// 默认选中英文
    /// </summary>
    public bool englishKey = true;

    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        SetBtnsStart();
        BtnGuanyu.SetClickCallBack(GuanyuOnClick);
        BtnJiazhangkongzhi.SetClickCallBack(JiazhangkongzhiOnClick);
    }
    //点击 家长控制
    void JiazhangkongzhiOnClick()
    {
        Debug.Log("Jiazhangkongzhi");
        // Reaches the running Android activity through UnityPlayer.currentActivity and calls its
        // webview method with "2", so this depends on the Android Java bridge of the Android
        // player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("webview", "2");
    }
    //  点击 关于我们
    void GuanyuOnClick()
    {
    }
    #region "按钮事件"
    /// <summary>
    /// 设定按钮初始状态
    /// </summary>
    public void SetBtnsStart()
    {
        // Only the exact string "True" counts as on, and a missing key falls back to "True", so on
        // a first run all four flags start on.
        if (PlayerPrefs.GetString("soundKey", "True").Equals("True"))
        {
            soundKey = true;
        }
        else
        {
            soundKey = false;
        }
        if (PlayerPrefs.GetString("musicKey", "True").Equals("True"))
        {
            musicKey = true;
        }
        else
        {
            musicKey = false;
        }
        if (PlayerPrefs.GetString("chineseKey", "True").Equals("True"))
        {
            chineseKey = true;
        }
        else
        {
            chineseKey = false;
        }
        if (PlayerPrefs.GetString("englishKey", "True").Equals("True"))
        {
            englishKey = true;
        }
        else
        {
            englishKey = false;
        }
        // Each open and close pair is set to opposite states, so exactly one button of each pair
        // is visible.
        SoundOpen.gameObject.SetActive(soundKey);
        SoundClose.gameObject.SetActive(!soundKey);
        MusicOpen.gameObject.SetActive(musicKey);
        MusicClose.gameObject.SetActive(!musicKey);
        //语言选择
        BgLanguage.SetActive(false);
        // The "Yes" child under each language button marks that language as selected; Find must
        // locate it or .gameObject throws.
        BtnChinese.transform.Find("Yes").gameObject.SetActive(chineseKey);
        BtnEnglish.transform.Find("Yes").gameObject.SetActive(englishKey);
    }
    /// <summary>
    /// 设置声音
    /// </summary>
    public void SetBtnSound(bool key)
    {
        soundKey = key;
        // bool.ToString writes "True" or "False", the same strings SetBtnsStart compares against.
        PlayerPrefs.SetString("soundKey", key.ToString());
        if (key)
        {
            SoundOpen.gameObject.SetActive(true);
            SoundClose.gameObject.SetActive(false);
        }
        else
        {
            SoundOpen.gameObject.SetActive(false);
            SoundClose.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 设置音乐
    /// </summary>
    public void SetBtnMusic(bool key)
    {
        musicKey = key;
        PlayerPrefs.SetString("musicKey", key.ToString());
        if (key)
        {
            MusicOpen.gameObject.SetActive(true);
            MusicClose.gameObject.SetActive(false);
            // Music also starts or stops the AudioSource on the object named "Audio", whereas
            // sound only stores the flag and swaps the buttons.
            GameObject.Find("Audio").GetComponent<AudioSource>().Play();
        }
        else
        {
            MusicOpen.gameObject.SetActive(false);
            MusicClose.gameObject.SetActive(true);
            GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
        }
    }
    /// <summary>
    /// 点击语言选择
    /// </summary>
    public void BtnLanguageClick()
    {
        // Each click flips the language panel between shown and hidden.
        if (BgLanguage.activeSelf)
        {
            BgLanguage.SetActive(false);
        }
        else
        {
            BgLanguage.SetActive(true);
        }  
    }
    /// <summary>
    /// 点击语言选择
    /// </summary>
    public void BtnLanguages(string kinds)
    {
        // Only "Chinese" and "English" do anything. Each mark toggles on its own, so both
        // languages, or neither, can be marked at once.
        if (kinds.Equals("Chinese"))
        {
            GameObject btnO = BtnChinese.transform.Find("Yes").gameObject;
            if (btnO != null)
            {
                if (btnO.activeSelf)
                {
                    btnO.SetActive(false);
                    chineseKey = false;
                }
                else
                {
                    btnO.SetActive(true);
                    chineseKey = true;
                }
                // The new state is saved on every toggle, so closing the panel later loses
                // nothing.
                PlayerPrefs.SetString("chineseKey", chineseKey.ToString());
            }
        }
        else if (kinds.Equals("English"))
        {
            GameObject btnO = BtnEnglish.transform.Find("Yes").gameObject;
            if (btnO != null)
            {
                if (btnO.activeSelf)
                {
                    btnO.SetActive(false);
                    englishKey = false;
                }
                else
                {
                    btnO.SetActive(true);
                    englishKey = true;
                }
                PlayerPrefs.SetString("englishKey", englishKey.ToString());
            }
        }
    }
    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    public void BtnClose()
    {
        // Every setting is already written to PlayerPrefs when it changes, so destroying the panel
        // needs no save step.
        Destroy(gameObject);
    }
    /// <summary>
    /// 关于游戏相关信息
    /// </summary>
    /// <param name="key"></param>
    public void ShowInfo(bool key)
    {
        // ShowInfo(true) shows Background/Info and hides Background/Set, and false does the
        // reverse.
        transform.Find("Background/Set").gameObject.SetActive(!key);
        transform.Find("Background/Info").gameObject.SetActive(key);
    }
    #endregion
}
