/*
 * Hosts the personal-info screen: a header with name, ID, head icon, sex and VIP time, plus four
 * tab buttons that each show a lazily loaded child panel under panel. Each tab handler hides the
 * previous nowUI, loads or reactivates its own panel, copies the parent's layer onto it and
 * records it as nowUI and nowButton. The page counters here are shared state for the cloud and
 * local works panels, which reach them through the static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIgerenxinxi : UIBase
{
    public GameButton btnZuopin;
    public GameButton btnShoucang;
    public GameButton btnRongyu;
    public GameButton btnFriends;
    public GameButton btnReturn;

    public GameObject panel;
    public GameObject nowUI;
    public GameButton nowButton;

    public GameObject headIconSelect;

    public GameObject m_UIRongyu;
    private UIrongyu m_rongyu;//荣誉

    public GameObject m_UIZuopin;
    private UICloud m_zuopin;

    public GameObject m_UIShoucang;
    private UIshoucang m_shoucang;//收藏

    public GameObject m_UIFriends;
    private UIFriends m_friends;

    public Text m_texName;
    public Text m_texID;
    public RawImage m_imaHead;
    public Image m_sex;

    //作品界面分页
    public int m_gerenJPageNum = 1;//first
    public int m_gerenZPageNum = 1;
    public int m_gerenXPageNum = 1;

    //作品界面分页
    public int m_gerenLocalJPageNum = 1;//first
    public int m_gerenLocalZPageNum = 1;
    public int m_gerenLocalXPageNum = 1;

    public static UIgerenxinxi instance;
    // Use this for initialization
    void Awake()
    {
        // Set in Awake so child panels can use it from their own Start.
        instance = this;
    }

    void Start()
    {
        // The Click hint is shown only when the stored flag is unset, then the flag is set so it
        // stays hidden afterwards; OpenAndCloseHeadIcon also hides it.
        if (PlayerPrefs.GetInt("HeadIconClick", 0) == 0)
        {
            transform.Find("Click").gameObject.SetActive(true);
            PlayerPrefs.SetInt("HeadIconClick", 1);
        }

        btnZuopin.SetClickCallBack(ZuopinOnClick, 0.5f);
        btnShoucang.SetClickCallBack(ShoucangOnClick, 0.5f);
        btnRongyu.SetClickCallBack(RongyuOnClick, 0.5f);
        btnFriends.SetClickCallBack(FriendsOnClick, 0.5f);
        btnReturn.SetClickCallBack(ReturnOnClick, 0.5f);
        Refresh();

        //默认显示作品界面
        ZuopinOnClick();

        GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(18, false);
    }

    public void Refresh()
    {
        if (string.IsNullOrEmpty(gerenxinxiModel.Instance.m_curInfo.name))
        {
            m_texName.text = "没有名字的宝宝";
        }
        else
        {
            m_texName.text = gerenxinxiModel.Instance.m_curInfo.name;
        }
        m_texID.text = "ID: " + gerenxinxiModel.Instance.m_curInfo.uid;
        m_imaHead.texture = RPGPoolManager.Instance.GetHead(gerenxinxiModel.Instance.m_curInfo.headIcon);
        m_sex.sprite = RPGPoolManager.Instance.GetSex(gerenxinxiModel.Instance.m_curInfo.sex);

        //vip
        var vip = transform.Find("Background/VIP").gameObject;
        if (gerenxinxiModel.Instance.m_curInfo.VIP)
        {
            vip.SetActive(true);
            int remain = 0;
            // Stored expiry minus now, divided by 86400 seconds per day using integer division:
            // 200000 seconds left shows 2 days. A past expiry gives zero or a negative count.
            remain = (PlayerPrefs.GetInt("PayingPoint_VIP", 0) - TimeMachine.GetTimeStamp(System.DateTime.Now)) / (24 * 3600);
            vip.transform.Find("TxtTime").GetComponent<Text>().text = "剩余" + remain + "天";
        }
        else
        {
            vip.SetActive(false);
        }
    }

    /// <summary>
    /// Only obj and its direct children take the parent's layer; deeper descendants keep their own.
    /// </summary>
    public void SetAllLayer(Transform obj)
    {
        foreach (Transform item in obj)
        {
            item.gameObject.layer = obj.parent.gameObject.layer;
        }
        obj.gameObject.layer = obj.parent.gameObject.layer;
    }

    private void ZuopinOnClick()
    {
        // nowButton and nowUI must already be assigned before the first click, since Start calls
        // this handler immediately.
        nowButton.GetComponent<Image>().color = Color.white;
        nowUI.SetActive(false);
        if (m_UIZuopin == null)
        {
            // Loaded once and reused afterwards; unlike the other tabs, no component reference is
            // kept.
            m_UIZuopin = CSingleton<UIManager>.Instance.LoadPanel("UIzuopin", panel.transform);
        }
        else
        {
            m_UIZuopin.SetActive(true);
        }
        SetAllLayer(m_UIZuopin.transform);
        nowUI = m_UIZuopin;
        nowButton = btnZuopin;
    }

    private void ShoucangOnClick()
    {
        nowButton.GetComponent<Image>().color = Color.white;
        nowUI.SetActive(false);
        if (m_UIShoucang == null)
        {
            m_UIShoucang = CSingleton<UIManager>.Instance.LoadPanel("UIshoucang", panel.transform);
            m_shoucang = m_UIShoucang.GetComponent<UIshoucang>();
        }
        else
        {
            m_UIShoucang.SetActive(true);
        }
        SetAllLayer(m_UIShoucang.transform);
        nowUI = m_UIShoucang;
        nowButton = btnShoucang;

        // The collection list is re-requested from its first category every time this tab is
        // shown.
        m_shoucang.SelectList("jianbihua");
    }

    private void RongyuOnClick()
    {
        nowButton.GetComponent<Image>().color = Color.white;
        nowUI.SetActive(false);
        if (m_UIRongyu == null)
        {
            m_UIRongyu = CSingleton<UIManager>.Instance.LoadPanel("UIrongyu", panel.transform);
            m_rongyu = m_UIRongyu.GetComponent<UIrongyu>();
        }
        else
        {
            m_UIRongyu.SetActive(true);
        }
        SetAllLayer(m_UIRongyu.transform);
        nowUI = m_UIRongyu;
        nowButton = btnRongyu;
    }

    private void FriendsOnClick()
    {
        nowButton.GetComponent<Image>().color = Color.white;
        nowUI.SetActive(false);
        if (m_UIFriends == null)
        {
            m_UIFriends = CSingleton<UIManager>.Instance.LoadPanel("UIfriends", panel.transform);
            m_friends = m_UIFriends.GetComponent<UIFriends>();
        }
        else
        {
            m_UIFriends.SetActive(true);
        }
        SetAllLayer(m_UIFriends.transform);
        nowUI = m_UIFriends;
        nowButton = btnFriends;
    }

    public void ReturnOnClick()
    {
        // Only the cloud lists and page counters are reset before the screen is destroyed; the
        // local ones keep their values.
        gerenxinxiModel.Instance.m_curInfo.m_ZuopinListJianbihua.Clear();
        gerenxinxiModel.Instance.m_curInfo.m_ZuopinListZiyouhua.Clear();
        gerenxinxiModel.Instance.m_curInfo.m_ZuopinListXiangsuhua.Clear();
        m_gerenJPageNum = 1;
        m_gerenZPageNum = 1;
        m_gerenXPageNum = 1;
        Destroy(this.gameObject);
    }

    public void OpenAndCloseHeadIcon(bool key)
    {
        if (key)
        {
            headIconSelect.SetActive(true);
            transform.Find("Click").gameObject.SetActive(false);
        }
        else
        {
            UItouxiang.instance.xianshi.texture = RPGPoolManager.Instance.GetHead(gerenxinxiModel.Instance.m_curInfo.headIcon);
            headIconSelect.SetActive(false);
        }

        // Runs on both open and close, calling umengEvent on the current Android activity with
        // HeadIcon.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "HeadIcon");
    }
}
