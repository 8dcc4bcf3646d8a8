/*
 * Runs a three-tab artwork gallery; each tab reads a list and a page counter held in HuazuoModel.
 * Start builds a scroll through ScrollerManager, with addOnePage to fill visible cards and EndDrag
 * to fetch more, then requests the first jianbihua page. Each response bumps that tab's page
 * counter and calls ChangeTag, which highlights the tab and either rebuilds or extends the scroll
 * to the list's current size. OnDestroy clears all three lists and page counters when the window
 * closes.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIhuozuozhanshiqu : UIBase
{
    public GameButton m_btnjianbihua;
    public GameButton m_btnziyouhua;
    public GameButton m_btnxiangsuhua;
    public GameButton m_btnBack;
    public GameButton m_btnSetting;
    public ScrollRect scroll;
    public Transform defaultItem;
    public int m_nPrePageNum = 6;

    /// <summary>
    /// Even indexes are the unselected looks and odd indexes the selected looks of the jianbihua,
    /// ziyouhua and xiangsuhua buttons, in that order, so ChangeTag needs at least six sprites.
    /// </summary>
    public Sprite[] m_sprsBtn;

    /// <summary>
    /// Card components indexed like the scroll's goList, grown lazily by addOnePage.
    /// </summary>
    private List<UIhuazuoItem> m_listUIhuazuoItem = new List<UIhuazuoItem>();
    public float speedInTV = 5f;
    public enum ETagType
    {
        jianbihua = 1, ziyouhua = 2, xiangsuhua = 3
    }
    /// <summary>
    /// Starts on jianbihua, matching the first request made in Start, so a jianbihua tap before any
    /// other tab only makes the umengEvent call.
    /// </summary>
    private ETagType TagType = ETagType.jianbihua;

    private bool tvKey = true;

    private List<CHuazuoData> m_curlist;

    private ScrollRectControl scrollRect;
    public static UIhuozuozhanshiqu instance;

    private void Awake()
    {
        instance = this;    
    }
    void Start()
    {
        m_sprsBtn = RPGPoolManager.Instance.LoadAllAseet<Sprite>("huazuozhanshiquBtn");

        m_btnBack.SetClickCallBack(BackOnClick);
        m_btnSetting.SetClickCallBack(SettingOnClick);
        m_btnjianbihua.SetClickCallBack(jianbihuaOnClick);
        m_btnziyouhua.SetClickCallBack(ziyouhuaOnClick);
        m_btnxiangsuhua.SetClickCallBack(xiangsuhuaOnClick);

        // The template card is hidden before being handed to createScroll together with its
        // parent.
        defaultItem.gameObject.SetActive(false);
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.jianbihua, ResJianbihua, new object[] { HuazuoModel.Instance.m_nPage1 });
    }

    void Update()
    {
    }

    public void BackOnClick()
    {
        if (GameObject.Find("YindaoAudio").GetComponent<AudioSource>().isPlaying) return;
        //如果在播放就不给关闭
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so OnDestroy clears the model lists after
        // UIMainScene has been requested.
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIMainScene");
    }

    void SettingOnClick()
    {

    }

    void jianbihuaOnClick()
    {
        // Tapping the active tab changes nothing. A tab with no cached items fetches its current
        // page first and switches only in the response; otherwise it switches at once to the
        // cached list.
        if(TagType != ETagType.jianbihua)
        {
            if (HuazuoModel.Instance.m_listJianbihua.Count == 0)
            {
                CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.jianbihua, ResJianbihua, new object[] { HuazuoModel.Instance.m_nPage1 });
            }
            else
            {
                ChangeTag(ETagType.jianbihua);
            }
        }
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用安卓的普通方法
        jo.Call("umengEvent", "Zhanlan_Jianbihua");

    }

    void ziyouhuaOnClick()
    {
        if (TagType != ETagType.ziyouhua)
        {
            if (HuazuoModel.Instance.m_listZiyouhua.Count == 0)
            {
                CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.ziyouhua, ResZiyouhua, new object[] { HuazuoModel.Instance.m_nPage2 });
            }
            else
            {
                ChangeTag(ETagType.ziyouhua);
            }
        }
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用安卓的普通方法
        jo.Call("umengEvent", "Zhanlan_Ziyouhua");
    }

    void xiangsuhuaOnClick()
    {
        if (TagType != ETagType.xiangsuhua)
        {
            if (HuazuoModel.Instance.m_listXiangsuhua.Count == 0)
            {
                CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.xiangsuhua, ResXiangsuhua, new object[] { HuazuoModel.Instance.m_nPage3 });
            }
            else
            {
                ChangeTag(ETagType.xiangsuhua);
            }
        }
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用安卓的普通方法
        jo.Call("umengEvent", "Zhanlan_Xiangsuhua");
    }

    public void ChangeTag(ETagType tagType,bool isEndDrag=false)
    {
        TagType = tagType;
        // All three buttons get their unselected sprites before the chosen one is highlighted.
        m_btnjianbihua.image.sprite = m_sprsBtn[0];
        m_btnziyouhua.image.sprite = m_sprsBtn[2];
        m_btnxiangsuhua.image.sprite = m_sprsBtn[4];
        switch (tagType)
        {
            case ETagType.jianbihua:
                m_btnjianbihua.image.sprite = m_sprsBtn[1];
                m_curlist = HuazuoModel.Instance.m_listJianbihua;
                // canAppreciate is true only while the ziyouhua tab is shown.
                UIhuazuoDetailModel.Instance.canAppreciate = false;
                break;
            case ETagType.ziyouhua:
                m_curlist = HuazuoModel.Instance.m_listZiyouhua;
                m_btnziyouhua.image.sprite = m_sprsBtn[3];
                UIhuazuoDetailModel.Instance.canAppreciate = true;
                break;
            case ETagType.xiangsuhua:
                m_curlist = HuazuoModel.Instance.m_listXiangsuhua;
                m_btnxiangsuhua.image.sprite = m_sprsBtn[5];
                UIhuazuoDetailModel.Instance.canAppreciate = false;
                break;
        }
        if (m_curlist == null)
        {
            return;
        }
        // After a drag the scroll is extended to the list's new count; otherwise it is rebuilt for
        // the whole list. Both calls pass 6 as the first argument.
        if (isEndDrag)
        {
            scrollRect.AddNum(6, m_curlist.Count);
        }
        else
        {
            scrollRect.setItemNum(6, m_curlist.Count);
        }
    }

    UIhuazuoItem getOneItem()
    {
        UIhuazuoItem huazuoItem = null;
        return huazuoItem;
    }

    void addOnePage(int startIndex, int count)
    {
        // Fills cards startIndex through startIndex + count - 1; for example, 6 and 6 cover cards
        // 6 to 11. goList and m_curlist must both hold that many entries.
        for (int i = startIndex; i < startIndex + count; i++)
        {
            if (i >= m_listUIhuazuoItem.Count)
            {
                m_listUIhuazuoItem.Add(scrollRect.goList[i].GetComponent<UIhuazuoItem>());
            }

            m_listUIhuazuoItem[i] = scrollRect.goList[i].GetComponent<UIhuazuoItem>();
            // Card i goes to sibling position i + 1, so card 0 sits at position 1.
            m_listUIhuazuoItem[i].transform.SetSiblingIndex(i + 1);
            if (m_curlist != null)
            {
                m_listUIhuazuoItem[i].SetData(m_curlist[i]);
            }
            m_listUIhuazuoItem[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Requests the next page of whichever tab is shown; the ...EndDrag responses extend the scroll
    /// instead of rebuilding it.
    /// </summary>
    void EndDrag()
    {
        if (TagType == ETagType.jianbihua)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.jianbihua, ResJianbihuaEndDrag, new object[] { HuazuoModel.Instance.m_nPage1 });
        }
        else if (TagType == ETagType.ziyouhua)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.ziyouhua, ResZiyouhuaEndDrag, new object[] { HuazuoModel.Instance.m_nPage2 });
        }
        else if (TagType == ETagType.xiangsuhua)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.xiangsuhua, ResXiangsuhuaEndDrag, new object[] { HuazuoModel.Instance.m_nPage3 });
        }
    }


    /// <summary>
    /// The counter advances only when a response arrives, so after a reset to 1 the first request
    /// asks for page 1 and the next drag asks for page 2.
    /// </summary>
    void ResJianbihua(object[] objs, CHttpRes res)
    {
        HuazuoModel.Instance.m_nPage1++;
        ChangeTag(ETagType.jianbihua);
    }

    void ResJianbihuaEndDrag(object[] objs, CHttpRes res)
    {
        HuazuoModel.Instance.m_nPage1++;
        ChangeTag(ETagType.jianbihua ,true);
    }

    void ResZiyouhua(object[] objs, CHttpRes res)
    {
        HuazuoModel.Instance.m_nPage2++;
        ChangeTag(ETagType.ziyouhua);
    }

    void ResZiyouhuaEndDrag(object[] objs, CHttpRes res)
    {
        HuazuoModel.Instance.m_nPage2++;
        ChangeTag(ETagType.ziyouhua,true);
    }

    void ResXiangsuhua(object[] objs, CHttpRes res)
    {
        HuazuoModel.Instance.m_nPage3++;
        ChangeTag(ETagType.xiangsuhua);
    }

    void ResXiangsuhuaEndDrag(object[] objs, CHttpRes res)
    {
        HuazuoModel.Instance.m_nPage3++;
        ChangeTag(ETagType.xiangsuhua, true);
    }

    void OnDestroy()
    {
        //退出UI的时候将下载的作品全都进行清除，防止内存爆炸
        HuazuoModel.Instance.m_listJianbihua.Clear();
        HuazuoModel.Instance.m_listZiyouhua.Clear();
        HuazuoModel.Instance.m_listXiangsuhua.Clear();

        // The counters go back to 1 so reopening the gallery starts from the first page again.
        HuazuoModel.Instance.m_nPage1 = 1;
        HuazuoModel.Instance.m_nPage2 = 1;
        HuazuoModel.Instance.m_nPage3 = 1;

        HuazuoModel.Instance.isInit = false;//清楚数据时永远为false
    }
}
