/*
 * Grows a ScrollRect's item list one page at a time as the user drags past the end, reusing pooled
 * item GameObjects. init wires in the view, the template and the callback; setItemNum starts from
 * zero, while AddNum continues from the current count. OnDrag notes when the scrollbar reaches 0,
 * and OnEndDrag then adds a page and leaves the view Unrestricted. Update forwards the saved
 * end-drag once the content height changes, so elastic snapping resumes. Items are destroyed when
 * the view becomes inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
public class ScrollRectControl : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    /// <summary>
    /// Items in creation order, where index i holds item i; items past the current count are kept
    /// but deactivated.
    /// </summary>
    public List<GameObject> goList { get; private set; }//滑动的物体

    
    public ScrollRect scrollRect;
    //默认子滑动组件
    public GameObject defaultItem;
    //滑动子组件的父物体
    public GameObject itemParent;
    //右边滑动条，不做参考
    public Scrollbar bar;
    //一次显示下几个
    public int perpageNum = 5;
    //下面共有几个
    public int totalNum = 100;

    //回调函数参数是 在scrollrect组件已经有的第一个位置currentNum 和新增的个数
    private AddOnePageCallBack addOnePageCB;
    /// <summary>
    /// Must run before setItemNum or AddNum.
    /// </summary>
    public void init(ScrollRect scrollRectv, GameObject defaultItemv, GameObject itemParentv, Scrollbar barv,
        AddOnePageCallBack addOnePageCBv, Action endAction = null)
    {
        scrollRect = scrollRectv;
        scrollRect.movementType = ScrollRect.MovementType.Elastic;
        scrollRect.elasticity = 0.1f;
        defaultItem = defaultItemv;
        itemParent = itemParentv;
        bar = barv;
        addOnePageCB = addOnePageCBv;
        m_ActEnd = endAction;
    }

    /// <summary>
    /// Restarts the count at 0 and shows the first page, reusing pooled items.
    /// </summary>
    public void setItemNum(int perpageNumv, int totalNumv)
    {
        perpageNum = perpageNumv;
        totalNum = totalNumv;
        currentNum = 0;
        addOnePage();
    }
    /// <summary>
    /// Keeps currentNum and adds the next page, for example after the total has grown.
    /// </summary>
    public void AddNum(int perpageNumv, int totalNumv)
    {
        perpageNum = perpageNumv;
        totalNum = totalNumv;
        addOnePage();
    }

    void clickBtn()
    {
        if (bar != null)
            bar.value = 1;

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Unrestricted lets the content move freely during the drag; OnEndDrag or Update set
        // Elastic back.
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        mEndDragEventData = eventData;
        // needNew is cleared after a page is added, so m_ActEnd below runs only when the end was
        // reached with currentNum already at totalNum.
        if (needNew && currentNum < totalNum)
        {
            // This is the content height before the page is added; Update waits for it to change
            // before releasing the drag.
            mScrollItemsHeight = itemParent.GetComponent<RectTransform>().sizeDelta.y;
            addOnePage();
            needNew = false;
        }
        else
        {
            scrollRect.movementType = ScrollRect.MovementType.Elastic;
            scrollRect.elasticity = 0.1f;
            scrollRect.OnEndDrag(eventData);
        }
        if (needNew && m_ActEnd != null)
        {
            m_ActEnd();
        }
    }

    Action m_ActEnd;

    bool needNew;
    //目前totalnum个中，已经有currentNum个在上面了。
    int currentNum = 0;

    //一页一页翻
    void addOnePage()
    {
        if (defaultItem == null || itemParent == null)
        {
            return;
        }
        if (currentNum >= totalNum)
        {
            //totalNum==0时，把原来的东西删了
            if (totalNum == 0)
            {
                if (goList == null)
                {
                    return;
                }
                for (int i = 0; i < goList.Count; i++)
                {
                    if (goList[i] != null)
                    {
                        goList[i].SetActive(false);
                    }
                }
            }
            return;
        }

        int addNum = 0;
         
        // The last page can be partial: with totalNum 12, perpageNum 5 and currentNum 10, addNum
        // is 2.
        if (currentNum + perpageNum > totalNum)
        {
            addNum = totalNum - currentNum;
        }
        else
        {
            addNum = perpageNum;
        }

        for (int i = currentNum; i < currentNum + addNum; i++)
        {
            if (goList == null)
            {
                goList = new List<GameObject>();
            }
            if (i >= goList.Count)
            {
                GameObject go = Instantiate(defaultItem);
                go.transform.SetParent(itemParent.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                goList.Add(go);
            }
            goList[i].SetActive(true);
        }

        //多的要消除
        for (int i = currentNum + addNum; i < goList.Count; i++)
        {
            goList[i].SetActive(false);
        }
           
        if (addOnePageCB != null)
        {
            // The callback gets the first new index and the count, here 10 and 2, and fills those
            // items.
            addOnePageCB(currentNum, addNum);
        }

        currentNum += addNum;

        mScrollItemNumChanged = addNum > 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Runs on every drag event and becomes true once the scrollbar value is at or below 0.
        needNew = bar.value <= 0;
    }

    bool lastActiveValue;
    bool mScrollItemNumChanged;
    float mScrollItemsHeight;
    PointerEventData mEndDragEventData;
    public void Update()
    {
        if (scrollRect == null)
        {
            return;
        }
        if (mScrollItemNumChanged && mEndDragEventData != null)
        {
            float height = itemParent.GetComponent<RectTransform>().sizeDelta.y;
            // The new height shows up only after layout, so the stored end-drag event is forwarded
            // once, at that point.
            if (height != mScrollItemsHeight)//如果高度变化，顺便恢复滑动
            {
                scrollRect.movementType = ScrollRect.MovementType.Elastic;
                scrollRect.elasticity = 0.1f;
                scrollRect.OnEndDrag(mEndDragEventData);
                mScrollItemNumChanged = false;
            }
        }

        //发现物体关闭的时候，删除自己的东西
        if (lastActiveValue && scrollRect.gameObject.activeInHierarchy)
        {
            return;
        }
        else if (lastActiveValue && !scrollRect.gameObject.activeInHierarchy)
        {
            // The view was active last frame and is inactive now, so all items are destroyed;
            // nothing happens before the view has been seen active once.
            DisPose();
        }
        lastActiveValue = scrollRect.gameObject.activeInHierarchy;
    }

    public void DisPose()
    {
        // Destroys all pooled items and resets the count, so the next setItemNum builds them again
        // from defaultItem.
        for (int i = 0; goList != null && i < goList.Count; i++)
            DestroyImmediate(goList[i], true);
        if (goList != null)
            goList.Clear();
        currentNum = 0;
    }
}
