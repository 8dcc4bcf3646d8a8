/*
 * Boots the main scene. Start initializes game data and the camera and UI singletons, and starts
 * background music when the "volueopen" preference allows it. It then sorts the screen into an
 * aspect class, hides the prompt text and refreshes VIP state. After one second, StartIE either
 * reuses the cameras kept under DontDestroyObj or opens the page named by
 * RPGPoolManager.m_strCurUI. Instance resolves through a scene object named "GameManager", so that
 * object must exist with this component on it, and EnterMainScene re-initializes cameras only once
 * isInit shows Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    private static GameManager instance;

    /// <summary>
    /// Resolved lazily by searching the scene for an object named "GameManager"; the result is
    /// cached in the static field until it becomes null again.
    /// </summary>
    public static GameManager Instance
    {
        get {
            if (instance == null)
            {
                GameObject go = GameObject.Find("GameManager");
                instance = go.GetComponent<GameManager>();
            }
            return instance;
        }
    }


    /// <summary>
    /// Set at the end of Start's synchronous part; EnterMainScene checks it so camera init is not
    /// repeated before Start has run.
    /// </summary>
    public bool isInit;

    /// <summary>
    /// Static so other classes can read it without a reference; assigned once per Start from the
    /// screen aspect ratio.
    /// </summary>
    public static ScreenKind screenKind;
    public Text Show;

    private bool fading;
    private float startFadingTimep;
    /// <summary>
    /// originalColor holds Show's starting colour, and transparentColor holds the same colour with
    /// alpha 0.
    /// </summary>
    private Color originalColor;
    private Color transparentColor;
    private float fadingSpeed = 1f;

    // Use this for initialization
    void Start()
    {
        GameData.Instance.Init();
        AudioListener.volume = 1;
        GameObject goAudio = GameObject.Find("Audio");
        // Both managers are initialized before StartIE can open a window, because OpenWindowBase
        // reads CameraManage.m_allUI and UIManager's no-login list.
        CSingleton<CameraManage>.Instance.Init();
        CSingleton<UIManager>.Instance.Init();
        if (goAudio != null)
        {
            AudioSource goA = goAudio.GetComponent<AudioSource>();
            if (!goA.isPlaying)
            {

                // The preference defaults to 1, so music plays unless a different value has been
                // stored.
                if (PlayerPrefs.GetInt("volueopen", 1) == 1)
                {
                    goA.Play();
                }
            }
        }

        // The cast avoids integer division; 1024x768 gives 1.33, which is Pading, while 1920x1080
        // gives 1.78, which is Normal.
        if ((float)Screen.width / Screen.height < 1.7f)
        {
            screenKind = ScreenKind.Pading;
        }
        else
        {
            screenKind = ScreenKind.Normal;
        }

        StartCoroutine(StartIE());
        isInit = true;

        originalColor = Show.color;
        transparentColor = originalColor;
        // Color is a struct, so changing alpha on this copy leaves originalColor opaque; the
        // prompt starts invisible.
        transparentColor.a = 0; 
        Show.text = "再次按下返回键退出游戏";
        Show.color = transparentColor;

        ResPayingPoint();
    }


    void Update () {


	}
    IEnumerator ShowYindao()
    {
        yield return new WaitForSeconds(0.5f);
        if (GameObject.Find("YindaoAudio"))
            GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(1, false);
        
    }
    IEnumerator ShowLogin()
    {
        PlayerPrefs.SetInt("isFirstPlay", 11);
        yield return new WaitForSeconds(0.5f);
        CSingleton<UIManager>.Instance.PopWindow("UI/UILogin");
    }
    //从其他场景回到mainscene时候 要等camara赋值 
    IEnumerator StartIE()
    {
        // After the delay, the kept cameras are reused only when DontDestroyObj holds both Camera0
        // and Camera1; with no holder, no children, or only one camera, the current page opens as
        // a scene-change window.
        yield return new WaitForSeconds(1);
        if (DontDestroyObj.instance != null && DontDestroyObj.instance.transform.childCount > 0)
        {
            if (DontDestroyObj.instance.transform.Find("Camera0") && DontDestroyObj.instance.transform.Find("Camera1"))
                GetOldCamera();
            else
                CSingleton<UIManager>.Instance.OpenWindowBase(RPGPoolManager.Instance.m_strCurUI, true, true, EUIDepth.UI);
        }
        else
        {
            CSingleton<UIManager>.Instance.OpenWindowBase(RPGPoolManager.Instance.m_strCurUI, true, true, EUIDepth.UI);
        }
    }
    /// <summary>
    /// Replaces the scene's cameras with clones of the kept ones. The clones are renamed to drop
    /// the "(Clone)" suffix so later lookups by name find them. They are registered in m_allUI,
    /// have their anchors disabled, and are activated. Destroy is deferred to the end of the frame,
    /// so the Find calls that follow it still see the kept originals.
    /// </summary>
    private void GetOldCamera()
    {
        Destroy(GameObject.Find("Camera0"));
        Destroy(GameObject.Find("Camera1"));
        GameObject cam0 =  GameObject.Instantiate(DontDestroyObj.instance.transform.Find("Camera0").gameObject);
        GameObject cam1 = GameObject.Instantiate(DontDestroyObj.instance.transform.Find("Camera1").gameObject);
        GameObject.Destroy(DontDestroyObj.instance.transform.Find("Camera0").gameObject);
        GameObject.Destroy(DontDestroyObj.instance.transform.Find("Camera1").gameObject);
        cam0.name = "Camera0";
        cam1.name = "Camera1";
        cam0.transform.parent=null;
        cam1.transform.parent = null;
        // The order matters because UIManager indexes m_allUI by (int)EUIDepth, so cam0 must be
        // entry 0 and cam1 entry 1.
        CSingleton<CameraManage>.Instance.m_allUI.Clear();
        CSingleton<CameraManage>.Instance.m_allUI.Add(cam0);
        CSingleton<CameraManage>.Instance.m_allUI.Add(cam1);
        CloseAllAnchorWidget(cam0.transform);
        CloseAllAnchorWidget(cam1.transform);
        cam0.SetActive(true);
        cam1.SetActive(true);
        
    }
    /// <summary>
    /// Recurses depth-first, disabling the AnchorWidget on tra and on every descendant; a transform
    /// with no children ends that branch.
    /// </summary>
    public void CloseAllAnchorWidget(Transform tra)
    {
        if (tra.GetComponent<AnchorWidget>() != null)
        {
            tra.GetComponent<AnchorWidget>().enabled=false;
        }
        if (tra.childCount > 0)
        {
            foreach(Transform n in tra)
            {
                CloseAllAnchorWidget(n);
            }
        }
    }
    #region 赞助点相关
    /// <summary>
    /// 赞助点
    /// </summary>
    public void ResPayingPoint()
    {
        // The stored value is compared with the current timestamp, and VIP is set only while it is
        // strictly greater; a stored 1000 against now 900 gives VIP, while the default 0 never
        // does.
        if (PlayerPrefs.GetInt("PayingPoint_VIP", 0) - TimeMachine.GetTimeStamp(DateTime.Now) > 0)
        {
            gerenxinxiModel.Instance.m_curInfo.VIP = true;
        }
        else
        {
            gerenxinxiModel.Instance.m_curInfo.VIP = false;
        }
        // The server refresh is requested only when a login token is present.
        if (!string.IsNullOrEmpty(CSingleton<HttpNetWorkMgr>.Instance.m_strToken))
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.payingPoint, null, null, null);
        }
        gerenxinxiModel.Instance.m_curInfo.uid = PlayerPrefs.GetString("UserID", string.Empty);
    }
    #endregion

    /// <summary>
    /// 安卓加密登录 返回的值
    /// </summary>
    /// <param name="str"></param>
    public void A2UResLogin(string str)
    {
        Debug.Log("Android返回的:" + str);
    }
    /// <summary>
    /// gamemanager 回调方法
    /// </summary>
    public void EnterMainScene()
    {
        // Start calls CameraManage.Init itself, so this re-init runs only after Start has
        // completed.
        if (isInit)
        {
            CSingleton<CameraManage>.Instance.Init();
        }
    }
}
