/*
 * Hub screen for wishes that switches among three sub-panels or a plain background and records a
 * wish from the microphone while a button is held. Press and release on BtnRecord drive Recording,
 * which starts and ends capture into clip. A take of at least one second opens the upload panel.
 * Its upload button turns clip into comma-separated text and posts it through WishModel, and the
 * reply flips the panel to its success state. Background music on the object named Audio is
 * stopped during recording and playback and restored afterwards when the volueopen preference is
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

public class UImmzTreeHole : UIBase
{
    public GameObject background;
    public GameObject ScWishing;
    public GameObject ScMyWish;
    public GameObject ScHumenWish;
    public Button BtnRecord;
    public GameObject yangjiejie;

    /// <summary>
    /// Filled by Microphone.Start in Recording(0) and read by playback and upload.
    /// </summary>
    AudioClip clip;    
    private byte[] recordData;

    public GameObject Upload;
    public GameButton m_btnYindao;

    /// <summary>
    /// Used both to start capture and to convert the sample position into seconds.
    /// </summary>
    public const int SamplingRate = 8000;  // 采样率为

    // Use this for initialization
    void Start()
    {
        // An empty kind matches no branch, so the screen opens with all sub-panels hidden and the
        // background shown.
        OpenWishKind("");
        // Holding the button records and releasing it ends the take.
        EventTriggerListener.Get(BtnRecord.gameObject).onDown = OnButtonDown;
        EventTriggerListener.Get(BtnRecord.gameObject).onUp = OnButtonUp;
        transform.GetComponent<Highlight>().StartCoroutine("StartHighlightSuccessively");
        m_btnYindao.SetClickCallBack(YindaoOnClick, 0.5f, false);
    }

    public void OpenWishKind(string kind)
    {
        if (kind.Equals("Wishing"))
        {
            GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(5, false);
            ScWishing.SetActive(true);
            ScMyWish.SetActive(false);
            ScHumenWish.SetActive(false);
            background.SetActive(false);
            // Reports the chosen panel name to a method on the current Android activity; the other
            // two branches do the same with their own names.
            AndroidJavaClass unityJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject info = unityJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
            info.Call("umengEvent", "Wishing");
        }
        else if (kind.Equals("MyWish"))
        {
            // Entering MyWish empties the deed list and resets its page so the panel reloads from
            // page 1.
            gerenxinxiModel.Instance.m_curInfo.ownDeedList.Clear();
            WishModel.Instance.deedPage = 1;
            ScWishing.SetActive(false);
            ScMyWish.SetActive(true);
            ScHumenWish.SetActive(false);
            background.SetActive(false);
            AndroidJavaClass unityJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject info = unityJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
            info.Call("umengEvent", "MyWish");
        }
        else if (kind.Equals("HumenWish"))
        {
            // Entering HumenWish empties the own-wish list and resets wishPage, the same state
            // UIMyWish pages through.
            gerenxinxiModel.Instance.m_curInfo.ownWishList.Clear();
            WishModel.Instance.wishPage = 1;
            ScWishing.SetActive(false);
            ScMyWish.SetActive(false);
            ScHumenWish.SetActive(true);
            background.SetActive(false);
            AndroidJavaClass unityJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject info = unityJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
            info.Call("umengEvent", "HumenWish");
        }
        else
        {
            ScWishing.SetActive(false);
            ScMyWish.SetActive(false);
            ScHumenWish.SetActive(false);
            background.SetActive(true);
        }
    }

    void OnButtonDown(GameObject go)
    {
        Debug.Log(go.name + "Down");
        BtnRecord.transform.Find("On").gameObject.SetActive(false);
        BtnRecord.transform.Find("Off").gameObject.SetActive(true);
        yangjiejie.transform.Find("normal").gameObject.SetActive(false);
        yangjiejie.transform.Find("wish").gameObject.SetActive(true);
        GameObject.Find("Audio").GetComponent<AudioSource>().Stop();

        Recording(0);
    }

    void OnButtonUp(GameObject go)
    {
        Debug.Log(go.name + "Up");
        BtnRecord.transform.Find("On").gameObject.SetActive(true);
        BtnRecord.transform.Find("Off").gameObject.SetActive(false);
        yangjiejie.transform.Find("normal").gameObject.SetActive(true);
        yangjiejie.transform.Find("wish").gameObject.SetActive(false);

        // The preference defaults to 1 when unset, so music resumes unless it was turned off.
        if (PlayerPrefs.GetInt("volueopen", 1) == 1)
        {
            GameObject.Find("Audio").GetComponent<AudioSource>().Play();
        }
        else
        {
            GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
        }

        // Ending capture here decides whether the upload panel appears.
        Recording(1);
    }

    public void Recording(int flag)
    {
        if (flag == 0)
        {
            // A null device name selects the default microphone, and any capture still running is
            // ended before a new one starts.
            Microphone.End(null);
            // Non-looping 10-second clip at 8000 Hz, so capture stops by itself after 10 seconds.
            clip = Microphone.Start(null, false, 10, SamplingRate);
        }
        else if (flag == 1)
        {
            int lengthRecord;
            var pos = Microphone.GetPosition(null);
            if (Microphone.IsRecording(null))
            {
                // The position is in samples, so integer division gives whole seconds: 12000
                // samples is 1 second and 6000 is 0.
                lengthRecord = pos / SamplingRate;
            }
            else
            {
                // If capture has already stopped, the 10-second limit was reached, so the full
                // length is taken.
                lengthRecord = 10;
            }
            Microphone.End(null);
            // Takes shorter than one second are dropped without opening the upload panel.
            if (lengthRecord < 1)
            {
                return;
            }
            OpenAndCloseUpload(true);
        }
    }


    public void TestPlayAudio()
    {
        GameObject.Find("Audio").GetComponent<AudioSource>().Stop();        
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();
        StartCoroutine("DetectionEndWish");
    }

    /// <summary>
    /// Polls once per frame until the clip ends, waits one more frame, then restores the background
    /// music according to the preference.
    /// </summary>
    public IEnumerator DetectionEndWish()
    {
        AudioSource aud = GetComponent<AudioSource>();

        while (aud.isPlaying)
        {
            yield return null;
        }
        yield return null;

        if (PlayerPrefs.GetInt("volueopen", 1) == 1)
        {
            GameObject.Find("Audio").GetComponent<AudioSource>().Play();
        }
        else
        {
            GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
        }
    }

    //打开或关闭上传面板
    public void OpenAndCloseUpload(bool up)
    {
        Upload.SetActive(up);
        // The panel shows its confirm state when opened and its success state when closed by this
        // call.
        ChangeUploadWish(up);
    }

    //上传录音
    public void BtnUploadingOnClick()
    {
        // clip.samples counts the whole 10-second buffer, so a mono take gives 80000 samples and
        // an 80002-slot array whatever the hold time.
        float[] _floatData = new float[this.clip.samples + 2];
        this.clip.GetData(_floatData, 0);
        string _s = null;

        string[] _buf = new string[_floatData.Length];

        // Invariant culture keeps '.' as the decimal mark, so UImmzWishPool.MakeAudioClicp can
        // parse the text back.
        for (int i = 0; i < _floatData.Length - 2; i++)
        {
            _buf[i] = _floatData[i].ToString(CultureInfo.InvariantCulture);
        }
        // The two spare slots carry the channel count and frequency, so a mono 8000 Hz take ends
        // with ",1,8000".
        _buf[_floatData.Length - 2] = clip.channels.ToString();
        _buf[_floatData.Length - 1] = clip.frequency.ToString();

        _s = string.Join(",", _buf);
        {
            CWishData wishData = new CWishData();
            wishData.audioData = _s;
            WishModel.Instance.PostWish(wishData.audioData, ResUploadWish);
        }
    }

    void ResUploadWish()
    {
        Debug.Log("上传愿望成功");
        // Switches the still-open panel to its success state.
        ChangeUploadWish(false);
    }

    //愿望音频上传完成
    public void ChangeUploadWish(bool up)
    {
        // true shows the confirm text with the listen and upload buttons; false hides them and
        // shows the success image.
        if (up)
        {
            Upload.transform.Find("BG/Text/ImgSure").gameObject.SetActive(true);
            Upload.transform.Find("BG/Text/ImgSuccess").gameObject.SetActive(false);
            Upload.transform.Find("BG/Listen").gameObject.SetActive(true);
            Upload.transform.Find("BG/Uploading").gameObject.SetActive(true);
        }
        else
        {
            Upload.transform.Find("BG/Text/ImgSure").gameObject.SetActive(false);
            Upload.transform.Find("BG/Text/ImgSuccess").gameObject.SetActive(true);
            Upload.transform.Find("BG/Listen").gameObject.SetActive(false);
            Upload.transform.Find("BG/Uploading").gameObject.SetActive(false);
        }
    }

    public void  BtnTreeHoleReturnOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UImmzMainTree");
    }

    void OnDestroy()
    {
        if (PlayerPrefs.GetInt("volueopen", 1) == 1)
        {
            // Music is restarted only if it is not already playing, so it does not jump back to
            // the start.
            if (!GameObject.Find("Audio").GetComponent<AudioSource>().isPlaying)
            {
                GameObject.Find("Audio").GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
        }
    }

    void YindaoOnClick()
    {
        gameObject.FindChild("Yindao").SetActive(true);
    }
}
