/*
 * Controls the publish panel for the picture held in HuazuoManage. Start listens for the
 * NetWorkError event, shows the button group and binds the upload and retry buttons. An upload
 * posts the stored texture, track and tag through HuazuoModel, adds the wish ID when ifWish is
 * set, and sets uping and the Uping overlay. ResPostHuazuo or NetWorkError later clears uping and
 * shows the Success or Defeate child of success. num counts remaining uploads, so after one
 * success further upload taps only show UpFinish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPublish : MonoBehaviour {
    public GameObject buttons;
    public GameObject success;
    public GameObject show;
    public GameObject Uping;
    public GameObject UpFinish;
    public GameObject NeedLoad;
    public GameObject noWifi;
    public GameButton upButton;
    public GameButton reTry;

    public bool uping;
    public float delay = 5;
    public int num = 1;

    // Use this for initialization
    void Start () {
        // Paired with the removal in OnDestroy.
        EventCore.addRMetaEventListener("NetWorkError", NetWorkError);

        ShowPublish(0);
        upButton.SetClickCallBack(UpBtnOnClick, 0.2f, false);
        reTry.SetClickCallBack(ReTryOnClic, 0.2f, false);

    }

    public void wxSpaceOnClic()
    {
        // Both share handlers store a different ParentType (22 or 33) before opening the same
        // UIPatriarchControl window with time control off.
        PlayerPrefs.SetInt("ParentType", 22);
        GameObject go = CSingleton<UIManager>.Instance.PopWindow("UIPatriarchControl");
        go.GetComponent<UIPatriarchControl>().isTimeControl = false;
    }

    public void wxFriendOnClic()
    {
        PlayerPrefs.SetInt("ParentType", 33);
        GameObject go = CSingleton<UIManager>.Instance.PopWindow("UIPatriarchControl");
        go.GetComponent<UIPatriarchControl>().isTimeControl = false;
    }

    private void NetWorkError(RMetaEvent e)
    {
        Debug.Log("wangluocuowu");
        // Shows the same failure view as a non-zero result, but leaves the buttons group as it is
        // instead of calling ShowPublish(1).
        success.SetActive(true);
        show.SetActive(false);
        success.transform.Find("Success").gameObject.SetActive(false);
        success.transform.Find("Defeate").gameObject.SetActive(true);
        uping = false;
        Uping.SetActive(false);
    }

    void ReTryOnClic()
    {
        // Unlike UpBtnOnClick, retry skips the network, token and num checks and posts whenever no
        // upload is pending.
        if (!uping)
        {
            // A null ifWish posts a plain picture; otherwise the overload that takes wishID is
            // used.
            if (HuazuoManage.Instance.ifWish == null)
            {
                //存储画友
                HuazuoModel.Instance.PostHuazuo(HuazuoManage.Instance.m_texture, HuazuoManage.Instance.m_strTrank,
               HuazuoManage.Instance.m_type, string.Empty, "ttttttt", string.Empty, ResPostHuazuo);
            }
            else
            {
                HuazuoModel.Instance.PostHuazuo(HuazuoManage.Instance.m_texture, HuazuoManage.Instance.m_strTrank,
                       HuazuoManage.Instance.m_type, string.Empty, "ttttttt", string.Empty, HuazuoManage.Instance.ifWish.wishID, ResPostHuazuo);
            }

            // uping blocks further posts until ResPostHuazuo or NetWorkError clears it.
            uping = true;
            Uping.SetActive(true);
        }
    }

    void UpBtnOnClick()
    {
        // Checks run in order: no network shows noWifi, a missing token shows NeedLoad, and only
        // then is posting considered.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            noWifi.SetActive(true);
            return;
        }
        if (string.IsNullOrEmpty(CSingleton<HttpNetWorkMgr>.Instance.m_strToken))
        {
            NeedLoad.SetActive(true);
            return;
        }
            // num starts at 1 and drops only on success. After one successful publish, or while a
            // post is pending, the tap goes to UpFinishIE instead.
            if (num > 0 && !uping)
        {
            if (HuazuoManage.Instance.ifWish == null)
            {
                //存储画友
                HuazuoModel.Instance.PostHuazuo(HuazuoManage.Instance.m_texture, HuazuoManage.Instance.m_strTrank,
               HuazuoManage.Instance.m_type, string.Empty, "ttttttt", string.Empty, ResPostHuazuo);
            }
            else
            {
                HuazuoModel.Instance.PostHuazuo(HuazuoManage.Instance.m_texture, HuazuoManage.Instance.m_strTrank,
                       HuazuoManage.Instance.m_type, string.Empty, "ttttttt", string.Empty, HuazuoManage.Instance.ifWish.wishID, ResPostHuazuo);
            }

            uping = true;
            Uping.SetActive(true);
        }
        else
        {
            StartCoroutine(UpFinishIE());
            return;
        }
    }

    private void ResPostHuazuo(CHttpRes res)
    {
        // flat 0 means success: the wish link is cleared so a later post is a plain one, and num
        // drops.
        if (res.flat==0)
        {
            HuazuoManage.Instance.ifWish = null;
            num--;
            success.SetActive(true);
            show.SetActive(false);
            success.transform.Find("Success").gameObject.SetActive(true);
            success.transform.Find("Defeate").gameObject.SetActive(false);
            uping = false;
            Uping.SetActive(false);
            // Both branches end with ShowPublish(1), which hides the buttons group.
            ShowPublish(1);
        }
        else
        {
            success.SetActive(true);
            show.SetActive(false);
            success.transform.Find("Success").gameObject.SetActive(false);
            success.transform.Find("Defeate").gameObject.SetActive(true);
            uping = false;
            Uping.SetActive(false);
            ShowPublish(1);
        }
        
    }

    // Update is called once per frame
    void Update () {
        
    }

    

    private void OnDestroy()
    {
        // Removes the handler registered in Start.
        EventCore.removeRMetaEventListener("NetWorkError", NetWorkError);

    }


    /// <summary>
    /// 0 shows buttons, 1 shows the result panel and 2 shows show; any other value changes nothing.
    /// </summary>
    public void ShowPublish(int i)
    {
        if (i == 0)
        {
            buttons.SetActive(true);
            success.SetActive(false);
            show.SetActive(false);
        }else if(i==1)
        {
            buttons.SetActive(false);
            success.SetActive(true);
            show.SetActive(false);
        }else if(i==2)
        {
            buttons.SetActive(false);
            success.SetActive(false);
            show.SetActive(true);
        }
    }

    /// <summary>
    /// Posts exactly as ReTryOnClic does, as a public entry point.
    /// </summary>
    public void Uploading()
    {
        if (!uping)
        {
            if (HuazuoManage.Instance.ifWish == null)
            {
                //存储画友
                HuazuoModel.Instance.PostHuazuo(HuazuoManage.Instance.m_texture, HuazuoManage.Instance.m_strTrank,
               HuazuoManage.Instance.m_type, string.Empty, "ttttttt", string.Empty, ResPostHuazuo);
            }
            else
            {
                HuazuoModel.Instance.PostHuazuo(HuazuoManage.Instance.m_texture, HuazuoManage.Instance.m_strTrank,
                       HuazuoManage.Instance.m_type, string.Empty, "ttttttt", string.Empty, HuazuoManage.Instance.ifWish.wishID, ResPostHuazuo);
            }
            uping = true;
            Uping.SetActive(true);
        }
    }

    /// <summary>
    /// If idle, sets uping, waits 10 s and shows the failure child if num is still above 0. If an
    /// upload is already marked, it ends at once.
    /// </summary>
    IEnumerator NowUping()
    {
        if (!uping)
        {
            uping = true;
            Uping.SetActive(true);
            yield return new WaitForSeconds(10);
        }
        else
        {
            yield break;
        }

        if (num > 0)
        {
            success.SetActive(true);
            show.SetActive(false);
            success.transform.Find("Success").gameObject.SetActive(false);
            success.transform.Find("Defeate").gameObject.SetActive(true);
            uping = false;
            Uping.SetActive(false);
        }
    }

    /// <summary>
    /// 已经上传完成的状态
    /// </summary>
    /// <returns></returns>
    IEnumerator UpFinishIE()
    {
        // UpFinish is shown and left active; a call while it is already showing only waits one
        // frame.
        if (!UpFinish.activeSelf)
        {
            UpFinish.SetActive(true);
            yield return new WaitForSeconds(3);
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Stops any running NowUping or UpFinishIE first so they cannot change the panels after
        // the reset.
        StopAllCoroutines();
        uping = false;
        Uping.SetActive(false);
        UpFinish.SetActive(false);
        noWifi.SetActive(false);
        success.SetActive(false);
        // Restores the default result view: Success shown, Defeate hidden.
        success.transform.Find("Success").gameObject.SetActive(true);
        success.transform.Find("Defeate").gameObject.SetActive(false);
    }
}
