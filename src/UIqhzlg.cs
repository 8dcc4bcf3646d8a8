/*
 * Opens the UIhuazuozhanshiqu, UIyouyoudiantang and UIactivezhanqu windows from its three main
 * buttons, the common settings from the setting button, and UIMainCity from back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIqhzlg : UIBase
{
    public GameButton m_btnhzzsq;
    public GameButton m_btnyouyoudiantang;
    public GameButton m_btnactiveshow;
    public GameButton m_btnBack;
    public GameButton m_btnSetting;
    void Start()
    {
        m_btnhzzsq.SetClickCallBack(HzzsqOnClick);
        m_btnyouyoudiantang.SetClickCallBack(youyoudiantangOnClick);
        m_btnactiveshow.SetClickCallBack(activeshowOnClick);
        m_btnBack.SetClickCallBack(BackOnClick);
        m_btnSetting.SetClickCallBack(SettingOnClick);
    }

    void HzzsqOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIhuazuozhanshiqu");
    }

    void youyoudiantangOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIyouyoudiantang");
    }

    void activeshowOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIactivezhanqu");
    }

    void BackOnClick()
    {
        // GameObject.Find only sees active objects, so back is ignored while an active object with
        // any of these three names exists.
        if (GameObject.Find("huazuozhanqu") || GameObject.Find("youyoudiantang") || GameObject.Find("huodongzhanqu")) return;
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIMainCity");
    }

    void SettingOnClick()
    {
        gerenxinxiModel.Instance.SetingCommon();
    }
}
