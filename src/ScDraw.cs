/*
 * Drives the drawing-video list page. Start builds a scroll through ScrollerManager, giving it
 * addOnePage and EndDrag as callbacks, and takes its data from ShipinModel.Instance.m_listDraw.
 * Each page binds pooled DrawItem objects to that list by index, and JudgeAllItem refreshes lock
 * and thumbnail state on every item collected so far. The delete confirmation goes through the
 * parent check window before UIshipinguan.DeleteVideo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 绘画视频列表页面
/// addOnePage 将数据根据item序号赋值
/// </summary>
public class ScDraw : MonoBehaviour {
    public ScrollRect scroll; //滑动视图
    public Transform defaultItem; //默认项
    public static ScDraw instance;
    bool tvKey=true;
    /// <summary>
    /// Grows as pages load; index i always matches scrollRect.goList[i] and m_curlist[i].
    /// </summary>
    public List<DrawItem> m_listUIDrawItem = new List<DrawItem>();  
    private List<CShipinData> m_curlist; //当队列表
    private ScrollRectControl scrollRect;
    public float speedInTV = 10; 
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);
        m_curlist = ShipinModel.Instance.m_listDraw;
        defaultItem.gameObject.SetActive(false);
    }

    void Update()
    {

    }
    /// <summary>
    /// 添加item
    /// </summary>
    /// <param name="startIndex">开始index</param>
    /// <param name="count">添加个数</param>
    void addOnePage(int startIndex, int count)//增加物体 加载数据
    {
        for (int i = startIndex; i < startIndex + count; i++)
        {
            // The first time an index is reached the list grows by one, so the assignment below
            // never goes out of range.
            if (i >= m_listUIDrawItem.Count)
            {
                m_listUIDrawItem.Add(scrollRect.goList[i].GetComponent<DrawItem>());
            }
            m_listUIDrawItem[i] = scrollRect.goList[i].GetComponent<DrawItem>();
            // Offset by one from the data index, e.g. item 0 goes to sibling position 1.
            m_listUIDrawItem[i].transform.SetSiblingIndex(i + 1);
            // m_curlist is set in Start after createScroll, so a page built before then fills
            // without data; otherwise i must stay below the list's length.
            if (m_curlist != null)
            {
                m_listUIDrawItem[i].SetData(m_curlist[i]);
            }
            m_listUIDrawItem[i].gameObject.SetActive(true);
        }
        // The first page (startIndex 0) skips the refresh; later pages refresh every collected
        // item.
        if(startIndex!=0)
        {
            JudgeAllItem(false);
        }
    }
    /// <summary>
    /// 拖拽Item
    /// </summary>
    public void Drag()
    {
        // Runs Start directly when the scroll hasn't been built yet, which also assigns m_curlist.
        if (!scrollRect)
        {
            Start();
        }
        scrollRect.setItemNum(8, m_curlist.Count);
    }

    /// <summary>
    /// 结束拖拽
    /// </summary>
    void EndDrag()
    {
        scrollRect.AddNum(8, m_curlist.Count);
        JudgeAllItem(false);
    }
    /// <summary>
    /// 刷新整个页面
    /// 1、预览图判断
    /// 2、下载按钮判断
    /// 3、付费按钮判断
    /// bool值判断是否是从下载过来
    /// </summary>
    public void JudgeAllItem(bool btnOnClick)
    {
        foreach (var item in m_listUIDrawItem)
        {
            // true also re-reads each item's download state; false only reapplies lock and
            // thumbnail.
            if (btnOnClick)
            {
                item.JudgeDownLoad();
            }
            item.JudgeNeedPay();
            item.ThumbDownLoad();
        }
    }
    /// <summary>
    /// 确认删除
    /// </summary>
    public void BtnVideoDeleteAffirmOnclick(bool sure)
    {
        if (sure)
        {
            PlayerPrefs.SetInt("ParentType", 55);
            // isTimeControl false makes SuccessPass act on ParentType 55, which sets canDelete to
            // true.
            GameObject go = CSingleton<UIManager>.Instance.PopWindow("UIPatriarchControl");
            go.GetComponent<UIPatriarchControl>().isTimeControl = false;
            // Called right after the window opens, while canDelete is still false from
            // BtnDeleteOnClick.
            UIshipinguan.instance.DeleteVideo();
            transform.Find("VideoDeleteAffirm").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("VideoDeleteAffirm").gameObject.SetActive(false);
        }        
    }
}
