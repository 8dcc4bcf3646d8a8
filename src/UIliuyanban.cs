/*
 * Runs the message-board window: it fetches the message list page by page over HTTP, shows it in a
 * reusable scroll list, and offers a compose panel. Start wires the buttons, builds the scroll
 * with addOnePage and EndDrag as callbacks, clears the model's shared list, and requests page 1.
 * Each list response advances m_nCurPage and resizes the scroll from the model's list. Refreshing
 * resets the page to 1, and sending a message ends in a refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIliuyanban : UIBase
{
    public GameButton m_btnRefreshLiuyan;
    public GameButton m_btnWoyaoliuyan;
    public GameButton m_btnBack;
    public GameButton m_btnSend;
    public GameObject m_objliuyan;
    public InputField m_inputliuyan;
    public Text m_texLimitNum;//剩余输入
    public ScrollRect scroll;
    private ScrollRectControl scrollRect;
    private List<UIliuyanbanItem> m_listUILiuyanbanItem = new List<UIliuyanbanItem>();

    public Transform defaultItem;//Item

    public int m_nCurPage = 1;

    private List<CliuyanbanData> m_curlist;
    public float speedInTV = 8;

    private bool tvKey = true;

    void Start()
    {
        m_btnRefreshLiuyan.SetClickCallBack(CloseOnClick, 0.5f);
        m_btnRefreshLiuyan.SetClickCallBack(RefreshLiuyanOnClick, 0.5f);
        m_btnWoyaoliuyan.SetClickCallBack(WoyaoliuyanOnClick, 0.5f);
        m_btnBack.SetClickCallBack(BackOnClick, 0.5f);
        m_btnSend.SetClickCallBack(SendOnClick, 0.5f);
        m_objliuyan.SetActive(false);
        defaultItem.gameObject.SetActive(false);
        // defaultItem serves as the row template and its parent as the container. addOnePage fills
        // the rows, and EndDrag asks for the next page.
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);
        CSingleton<LiuyanbanModel>.Instance.m_listLiuyanban.Clear();

        // The page number goes in the object array, but ResLiuyanban never reads it. The window
        // itself never adds to the model list; it only reads it.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.GetliuyanbanList, ResLiuyanban, new object[] {m_nCurPage }, null);
    }
    void Update()
    {
    }

    /// <summary>
    /// 刷新留言按钮点击响应
    /// </summary>
    void RefreshLiuyanOnClick()
    {
        // The shared list is cleared and the page set back to 1 before requesting, so the reload
        // starts from the first page.
        CSingleton<LiuyanbanModel>.Instance.m_listLiuyanban.Clear();
        m_nCurPage = 1;
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.GetliuyanbanList, ResLiuyanban, new object[] { m_nCurPage }, null);
    }
    /// <summary>
    /// 我要留言按钮点击
    /// </summary>
    void WoyaoliuyanOnClick()
    {
        m_objliuyan.SetActive(true);
        m_inputliuyan.text = string.Empty;
    }
    /// <summary>
    /// 返回留言板
    /// </summary>
    void BackOnClick()
    {
        m_objliuyan.SetActive(false);
        RefreshLiuyanOnClick();
    }
    /// <summary>
    /// 发送按钮响应
    /// </summary>
    void SendOnClick()
    {
        DBG.DEBUG_MSG(m_inputliuyan.text);
        // Empty input shows a reminder and returns, so nothing is sent.
        if(string.IsNullOrEmpty(m_inputliuyan.text))
        {
            UIReminder.message = "请输入内容！";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return;
        }
        // The text passes through ChangeVocabulary before posting. The empty title is later turned
        // into "1" by the model.
        String reStr = Harmonious.Instance.ChangeVocabulary(m_inputliuyan.text);
        Debug.Log(reStr);
        CSingleton<LiuyanbanModel>.Instance.ReqPostLiuyan(string.Empty, reStr, ResPostLiuyan);
        // The compose panel is hidden right away. When the post response comes back, ResPostLiuyan
        // calls BackOnClick, which reloads page 1.
        m_objliuyan.SetActive(false);
    }
    /// <summary>
    /// 发送留言返回
    /// </summary>
    void ResPostLiuyan()
    {
        BackOnClick();
    }

    /// <summary>
    /// 关闭按钮响应
    /// </summary>
    void CloseOnClick()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Binds rows startIndex through startIndex+count-1 to the scroll's row objects. For example, a
    /// call with startIndex 10 and count 10, while 10 rows are cached, appends index 10 and then
    /// fills each row in turn.
    /// </summary>
    void addOnePage(int startIndex, int count)
    {
        for (int i = startIndex; i < startIndex + count; i++)
        {
            if (i >= m_listUILiuyanbanItem.Count)
                m_listUILiuyanbanItem.Add(scrollRect.goList[i].GetComponent<UIliuyanbanItem>());

            m_listUILiuyanbanItem[i] = scrollRect.goList[i].GetComponent<UIliuyanbanItem>();
            // Row i goes to sibling position i+1, one past the container's first child.
            m_listUILiuyanbanItem[i].transform.SetSiblingIndex(i + 1);
            // Before the first response m_curlist is still null, so rows are shown without data.
            if (m_curlist != null)
            {
                m_listUILiuyanbanItem[i].SetData(m_curlist[i]);
            }
            m_listUILiuyanbanItem[i].gameObject.SetActive(true);
        }
    }

    void EndDrag()
    {
        // m_nCurPage has already been advanced by each response, so after page 1 has loaded this
        // requests page 2.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.GetliuyanbanList, ResLiuyanban, new object[] { m_nCurPage }, null);
    }

    void OnDestroy()
    {
        // Resets the page and clears the model's list, which is shared through the singleton and
        // outlives this window.
        m_nCurPage = 1;
        CSingleton<LiuyanbanModel>.Instance.m_listLiuyanban.Clear();
    }

    #region 网络回调

    void ResLiuyanban(object[] objs, CHttpRes res)
    {
        // The page advances once per response; for example, after the first load, m_nCurPage is 2.
        m_nCurPage++;

        m_curlist = CSingleton<LiuyanbanModel>.Instance.m_listLiuyanban;
        // The scroll's item total is set to the current size of the model's list.
        scrollRect.setItemNum(10, m_curlist.Count);
    }

    void RefreshLiuyanban(object[] objs)
    {
        m_nCurPage++;
        scrollRect.setItemNum(10, m_curlist.Count);
    }
    #endregion
}
