/*
 * Shows the player's own deeds as a paged scrolling list. Start points m_curlist at the model's
 * ownDeedList, requests the current page and builds the scroller from a hidden template row. Each
 * response moves the page counter on and tells the scroller the list's new count. The scroller
 * then calls addOnePage to bind rows, and the end of each drag asks for the next page. OnDestroy
 * empties the shared list and resets the page to 1, so the next opening starts again from page
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class UIHumenWish : UIBase
{
    public ScrollRect scroll;

    public Transform defaultItem;

    public List<UIMyWishItem> m_listUIActivityItem = new List<UIMyWishItem>();

    public List<CWishData> m_curlist;

    private ScrollRectControl scrollRect;

    public CWishData currentDeedData;

    public UIMyWishItem currentDeedUIData;

    void Start()
    {
        // This is the same list object as the model's, not a copy. Anything the response adds to
        // ownDeedList is therefore visible here by index.
        m_curlist = gerenxinxiModel.Instance.m_curInfo.ownDeedList;
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.OwnDeed, ResOwnDeed, new object[] {  WishModel.Instance.deedPage }, null);
        defaultItem.gameObject.SetActive(false);
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);
    }



    void ResOwnDeed(object[] objs, CHttpRes res)
    {
        Debug.Log("我的事迹回调");
        // The counter is moved on only after a response, so the next EndDrag request asks for the
        // following page.
        WishModel.Instance.deedPage++;
        scrollRect.AddNum(6, m_curlist.Count);
    }
    public void addOnePage(int startIndex, int count)
    {
        // Indexes are sequential, so each new index grows the list by one entry and the next line
        // overwrites it with the same component. Every index needs a matching entry in
        // scrollRect.goList and m_curlist.
        for (int i = startIndex; i < startIndex + count; i++)
        {
            if (i >= m_listUIActivityItem.Count)
            {
                m_listUIActivityItem.Add(scrollRect.goList[i].GetComponent<UIMyWishItem>());
            }
            m_listUIActivityItem[i] = scrollRect.goList[i].GetComponent<UIMyWishItem>();
            // Rows are ordered by data index shifted by one sibling slot, so row 0 sits at sibling
            // 1.
            m_listUIActivityItem[i].transform.SetSiblingIndex(i + 1);

            if (m_curlist != null)
            {
                m_listUIActivityItem[i].SetData(m_curlist[i]);
            }
            m_listUIActivityItem[i].gameObject.SetActive(true);
        }
    }
    void EndDrag()
    {//拖动后加载新的数据
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.OwnDeed, ResOwnDeed, new object[] { WishModel.Instance.deedPage }, null);
    }
    public void OpenAndCloseParticulars(bool open)
    {
        if (open)
        {
        }
        else
        {
            GameObject particulars = transform.Find("Particulars").gameObject;
            particulars.SetActive(false);
        }
    }

    public void ResPaintingData(object[] objs, CHttpRes res)
    {
        // The details view shows the cached texture of the selected deed's first painting, and
        // rating is hidden here.
        GameObject particulars = transform.Find("Particulars").gameObject;
        particulars.SetActive(true);
        transform.Find("Particulars/ImgHuazuo").GetComponent<RawImage>().texture = currentDeedData.huazuo[0].texture;
        transform.Find("Particulars/BtnEvaluate").gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        gerenxinxiModel.Instance.m_curInfo.ownDeedList.Clear();
        WishModel.Instance.deedPage = 1;
    }
}
