/*
 * Lists the user's own wishes in a paged scroll view and opens a detail panel where the selected
 * wish's painting can be rated with stars. Start points m_curlist at the shared ownWishList,
 * requests the first page and builds the scroll control. Each reply advances the page counter and
 * updates the control, which calls addOnePage to bind rows, and EndDrag requests the next page.
 * UIMyWishItem.ChangeSelectItem must set currentWishData through the static instance before the
 * detail and rating methods run, since they all read it. OnDestroy resets the shared list and page
 * so the next opening starts over.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMyWish : UIBase
{
    public ScrollRect scroll;
    public Transform defaultItem;
    /// <summary>
    /// Same list object as gerenxinxiModel's ownWishList, not a copy, so clearing that list in
    /// OnDestroy empties this one too.
    /// </summary>
    public List<CWishData> m_curlist;
    private ScrollRectControl scrollRect;
    public List<UIMyWishItem> m_listUIActivityItem = new List<UIMyWishItem>();

    public CWishData currentWishData;
    public UIMyWishItem currentWishUIData;
    /// <summary>
    /// Star count picked in the rating panel and read by BtnEcaluateSureOnClick.
    /// </summary>
    int starSelect;
    /// <summary>
    /// Set in Awake; list rows reach this panel through it, so only the latest instance receives
    /// selections.
    /// </summary>
    public static UIMyWish instance;

    void Awake()
    {
        instance = this;
    }

    public void Start()
    {
        m_curlist = gerenxinxiModel.Instance.m_curInfo.ownWishList;
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.OwnWish, ResOwnWish, new object[] { WishModel.Instance.wishPage }, null);
        defaultItem.gameObject.SetActive(false);
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);
        EcaluateStar(1);
    }

    void ResOwnWish(object[] objs, CHttpRes res)
    {
        // The page counter advances only when a reply arrives, so the next EndDrag request asks
        // for the following page.
        WishModel.Instance.wishPage++;
        scrollRect.AddNum(6, m_curlist.Count);
    }

    public void addOnePage(int startIndex, int count)
    {
        for (int i = startIndex; i < startIndex + count; i++)
        {
            // When i equals the current count, Add grows the list so the indexed assignment below
            // has a slot.
            if (i >= m_listUIActivityItem.Count)
            {
                m_listUIActivityItem.Add(scrollRect.goList[i].GetComponent<UIMyWishItem>());
            }
            m_listUIActivityItem[i] = scrollRect.goList[i].GetComponent<UIMyWishItem>();

            // Offset by one, so item 0 goes to sibling position 1 and item 5 to position 6.
            m_listUIActivityItem[i].transform.SetSiblingIndex(i + 1);
            if (m_curlist != null)
            {
                m_listUIActivityItem[i].SetData(m_curlist[i]);
            }
            m_listUIActivityItem[i].gameObject.SetActive(true);
        }
    }

    void EndDrag()
    {
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.OwnWish, ResOwnWish, new object[] { WishModel.Instance.wishPage }, null);
    }

    //打开或关闭详情
    public void OpenAndCloseParticulars(bool open)
    {
        if (open)
        {
            // The detail panel opens only once the first painting's texture has been downloaded;
            // otherwise the call does nothing.
            if (currentWishData.huazuo[0].texture != null)
            {
                PaintingData();
            }
           
        }
        else
        {
            GameObject particulars = transform.Find("Particulars").gameObject;
            particulars.SetActive(false);
        }
    }

    //画作数据
    public void PaintingData()
    {
        GameObject particulars = transform.Find("Particulars").gameObject;
        particulars.SetActive(true);
        transform.Find("Particulars/ImgHuazuo").GetComponent<RawImage>().texture = currentWishData.huazuo[0].texture;

        // The rating button is shown only while the painting's dianzan value is 0.
        if (currentWishData.huazuo[0].dianzan == 0)
        {
            transform.Find("Particulars/BtnEvaluate").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Particulars/BtnEvaluate").gameObject.SetActive(false);
        }

    }

    //打开或关闭评价界面
    public void OpenAndCloseEvaluate(bool open)
    {
        GameObject evaluate = transform.Find("Particulars/Evaluate").gameObject;
        // Resets the stars to one each time the panel opens or closes.
        EcaluateStar(1);
        evaluate.SetActive(open);
    }

    //打开星星评价画作
    public void EcaluateStar(int num)
    {
        GameObject Evaluates = transform.Find("Particulars/Evaluate/Stars").gameObject;
        // Every star is switched off first and then the first num are lit, so with five stars and
        // num 3, stars 0 to 2 show On and 3 to 4 show Off.
        foreach (Transform tran in Evaluates.transform)
        {
            tran.Find("On").gameObject.SetActive(false);
            tran.Find("Off").gameObject.SetActive(true);
        }

        for (int i = 0; i < num; i++)
        {
            Evaluates.transform.GetChild(i).Find("On").gameObject.SetActive(true);
            Evaluates.transform.GetChild(i).Find("Off").gameObject.SetActive(false);
        }


        starSelect = num;

    }

    //评价确认
    public void BtnEcaluateSureOnClick()
    {
        // The local total is raised before the request, whose reply has no handler, so the shown
        // total does not wait for the server.
        currentWishData.huazuo[0].allStar += starSelect;
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.wishEvaluate, null, new object[] { currentWishData.wishID, starSelect }, null);
        OpenAndCloseEvaluate(false);

    }

    void OnDestroy()
    {
        // Clears the shared list and resets the page to 1 so a later instance starts from the
        // first page.
        gerenxinxiModel.Instance.m_curInfo.ownWishList.Clear();
        WishModel.Instance.wishPage = 1;
    }


}
