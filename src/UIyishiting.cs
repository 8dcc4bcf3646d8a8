/*
 * A menu window whose Start attaches click handlers to five buttons, each with the same 0.5f
 * second argument. The announcement, customer-service and back buttons open windows by name
 * through UIManager, while settings goes through gerenxinxiModel.
 */
using Foundation;
using Foundation.Asyncs;
using Foundation.Core;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;
using UnityEngine.UI;

public class UIyishiting : UIBase
{
    public GameButton m_btnliuyanban;
    public GameButton m_btngonggaolan;
    public GameButton m_btnkefu;
    public GameButton m_btnBack;
    public GameButton m_btnSetting;

    void Start()
    {
        m_btnliuyanban.SetClickCallBack(liuyanbanOnClick, 0.5f);
        m_btngonggaolan.SetClickCallBack(gonggaolanOnClick, 0.5f);
        m_btnkefu.SetClickCallBack(kefuOnClick, 0.5f);
        m_btnBack.SetClickCallBack(backOnClick, 0.5f);
        m_btnSetting.SetClickCallBack(SettingOnClick, 0.5f);
    }

    void liuyanbanOnClick()
    {
    }
    void gonggaolanOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UIgonggao");
    }
    void kefuOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UIkefu");
    }
    void backOnClick()
    {
        // Back opens "UI/UIMainCity" through UIManager rather than destroying this window itself.
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIMainCity");
    }
    void SettingOnClick()
    {
        gerenxinxiModel.Instance.SetingCommon();
    }
}
