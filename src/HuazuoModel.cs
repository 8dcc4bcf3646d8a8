/*
 * Keeps the artwork lists that the hall screens share and wraps the server calls for posting,
 * liking, saving, voting on and showing a piece. Each request method packs its fields into a list
 * of HttpItem and hands it to the HttpHandler singleton with a reply handler. The caller's
 * callback rides along in a one-element object array, and the reply handler takes it back out of
 * slot 0 and runs it. The lists live on one lazily created instance, so UIyouyoudiantang reads and
 * clears the same six tier lists. The Get...Data methods build records from random values and a
 * cached texture.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HuazuoModel
{
    UIhuozuozhanshiqu m_uihuazuozhanshiqu;
    public Sprite frame;
    public Sprite textbg;

	public List<CHuazuoData> m_listJianbihua = new List<CHuazuoData>();
	public List<CHuazuoData> m_listZiyouhua = new List<CHuazuoData>();
	public List<CHuazuoData> m_listXiangsuhua = new List<CHuazuoData>();
    public List<CActivityHistory> m_listActivityHistory = new List<CActivityHistory>();

    public int m_nPage1 = 1;
    public int m_nPage2 = 1;
    public int m_nPage3 = 1;
    public int m_nPrePageNum = 0;

    //******************优优点堂使用

    // 花作一共六个类型的显示条目
    // 白银花作条目List
    public List<CHuazuoData> m_listBaiyinhuazuo = new List<CHuazuoData>();
    // 黄金花作条目List
	public List<CHuazuoData> m_listHuangjinhuazuo = new List<CHuazuoData>();
    // 白金花作条目List
	public List<CHuazuoData> m_listBaijinhuazuo = new List<CHuazuoData>();
    // 白银名匠条目List
	public List<CmingjiangData> m_listBaiyinMingjiang = new List<CmingjiangData>();
    // 黄金名匠条目List
	public List<CmingjiangData> m_listHuangjinMingjiang = new List<CmingjiangData>();
    // 白金名匠条目List
	public List<CmingjiangData> m_listBaijinMingjiang = new List<CmingjiangData>();

    //词云显示的活动的花作
	public List<ChuodongData> m_listHuodong = new List<ChuodongData>();
	public bool isInit = false;

    public CShowZiYouHuaInfo m_ShowZiYouHuaInfo = new CShowZiYouHuaInfo();

    /**
     * @brief: post自由画和祥素画
     * @param: Track:识别卡上的图片名称; type:作品类型(自由画/详素画); topic:话题;
     *          texture: 作品图片;title :作品标题;desc:作品描述;
     */
    public void PostHuazuo(Texture2D texture, string Track, UIhuozuozhanshiqu.ETagType type, string topic, string title, string desc, Action<CHttpRes> action)
    {
        // The enum's integer value is sent as class_id, so reordering ETagType changes what the
        // server receives.
        int flag = (int)type;
        List<HttpItem> list = new List<HttpItem>();
        // The image goes as JPG bytes under the field name thumb, with an empty text value.
        list.Add(new HttpItem("thumb", "", texture.EncodeToJPG()));
        Debug.Log("x:" + texture.width + " y: " + texture.height);
        list.Add(new HttpItem("title", title));
        list.Add(new HttpItem("description", desc));
        list.Add(new HttpItem("orbit", Track));
        // topic_id comes from the type and not from the topic argument: 1 for ziyouhua, 0 for
        // every other type.
        if (type == UIhuozuozhanshiqu.ETagType.ziyouhua)
        {

            list.Add(new HttpItem("topic_id", "1"));
        }
        else
        {

            list.Add(new HttpItem("topic_id", "0"));
        }

        list.Add(new HttpItem("class_id", flag.ToString()));

        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoPost, ResPostHuazuo, new object[] { action }, list);
    }

    /**
   * @brief: post许愿江湖
   * @param: Track:识别卡上的图片名称; type:作品类型(自由画/详素画); topic:话题;
   *          texture: 作品图片;title :作品标题;desc:作品描述;
   */
    public void PostHuazuo(Texture2D texture, string Track, UIhuozuozhanshiqu.ETagType type, string topic, string title, string desc , string wishID, Action<CHttpRes> action)
    {
        // Posts to wishPost with only the image, the orbit and the wish id; it shares
        // ResPostHuazuo with the other overload.
        int flag = (int)type;
        List<HttpItem> list = new List<HttpItem>();
        list.Add(new HttpItem("thumb", "", texture.EncodeToJPG()));
        Debug.Log("x:" + texture.width + " y: " + texture.height);

        list.Add(new HttpItem("orbit", Track));
		list.Add(new HttpItem("id", wishID));
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.wishPost, ResPostHuazuo, new object[] { action }, list);
    }
    private void ResPostHuazuo(object[] objs, CHttpRes res)
    {
        // objs is the array built at request time, so slot 0 holds the caller's callback; a null
        // callback is skipped and the reply goes nowhere.
        if (objs[0] != null)
        {
            (objs[0] as Action<CHttpRes>).Invoke(res);
        }
    }

    /**
     * @brief: 点赞
     * @param: huazuoID-要点赞的花作ID
     */
    public void HuazuoDianzan(string huazuoID, Action action)
    {
        List<HttpItem> list = new List<HttpItem>();

        list.Add(new HttpItem("id", huazuoID));

        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoDianzan, HuazuoDianzanRes, new object[] { action }, list);
    }
    /// <summary>
    /// The reply itself is dropped: the callback takes no arguments and runs whenever this handler
    /// is called, as in the save, vote and show handlers below.
    /// </summary>
    private void HuazuoDianzanRes(object[] objs, CHttpRes res)
    {
        if (objs[0] != null)
        {
            (objs[0] as Action).Invoke();
        }
    }

    /**
    * @brief: 收藏
    * @param: huazuoID-要收藏的花作ID
    */
    public void HuazuoShoucang(string huazuoID, Action action)
    {
        List<HttpItem> list = new List<HttpItem>();

        list.Add(new HttpItem("id", huazuoID));

        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.huazuoShoucang, HuazuoShoucangRes, new object[] { action }, list);
    }
    private void HuazuoShoucangRes(object[] objs, CHttpRes res)
    {
        if (objs[0] != null)
        {
            (objs[0] as Action).Invoke();
        }
    }

    /**
   * @brief: 投票
   * @param: huazuoID-要投票的花作ID
   */
    public void HuazuoToupiao(int huazuoID, Action action)
    {
        List<HttpItem> list = new List<HttpItem>();

        // The integer id is sent as its decimal string.
        list.Add(new HttpItem("id", huazuoID.ToString()));
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.Vote, HuazuoToupiaoRes, new object[] { action }, list);
    }
    private void HuazuoToupiaoRes(object[] objs, CHttpRes res)
    {
        if (objs[0] != null)
        {
            (objs[0] as Action).Invoke();
        }
    }

    /**
   * @brief: 花作作品
   * @param: huazuoID-要展示的花作ID , huazuoFlag-展示或不展示花作标识
   */
    public void HuazuoZhanshi(int id, int huazuoFlag, Action action)
    {
        List<HttpItem> list = new List<HttpItem>();

        // huazuoFlag goes out as if_show, alongside the piece id.
        list.Add(new HttpItem("if_show", huazuoFlag.ToString()));
        list.Add(new HttpItem("id", id.ToString()));
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.gerenZhanshi, HuazuoZhanshiRes, new object[] { action }, list);
    }
    private void HuazuoZhanshiRes(object[] objs, CHttpRes res)
    {
        if (objs[0] != null)
        {
            (objs[0] as Action).Invoke();
        }
    }


	/******************************************************** 优优点堂 ****/
	private static HuazuoModel instance;
	/// <summary>
	/// Created on first access and kept from then on; every caller shares this one instance and its
	/// lists.
	/// </summary>
	public static HuazuoModel Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new HuazuoModel();
			}
			return instance;
		}
	}


	private Texture[] m_texs;

	public bool AddActivityList()
	{
		// Adds ten records only while the list holds 20 or fewer. From 0 it goes to 10, 20 and
		// then 30; at 30, or any count above 20, it returns false and adds nothing.
		if (m_listHuodong.Count > 20)
		{
			return false;
		}
		for (int i = 0; i < 10; i++)
		{
			ChuodongData data = GetActivityData();
			m_listHuodong.Add(data);
		}
		return true;
	}
	public CHuazuoData GetHuazuoData()
	{
		CHuazuoData data = new CHuazuoData();
		// Integer Random.Range excludes its upper bound: likes are 1 to 999, the head icon is "1"
		// to "9", the author "1" to "999", the time "10:10" to "10:59", the flag 0 or 1, and
		// shoucang is always 1.
		data.zanNum = UnityEngine.Random.Range(1, 1000);
		data.headIcon = UnityEngine.Random.Range(1, 10).ToString();
		data.authorName = UnityEngine.Random.Range(1, 1000).ToString();
		data.time = "10:" + UnityEngine.Random.Range(10, 60);
		data.isEnteryouyoudiantang = UnityEngine.Random.Range(0, 2);
		data.shoucang = UnityEngine.Random.Range(1, 2);
		data.texture = GetHuazuo();
		return data;
	}

	public CmingjiangData GetMingjiangData()
	{
		CmingjiangData data = new CmingjiangData();
		data.headIcon = UnityEngine.Random.Range(1, 10).ToString();
		// The counts fall in 1 to 99999, sex is 0 or 1, the name suffix runs 0 to 99 and the class
		// digit 0 to 9.
		data.zanNum = UnityEngine.Random.Range(1, 100000);
		data.shoucangNum = UnityEngine.Random.Range(1, 100000);
		data.sex = UnityEngine.Random.Range(0, 2);
		data.name = "小可爱" + UnityEngine.Random.Range(0, 100).ToString();
		data.grade = "三年" + UnityEngine.Random.Range(0, 10).ToString() + "班";
		return data;
	}
	public ChuodongData GetActivityData()
	{
		ChuodongData data = new ChuodongData();
		data.headIcon = UnityEngine.Random.Range(1, 10).ToString();
		// Votes fall in 1 to 99999; shoucang and toupiao are each 0 or 1.
		data.piaoshu = UnityEngine.Random.Range(1, 100000);
		data.shoucang = UnityEngine.Random.Range(0, 2);
		data.texture = GetHuazuo();
		data.toupiao = UnityEngine.Random.Range(0, 2);
		return data;
	}

	public Texture GetHuazuo()
	{
		// The textures under TempHuazuo are loaded on the first call and cached in m_texs for
		// later calls.
		if (m_texs == null)
		{
			m_texs = RPGPoolManager.Instance.LoadAllAseet<Texture>("TempHuazuo");
		}
		// Random.Range(0, 1) can only return 0, so this always picks the first loaded texture and
		// needs at least one to exist.
		return m_texs[UnityEngine.Random.Range(0, 1)];
	}

}
