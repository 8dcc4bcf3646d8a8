/*
 * Shows the hall screen with three tiers (baiyin, huangjin, baijin) and two boards (artworks and
 * masters), six lists in all, each paged from the server into HuazuoModel's shared lists. Two
 * selection fields, DiantangTagType and HMTagType, pick which list is shown. Their enum defaults
 * are the first tier and the artwork board, which is why Start requests baiyin artworks. A tab
 * click changes one field, then either requests that list when it is empty or shows the cached
 * rows. Each reply handler advances its list's page counter and calls MsgCallBack, which repaints
 * the tabs and sizes the visible scroll; the scroll then calls addOnePageHuazuo or
 * addOnePageMingjiang to bind rows to item objects. OnDestroy empties the model's lists and resets
 * the counters.
 */
using System.Collections.Generic;
using Vuforia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
public class UIyouyoudiantang : UIBase
{
    public GameButton m_btnbaijindiantang;
    public GameButton m_btnhuangjindiantang;
    public GameButton m_btnbaiyindiantang;
    public GameButton m_btnhuazuobang;
    public GameButton m_btnmingjiangbang;
    public GameButton m_btnBack;
    public ScrollRect scrollhuazuo;
    public ScrollRect scrollmingjiang;
    public GameObject m_objhuauzo;
    public GameObject m_objmingjiang;
	public Transform huazuoItem;
	public Transform mingjiangItem;

	private ScrollRectControl scrollRectHuazuo;
	private ScrollRectControl scrollRectMingjiang;

	public Sprite[] m_sprsHM;//花猫名匠左右切换（未选中在前）
	public Sprite[] m_sprsFrame;//相框背景（未选中在前）
	public Sprite[] m_sprsDiantang;//优优点堂（对应相框背景顺序，后面多两张白金点堂按钮切换）



	/// <summary>
	/// The list last handed to MsgCallBack for each board; the page-fill callbacks read rows from
	/// it by scroll index.
	/// </summary>
	private List<CHuazuoData> m_curlistHuazuo;
	private List<CmingjiangData> m_curlistMingjiang;

	/// <summary>
	/// Item components indexed like the scroll's goList, filled in as the scroll creates pages.
	/// </summary>
	private List<UIhuazuoItem> m_listUIhuazuoItem = new List<UIhuazuoItem>();
	private List<UImingjiangItem> m_listUIMingjiangItem = new List<UImingjiangItem>();

	private ETagType DiantangTagType2;
	/// <summary>
	/// This field defaults to baiyindiantang and HMTagType defaults to huazuobang, so the screen
	/// starts on baiyin artworks without any click.
	/// </summary>
	private EDiantangTagType DiantangTagType;
	private EHMTagType HMTagType;
	public enum ETagType
	{
		huazuobaiyin,
		huazuohuangjin,
		huazuobaijin,
		mingjiangbaiyin,
		mingjianghuangjin,
		mingjiangbaijin
	}
	public enum EDiantangTagType
	{
		baiyindiantang,
		huangjindiantang,
		baijindiantang
	}
	public enum EHMTagType
	{
		huazuobang,
		mingjiangbang
	}

	/// <summary>
	/// Next page to request for each of the six lists; each starts at 1 and its reply handlers add
	/// 1.
	/// </summary>
	public int m_nBaiyinHuazuoPage = 1;
	public int m_nHuangjinHuazuoPage = 1;
	public int m_nBaijinHuazuoPage = 1;
	public int m_nBaiyinMingjiangPage = 1;
	public int m_nHuangjinMingjiangPage = 1;
	public int m_nBaijinMingjiangPage = 1;


