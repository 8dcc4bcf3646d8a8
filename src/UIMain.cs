/*
 * Drives the main scene menu. Start wires the buttons, sets the head icon from saved prefs, starts
 * the highlight coroutine and hides the shop button. Most handlers return early while any active
 * object named "background" exists. Otherwise they open or pop a window through UIManager and
 * report a tag string by calling umengEvent on the Android current activity. Escape pops the exit
 * dialog unless one is already present. Awake stores the component in the static instance field
 * for other scripts.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 主场景
/// </summary>
public class UIMain : UIBase
{

    public GameButton m_btnCenterCity;

    public GameButton m_btnQiaoshouCity;
    public GameButton m_btnMengmengCity;

    public GameButton m_btnGonggao;
    public GameButton m_btnUser;
    public GameButton m_btnSetting;

    public GameButton m_btnYindao;

    public RawImage m_headicon;

    static public int playWelcomeAudio = 1;

    public static UIMain instance;

    void Awake()
    {
        instance = this;

    }

    // Use this for initialization
    void Start()
    {
        m_btnCenterCity.SetClickCallBack(CenterCityOnClick);
        m_btnQiaoshouCity.SetClickCallBack(QiaoshouzhenOnClick);
        m_btnMengmengCity.SetClickCallBack(MengmengzhenOnClick);
        m_btnGonggao.SetClickCallBack(GonggaoOnClick);
        m_btnUser.SetClickCallBack(UserOnClick);
        m_btnSetting.SetClickCallBack(SettingOnClick);
        m_btnYindao.SetClickCallBack(YindaoOnClick);

        SetHeadID();

        // The coroutine is started by name on the Highlight object, so it runs there and stops if
        // that object is disabled or destroyed.
        Highlight.instance.StartCoroutine("StartHighlightSuccessively");

        LogoFade.instance.canEnter = true;

        transform.Find("BtnShop").gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is held in Update every frame, so this check stops a second exit dialog from
            // stacking up.
            if (GameObject.Find("Camera1/UIExit(Clone)")) return;
            CSingleton<UIManager>.Instance.PopWindow("UIExit");
        }
    }
    public void SetHeadID()
    {
        // GetString returns an empty string when the key was never saved, so a new player gets
        // head "1".
        string ss = PlayerPrefs.GetString("SetHeadId");
        if (ss == null || ss == string.Empty)
        {
            m_headicon.texture = RPGPoolManager.Instance.GetHead("1");
        }
        else
        {
            m_headicon.texture = RPGPoolManager.Instance.GetHead(ss);
        }
    }
    private void GonggaoOnClick()
    {
        // GameObject.Find only sees active objects, so the click is ignored only while a
        // "background" object is showing.
        if (GameObject.Find("background")) return;
        CSingleton<UIManager>.Instance.PopWindow("UIgonggao");
        // Each handler repeats this Java bridge: it fetches UnityPlayer's currentActivity and
        // calls its umengEvent method with a tag naming the button.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Gonggao");
    }

    
    private void CenterCityOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIyouyouhuayuan");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "CenterCity");
    }

    private void MengmengzhenOnClick()
    {
        if (GameObject.Find("background")) return;
        CSingleton<UIManager>.Instance.OpenWindow("UImmzMainTree");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Mengmengzhen");
    }
    private void QiaoshouzhenOnClick()
    {
        if (GameObject.Find("background")) return;

        // With no network, a NoWifi reminder is shown instead of the video window. The event is
        // reported in both cases.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIReminder.kind = ReminderKind.NoWifi;
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
        }
        else
        {
           CSingleton<UIManager>.Instance.OpenWindow("UIshipinguan");
        }
        
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent" , "Shipinguan");
    }

    public void BtnHuibenguanOnClick()
    {
        if (GameObject.Find("background")) return;
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIHuibenguan");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Huibenguan");
    }
    public void BtnYizhitiandiOnClick()
    {
        if (GameObject.Find("background")) return;
        UIReminder.kind = ReminderKind.Unopen;
        CSingleton<UIManager>.Instance.PopWindow("UIReminder");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Yizhitiandi");
    }
    public void BtnZhanlanguanOnClick()
    {
        if (GameObject.Find("background")) return;
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIhuazuozhanshiqu");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Zhanlanguan");
    }
    public void BtnShopOnClick()
    {
        // ParentType is stored before the control window opens; SettingOnClick stores 11 on the
        // same key. Time control is switched off on the window that opens.
        PlayerPrefs.SetInt("ParentType", 88);
        var selectBox = CSingleton<UIManager>.Instance.PopWindow("UIPatriarchControl");
        selectBox.GetComponent<UIPatriarchControl>().isTimeControl = false;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Shop");
    }
    private void UserOnClick()
    {
        if (GameObject.Find("background")) return;
        // The reminder pops up when offline, and Opengerenzuopin is called after it either way.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIReminder.kind = ReminderKind.NoWifi;
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
        }
        gerenxinxiModel.Instance.Opengerenzuopin();
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "UserBtn");
    }

    private void SettingOnClick()
    {
        if (GameObject.Find("background")) return;
        PlayerPrefs.SetInt("ParentType", 11);
        var selectBox=CSingleton<UIManager>.Instance.PopWindow("UIPatriarchControl");
        selectBox.GetComponent<UIPatriarchControl>().isTimeControl = false;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "settingBtn");
    }

    private void YindaoOnClick()
    {
        MgUnityExtension.FindChild(gameObject, "Yindao").SetActive(true);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Yindao");
    }
    //气球控制
    public void BallonOnClick(int i)
    {
        // Balloon i is the i-th child of "Balloons". Its Animator sits three levels down, and
        // enabling it starts the animation.
        MgUnityExtension.FindChild(gameObject, "Balloons").transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<Animator>().enabled = true;
        // Turning off raycastTarget on the balloon's first Image stops it from taking further
        // taps.
        MgUnityExtension.FindChild(gameObject, "Balloons").transform.GetChild(i).GetComponentInChildren<Image>().raycastTarget=false;
    }
    public void AssetBundleTest(string test)
    {
        // The bundle at persistentDataPath/Scenes/kami/<test> is loaded first so that the scene
        // named test inside it can be loaded by name.
        AssetBundle bundleFile = AssetBundle.LoadFromFile(Application.persistentDataPath + "/Scenes/kami/"+test);
        Debug.Log(bundleFile);
        UnityEngine.SceneManagement.SceneManager.LoadScene(test);
    }
}
