/*
 * Wires the main-city menu buttons on Start and plays guide audio 12. Three of the buttons open a
 * window or the reminder popup, then call an event method on the current Android activity with a
 * name. Back is refused while an active huayuan or zhanlanguan object exists.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIMainCity : UIBase {

    public GameButton m_btnyouyouhuayuan;
    public GameButton m_btnqihuanzhanlanguan;
    public GameButton m_btnyouyouyishiting;
    public GameButton m_btnBack;
    public GameButton m_btnYindao;

    /// <summary>
    ///  初始化各个button的数据
    /// </summary>
    void Start()
    {
        //绑定参数函数
        m_btnyouyouhuayuan.SetClickCallBack(youyouhuayuanOnClick, 0.5f);
        // Every button gets the same 0.5f second argument.
        m_btnqihuanzhanlanguan.SetClickCallBack(qihuanzhanlanguanOnClick, 0.5f);
        m_btnyouyouyishiting.SetClickCallBack(youyouyishitingOnClick, 0.5f);
        m_btnBack.SetClickCallBack(BackOnClick, 0.5f);
        m_btnYindao.SetClickCallBack(YindaoOnClick, 0.5f);
        GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(12, false);
    }

    private void youyouhuayuanOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIyouyouhuayuan");

        // The window opens before this Android call, so it opens even if the call fails.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Huayuan");
    }

    private void qihuanzhanlanguanOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIhuazuozhanshiqu");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Zhanlanguan");
    }

    private void youyouyishitingOnClick()
    {
        // kind must be set before PopWindow opens UIReminder.
        UIReminder.kind = ReminderKind.Unopen;
        CSingleton<UIManager>.Instance.PopWindow("UIReminder");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Zaijian");
    }

    private void BackOnClick()
    {
        //第一步：判断是否在游戏中，在游戏中则不进行返回
        if (GameObject.Find("huayuan") || GameObject.Find("zhanlanguan"))
        {
            return;
        }
        Debug.Log("返回");
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIMainScene");

    }

    /// <summary>
    /// 点击引导按钮出现引导界面
    /// </summary>
    public void YindaoOnClick()
    {
        MgUnityExtension.FindChild(gameObject, "Yindao").SetActive(true);
    }

}