	void Start()
	{

		// Sprites are loaded here, replacing any set in the inspector, before any reply can reach
		// MsgCallBack.
		m_sprsHM = RPGPoolManager.Instance.LoadAllAseet<Sprite>("huazuomjBtn");
		m_sprsFrame = RPGPoolManager.Instance.LoadAllAseet<Sprite>("FrameBtn");
		m_sprsDiantang = RPGPoolManager.Instance.LoadAllAseet<Sprite>("diantangBtn");

		m_btnBack.SetClickCallBack(BackOnClick);
		m_btnbaiyindiantang.SetClickCallBack(baiyindiantangOnClick);
		m_btnhuangjindiantang.SetClickCallBack(huangjindiantangOnClick);
		m_btnbaijindiantang.SetClickCallBack(baijindiantangOnClick);
		m_btnhuazuobang.SetClickCallBack(huazuobangOnClick);
		m_btnmingjiangbang.SetClickCallBack(mingjiangbangOnClick);

		m_objhuauzo.SetActive(true);
		m_objmingjiang.SetActive(false);

		// The template items are hidden; createScroll gets the template, its parent and a fill
		// callback, which it calls with a start index and a count.
		huazuoItem.gameObject.SetActive (false);
		mingjiangItem.gameObject.SetActive (false);

		this.scrollRectHuazuo = ScrollerManager.Ins.createScroll(this.scrollhuazuo , huazuoItem.gameObject, huazuoItem.parent.gameObject ,addOnePageHuazuo);

		this.scrollRectMingjiang = ScrollerManager.Ins.createScroll(this.scrollmingjiang , mingjiangItem.gameObject, mingjiangItem.parent.gameObject ,addOnePageMingjiang);

		// This first request matches the default tabs; the page number rides in the object array,
		// which the reply handler does not read.
		CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoBaiyin, ResBaiyinHuazuo, new object[] { m_nBaiyinHuazuoPage }, null);
	}

	void BackOnClick()
	{

		CSingleton<UIManager>.Instance.OpenWindow("UI/UIqihuanzhanlanguan");

	}
	void SettingOnClick()
	{
	}

	/// <summary>
	/// The reply body is not read: the handler advances the page counter and shows whatever the
	/// shared model list now holds.
	/// </summary>
	private void ResBaiyinHuazuo(object[] objs, CHttpRes res)
	{
		m_nBaiyinHuazuoPage++;
		MsgCallBack(HuazuoModel.Instance.m_listBaiyinhuazuo, null);
	}
	/// <summary>
	/// The EndDrag variants differ only in passing true, which makes MsgCallBack append rows with
	/// AddNum instead of resetting the count with setItemNum.
	/// </summary>
	private void ResBaiyinHuazuoEndDrag(object[] objs, CHttpRes res)
	{
		m_nBaiyinHuazuoPage++;
		MsgCallBack(HuazuoModel.Instance.m_listBaiyinhuazuo, null,true);
	}
	private void ResHuangjinHuazuo(object[] objs, CHttpRes res)
	{
		m_nHuangjinHuazuoPage++;
		MsgCallBack(HuazuoModel.Instance.m_listHuangjinhuazuo, null);
	}
	private void ResHuangjinHuazuoEndDrag(object[] objs, CHttpRes res)
	{
		m_nHuangjinHuazuoPage++;
		MsgCallBack(HuazuoModel.Instance.m_listHuangjinhuazuo, null , true);
	}
	private void ResBaijinHuazuo(object[] objs, CHttpRes res)
	{
		m_nBaijinHuazuoPage++;
		MsgCallBack(HuazuoModel.Instance.m_listBaijinhuazuo, null);
	}
	private void ResBaijinHuazuoEndDrag(object[] objs, CHttpRes res)
	{
		m_nBaijinHuazuoPage++;
		MsgCallBack(HuazuoModel.Instance.m_listBaijinhuazuo, null , true);
	}
	private void ResBaiyinMingjiang(object[] objs, CHttpRes res)
	{
		m_nBaiyinMingjiangPage++;
		MsgCallBack(null, HuazuoModel.Instance.m_listBaiyinMingjiang);
	}
	private void ResBaiyinMingjiangEndDrag(object[] objs, CHttpRes res)
	{
		m_nBaiyinMingjiangPage++;
		MsgCallBack(null, HuazuoModel.Instance.m_listBaiyinMingjiang ,true);
	}
	private void ResHuangjinMingjiang(object[] objs, CHttpRes res)
	{
		m_nHuangjinMingjiangPage++;
		MsgCallBack(null, HuazuoModel.Instance.m_listHuangjinMingjiang);
	}
	private void ResHuangjinMingjiangEndDrag(object[] objs, CHttpRes res)
	{
		m_nHuangjinMingjiangPage++;
		MsgCallBack(null, HuazuoModel.Instance.m_listHuangjinMingjiang ,true);
	}
	private void ResBaijinMingjiang(object[] objs, CHttpRes res)
	{
		m_nBaijinMingjiangPage++;
		MsgCallBack(null, HuazuoModel.Instance.m_listBaijinMingjiang);
	}
	private void ResBaijinMingjiangEndDrag(object[] objs, CHttpRes res)
	{
		m_nBaijinMingjiangPage++;
		MsgCallBack(null, HuazuoModel.Instance.m_listBaijinMingjiang ,true);
	}
	private void baiyindiantangOnClick()
	{


		// Returns at once when this tier is already chosen, so a repeat click sends no request and
		// rebuilds nothing.
		if (DiantangTagType == EDiantangTagType.baiyindiantang) return;
		DiantangTagType = EDiantangTagType.baiyindiantang;

		// Only the list for the current board is touched. An empty list has not been loaded during
		// this visit, so a request goes out; otherwise the cached rows are shown at once.
		if (HMTagType == EHMTagType.huazuobang)
		{
			if (HuazuoModel.Instance.m_listBaiyinhuazuo.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoBaiyin, ResBaiyinHuazuo, new object[] { m_nBaiyinHuazuoPage }, null);
			}
			else
			{
				MsgCallBack(HuazuoModel.Instance.m_listBaiyinhuazuo, null);
			}
		}
		else
		{
			if (HuazuoModel.Instance.m_listBaiyinMingjiang.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.mingjiangBaiyin, ResBaiyinMingjiang, new object[] { m_nBaiyinMingjiangPage }, null);
			}
			else
			{
				MsgCallBack(null, HuazuoModel.Instance.m_listBaiyinMingjiang);
			}
		}
	}
	private void huangjindiantangOnClick()
	{

		// Same pattern as baiyindiantangOnClick, using the huangjin lists, message types and page
		// counters.
		if (DiantangTagType == EDiantangTagType.huangjindiantang) return;
		DiantangTagType = EDiantangTagType.huangjindiantang;

		
		if (HMTagType == EHMTagType.huazuobang)
		{
			if (HuazuoModel.Instance.m_listHuangjinhuazuo.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoHuangjin, ResHuangjinHuazuo, new object[] { m_nHuangjinHuazuoPage }, null);
			}
			else
			{
				MsgCallBack(HuazuoModel.Instance.m_listHuangjinhuazuo, null);
			}
		}
		else
		{
			if (HuazuoModel.Instance.m_listHuangjinMingjiang.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.mingjiangHuangjin, ResHuangjinMingjiang, new object[] { m_nHuangjinMingjiangPage }, null);
			}
			else
			{
				MsgCallBack(null, HuazuoModel.Instance.m_listHuangjinMingjiang);
			}
		}
	}
	private void baijindiantangOnClick()
	{
		// Same pattern again for the baijin lists.
		if (DiantangTagType == EDiantangTagType.baijindiantang)
			return;
		DiantangTagType = EDiantangTagType.baijindiantang;


		if (HMTagType == EHMTagType.huazuobang)
		{
			if (HuazuoModel.Instance.m_listBaijinhuazuo.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoBaijin, ResBaijinHuazuo, new object[] { m_nBaijinHuazuoPage }, null);
			}
			else
			{
				MsgCallBack(HuazuoModel.Instance.m_listBaijinhuazuo, null);
			}
		}
		else
		{
			if (HuazuoModel.Instance.m_listBaijinMingjiang.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.mingjiangBaijin, ResBaijinMingjiang, new object[] { m_nBaijinMingjiangPage }, null);
			}
			else
			{
				MsgCallBack(null, HuazuoModel.Instance.m_listBaijinMingjiang);
			}
		}
	}
	private void huazuobangOnClick()
	{
		// Switching boards keeps the tier, and the tier decides which artwork list is loaded or
		// shown.
		if (HMTagType == EHMTagType.huazuobang)
			return;
		HMTagType = EHMTagType.huazuobang;
		if (DiantangTagType == EDiantangTagType.baiyindiantang)
		{
			if (HuazuoModel.Instance.m_listBaiyinhuazuo.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoBaiyin, ResBaiyinHuazuo, new object[] { m_nBaiyinHuazuoPage }, null);
			}
			else
			{
				MsgCallBack(HuazuoModel.Instance.m_listBaiyinhuazuo, null);
			}
		}
		else if (DiantangTagType == EDiantangTagType.huangjindiantang)
		{
			if (HuazuoModel.Instance.m_listHuangjinhuazuo.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoHuangjin, ResHuangjinHuazuo, new object[] { m_nHuangjinHuazuoPage }, null);
			}
			else
			{
				MsgCallBack(HuazuoModel.Instance.m_listHuangjinhuazuo, null);
			}
		}
		else
		{
			if (HuazuoModel.Instance.m_listBaijinhuazuo.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoBaijin, ResBaijinHuazuo, new object[] { m_nBaijinHuazuoPage }, null);
			}
			else
			{
				MsgCallBack(HuazuoModel.Instance.m_listBaijinhuazuo, null);
			}
		}
	}
	private void mingjiangbangOnClick()
	{

		// Mirror of huazuobangOnClick for the three master lists.
		if (HMTagType == EHMTagType.mingjiangbang)
			return;
		HMTagType = EHMTagType.mingjiangbang;
		if (DiantangTagType == EDiantangTagType.baiyindiantang)
		{
			if (HuazuoModel.Instance.m_listBaiyinMingjiang.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.mingjiangBaiyin, ResBaiyinMingjiang, new object[] { m_nBaiyinMingjiangPage }, null);
			}
			else
			{
				MsgCallBack(null, HuazuoModel.Instance.m_listBaiyinMingjiang);
			}
		}
		else if (DiantangTagType == EDiantangTagType.huangjindiantang)
		{
			if (HuazuoModel.Instance.m_listHuangjinMingjiang.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.mingjiangHuangjin, ResHuangjinMingjiang, new object[] { m_nHuangjinMingjiangPage }, null);
			}
			else
			{
				MsgCallBack(null, HuazuoModel.Instance.m_listHuangjinMingjiang);
			}
		}
		else
		{
			if (HuazuoModel.Instance.m_listBaijinMingjiang.Count == 0)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.mingjiangBaijin, ResBaijinMingjiang, new object[] { m_nBaijinMingjiangPage }, null);
			}
			else
			{
				MsgCallBack(null, HuazuoModel.Instance.m_listBaijinMingjiang);
			}
		}
	}

	/// <summary>
	/// Called after every selection change or reply. It resets all six tab sprites, then marks the
	/// selected ones and rebuilds the visible scroll. A reply for the list that is not shown (the
	/// user switched lists before it came) changes nothing; the model keeps its rows for later.
	/// </summary>
	private void MsgCallBack(List<CHuazuoData> list1, List<CmingjiangData> list2, bool isEndDrag = false)
	{
		// Artwork handlers pass null for list2 and master handlers pass null for list1, so this
		// test tells which kind arrived and drops it when the other board is showing.
		if (HMTagType == EHMTagType.huazuobang ? list1 == null : list2 == null) return;
		//初始化选中赛制图片
		m_btnbaiyindiantang.image.sprite = m_sprsDiantang[0];
		m_btnhuangjindiantang.image.sprite = m_sprsDiantang[2];
		m_btnbaijindiantang.image.sprite = m_sprsDiantang[4];
		//将选中赛制的图片赋值
		switch (DiantangTagType)
		{
			case EDiantangTagType.baiyindiantang:
				m_btnbaiyindiantang.image.sprite = m_sprsDiantang[1];
				break;
			case EDiantangTagType.huangjindiantang:
				m_btnhuangjindiantang.image.sprite = m_sprsDiantang[3];
				break;
			case EDiantangTagType.baijindiantang:
				m_btnbaijindiantang.image.sprite = m_sprsDiantang[5];
				break;
		}
		// 初始化花猫名匠按钮
		m_btnhuazuobang.image.sprite = m_sprsHM[0];
		m_btnmingjiangbang.image.sprite = m_sprsDiantang[2];
		//将当前状态按钮图片赋值
		if (HMTagType == EHMTagType.huazuobang)
		{
			m_objhuauzo.SetActive(true);
			m_objmingjiang.SetActive(false);
			// m_sprsHM pairs are 0/1 for the artwork board and 2/3 for the master board,
			// unselected first.
			m_btnhuazuobang.image.sprite = m_sprsHM[1];
			m_btnmingjiangbang.image.sprite = m_sprsHM[2];

			// Stored before the scroll is given the count, so the fill callback finds the new rows
			// when the scroll asks for them.
			m_curlistHuazuo = list1;

			// Both paths pass the full list count; AddNum is used after an EndDrag reply, and
			// setItemNum on the first show and on tab switches.
			if (isEndDrag) {
				scrollRectHuazuo.AddNum(6, list1.Count);

			} else {
				scrollRectHuazuo.setItemNum(6, list1.Count);
			}

		}
		else
		{
			m_objhuauzo.SetActive(false);
			m_objmingjiang.SetActive(true);
			m_btnhuazuobang.image.sprite = m_sprsHM[0];
			m_btnmingjiangbang.image.sprite = m_sprsHM[3];

			m_curlistMingjiang = list2;

			if (isEndDrag) {
				scrollRectMingjiang.AddNum(6, list2.Count);

			} else {
				scrollRectMingjiang.setItemNum(6, list2.Count);
			}
			
		}
    }

	/// <summary>
	/// Called by the scroll with a start index and a count. Item i shows row i of m_curlistHuazuo,
	/// so the list must hold at least startIndex + count rows; for example, start 6 with count 6
	/// reads rows 6 to 11.
	/// </summary>
	private void addOnePageHuazuo(int startIndex , int count)
	{
		for (int i = startIndex; i < startIndex + count; i++)
		{
			// The component list grows by one slot at a time so that index i exists; when pages
			// arrive in order, this keeps it aligned with goList.
			if (i >= m_listUIhuazuoItem.Count) {
				m_listUIhuazuoItem.Add(this.scrollRectHuazuo.goList[i].GetComponent<UIhuazuoItem> ());
			}
			
			this.m_listUIhuazuoItem[i] = this.scrollRectHuazuo.goList[i].GetComponent<UIhuazuoItem>();
			this.m_listUIhuazuoItem[i].eType = UIhuazuoItem.Etype.youyoudiantang;
			// Keeps the items' order under the parent the same as goList order, starting at
			// sibling position 1.
			this.m_listUIhuazuoItem[i].transform.SetSiblingIndex(i+1);
			// With no current list, the item is shown without new data.
			if (m_curlistHuazuo != null)
			{
				m_listUIhuazuoItem[i].SetData(m_curlistHuazuo[i]);
			}

			this.m_listUIhuazuoItem[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Same binding as addOnePageHuazuo for master rows, without setting an item type.
	/// </summary>
	private void addOnePageMingjiang(int startIndex , int count)
	{
		for (int i = startIndex; i < startIndex + count; i++)
		{
			if (i >= m_listUIMingjiangItem.Count) {
				m_listUIMingjiangItem.Add(this.scrollRectMingjiang.goList[i].GetComponent<UImingjiangItem> ());
			}
			
			this.m_listUIMingjiangItem[i] = this.scrollRectMingjiang.goList[i].GetComponent<UImingjiangItem>();

			this.m_listUIMingjiangItem[i].transform.SetSiblingIndex(i+1);
			if (m_curlistMingjiang != null)
			{
				m_listUIMingjiangItem[i].SetData(m_curlistMingjiang[i]);
			}

			this.m_listUIMingjiangItem[i].gameObject.SetActive(true);
		}
	}
		
	/// <summary>
	/// Requests pages through the EndDrag reply handlers, which append to the scroll; the page
	/// counters decide which page is asked for.
	/// </summary>
	private void EndDrag(){

		if (HMTagType != EHMTagType.huazuobang)
		{
			HMTagType = EHMTagType.huazuobang;
			if (DiantangTagType == EDiantangTagType.baiyindiantang)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoBaiyin, ResBaiyinHuazuoEndDrag, new object[] { m_nBaiyinHuazuoPage }, null);
			
			}
			else if (DiantangTagType == EDiantangTagType.huangjindiantang)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoHuangjin, ResHuangjinHuazuoEndDrag, new object[] { m_nHuangjinHuazuoPage }, null);
			}
			else
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoBaijin, ResBaijinHuazuoEndDrag, new object[] { m_nBaijinHuazuoPage }, null);
			}
		}
		if (HMTagType != EHMTagType.mingjiangbang)
		{
			HMTagType = EHMTagType.mingjiangbang;
			if (DiantangTagType == EDiantangTagType.baiyindiantang)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.mingjiangBaiyin, ResBaiyinMingjiangEndDrag, new object[] { m_nBaiyinMingjiangPage }, null);
			}
			else if (DiantangTagType == EDiantangTagType.huangjindiantang)
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.mingjiangHuangjin, ResHuangjinMingjiangEndDrag, new object[] { m_nHuangjinMingjiangPage }, null);
			}
			else
			{
				CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.mingjiangBaijin, ResBaijinMingjiangEndDrag, new object[] { m_nBaijinMingjiangPage }, null);
			}
		}

	}

	void OnDestroy()
	{
		// The model is a singleton, so its lists outlive this screen; clearing them makes the next
		// visit's tab clicks see Count == 0 and request again.
		HuazuoModel.Instance.m_listBaiyinhuazuo.Clear();
		HuazuoModel.Instance.m_listHuangjinhuazuo.Clear();
		HuazuoModel.Instance.m_listBaijinhuazuo.Clear();
		HuazuoModel.Instance.m_listBaiyinMingjiang.Clear();
		HuazuoModel.Instance.m_listHuangjinMingjiang.Clear();
		HuazuoModel.Instance.m_listBaijinMingjiang.Clear();
		// The counters go back to 1 so those requests start from the first page.
		m_nBaiyinHuazuoPage = 1;
		m_nHuangjinHuazuoPage = 1;
		m_nBaijinHuazuoPage = 1;
		m_nBaiyinMingjiangPage = 1;
		m_nHuangjinMingjiangPage = 1;
		m_nBaijinMingjiangPage = 1;
    }

}
