using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes paged scroll lists: a ScrollRectControl on the ScrollRect's object, bound to its vertical scrollbar.
/// </summary>
public class ScrollerManager
{
    private static ScrollerManager ins;

    public static ScrollerManager Ins
    {
        get
        {
            if (ins == null)
            {
                ins = new ScrollerManager();
            }
            return ins;
        }
    }

    public ScrollRectControl createScroll(ScrollRect sr, GameObject defaultItem, GameObject itemParent, AddOnePageCallBack cb, Action endDrag = null)
    {
        ScrollRectControl control = sr.gameObject.AddComponent<ScrollRectControl>();
        control.init(sr, defaultItem, itemParent, sr.verticalScrollbar, cb, endDrag);
        return control;
    }
}
