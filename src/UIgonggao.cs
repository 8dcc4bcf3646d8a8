/*
 * Announcement window with three tabs, each showing one panel, and within the announcement tab
 * three kinds of notice, each with its own button and text. Start plays the open animation, wires
 * the buttons, selects the first tab and requests notice kind 1 from HttpHandler. Each kind button
 * sends a Notice request carrying its number 1, 2 or 3. The matching ResNotice callback selects
 * that kind and writes m_strContent into its text. GonggaoSelect takes title and content from
 * GonggaoModel.m_gonggaolan, not from the reply. Closing plays the close animation before
 * destroying the window, and OnDestroy clears the model's activity list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIgonggao : UIBase
{
    public GameButton m_btnClose;
    public GameButton m_btnGonggao;
    public GameButton m_btnGameActivity;
    public GameButton m_btnLiuyanban;
    public GameObject m_itfGonggao;
    public GameObject m_itfGameActivity;
    public GameObject m_itfLiuyanban;
    /// <summary>
    /// Starts at gonggao, the enum's first value, so the GonggaoOnClick call in Start finds that
    /// tab already current and changes nothing.
    /// </summary>
    private Zhuangtai m_zhuangtai;


 
    //公告状态
    private Gonggao m_gonggao;
    public GameButton m_btnShangxian;
    public GameButton m_btnGengxin;
    public GameButton m_btnWeihu;
    public Text m_txtShangxian;
    public Text m_txtGengxin;
    public Text m_txtWeihu;
    public Text txtShow;


    public Animation anim;
    //公告内容
    private string m_strTitle;
    private string m_strContent;
    /// <summary>
    /// These page counters are set back to 1 in OnDestroy.
    /// </summary>
    private int m_nPage1 = 1;
    private int m_nPage2 = 1;
    private int m_nPage3 = 1;

    public static UIgonggao instance;
    void Awake()
    {
        instance = this;
    }


    /// <summary>
    /// 窗口状态
    /// </summary>
    public enum Zhuangtai
    {
        gonggao,//公告界面
        GameActivity,//互动模块界面
        liuyanban,//留言板界面
    }
    /// <summary>
    /// 公告列表状态
    /// </summary>
    public enum Gonggao
    {
        shangxian,//上线公告
        gengxin,//更新公告
        weihu,//维护公告
    }
    // Use this for initialization
    void Start()
    {
        // Fetched before the coroutine starts, because OpenAndCloseIE plays its clips on this
        // component.
        anim = GetComponent<Animation>();
        StartCoroutine(OpenAndCloseIE(true));

        m_btnClose.SetClickCallBack(CloseOnClick);
        m_btnGonggao.SetClickCallBack(GonggaoOnClick);
        m_btnGameActivity.SetClickCallBack(GameActivityOnClick);
        m_btnLiuyanban.SetClickCallBack(LiuyanbanOnClick);
        m_btnShangxian.SetClickCallBack(ShangxianOnClick);
        m_btnGengxin.SetClickCallBack(GengxinOnClick);
        m_btnWeihu.SetClickCallBack(WeihuOnClick);

        GonggaoOnClick();
        m_itfLiuyanban.SetActive(false);


        // Sends a Notice request with argument 1 and routes the reply to ResNotice1, the same
        // request the first kind button sends.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.Notice, ResNotice1, new object[] { 1 }, null);

        // Moves the first notice text 1000 units down; Update mirrors its text into txtShow on
        // every frame.
        m_txtShangxian.rectTransform.localPosition -= new Vector3(0,1000,0);

        // Needs an object named "YindaoAudio" with a YoyoYindao component in the scene, or this
        // line throws.
        GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(14, false);
    }
    void Update()
    {
        txtShow.text = m_txtShangxian.text;
    }

    /// <summary>
    /// 点击留言板按钮
    /// </summary>
    void LiuyanbanOnClick()
    {
        // Clicking the tab that is already open does nothing. Each tab handler shows its own
        // panel, hides the other two, lights only its own "on" child and hides liuyanobj.
        if (m_zhuangtai != Zhuangtai.liuyanban)
        {
            m_zhuangtai = Zhuangtai.liuyanban;
            m_itfLiuyanban.SetActive(true);
            m_itfGonggao.SetActive(false);
            m_itfGameActivity.SetActive(false);

            m_btnGameActivity.transform.Find("on").gameObject.SetActive(false);
            m_btnGonggao.transform.Find("on").gameObject.SetActive(false);
            m_btnLiuyanban.transform.Find("on").gameObject.SetActive(true);

            transform.Find("liuyanobj").gameObject.SetActive(false);

        }
       
    }
    /// <summary>
    /// 点击关闭按钮，关闭窗口
    /// </summary>
    public void CloseOnClick()
    {
        StartCoroutine(OpenAndCloseIE(false));
    }
    public IEnumerator OpenAndCloseIE(bool open)
    {
        if (open)
        {
            // Yielding a non-null value waits one frame, so opening returns after a single frame
            // without waiting for the clip to end.
            anim.Play("GonggaoOpen");
            yield return Time.deltaTime;
        }
        else
        {
            anim.Play("GonggaoClose");
            // Waits frame by frame until the close clip stops; the destroy, and OnDestroy with it,
            // happen only after that.
            while (anim.isPlaying)
            {
                yield return Time.deltaTime;
            }
            Destroy(gameObject);
        }
    }



    //点击公告按钮
    void GonggaoOnClick()
    {
        if (m_zhuangtai != Zhuangtai.gonggao)
        {
            m_itfLiuyanban.SetActive(false);
            m_itfGameActivity.SetActive(false);
            m_itfGonggao.SetActive(true);

            m_btnGameActivity.transform.Find("on").gameObject.SetActive(false);
            m_btnGonggao.transform.Find("on").gameObject.SetActive(true);
            m_btnLiuyanban.transform.Find("on").gameObject.SetActive(false);

            m_zhuangtai = Zhuangtai.gonggao;

            transform.Find("liuyanobj").gameObject.SetActive(false);
        }
       
    }
    /// <summary>
    /// 点击互动模块按钮
    /// </summary>
    void GameActivityOnClick()
    {
       if (m_zhuangtai !=Zhuangtai.GameActivity)
        {
            m_itfLiuyanban.SetActive(false);
            m_itfGonggao.SetActive(false);
            m_itfGameActivity.SetActive(true);

            m_btnGameActivity.transform.Find("on").gameObject.SetActive(true);
            m_btnGonggao.transform.Find("on").gameObject.SetActive(false);
            m_btnLiuyanban.transform.Find("on").gameObject.SetActive(false);

            m_zhuangtai = Zhuangtai.GameActivity;

            transform.Find("liuyanobj").gameObject.SetActive(false);

        }
       
    }
   
    /// <summary>
    /// 点击上线按钮
    /// </summary>
    void ShangxianOnClick()
    {
        // The number in the argument array tells the request which notice kind to fetch: 1 here, 2
        // and 3 in the next two handlers.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.Notice, ResNotice1, new object[] { 1 }, null);
       
    }
    /// <summary>
    /// 点击更新按钮
    /// </summary>
    void GengxinOnClick()
    {
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.Notice, ResNotice2, new object[] { 2 }, null);
       

    }
    /// <summary>
    /// 点击维护按钮
    /// </summary>
    void WeihuOnClick()
    {
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.Notice, ResNotice3, new object[] { 3 }, null);
    }
    /// <summary>
    /// 公告选择
    /// </summary>
    /// <param name="gonggao"></param>
    public void GonggaoSelect(Gonggao gonggao)
    {
        // Title and content are read before the kind check, so they are refreshed even when the
        // kind does not change.
        m_strTitle = GonggaoModel.Instance.m_gonggaolan.title;
        m_strContent = GonggaoModel.Instance.m_gonggaolan.content;
        // On a change of kind, all three texts are hidden and then only the chosen one is shown.
        // For example, going from shangxian to gengxin shows m_txtGengxin and lights only
        // m_btnGengxin's "on" child.
        if (gonggao != m_gonggao)
        {
            m_txtShangxian.gameObject.SetActive(false);
            m_txtGengxin.gameObject.SetActive(false);
            m_txtWeihu.gameObject.SetActive(false);

            if (gonggao == Gonggao.shangxian)
            {
                m_txtShangxian.gameObject.SetActive(true);
                m_btnShangxian.transform.Find("on").gameObject.SetActive(true);
                m_btnGengxin.transform.Find("on").gameObject.SetActive(false);
                m_btnWeihu.transform.Find("on").gameObject.SetActive(false);
            }
            else if (gonggao == Gonggao.gengxin)
            {
                m_txtGengxin.gameObject.SetActive(true);
                m_btnShangxian.transform.Find("on").gameObject.SetActive(false);
                m_btnGengxin.transform.Find("on").gameObject.SetActive(true);
                m_btnWeihu.transform.Find("on").gameObject.SetActive(false);

            }
            else
            {
                m_txtWeihu.gameObject.SetActive(true);
                m_btnShangxian.transform.Find("on").gameObject.SetActive(false);
                m_btnGengxin.transform.Find("on").gameObject.SetActive(false);
                m_btnWeihu.transform.Find("on").gameObject.SetActive(true);
            }

            // Stored last, so a repeat call with the same kind skips the toggling above.
            m_gonggao = gonggao;
        }
    }

    public void SetData(List<Cgonggaolan> gonggaolan)
    {

    }

    void ResNotice1(object[] objs, CHttpRes res)
    {
        GonggaoSelect(Gonggao.shangxian);
        // Writes the content that GonggaoSelect just read into the text of the kind it selected.
        m_txtShangxian.text = m_strContent;

    }
    void ResNotice2(object[] objs, CHttpRes res)
    {
        GonggaoSelect(Gonggao.gengxin);
        m_txtGengxin.text = m_strContent;
    }
    void ResNotice3(object[] objs, CHttpRes res)
    {
        GonggaoSelect(Gonggao.weihu);
        m_txtWeihu.text = m_strContent;
    }
    void OnDestroy()
    {
        // Clearing the shared list also empties UIGameActivity.m_curlist, which holds the same
        // object.
        GonggaoModel.Instance.m_listActivity.Clear();
        m_nPage1 = 1;
        m_nPage2 = 1;
        m_nPage3 = 1;
      
    }

}
