/*
 * Binds the back, share, collect and like buttons of an artwork view to this component's click
 * handlers in Start; the component keeps no other state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIhuazuoItemShow : MonoBehaviour
{
    public GameButton m_btnShare;
    public GameButton m_btnShoucang;
    public GameButton m_btnDianzan;
    public GameButton m_btnBack;
    void Start ()
    {
        m_btnBack.SetClickCallBack(BackOnClick);
        m_btnShare.SetClickCallBack(ShareOnClick);
        m_btnShoucang.SetClickCallBack(ShoucangOnClick);
        m_btnDianzan.SetClickCallBack(DianzanOnClick);
    }

    void BackOnClick()
    {

    }

    void ShareOnClick()
    {

    }

    void ShoucangOnClick()
    {

    }

    void DianzanOnClick()
    {

    }
}
