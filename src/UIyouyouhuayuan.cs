/*
 * Menu that starts one of three drawing modes by changing scene through RPGPoolManager. Each mode
 * tap also calls the Android activity's umengEvent with the mode name. The static instance is set
 * in Awake so other code can reach this menu.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIyouyouhuayuan : UIBase
{
    public GameButton m_btnjianbihua;
    public GameButton m_btnziyouhua;
    public GameButton m_btnxiangsuhua;
    public GameButton m_btnBack;
    public GameButton m_btnSetting;
    public GameButton m_btnYindao;
    public static UIyouyouhuayuan instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        m_btnBack.SetClickCallBack(BackOnClick);
        m_btnSetting.SetClickCallBack(SettingOnClick);
        // The three mode buttons pass 0f as a second argument to SetClickCallBack, unlike back,
        // settings and Yindao.
        m_btnjianbihua.SetClickCallBack(jianbihuaOnClick,0f);
        m_btnziyouhua.SetClickCallBack(ziyouhuaOnClick,0f);
        m_btnxiangsuhua.SetClickCallBack(xiangsuhuaOnClick,0f);
        m_btnYindao.SetClickCallBack(YindaoOnClick);
    }

    void BackOnClick()
    {
        // Back is ignored while an active object named after any drawing mode exists.
        if (GameObject.Find("jianbihua") || GameObject.Find("ziyouhua") || GameObject.Find("xiangsuhua"))
        {
            return;
        }
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIMainScene");
    }

    void SettingOnClick()
    {
        gerenxinxiModel.Instance.SetingCommon();
    }

    void jianbihuaOnClick()
    {
        // When offline with DownLoad not finished, only the reminder pops up and no scene loads.
        // Otherwise Statue.IsSpeedSimpleDraw picks the SimpleDraw scene over MEADOW#NOSOURCE. The
        // umengEvent call below runs in all three cases.
        if(Application.internetReachability == NetworkReachability.NotReachable && !DownLoad.downLoadFinish)
        {
            UIReminder.message = "如遇无法进入，请打开网络后再点击简笔画";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
        }
        else if (Statue.IsSpeedSimpleDraw)
        {
            RPGPoolManager.Instance.ChangeScene("SimpleDraw", true);
        }
        else
        {
            RPGPoolManager.Instance.ChangeScene("MEADOW#NOSOURCE", true);
        }
        
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用安卓的普通方法
        jo.Call("umengEvent", "Jianbihua");
    }

    void ziyouhuaOnClick()
    {
        DrawGameUI.findUIKey = true;
        // Only the Normal and Pading screen kinds map to a free-draw kind; any other value leaves
        // freeDrawKind as it was.
        if(GameManager.screenKind == ScreenKind.Normal)
        {
            DrawGameUI.freeDrawKind = DrawGameUI.FreeDrawKind.Normal;
        }
        else if (GameManager.screenKind == ScreenKind.Pading)
        {
            DrawGameUI.freeDrawKind = DrawGameUI.FreeDrawKind.Pading;
        }
        RPGPoolManager.Instance.ChangeScene("FreeDraw", true);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用安卓的普通方法
        jo.Call("umengEvent", "Ziyouhua");
    }

    void xiangsuhuaOnClick()
    {
        RPGPoolManager.Instance.ChangeScene("PixelDraw", true);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用安卓的普通方法
        jo.Call("umengEvent", "Xiangsuhua");
    }
    void YindaoOnClick()
    {
        // Shows the child named Yindao; nothing in this class hides it again.
        gameObject.FindChild("Yindao").SetActive(true);
    }
}
