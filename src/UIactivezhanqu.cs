/*
 * Drives a screen with two paged scroll lists, one for current activities and one for activity
 * history, both backed by lists in HuazuoModel.Instance. Start wires the buttons, builds both
 * scrolls through ScrollerManager, hides the history panel and requests the first history page. If
 * the activity list is still empty when that response arrives and history exists, the response
 * handler requests activities for the newest history id. Each activity response advances the page
 * counter and extends the main scroll. OnDestroy clears the shared model lists and resets both
 * page counters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIactivezhanqu : UIBase
{
    List<UIhuodongItem> m_listUIacitityItem = new List<UIhuodongItem>();
    List<UIactivityLishiItem> m_listUIacitityLishiItem = new List<UIactivityLishiItem>();
    public GameButton m_btnBack;
    public GameButton m_btnZhanchulishi;

    public GameObject m_objActivityzhanqu;
    public GameButton m_btnZhanquClose;

    public ScrollRect scroll;
    public Transform defaultItem;
    /// <summary>
    /// Built in Start. addOnePage fills rows in this scroll, and addOnePageEnd is passed as its
    /// second callback.
    /// </summary>
    ScrollRectControl scrollRect;

    List<ChuodongData> m_curlist;

    public ScrollRect scrollLishi;
    public Transform defaultItemLishi;
    ScrollRectControl scrollRectLishi;

    /// <summary>
    /// Both counters start at 1, are sent with each request and are reset in OnDestroy.
    /// </summary>
    private int m_nCurActivityPage = 1;
    private int m_nCurActivityHistroyPage = 1;

    void Start()
    {
        m_btnBack.SetClickCallBack(BackOnClick);
        m_btnZhanchulishi.SetClickCallBack(ZhanchulishiOnClick);
        m_btnZhanquClose.SetClickCallBack(ZhanquCloseOnclick);

        defaultItem.gameObject.SetActive(false);
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, addOnePageEnd);

        scrollRectLishi = ScrollerManager.Ins.createScroll(scrollLishi, defaultItemLishi.gameObject, defaultItemLishi.parent.gameObject, addOnePageHistroy);


        m_objActivityzhanqu.SetActive(false);
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.activityHistoryList, ResActivityHistroyList, new object[] { m_nCurActivityHistroyPage });
        // This holds a reference to the model's own list, so entries added to m_listHuodong later
        // are visible here without reassigning.
        m_curlist = HuazuoModel.Instance.m_listHuodong;
    }

    private void BackOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIqihuanzhanlanguan");
    }

    void ZhanchulishiOnClick()
    {
        // The main scroll is frozen while the history panel is open, and ZhanquCloseOnclick
        // re-enables it.
        scroll.enabled = false;
        m_objActivityzhanqu.SetActive(true);
        defaultItemLishi.gameObject.SetActive(false);

        scrollRectLishi.setItemNum(6, HuazuoModel.Instance.m_listActivityHistory.Count);
    }

    void ResActivityHistroyList(object[] objs, CHttpRes res)
    {
        //先获取最新一个活动列表
        if (HuazuoModel.Instance.m_listHuodong.Count ==0)
        {
            if (HuazuoModel.Instance.m_listActivityHistory.Count > 0)
            {
                // The id of history entry 0 is sent as the time index for the activity request.
                int timeIndex = HuazuoModel.Instance.m_listActivityHistory[0].id;
                CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.GetActivityList, ResActivityList, new object[] {timeIndex,m_nCurActivityPage});
            }
            else
            {
                DBG.DEBUG_MSG("服务器活动列表为空");
            }

        }
    }

    void ResActivityHistroyListEndDrag(object[] objs, CHttpRes res)
    {
        // This extends the history scroll but advances m_nCurActivityPage, not the history
        // counter.
        scrollRectLishi.AddNum(6, HuazuoModel.Instance.m_listActivityHistory.Count);
        ++m_nCurActivityPage;
    }
    void ZhanquCloseOnclick()
    {
        scroll.enabled = true;
        m_objActivityzhanqu.SetActive(false);
    }
    void addOnePage(int startIndex, int count)
    {
        for (int i = startIndex; i < startIndex + count; i++)
        {

            // An index past the end is appended first so the indexed assignment below cannot
            // throw; for example, with Count 6 and startIndex 6, item 6 is added and then set to
            // the same component.
            if (i >= m_listUIacitityItem.Count)
            {
                m_listUIacitityItem.Add(scrollRect.goList[i].GetComponent<UIhuodongItem>());
            }
            m_listUIacitityItem[i] = scrollRect.goList[i].GetComponent<UIhuodongItem>();
            // The sibling index is offset by one, so item i is placed after the container's first
            // child.
            m_listUIacitityItem[i].transform.SetSiblingIndex(i + 1);
            if (m_curlist != null)
            {
                // m_curlist[i] throws if the model list has fewer than i + 1 entries.
                m_listUIacitityItem[i].SetData(m_curlist[i]);
            }
            m_listUIacitityItem[i].gameObject.SetActive(true);
        }

    }

    void addOnePageEnd()
    {
        // Reads history entry 0, so this throws if the history list is empty.
        int timeIndex = HuazuoModel.Instance.m_listActivityHistory[0].id;
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.GetActivityList, ResActivityList, new object[] { timeIndex, m_nCurActivityPage });
    }

    void addOnePageHistroy(int startIndex, int count)
    {
        for (int i = startIndex; i < startIndex + count; i++)
        {

            if (i >= m_listUIacitityLishiItem.Count)
            {
                UIactivityLishiItem temp = scrollRectLishi.goList[i].GetComponent<UIactivityLishiItem>();
                // Every item created in one call gets startIndex as its id; for example, items 6
                // to 11 all get 6.
                temp.id = startIndex;
                temp.action = LishiItemOnClick;
                m_listUIacitityLishiItem.Add(temp);
            }
            m_listUIacitityLishiItem[i] = scrollRectLishi.goList[i].GetComponent<UIactivityLishiItem>();
            m_listUIacitityLishiItem[i].transform.SetSiblingIndex(i + 1);
            CActivityHistory data = HuazuoModel.Instance.m_listActivityHistory[i];
            m_listUIacitityLishiItem[i].SetData(ref data);
            m_listUIacitityLishiItem[i].gameObject.SetActive(true);
        }

    }


    void addOnePageHistroyEnd()
    {
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.activityHistoryList, ResActivityHistroyListEndDrag, new object[] { m_nCurActivityHistroyPage });
    }
    //讲述历史活动内容
    void LishiItemOnClick(CActivityHistory data)
    {
    }

    void ResActivityList(object[] objs, CHttpRes res)
    {
        // Advances the page, re-reads the shared list and grows the scroll to the new count.
        ++m_nCurActivityPage;
        m_curlist = HuazuoModel.Instance.m_listHuodong;
        scrollRect.AddNum(6, m_curlist.Count);
    }
    void ResActivityListEndDrag(object[] objs, CHttpRes res)
    {
        ++m_nCurActivityPage;
        scrollRect.AddNum(6, m_curlist.Count);
    }

    void OnDestroy()
    {
        // Clearing the shared lists means the next Start finds no activities and requests them
        // again from page 1.
        HuazuoModel.Instance.m_listHuodong.Clear();
        m_nCurActivityPage = 1;

        HuazuoModel.Instance.m_listActivityHistory.Clear();
        m_nCurActivityHistroyPage = 1;
    }
}
