/*
 * Shows the user's cloud-stored works in one of three categories inside a pooled scroll list.
 * Start registers addOnePage and EndDrag with ScrollerManager, then SelectList requests the first
 * page. Each HTTP response handler updates a page counter on UIgerenxinxi.instance and calls
 * ChangeTag. ChangeTag points m_curlist at the matching model list, highlights the tab and sizes
 * the scroll, which then calls addOnePage to bind entries to pooled items. Because the page
 * counters live on UIgerenxinxi, that instance must exist before any request or response.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICloud : UIBase
{
    /// <summary>
    /// Indexed the same way as scrollRect.goList, so entry i wraps pooled object i.
    /// </summary>
    public List<UIzuopinItem> m_listUIzuopinItem = new List<UIzuopinItem>();

    public ScrollRect scroll;
    public Transform defaultItem;
    /// <summary>
    /// References the model's list for the active category rather than a copy, so entries added to
    /// the model are visible here.
    /// </summary>
    public List<CHuazuoData> m_curlist;

    public Sprite[] sprites;
    private ScrollRectControl scrollRect;
    private ETagType TagType;
    public float speedInTV = 8;
    private bool tvKey = true;

    // Use this for initialization
    private void Start()
    {
        // ChangeTag reads entries 0 and 1, so this folder must yield at least two sprites before
        // any response arrives.
        sprites = Resources.LoadAll<Sprite>("huazuozhanshiquFrame");
        defaultItem.gameObject.SetActive(false);
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);
        SelectList("jianbihua");
    }

    // Update is called once per frame
    private void Update()
    {

    }
    public void ResGerenJEM(object[] obj, CHttpRes cht)
    {
        // A first-page response restarts the counter and rebuilds the scroll instead of appending
        // to it.
        UIgerenxinxi.instance.m_gerenJPageNum = 1;
        ChangeTag(ETagType.jianbihua);
    }

    public void ResGerenJEMEndDrag(object[] obj, CHttpRes cht)
    {
        // The counter advances only after the reply arrives, so it stays equal to the last page
        // loaded, and EndDrag's +1 names the next one.
        UIgerenxinxi.instance.m_gerenJPageNum++;
        ChangeTag(ETagType.jianbihua, true);
    }

    public void ResGerenZEM(object[] obj, CHttpRes cht)
    {
        UIgerenxinxi.instance.m_gerenZPageNum = 1;
        ChangeTag(ETagType.ziyouhua);
    }

    public void ResGerenZEMEndDrag(object[] obj, CHttpRes cht)
    {
        UIgerenxinxi.instance.m_gerenZPageNum++;
        ChangeTag(ETagType.ziyouhua, true);
    }

    public void ResGerenXEM(object[] obj, CHttpRes cht)
    {
        UIgerenxinxi.instance.m_gerenXPageNum = 1;
        ChangeTag(ETagType.xiangsuhua);
    }

    public void ResGerenXEMEndDrag(object[] obj, CHttpRes cht)
    {
        UIgerenxinxi.instance.m_gerenXPageNum++;
        ChangeTag(ETagType.xiangsuhua, true);
    }

    public void addOnePage(int startIndex, int count)
    {
        // For startIndex 6 and count 6, this binds indices 6 to 11 and places them at sibling
        // slots 7 to 12, one past their index.
        for (int i = startIndex; i < startIndex + count; i++)
        {
            // The list grows only by appending, so indices must be visited in order from its
            // current end; the assignment below then replaces any older entry at i.
            if (i >= m_listUIzuopinItem.Count)
            {
                m_listUIzuopinItem.Add(scrollRect.goList[i].GetComponent<UIzuopinItem>());
            }
            m_listUIzuopinItem[i] = scrollRect.goList[i].GetComponent<UIzuopinItem>();
            m_listUIzuopinItem[i].transform.SetSiblingIndex(i + 1);
            if (m_curlist != null)
            {
                // m_curlist must hold at least startIndex + count entries, or this index throws.
                CHuazuoData tmp = m_curlist[i];
                m_listUIzuopinItem[i].SetData(ref tmp);
            }
            m_listUIzuopinItem[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Dragging to the end requests the page after the last one loaded for the category.
    /// </summary>
    private void EndDrag()
    {
        if (TagType == ETagType.jianbihua)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.PersonJ, ResGerenJEMEndDrag, new object[1] { UIgerenxinxi.instance.m_gerenJPageNum + 1 });
        }
        else if (TagType == ETagType.ziyouhua)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.PersonZ, ResGerenZEMEndDrag, new object[1] { UIgerenxinxi.instance.m_gerenZPageNum + 1 });
        }
        else if (TagType == ETagType.xiangsuhua)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.PersonX, ResGerenXEMEndDrag, new object[1] { UIgerenxinxi.instance.m_gerenXPageNum + 1 });
        }
    }

    public enum ETagType
    {
        jianbihua,
        ziyouhua,
        xiangsuhua
    }
    /// <summary>
    /// isEnd picks AddNum, used by the page-append handlers, over setItemNum, used when a category
    /// restarts from page one; both receive 6 and the list size.
    /// </summary>
    public void ChangeTag(ETagType tagType, bool isEnd = false)
    {
        TagType = tagType;

        gerenxinxiModel.Instance.textbg = sprites[0];
        gerenxinxiModel.Instance.frame = sprites[1];

        switch (tagType)
        {
            case ETagType.jianbihua:
                m_curlist = gerenxinxiModel.Instance.m_curInfo.m_ZuopinListJianbihua;
                ZuopinChange("jianbihua");
                break;
            case ETagType.ziyouhua:
                m_curlist = gerenxinxiModel.Instance.m_curInfo.m_ZuopinListZiyouhua;
                ZuopinChange("ziyouhua");
                break;
            case ETagType.xiangsuhua:
                m_curlist = gerenxinxiModel.Instance.m_curInfo.m_ZuopinListXiangsuhua;
                ZuopinChange("xiangsuhua");
                break;
        }
        // A missing model list leaves the scroll as it was, although TagType and the tab highlight
        // have already changed.
        if (m_curlist == null)
        {
            return;
        }
        if (isEnd)
        {
            scrollRect.AddNum(6, m_curlist.Count);
        }
        else
        {
            scrollRect.setItemNum(6, m_curlist.Count);
        }
    }


    /// <summary>
    /// Any name other than the first two selects the third category. The model list is emptied only
    /// when page one is requested, so a later page adds to what is already there.
    /// </summary>
    public void SelectList(string name)
    {
        if (name.Equals("jianbihua"))
        {
            if (UIgerenxinxi.instance.m_gerenJPageNum == 1)
            {
                gerenxinxiModel.Instance.m_curInfo.m_ZuopinListJianbihua.Clear();
            }
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.PersonJ, ResGerenJEM, new object[1] { UIgerenxinxi.instance.m_gerenJPageNum });
        }
        else if (name.Equals("ziyouhua"))
        {
            if (UIgerenxinxi.instance.m_gerenZPageNum == 1)
            {
                gerenxinxiModel.Instance.m_curInfo.m_ZuopinListZiyouhua.Clear();
            }
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.PersonZ, ResGerenZEM, new object[1] { UIgerenxinxi.instance.m_gerenZPageNum });
        }
        else
        {
            if (UIgerenxinxi.instance.m_gerenXPageNum == 1)
            {
                gerenxinxiModel.Instance.m_curInfo.m_ZuopinListXiangsuhua.Clear();
            }
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.PersonX, ResGerenXEM, new object[1] { UIgerenxinxi.instance.m_gerenXPageNum });
        }
    }


    public void ZuopinChange(string name)
    {
        // Expects the first three children to be tabs named after the categories, each with on and
        // off children. All three are switched off, then the one whose name matches is switched
        // on, so an unknown name leaves every tab off.
        for (int i = 0; i < 3; i++)
        {
            transform.GetChild(i).Find("on").gameObject.SetActive(false);
            transform.GetChild(i).Find("off").gameObject.SetActive(true);
            if (name.Equals(transform.GetChild(i).name))
            {
                transform.GetChild(i).Find("on").gameObject.SetActive(true);
                transform.GetChild(i).Find("off").gameObject.SetActive(false);
            }
        }

    }
}
