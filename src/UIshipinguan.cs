/*
 * Video hall screen. OpenSc switches between child panels by name. Start shows ScEnter and loads a
 * CSV list that fills the three ShipinModel lists, then calls Drag on each panel. It owns the
 * shared MediaPlayer that list items play through, the count of running downloads, and the delete
 * state. List items record that state and DeleteVideoIE acts on it after confirmation.
 * StopAllCoroutines in BtnAvPlayReturn and CreatAvManage also stops the list load and any pending
 * delete started here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media;
using RenderHeads.Media.AVProVideo;
using System.IO;
public class UIshipinguan : UIBase {
    public GameObject scEnter;
    public GameObject scOrigami;
    public GameObject scDraw;
    public GameObject scSpeak;
    public GameObject scMyLoad;

    public GameObject AvShow;
    public GameObject AvManage;
    public MediaPlayer mediaPlayer;
    /// <summary>
    /// When true, the list load resets every listed video's download flag to 0.
    /// </summary>
    public bool clearDownLoad = false;
    public bool canDelete = false;
    /// <summary>
    /// Set by the item's delete button and read by DeleteVideoIE.
    /// </summary>
    public string deleteVideoId;
    public GameObject deleteVideoObject;
    /// <summary>
    /// Raised and lowered by item downloads and reset to 0 whenever ScEnter opens.
    /// </summary>
    public int downloadNum = 0;
    public static UIshipinguan instance;
    /// <summary>
    /// Guards against starting a second AvProgressJudge.
    /// </summary>
    bool avIsPlaying;
    private string lastName;
    private void Awake() {
        instance = this;
    }
    private void Start() {
        OpenSc("ScEnter");
        StartCoroutine(AddListData());
        GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(10, false);
    }

    // Update is called once per frame
    void Update() {

    }

    public void OpenSc(string name) {
        if (!name.Equals("ScMyLoad")) {
            // ScMyLoad is never stored, so MyLoadReturn goes back to the panel opened before it.
            lastName = name;
        }

        if (name.Equals("ScEnter")) {
            downloadNum = 0;
        }

        // Only children whose name equals the given name stay active, so overlays such as
        // ReturnAttention are hidden too.
        foreach (Transform child in transform) {
            child.gameObject.SetActive(false);
            if (child.name.Equals(name)) {
                child.gameObject.SetActive(true);
            }
        }

        if (name.Equals("ScOrigami")) {
            // Sends the panel name as an event to the current Android activity.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("umengEvent", "ScOrigami");
        }

        if (name.Equals("ScDraw")) {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("umengEvent", "ScDraw");
        }
    }

    public void MyLoadReturn() {
        OpenSc(lastName);
    }

    public void BtnReturnOnClick() {
        // Warns instead of leaving while any download is still counted.
        if (downloadNum > 0) {
            OpenAndCloseAttention(true);                   
        }else {
            OpenSc("ScEnter");
        }
        
    }

    public void OpenAndCloseAttention(bool open) {
        GameObject attention = transform.Find("ReturnAttention").gameObject;
        attention.SetActive(open);
    }

    public void BtnAvPlayReturn() {
        mediaPlayer.CloseVideo();
        // Stops the progress watcher along with every other coroutine on this object.
        StopAllCoroutines();
        mediaPlayer.gameObject.SetActive(false);
        AvShow.SetActive(false);
        avIsPlaying = false;
        // "volueopen" defaults to 1, so background audio plays again unless it was turned off.
        if(PlayerPrefs.GetInt("volueopen",1) == 1) {
            GameObject audio = GameObject.Find("Audio");
            audio.GetComponent<AudioSource>().Play();
        } else {
            GameObject audio = GameObject.Find("Audio");
            audio.GetComponent<AudioSource>().Stop();
        }
    }

    /// <summary>
    /// key true plays and hides the controls panel; false pauses and shows it.
    /// </summary>
    public void BtnAvPlayAndPause(bool key) {
        mediaPlayer.gameObject.SetActive(true);
        AvShow.SetActive(true);
        if (!avIsPlaying) {            
            avIsPlaying = true;
            StartCoroutine(AvProgressJudge());
        }       
        if (key) {
            AvShow.transform.Find("PanVideoManage").gameObject.SetActive(false);
            mediaPlayer.Control.Play();
        } else {
            AvShow.transform.Find("PanVideoManage").gameObject.SetActive(true);
            mediaPlayer.Control.Pause();
        }
    }
    //播放完毕
    public IEnumerator AvProgressJudge() {
        while (true) {
            yield return new WaitForSeconds(0.1f);
            float time = mediaPlayer.Control.GetCurrentTimeMs();
            // With a duration of 120000 ms and a time of 118800 ms, pro is 0.99, 1 - 0.99 <= 0.01
            // holds, and playback closes. A zero duration with a positive time makes pro infinite,
            // which also ends playback.
            float pro = time / mediaPlayer.Info.GetDurationMs();

            if (1 - pro <= 0.01f) {
                Debug.Log("播放完毕");
                BtnAvPlayReturn();
                break;
            }
        }
    }


    public IEnumerator AddListData() {
        ShipinModel.Instance.m_listOrigami.Clear();
        ShipinModel.Instance.m_listDraw.Clear();
        ShipinModel.Instance.m_listSpeak.Clear();


        // Plain comma split with no quoting, so a comma inside a field shifts every column after
        // it.
        WWW www = new WWW("http://www.videos.example/kidsVideo/VideoTable1.csv");
        yield return www;
        string[] str = www.text.Split('\n');
        // Starts at 1 to skip the header row. Blank lines and rows with fewer than 5 fields are
        // dropped.
        for (int i = 1; i < str.Length; i++) {
            if (!string.IsNullOrEmpty(str[i])) {
                string[] text = str[i].Split(',');
                if (text.Length >= 5) {
                    CShipinData info = new CShipinData();
                    info.id = text[0];
                    info.videoName = text[1];
                    info.videoUrl = text[2];
                    info.imgUrl = text[3];
                    info.kind = text[4];
                    // The sixth column is optional and becomes empty when absent.
                    info.needPay = text.Length > 5 ? text[5] : string.Empty;
                    // The first substring match wins, in the order Origami, Draw, Speak. Other
                    // kinds are kept in no list.
                    if (info.kind.Contains("Origami")) {
                        ShipinModel.Instance.m_listOrigami.Add(info);
                    } else if (info.kind.Contains("Draw")) {
                        ShipinModel.Instance.m_listDraw.Add(info);
                    } else if (info.kind.Contains("Speak")) {
                        ShipinModel.Instance.m_listSpeak.Add(info);
                    }
                    //清除本地缓存
                    if (clearDownLoad) {
                        PlayerPrefs.SetInt(info.id, 0);
                    }
                }
            }
        }
        // Yielding a non-instruction value waits one frame before the panels refresh.
        yield return Time.deltaTime;
        ScOrigami.instance.Drag();
        ScDraw.instance.Drag();
        ScSpeak.instance.Drag();
    }

    //创造AV组件
    public void CreatAvManage() {
        // Also stops any list load or delete that is still waiting.
        StopAllCoroutines();
        if (mediaPlayer) {
            mediaPlayer.CloseVideo();
            mediaPlayer.gameObject.SetActive(false);
        }
        // The copy becomes the active player and the display is rebound to it. The old player is
        // closed but not destroyed.
        GameObject avObj = Instantiate(AvManage);
        avObj.transform.parent = transform;
        mediaPlayer = avObj.GetComponent<MediaPlayer>();
        AvShow.GetComponent<DisplayUGUI>()._mediaPlayer = mediaPlayer;
    }

    public void DeleteVideo() {
        // Started by name so StopContinueDelete can cancel it by the same name.
        StartCoroutine("DeleteVideoIE");
    }

    public IEnumerator DeleteVideoIE() {
        // Checks once per frame until the confirm dialog sets canDelete.
        while (!canDelete) {
            yield return null ;
            Debug.Log("等待验证");
        }
        string filepath = Application.persistentDataPath + "/" + deleteVideoId + ".mp4";
        // A path that resolves outside the data folder deletes nothing. The flag and icons are
        // reset either way.
        if (IsInsideDataFolder(filepath)) {
            File.Delete(filepath);
        } else {
            Debug.LogError("Invalid video id: " + deleteVideoId);
        }
        PlayerPrefs.SetInt(deleteVideoId, 0);
        Transform loadOrPlay = deleteVideoObject.transform.Find("LoadOrPlay");

        loadOrPlay.gameObject.SetActive(false);

        loadOrPlay.Find("ImgPlay").gameObject.SetActive(false);
        loadOrPlay.Find("ImgLoading").gameObject.SetActive(true);

        // Whichever of the three item types is on the object, its downloaded state is cleared.
        if (deleteVideoObject.GetComponent<OrigamiItem>()) {
            deleteVideoObject.GetComponent<OrigamiItem>().downLoadFinish = false;
        }
        if (deleteVideoObject.GetComponent<DrawItem>()) {
            deleteVideoObject.GetComponent<DrawItem>().downLoadFinish = false;
        }
        if (deleteVideoObject.GetComponent<SpeakItem>()) {
            deleteVideoObject.GetComponent<SpeakItem>().downLoadFinish = false;
        }
        Debug.Log("删除视频！");
    }

    private static bool IsInsideDataFolder(string path) {
        try {
            string baseDir = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseDir, System.StringComparison.Ordinal);
        } catch (System.Exception) {
            return false;
        }
    }

    public void StopContinueDelete() {
        StopCoroutine("DeleteVideoIE");
        Debug.Log("停止");
    }

    public void BtnReturn() {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIMainScene");
    }
}
