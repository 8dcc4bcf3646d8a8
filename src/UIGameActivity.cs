/*
 * Shows the activity list in a scroll view and starts the chosen activity's scene. Start hides the
 * template row and creates a ScrollerManager scroll that calls addOnePage to fill rows. It then
 * asks GonggaoModel to build the list and sets the row count through ChangeTag. Rows read
 * huodongHead and write NowActivity through the static instance, and BtnJoingOnClick changes to
 * that activity's scene. Awake must run before GonggaoModel.OpenActivity, because the model reads
 * instance.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIGameActivity : UIBase
{
    //滚动轴
	public ScrollRect scroll;
    public int gameActivityPageNum = 1;
    private ScrollRectControl scrollRect;
    public Transform defaultItem;
    //活动每一条数据
    public List<UIActivityItem> m_listUIActivityItem = new List<UIActivityItem>();
    /// <summary>
    /// Assigned in Awake; GonggaoModel and the UIActivityItem rows reach this screen through it.
    /// </summary>
    public static UIGameActivity instance;

    /// <summary>
    /// Refers to the same list object as GonggaoModel.m_listActivity rather than a copy.
    /// </summary>
    public List<Chuodong> m_curlist;

    public Sprite[] sprites; //0-textbg.1-frame
    //活动详细界面
    public GameObject activityIntroduce;
    //当前活动
    public Chuodong NowActivity;

    //头像
    public Texture huodongHead;
    public Text rect;
    public Text show;
    

    void Awake()
    {
        instance = this;

    }

	void Start ()
    {
        defaultItem.gameObject.SetActive(false);
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);
        GonggaoModel.Instance.OpenActivity();
        ChangeTag(false);
        Debug.Log(rect.rectTransform.rect.height * 2);
        // Moves the rect text 2000 units down its local y axis; Update copies that text into show
        // on every frame.
        rect.rectTransform.localPosition -= new Vector3(0, 2000, 0);
    }
    void Update()
    {
        show.text = rect.text;
    }
    void ResActivity(object[] arg1, CHttpRes arg2)
    {
        GonggaoModel.Instance.OpenActivity();
        // Counts the pages received after the list has been rebuilt.
        gameActivityPageNum++;
        ChangeTag(false);
    }

    public  void ResActivityEndDrag(object[] obj, CHttpRes cht)
    {
        // Advances UIgerenxinxi's page counter and then appends rows with ChangeTag(true) instead
        // of resetting the count.
        UIgerenxinxi.instance.m_gerenJPageNum++;
        ChangeTag(true);
    }

    public void EndDrag()
    {
    }

    public void addOnePage(int startIndex, int count)
    {
        // Fills rows startIndex up to startIndex + count - 1, for example 0 to 5 for (0, 6);
        // m_curlist must hold at least that many entries when it is set.
        for (int i = startIndex; i < startIndex + count; i++)
        {
            if (i >= m_listUIActivityItem.Count)
            {
                // Grows the list by one slot so that the indexed assignment on the next line stays
                // in range.
                m_listUIActivityItem.Add(scrollRect.goList[i].GetComponent<UIActivityItem>());
            }
            m_listUIActivityItem[i] = scrollRect.goList[i].GetComponent<UIActivityItem>();
            // Row i goes to sibling position i + 1, so position 0 stays ahead of every row.
            m_listUIActivityItem[i].transform.SetSiblingIndex(i + 1);
            if (m_curlist!=null)
            {
               m_listUIActivityItem[i].SetData(m_curlist[i]); 
            }
           
            m_listUIActivityItem[i].gameObject.SetActive(true);
        }
    }
    public void ChangeTag(bool isEnd = false)
    {

        GonggaoModel.Instance.textbg = sprites[0];
            m_curlist = GonggaoModel.Instance.m_listActivity;
        if (m_curlist==null)
        {
            return;
        }

        if (isEnd)
        {
            // isEnd selects AddNum, otherwise setItemNum; both receive the current list count.
            scrollRect.AddNum(6, m_curlist.Count);
        }
        else
        {
            scrollRect.setItemNum(6, m_curlist.Count);
        }
    }

    /// <summary>
    /// 显示活动详细内容
    /// </summary>
    public void ShowActivityIntroduce(bool key)
    {
        activityIntroduce.SetActive(key);
    }
    /// <summary>
    /// 点击参加活动
    /// </summary>
    public void BtnJoingOnClick()
    {

        // NowActivity stays null until a row has run SetData, and this line would then throw.
        Debug.Log(NowActivity.name + ":" + NowActivity.JumpScene);
        // NowActivity is set by UIActivityItem.SetData. The only entry built by GonggaoModel jumps
        // to "FreeDraw", whose screen is chosen by screen kind, as the hub's free drawing does.
        DrawGameUI.findUIKey = true;
        DrawGameUI.freeDrawKind = GameManager.screenKind == ScreenKind.Pading ? DrawGameUI.FreeDrawKind.Pading : DrawGameUI.FreeDrawKind.Normal;
        RPGPoolManager.Instance.ChangeScene(NowActivity.JumpScene, true);
    }
}
