/*
 * Runs a two-tab panel: the Chengjiu tab has a detail popup and a two-position slide animation,
 * the Saishirongyu tab a scroll list over gerenxinxiModel's m_SaishirongyuList. Start wires the
 * four buttons, opens the Chengjiu tab, loads the description strings, then builds the scroll. The
 * scroll control calls addOnePage to bind list entries to the item objects it holds in goList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIrongyu : UIBase
{
    public GameButton btnChengjiu;
    public GameButton btnSaishirongyu;

    public GameButton btnChengjiu_Right;
    public GameButton btnChengjiu_Left;

    public GameObject chengjiujiemian;
    public GameObject saishijiemian;

    public Animation chengjiuAnim;

    public List<Image> allChengjiuImage = new List<Image>();

    public List<string> allChengjiujieshao = new List<string>();

    public Transform chengjiujieshao;

    bool chengjiu_left = true;

    public ScrollRect scroll;
    public List<UIrongyuItem> m_listUIrongyuItem = new List<UIrongyuItem>();
    public Transform defaultItem;

    public List<CHuazuoData> m_curlist;

    ScrollRectControl scrollRect;

    void Start()
    {
        btnChengjiu.SetClickCallBack(new UnityEngine.Events.UnityAction(ChengjiuOnClick), 0.5f, false);
        btnSaishirongyu.SetClickCallBack(new UnityEngine.Events.UnityAction(SaishirongyuOnClick), 0.5f, false);

        btnChengjiu_Right.SetClickCallBack(new UnityEngine.Events.UnityAction(Chengjiu_RightOnClick), 0.5f, false);
        btnChengjiu_Left.SetClickCallBack(new UnityEngine.Events.UnityAction(Chengjiu_LeftOnClick), 0.5f, false);
        // Calling the handler directly sets the initial on/off state the same way a click would.
        ChengjiuOnClick();

        // Descriptions must be loaded before any ChengjiuReturn call, since it indexes this list.
        ChengjiujieshaoInput();
        m_curlist = gerenxinxiModel.Instance.m_curInfo.m_SaishirongyuList;
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, null);
        // The item count is taken from m_curlist as it stands now, so the model's list must be
        // non-null by Start.
        scrollRect.setItemNum(6, m_curlist.Count);
    }


    void SaishirongyuOnClick()
    {
        btnChengjiu.transform.Find("on").gameObject.SetActive(false);
        btnChengjiu.transform.Find("off").gameObject.SetActive(true);
        btnSaishirongyu.transform.Find("on").gameObject.SetActive(true);
        btnSaishirongyu.transform.Find("off").gameObject.SetActive(false);
        chengjiujiemian.SetActive(false);
        saishijiemian.SetActive(true);
    }
    void ChengjiuOnClick()
    {
        btnChengjiu.transform.Find("on").gameObject.SetActive(true);
        btnChengjiu.transform.Find("off").gameObject.SetActive(false);
        btnSaishirongyu.transform.Find("on").gameObject.SetActive(false);
        btnSaishirongyu.transform.Find("off").gameObject.SetActive(true);
        chengjiujiemian.SetActive(true);
        saishijiemian.SetActive(false);
    }

    void Chengjiu_RightOnClick()
    {

        // The flag blocks repeats: the right button plays chengjiu_left only from the left
        // position, so a second press does nothing until the left button plays chengjiu_right.
        if (chengjiu_left)
        {
            chengjiuAnim.Play("chengjiu_left");
            chengjiu_left = false;
        }
    }

    void Chengjiu_LeftOnClick()
    {
        if (!chengjiu_left)
        {
            chengjiuAnim.Play("chengjiu_right");
            chengjiu_left = true;
        }
    }

    //成就介绍
    public void ChengjiujieshaoInput()
    {
        // Entry i pairs with allChengjiuImage[i] in ChengjiuReturn, so both lists need the same
        // order; twelve entries are added here.
        allChengjiujieshao.Add("首次分享画作");
        allChengjiujieshao.Add("作品入选白银殿堂");
        allChengjiujieshao.Add("作品入选黄金殿堂");
        allChengjiujieshao.Add("作品入选白金殿堂");
        allChengjiujieshao.Add("收藏作品超过200幅");
        allChengjiujieshao.Add("完成十幅像素画");
        allChengjiujieshao.Add("完成十幅简笔画");
        allChengjiujieshao.Add("发表作品超过10幅");
        allChengjiujieshao.Add("发表作品超过100幅");
        allChengjiujieshao.Add("获得1次活动前十名");
        allChengjiujieshao.Add("获得一次活动第一名");
        allChengjiujieshao.Add("作品获赞总数突破10000");
    }

    public void ChengjiuReturn(int i)
    {
        // 99 closes the popup; any other i must be a valid index into both allChengjiuImage and
        // allChengjiujieshao.
        if(i!=99)//显示介绍
        {
            chengjiujieshao.gameObject.SetActive(true);
            chengjiujieshao.Find("tu").GetComponent<Image>().sprite = allChengjiuImage[i].sprite;
            chengjiujieshao.Find("Text").GetComponent<Text>().text = allChengjiujieshao[i];
        }
        else
        {
            chengjiujieshao.gameObject.SetActive(false);
        }
    }

    public void addOnePage(int startIndex, int count)
    {
        for (int i = startIndex; i < startIndex + count; i++)
        {
            // New items are appended, so pages are expected in order with i equal to the current
            // count. For example, with 6 items held and a page of 6 starting at 6, indices 6 to 11
            // are each added in turn.
            if (i >= m_listUIrongyuItem.Count)
            {
                m_listUIrongyuItem.Add(scrollRect.goList[i].GetComponent<UIrongyuItem>());
            }

            m_listUIrongyuItem[i] = scrollRect.goList[i].GetComponent<UIrongyuItem>();
            // Sibling positions start at 1, one past the item's index.
            m_listUIrongyuItem[i].transform.SetSiblingIndex(i + 1);
            if (m_curlist != null)
            {
                m_listUIrongyuItem[i].SetData(m_curlist[i]);
            }
            m_listUIrongyuItem[i].gameObject.SetActive(true);
        }
    }
}
