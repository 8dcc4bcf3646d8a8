/*
 * Shows the user's Shoucang lists in three tabs, jianbihua, ziyouhua and xiangsuhua, each backed
 * by a list in gerenxinxiModel and a page counter on UIgerenxinxi. SelectList sends the page
 * request for a tab. Its response handler resets or advances the counter and calls ChangeTag,
 * which highlights the tab and sizes the shared scroll from the model's list. Dragging to the end
 * calls EndDrag, which asks for the next page and grows the scroll. ChangeTag sends no request
 * itself, so it shows whatever the model holds when it runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
public class UIshoucang : UIBase
{
    public enum ETagType
    {
        jianbihua = 0,    //简笔画
        ziyouhua,    //自由画
        xiangsuhua,    //像素画
    }
    public ScrollRect scroll;
    public List<UIshoucangItem> m_listUIshoucangItem = new List<UIshoucangItem>();
    public Transform defaultItem;

    public List<CHuazuoData> m_curlist;

    public Sprite[] sprites;

    ScrollRectControl scrollRect;

    private ETagType TagType;

    void Start()
    {
        defaultItem.gameObject.SetActive(false);
        // EndDrag is passed as the drag-end callback, which drives paging.
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, this.EndDrag);
        ChangeTag(ETagType.jianbihua);
    }
    public float speedInTV = 8f;
    bool tvKey = true;
    void Update()
    {
    }

    public void addOnePage(int startIndex, int count)
    {
        for (int i = startIndex; i < startIndex + count; i++)
        {
            // Items are appended, so a page is expected to start at the current item count.
            if (i >= m_listUIshoucangItem.Count)
            {
                m_listUIshoucangItem.Add(scrollRect.goList[i].GetComponent<UIshoucangItem>());
            }

            m_listUIshoucangItem[i] = scrollRect.goList[i].GetComponent<UIshoucangItem>();
            m_listUIshoucangItem[i].transform.SetSiblingIndex(i + 1);
            if (m_curlist != null)
            {
                // The element is copied into a local because a list indexer cannot be passed by
                // ref.
                CHuazuoData cHuazuoData = m_curlist[i];
                m_listUIshoucangItem[i].SetData(ref cHuazuoData);
            }
            m_listUIshoucangItem[i].gameObject.SetActive(true);
        }
    }

    public void ChangeTag(ETagType tagType, bool isEnd = false)
    {
        TagType = tagType;
        // Both shared sprites are set on every tab change, so sprites needs at least two entries.
        gerenxinxiModel.Instance.textbg = sprites[0];
        gerenxinxiModel.Instance.frame = sprites[1];
        switch (tagType)
        {
            case ETagType.jianbihua:
                m_curlist = gerenxinxiModel.Instance.m_curInfo.m_ShoucangListJianbihua;
                ShoucangChange("jianbihua");
                break;
            case ETagType.ziyouhua:
                m_curlist = gerenxinxiModel.Instance.m_curInfo.m_ShoucangListZiyouhua;
                ShoucangChange("ziyouhua");
                break;
            case ETagType.xiangsuhua:
                m_curlist = gerenxinxiModel.Instance.m_curInfo.m_ShoucangListXiangsuhua;
                ShoucangChange("xiangsuhua");
                break;
            default:
                break;
        }
        // A null list leaves the scroll as it was, though the tab highlight has already changed.
        if (m_curlist == null)
            return;
        // isEnd comes only from the end-drag handlers and uses AddNum; first-page loads use
        // setItemNum instead.
        if (isEnd) 
        {
            scrollRect.AddNum(6, m_curlist.Count);
        }
        else
        {
            scrollRect.setItemNum(6, m_curlist.Count);
        }
    }

    public void ResGerenJEM(object[] obj, CHttpRes cht)
    {
        // A first-page response sets the counter to 1, so the next end drag asks for page 2.
        UIgerenxinxi.instance.m_gerenJPageNum = 1;
        ChangeTag(ETagType.jianbihua);
    }
    public void ResGerenJEMEndDrag(object[] obj, CHttpRes cht)
    {
        // The counter moves only when the response arrives: with the counter at 3, EndDrag asks
        // for page 4 and this handler then sets the counter to 4.
        UIgerenxinxi.instance.m_gerenJPageNum = UIgerenxinxi.instance.m_gerenJPageNum + 1;
        ChangeTag(ETagType.jianbihua, true);
    }
    public void ResGerenZEM(object[] obj, CHttpRes cht)
    {
        UIgerenxinxi.instance.m_gerenZPageNum = 1;
        ChangeTag(ETagType.ziyouhua);
    }
    public void ResGerenZEMEndDrag(object[] obj, CHttpRes cht)
    {
        UIgerenxinxi.instance.m_gerenZPageNum = UIgerenxinxi.instance.m_gerenZPageNum + 1;
        ChangeTag(ETagType.ziyouhua, true);
    }

    public void ResGerenXEM(object[] obj, CHttpRes cht)
    {
        UIgerenxinxi.instance.m_gerenXPageNum = 1;
        ChangeTag(ETagType.xiangsuhua);
    }

    public void ResGerenXEMEndDrag(object[] obj, CHttpRes cht)
    {
        UIgerenxinxi.instance.m_gerenXPageNum = UIgerenxinxi.instance.m_gerenXPageNum + 1;
        ChangeTag(ETagType.xiangsuhua, true);
    }

    /// <summary>
    /// Dragging to the end requests the page after the last one loaded for the tab.
    /// </summary>
    private void EndDrag()
    {
        if (TagType == ETagType.jianbihua)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.gerenJ, ResGerenJEMEndDrag, new object[] { UIgerenxinxi.instance.m_gerenJPageNum + 1 });
        }
        else if (TagType == ETagType.ziyouhua)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.gerenZ, ResGerenZEMEndDrag, new object[] { UIgerenxinxi.instance.m_gerenZPageNum + 1 });
        }
        else if (TagType == ETagType.xiangsuhua)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.gerenX, ResGerenXEMEndDrag, new object[] { UIgerenxinxi.instance.m_gerenXPageNum + 1 });
        }
    }

    public void SelectList(string name)
    {
        if (name.Equals("jianbihua"))
        {
            // On page 1 the model's list is emptied before the request; later pages leave existing
            // entries in place.
            if (UIgerenxinxi.instance.m_gerenJPageNum == 1)
            {
                gerenxinxiModel.Instance.m_curInfo.m_ShoucangListJianbihua.Clear();
            }
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.gerenJ, ResGerenJEM, new object[] { UIgerenxinxi.instance.m_gerenJPageNum });
        }
        else if (name.Equals("ziyouhua"))
        {
            if (UIgerenxinxi.instance.m_gerenZPageNum == 1)
            {
                gerenxinxiModel.Instance.m_curInfo.m_ShoucangListZiyouhua.Clear();
            }
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.gerenZ, ResGerenZEM, new object[] { UIgerenxinxi.instance.m_gerenZPageNum });
        }
        else
        {
            if (UIgerenxinxi.instance.m_gerenXPageNum == 1)
            {
                gerenxinxiModel.Instance.m_curInfo.m_ShoucangListXiangsuhua.Clear();
            }
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.gerenX, ResGerenXEM, new object[] { UIgerenxinxi.instance.m_gerenXPageNum });
        }

    }


    public void ShoucangChange(string name)
    {
        // The first three children must be the tab buttons, each named after its tab string and
        // holding on and off children; all are turned off, then the matching one on.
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
