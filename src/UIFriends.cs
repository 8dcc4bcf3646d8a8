/*
 * Shows the current profile's friends list in a scroll view: Start passes the template item and
 * its parent to ScrollerManager and sets the item count, and the scroll then calls addOnePage with
 * index ranges to fill its items.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIFriends : MonoBehaviour {

    public ScrollRect scroll;
    //预设
    public Transform defaultItem;
    //好友列表数据
    public List<CFriends> m_curlist;
    //scroll组件
    ScrollRectControl scrollRect;
    public List<UIfriendsItem> m_listUIrongyuItem = new List<UIfriendsItem>();

    // Use this for initialization
    void Start () {
         m_curlist = gerenxinxiModel.Instance.m_curInfo.m_FriendsList;
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage);
        scrollRect.setItemNum(4, m_curlist.Count);
    }
	
	// Update is called once per frame
	void Update () {

    }

    /// <summary>
    /// Index i selects both the scroll object in goList and the friend entry, so both must hold at
    /// least startIndex + count entries.
    /// </summary>
    public void addOnePage(int startIndex, int count)
    {
        for (int i = startIndex; i < startIndex + count; ++i)
        {
            // Appends one slot when i reaches the end of the cache, so the assignment below has a
            // slot to write.
            if (i >= m_listUIrongyuItem.Count)
            {
                m_listUIrongyuItem.Add(scrollRect.goList[i].GetComponent<UIfriendsItem>());
            }
            m_listUIrongyuItem[i] = scrollRect.goList[i].GetComponent<UIfriendsItem>();
            // Offset by one, so data index 0 takes sibling position 1.
            m_listUIrongyuItem[i].transform.SetSiblingIndex(i + 1);
            if (m_curlist != null)
            {
                m_listUIrongyuItem[i].SetData(m_curlist[i]);
            }
            m_listUIrongyuItem[i].gameObject.SetActive(true);
        }
    }
    

}
