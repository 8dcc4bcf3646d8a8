/*
 * Shows one activity-history entry. SetData keeps the entry and passes it to the UIHuazuoBase
 * display through SetDataBase. A click hands the stored entry, cast back, to action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIactivityLishiItem : UIHuazuoBase
{
    public GameButton m_btnItem;
    //活动历史的第几个物品
    public int id;
    public Action<CActivityHistory> action;

    // Use this for initialization
    void Start()
    {
        m_btnItem.SetClickCallBack(BtnItemOnClick);
    }

    void BtnItemOnClick()
    {
        action((CActivityHistory)m_data);
    }


    public void SetData(ref CActivityHistory data)
    {
        m_data = data;
        // A ref argument must match the parameter type exactly, so the entry is first copied into
        // a CHuazuoData variable.
        CHuazuoData baseData = data;
        SetDataBase(ref baseData);
    }
}
