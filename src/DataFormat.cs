/*
 * Turns decoded JSON server replies into client model objects. Decode takes a reply dictionary and
 * its message type, pulls the list payload out for list-style messages, and hands each element
 * through Parse to a per-type callback; the callback builds an object with one of the Parse*
 * helpers and appends it to a list on a singleton model. Other messages are handled inline: they
 * store a token, user info, a notice or artwork info in shared singletons, or only log. After
 * login or a user-data reply, Decode requests payingPoint; that reply sets serverTime and then the
 * VIP and unlock flags in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClientProtocol : CSingleton<ClientProtocol> 
{
    /// <summary>
    /// Server clock taken from the "time" field of the payingPoint reply. It is compared against
    /// TimeMachine.GetTimeStamp, so it must use the same units, and Decode sets it before any
    /// package is parsed.
    /// </summary>
    public static int serverTime;
	//解析
	public void Decode( Dictionary<string, object> json, EMsgType msgType )
    {
	    // jsonList stays null for every type in the exclusion list below, and also when "data" is
	    // null. Parse treats a null list as empty, so no list callback runs for those types.
	    IList jsonList = null;
        // The types listed here carry a single object, a token or only error/message instead of a
        // list under "data", so they skip list extraction. Every other type reads json["data"]
        // through the Dictionary indexer, which throws KeyNotFoundException if the key is absent.
        if (msgType != EMsgType.getToken && msgType != EMsgType.huazuoPost && msgType != EMsgType.Notice &&
            msgType != EMsgType.Vote && msgType != EMsgType.gerenZhanshi && msgType != EMsgType.gerenData &&
            msgType != EMsgType.setHeadIcon && msgType != EMsgType.setBaby && msgType != EMsgType.GetVerificationCode
            && msgType != EMsgType.login && msgType != EMsgType.register && msgType != EMsgType.resetPwd &&
            msgType != EMsgType.ShowZiYouHuaInfo && msgType != EMsgType.uploadWish && msgType != EMsgType.WishReserve
            && msgType != EMsgType.wishPost && msgType != EMsgType.wishEvaluate && msgType != EMsgType.payingPoint)
        {
            object data = json["data"];
            if (data != null)
            {
                // For these wish types the list sits one level deeper, as {"data": {"data":
                // [...]}}. Their "data" value must also be a Dictionary<string, object>, or the
                // cast throws.
                if (msgType == EMsgType.OwnWish || msgType == EMsgType.OwnDeed || msgType == EMsgType.WishPool
                    || msgType == EMsgType.wishExhibition)
                {
                    Dictionary<string, object> dataDict = (Dictionary<string, object>) data;
                    jsonList = (IList) dataDict["data"];
                }
                else
                {
                    jsonList = (IList) data;
                }
            }
        }
		// The else-if chain runs at most one branch per msgType. A type that matches no branch
		// does nothing after the list extraction above.
		if( msgType == EMsgType.jianbihua) //简笔画
		{
			Parse( jsonList, JianbihuaListCallBack);
		}
		else if( msgType == EMsgType.ziyouhua) //自由画
		{
			Parse( jsonList, ZiyouhuaListCallBack);
		}
		else if( msgType == EMsgType.xiangsuhua) //想塑画
		{
			Parse( jsonList, XiangsuhuaListCallBack);
		}
		else if( msgType == EMsgType.huazuoBaiyin) //作品百银列表
		{
			Parse( jsonList, HuazuoBaiyinListCallBack);	
		}
		else if( msgType == EMsgType.huazuoHuangjin) //作品黄金列表
		{
			Parse( jsonList, HuazuoHuangjinListCallBack);	
		}
		else if( msgType == EMsgType.huazuoBaijin) //作品白金列表
		{
			Parse( jsonList, HuazuoBaijinListCallBack);	
		}
		else if( msgType == EMsgType.mingjiangBaiyin) //名将百银列表
		{
			Parse( jsonList, MingjiangBaiyinListCallBack);	
		}
		else if( msgType == EMsgType.mingjiangHuangjin) //名将黄金列表
		{
			Parse( jsonList, MingjiangHuangjinListCallBack);	
		}
		else if( msgType == EMsgType.mingjiangBaijin) //名将白金列表
		{
			Parse( jsonList, MingjiangBaijinListCallBack);	
		}
		else if( msgType == EMsgType.GetActivityList) //获取活动列表
		{
			Parse( jsonList, ActivityListCallBack);	
		}
        else if (msgType == EMsgType.activityHistoryList) //获取历史活动列表
        {
            Parse(jsonList, ActivityHistroyListListCallBack);
        }
        else if( msgType == EMsgType.Vote) //投票
		{
			// Only the message is logged; no model is changed for a vote reply.
			string err = json["error"].ToString();
			string message = json["message"].ToString();
			
			Debug.Log(message);
			return;	
		}
		else if( msgType == EMsgType.GetliuyanbanList) //获取留言板列表
		{
			Parse( jsonList, LiuyanbanListCallBack);
			return;	
		}
		else if( msgType == EMsgType.Notice) //公告栏
		{
			// For Notice, "data" is a single object, not a list. ParseNoticeList writes its fields
			// into GonggaoModel's existing notice.
			IDictionary dic = (IDictionary)json["data"];
			ParseNoticeList(dic);
		}
		else if( msgType == EMsgType.getToken) //获取Token
		{
			// Only a non-null api_token value replaces the stored token; otherwise the previous
			// token stays.
			object token = json["api_token"];
			if( token != null) 
			{
				CSingleton<HttpNetWorkMgr>.Instance.m_strToken = token.ToString();
			}
		}
		else if( msgType == EMsgType.gerenJ) //个人中心简笔画
		{
			Parse( jsonList, GerenJListCallBack);	
		}
		else if( msgType == EMsgType.gerenZ) //个人中心自由画
		{
			Parse( jsonList, GerenZListCallBack);	
		}
		else if( msgType == EMsgType.gerenX) //个人中心想塑画
		{
			Parse( jsonList, GerenXListCallBack);	
		}
		else if( msgType == EMsgType.gerenData) //个人信息
		{
			IDictionary dic = (IDictionary)json["data"];
			// For gerenData, "data" is one user object. Once it is stored, a payingPoint request
			// follows so the VIP and unlock state is reloaded.
			CGerenxinxi info = ParseUserData(dic);
			if( info == null) return;
			
			gerenxinxiModel.Instance.SetData(info);
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.payingPoint, null, null, null);
		}
		else if( msgType == EMsgType.setHeadIcon) //设置头像
		{
			string err = json["error"].ToString();
			string message = json["message"].ToString();
			
			Debug.Log(message);
			
			return;	
		}
		else if( msgType == EMsgType.setBaby) //设置宝宝
		{
			Debug.Log("设置宝宝信息成功");
			
			return;	
		}
		else if( msgType == EMsgType.GetVerificationCode) //获取验证码
		{
			string err = json["error"].ToString();
			string message = json["message"].ToString();
			
			Debug.Log(message);
			
			return;	
		}
		else if( msgType == EMsgType.login) //登录
		{
			string err = json["error"].ToString();
			// The token, user data and UserID pref are stored before payingPoint is requested. If
			// ParseUserData yields null, the method returns before the token is stored.
			string token = json["api_token"].ToString();
			IDictionary dic = (IDictionary)json["data"];
			
			CGerenxinxi info = ParseUserData(dic);
			if( info == null) return;

			gerenxinxiModel.Instance.SetData(info);
			
			CSingleton<HttpNetWorkMgr>.Instance.m_strToken = token;
            PlayerPrefs.SetString("UserID", info.uid);

			CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.payingPoint, null, null, null);
            return;
		}
		else if( msgType == EMsgType.register) //注册
		{
			string err = json["error"].ToString();
			string message = json["message"].ToString();
			
			Debug.Log(message);
			
			return;	
		}
		else if( msgType == EMsgType.resetPwd) //重置密码
		{
			string err = json["error"].ToString();
			string message = json["message"].ToString();
			
			Debug.Log(message);
			
			return;	
		}
		else if( msgType == EMsgType.PersonJ) //个人简笔画
		{
			Parse( jsonList, PersonJListCallBack);	
		}
		else if( msgType == EMsgType.PersonZ) //个人自由画
		{
			Parse( jsonList, PersonZListCallBack);	
		}
		else if( msgType == EMsgType.PersonX) //个人想塑画
		{
			Parse( jsonList, PersonXListCallBack);	
		}
		else if( msgType == EMsgType.ShowZiYouHuaInfo) //自由画作品信息
		{
			IDictionary dic = (IDictionary)json["data"];
			// The single artwork object replaces HuazuoModel.m_ShowZiYouHuaInfo rather than being
			// added to a list.
			ShowZiYouHuaInfoCallBack(dic);	
		}
        else if (msgType == EMsgType.uploadWish) //上传许愿
        {

        }
        else if (msgType == EMsgType.OwnWish) //自己的愿望
        {
            Parse(jsonList, OwnWishListCallBack);
        }
        else if (msgType == EMsgType.OwnDeed) //自己的帮忙
        {
            Parse(jsonList, OwnDeedListCallBack);
        }
        else if (msgType == EMsgType.WishPool) //愿望池
        {
            Parse(jsonList, WishPoolListCallBack);
        }
        else if (msgType == EMsgType.WishReserve) // 接受认领
        {
            string err = json["error"].ToString();
            string message = json["message"].ToString();

            Debug.Log("error:" + err + " message:" + message);
            return;
        }
        else if (msgType == EMsgType.wishPost) // 许愿发表
        {

        }
        else if (msgType == EMsgType.wishExhibition) // 上墙许愿
        {
            Parse(jsonList, WishExhibitionListCallBack);
        }
        else if (msgType == EMsgType.wishEvaluate) // 许愿评论
        {
            return;
        }
        else if (msgType == EMsgType.payingPoint) // 付费点
        {
            // The payingPoint "data" holds "time" and "packages". serverTime must be assigned
            // before Parse runs, because PayingPointListCallBack compares the local clock against
            // it for each package.
            Dictionary<string, object> dataDict = (Dictionary<string, object>)json["data"];
            serverTime = int.Parse(dataDict["time"].ToString());

            jsonList = (IList)dataDict["packages"];
            Parse(jsonList, PayingPointListCallBack);
            // The personal-info UI is refreshed only when an instance is present, after all
            // packages have updated the VIP and unlock state.
            if (UIgerenxinxi.instance)
            {
                UIgerenxinxi.instance.Refresh();
            }
        }
	}
	//简笔画
	void JianbihuaListCallBack( IDictionary dic)
	{
		// Each list callback parses one element and appends it, so repeated replies add to the
		// existing list. Any duplicates stay unless the list is cleared elsewhere.
		CHuazuoData data = ParseHuazuo(dic);
		if( data == null) return;
		
		HuazuoModel.Instance.m_listJianbihua.Add(data);
	}
	
	//自由画
	void ZiyouhuaListCallBack( IDictionary dic)
	{
		CHuazuoData data = ParseHuazuo(dic);
		if( data == null) return;
		
		HuazuoModel.Instance.m_listZiyouhua.Add(data);
	}
	
	//想塑画
	void XiangsuhuaListCallBack( IDictionary dic)
	{
		CHuazuoData data = ParseHuazuo(dic);
		if( data == null) return;
		
		HuazuoModel.Instance.m_listXiangsuhua.Add(data);
	}

	void HuazuoBaiyinListCallBack( IDictionary dic)
	{
		// The parsed item is appended without a null check, unlike the callbacks above.
		CHuazuoData data = ParseHuazuo(dic);

		HuazuoModel.Instance.m_listBaiyinhuazuo.Add(data);
	}
	
	void HuazuoHuangjinListCallBack( IDictionary dic)
	{
		CHuazuoData data = ParseHuazuo(dic);
		
		HuazuoModel.Instance.m_listHuangjinhuazuo.Add(data);
	}
	
	void HuazuoBaijinListCallBack( IDictionary dic)
	{
		CHuazuoData data = ParseHuazuo(dic);
		
		HuazuoModel.Instance.m_listBaijinhuazuo.Add(data);
	}
	
	void MingjiangBaiyinListCallBack( IDictionary dic)
	{
		// Ranking entries go through ParseMingjiang and are appended to the matching tier list on
		// HuazuoModel.
		CmingjiangData data = ParseMingjiang(dic);
	
		HuazuoModel.Instance.m_listBaiyinMingjiang.Add(data);
	}
	
	void MingjiangHuangjinListCallBack( IDictionary dic)
	{
		CmingjiangData data = ParseMingjiang(dic);
		
		HuazuoModel.Instance.m_listHuangjinMingjiang.Add(data);
	}
	
	void MingjiangBaijinListCallBack( IDictionary dic)
	{
		CmingjiangData data = ParseMingjiang(dic);
		
		HuazuoModel.Instance.m_listBaijinMingjiang.Add(data);
	}
	
	void ActivityListCallBack( IDictionary dic)
	{
		// Activity entries are built by ParseActivityList, which stores the praise count as
		// piaoshu.
		ChuodongData data = ParseActivityList(dic);
		if( data == null) return;
		
		HuazuoModel.Instance.m_listHuodong.Add(data);
	}
    
    void ActivityHistroyListListCallBack(IDictionary dic)
    {
        // History entries are built by ParseActivityHistroy and appended to m_listActivityHistory.
        CActivityHistory data = ParseActivityHistroy(dic);

        HuazuoModel.Instance.m_listActivityHistory.Add(data);
    }
	
	void LiuyanbanListCallBack( IDictionary dic)
	{
		// Each message is parsed by ParseLiuyanbanList and appended to the LiuyanbanModel
		// singleton's list.
		CSingleton<LiuyanbanModel>.Instance.m_listLiuyanban.Add(ParseLiuyanbanList(dic));
	}
	
	void GerenJListCallBack( IDictionary dic)
	{
		// These three callbacks fill the m_Shoucang lists on gerenxinxiModel's m_curInfo, so
		// m_curInfo must be non-null when these replies arrive.
		CHuazuoData data = ParseHuazuo(dic);
		if( data == null) return;
		
		gerenxinxiModel.Instance.m_curInfo.m_ShoucangListJianbihua.Add(data);	
	}
	
	void GerenZListCallBack( IDictionary dic)
	{
		CHuazuoData data = ParseHuazuo(dic);
		if( data == null) return;
		
		gerenxinxiModel.Instance.m_curInfo.m_ShoucangListZiyouhua.Add(data);
	}
	
	void GerenXListCallBack( IDictionary dic)
	{
		CHuazuoData data = ParseHuazuo(dic);
		if( data == null) return;
		
		gerenxinxiModel.Instance.m_curInfo.m_ShoucangListXiangsuhua.Add(data);	
	}
	
	void PersonJListCallBack( IDictionary dic)
	{
		// These three callbacks fill the m_Zuopin lists on m_curInfo, which must also be non-null
		// here.
		CHuazuoData data = ParseHuazuo(dic);
		if( data == null) return;
		
		gerenxinxiModel.Instance.m_curInfo.m_ZuopinListJianbihua.Add(data);	
	}
	
	void PersonZListCallBack( IDictionary dic)
	{
		CHuazuoData data = ParseHuazuo(dic);
		if( data == null) return;
		
		gerenxinxiModel.Instance.m_curInfo.m_ZuopinListZiyouhua.Add(data);	
	}
	
	void PersonXListCallBack( IDictionary dic)
	{
		CHuazuoData data = ParseHuazuo(dic);
		if( data == null) return;
		
		gerenxinxiModel.Instance.m_curInfo.m_ZuopinListXiangsuhua.Add(data);	
	}
	
	void GerenInfoListCallBack( IDictionary dic)
	{
		// This follows the same steps as the gerenData branch in Decode, taking a single user
		// dictionary.
		CGerenxinxi info = ParseUserData(dic);
		if( info == null) return;
		
		gerenxinxiModel.Instance.SetData(info);
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.payingPoint, null, null, null);
    }

	void SetHeadIconCallBack( IDictionary dic)
	{
		
	}
	void ShowZiYouHuaInfoCallBack(IDictionary dic)
	{
		// Decode calls this directly with the "data" object, not through Parse.
		CShowZiYouHuaInfo info = ParseShowZiYouHuaInfo(dic);
		if( info == null) return;
		HuazuoModel.Instance.m_ShowZiYouHuaInfo = info;
	}
    /// <summary>
    /// 自己许愿记录的解析
    /// </summary>
    /// <param name="dic"></param>
    void OwnWishListCallBack(IDictionary dic)
    {
        // The sender's own wishes go into m_curInfo.ownWishList, so m_curInfo must already exist.
        CWishData info = ParseWishInfo(dic);
        if (info == null) return;
        gerenxinxiModel.Instance.m_curInfo.ownWishList.Add(info);        
    }
    /// <summary>
    /// 自己帮忙
    /// </summary>
    /// <param name="dic"></param>
    void OwnDeedListCallBack(IDictionary dic)
    {
        // Wishes this user helped with go into m_curInfo.ownDeedList.
        CWishData info = ParseWishInfo(dic);
        if (info == null) return;
        gerenxinxiModel.Instance.m_curInfo.ownDeedList.Add(info);
    }
    /// <summary>
    /// 许愿池
    /// </summary>
    /// <param name="dic"></param>
    void WishPoolListCallBack(IDictionary dic)
    {
        // Wish pool entries are appended to the WishModel singleton's wishiPoolList.
        CWishData info = ParseWishInfo(dic);
        if (info == null) return;
        WishModel.Instance.wishiPoolList.Add(info);
    }

    void WishExhibitionListCallBack(IDictionary dic)
    {
        // Wishes shown on the wall are appended to WishModel.exhibitionAreaList.
        CWishData info = ParseWishInfo(dic);
        if (info == null) return;
        WishModel.Instance.exhibitionAreaList.Add(info);
    }
    void PayingPointListCallBack(IDictionary dic)
    {
        // Each package needs "pid", "pname" and "expire_time" keys with non-null values. A pid
        // containing "VIP" with a positive expiry is handled as a VIP subscription; any other pid
        // becomes a PlayerPrefs key set to 1.
        string pid = dic["pid"].ToString();
        string pname = dic["pname"].ToString();
        string expireTime = dic["expire_time"].ToString();
        Debug.Log("服务器返回解锁的id：" + pid);
        if (pid.Contains("VIP") && float.Parse(expireTime) > 0)
        {
            DateTime now = System.DateTime.Now;
            // The local clock is rejected if it is more than 86,400 (3600 * 24) away from
            // serverTime. Example: serverTime 1,000,000 and local 1,090,000 differ by 90,000, so
            // VIP is cleared, the pref is set to 0, the reminder window opens and the package is
            // skipped.
            if (System.Math.Abs(TimeMachine.GetTimeStamp(now) - ClientProtocol.serverTime) > 3600 * 24)
            {
                Debug.Log("VIP时间非法！");
                UIReminder.message = "系统时间异常！";
                CSingleton<UIManager>.Instance.PopWindow("UIReminder");
                gerenxinxiModel.Instance.m_curInfo.VIP = false;
                PlayerPrefs.SetInt("PayingPoint_VIP", 0);
                return;
            }
            // Example: expire_time 1,050,000 against local 1,000,000 leaves 50,000 > 0, so VIP is
            // set and the expiry is kept in PayingPoint_VIP. An already expired VIP package
            // changes neither the flag nor the pref.
            if (int.Parse(expireTime) - TimeMachine.GetTimeStamp(System.DateTime.Now) > 0)
            {
                gerenxinxiModel.Instance.m_curInfo.VIP = true;
                PlayerPrefs.SetInt("PayingPoint_VIP", int.Parse(expireTime));
            }
        }
        else
            PlayerPrefs.SetInt(pid, 1);
    }
	/// <summary>
	/// Parse invokes action once per element, in list order; every element must be an IDictionary,
	/// or the cast throws. A null list does nothing.
	/// </summary>
	protected void Parse( IList datas, Action<IDictionary> action )
	{
		if( datas != null)
		{
			int count = datas.Count;	
			for( int i = 0; i < count; i++)
			{
				IDictionary dic = (IDictionary)datas[i];
				
				action.Invoke(dic);
			}
		}
	}
	//解析画作
	public CHuazuoData ParseHuazuo( IDictionary dic)
	{
		// Both "user" and "paint" objects are required, and every field read below must be present
		// and non-null, or ToString throws. The id uses TryParse, so "12" gives 12 and a
		// non-numeric id gives 0. The praise, is_praise, is_favorite and if_show values go through
		// int.Parse and throw on non-integer text.
		IDictionary user = (IDictionary)dic["user"];
		IDictionary info = (IDictionary)dic["paint"];

        string userId = user["user_id"].ToString();
        string autor = user["autor"].ToString();
		string icon = user["avatar"].ToString();
		string texUrl = info["thumb"].ToString();
		string huazuoId = info["id"].ToString();
		string zanNum = info["praise"].ToString();
		string dianzan = info["is_praise"].ToString();
		string shoucang = info["is_favorite"].ToString();
        string ifshow = info["if_show"].ToString();

		CHuazuoData data = new CHuazuoData();

		int id = 0;
		int.TryParse(huazuoId,out id);

		data.id = id;

		data.authorName = autor;
		data.headIcon = icon;
		data.texUrl = texUrl;
		data.shoucang = int.Parse(shoucang);
		data.dianzan = int.Parse(dianzan);
		data.zanNum = int.Parse(zanNum);
        data.ifshow = int.Parse(ifshow);

		return data;	
	}
	
	//解析名将
	public CmingjiangData ParseMingjiang( IDictionary dic)
	{
		// Only nickname, avatar, praise_cnt and favorite_cnt are copied. The two counts must be
		// integer strings.
		string id = dic["user_id"].ToString();
		string nickname = dic["nickname"].ToString();
		string icon = dic["avatar"].ToString();
		string paint_praise = dic["praise_cnt"].ToString();
		string paint_add_favorites = dic["favorite_cnt"].ToString();
		string paint_cnt = dic["paint_cnt"].ToString();
		
		CmingjiangData data = new CmingjiangData();
		
		data.name = nickname;
		data.headIcon = icon;
		data.zanNum = int.Parse(paint_praise);
		data.shoucangNum = int.Parse(paint_add_favorites);

		return data;	

	}

	//解析活动
	public ChuodongData ParseActivityList( IDictionary dic)
	{
		// Same input shape as ParseHuazuo, except that praise goes into piaoshu instead of zanNum
		// and if_show is not read.
		IDictionary user = (IDictionary)dic["user"];
		IDictionary info = (IDictionary)dic["paint"];

		string userId = user["user_id"].ToString();
		string autor = user["autor"].ToString();
		string icon = user["avatar"].ToString();
		string texUrl = info["thumb"].ToString();
		string huazuoId = info["id"].ToString();
		string zanNum = info["praise"].ToString();
		string dianzan = info["is_praise"].ToString();
		string shoucang = info["is_favorite"].ToString();

		ChuodongData data = new ChuodongData();

		int id = 0;
		int.TryParse(huazuoId,out id);

		data.id = id;
		
		data.authorName = autor;
		data.headIcon = icon;
		data.texUrl = texUrl;
		data.shoucang = int.Parse(shoucang);
		data.dianzan = int.Parse(dianzan);
		data.piaoshu = int.Parse(zanNum);

		return data;	
	}
	//解析留言板
	public CliuyanbanData ParseLiuyanbanList( IDictionary dic)
	{
		// The element needs "user" and "info" objects. An empty kid_nickname is replaced by a
		// placeholder nickname, and gender must be an integer string.
		IDictionary user = (IDictionary)dic["user"];
		IDictionary info = (IDictionary)dic["info"];

		string gender = user["gender"].ToString();
		string nickname = user["kid_nickname"].ToString();
		if(nickname == string.Empty || nickname == null)
		{
			nickname = "无昵称";	
		}
		string icon = user["avatar"].ToString();
		string liuyanTitle = info["title"].ToString();
		string liuyanContent = info["content"].ToString();
		string liuyanTime = info["created_at"].ToString();

		CliuyanbanData data = new CliuyanbanData();

		data.username = nickname;
		data.headIcon = icon;
		data.sex = int.Parse(gender);
		data.content = liuyanContent;
		data.time = liuyanTime;
		// UnityEngine.Random.Range with int arguments excludes the upper bound, so this yields
		// "Iphone5", "Iphone6" or "Iphone7".
		data.phoneType = "Iphone" + UnityEngine.Random.Range(5,8).ToString();

		return data;
	}
	
	//解析公告栏
	public Cgonggaolan ParseNoticeList( IDictionary dic)
	{
		// The existing GonggaoModel notice is edited rather than replaced with a new object, and
		// id must be an integer string.
		string id = dic["id"].ToString();
		string title = dic["title"].ToString();
		string content = dic["content"].ToString();
		string created_at = dic["created_at"].ToString();
		Cgonggaolan data = GonggaoModel.Instance.m_gonggaolan;

		data.id = int.Parse(id);
		data.title = title;
		data.content = content;
		data.time = created_at;
		
		// Writing the value back stores the edits even if Cgonggaolan is a value type.
		GonggaoModel.Instance.m_gonggaolan = data;
		
		return data;
	}
    //解析历史活动
    public CActivityHistory ParseActivityHistroy(IDictionary dic)
    {
        // Every key must be present with a non-null value. id must parse as an integer, and thumb
        // is stored in the texUrl field inherited from CHuazuoData.
        string id = dic["id"].ToString();
        string title = dic["title"].ToString();
        string description = dic["description"].ToString();
        string thumb = dic["thumb"].ToString();
        string position = dic["position"].ToString();
        string start_time = dic["start_time"].ToString();
        string stop_time = dic["stop_time"].ToString();
        string status = dic["status"].ToString();
        CActivityHistory data = new CActivityHistory();

        data.id = int.Parse(id);
        data.title = title;
        data.description = description;
        data.texUrl = thumb;
        data.position = position;
        data.startTime = start_time;
        data.stopTime = stop_time;
        data.status = status;
        return data;
    }
	
	//解析个人信息
	public CGerenxinxi ParseUserData( IDictionary dic)
	{
        // Every key read here must be present with a non-null value, or the read throws, even
        // though only user_id, avatar, kid_nickname, kid_age and kid_gender are copied.
        // kid_nickname fills both realName and name, and kid_age and kid_gender must be integer
        // strings.
        string user_id = dic["user_id"].ToString();
		string username = dic["username"].ToString();
		string name = dic["name"].ToString();
		string id_card = dic["id_card"].ToString();
		string email = dic["email"].ToString();
		string mobile = dic["mobile"].ToString();
		string avatar = dic["avatar"].ToString();
		string nickname = dic["nickname"].ToString();
		string balance = dic["balance"].ToString();
		string age = dic["age"].ToString();
		string gender = dic["gender"].ToString();
		string integral = dic["integral"].ToString();
		string level = dic["level"].ToString();
		string status = dic["status"].ToString();
		string my_identity = dic["my_identity"].ToString();
		string kid_age = dic["kid_age"].ToString();
		string kid_nickname = dic["kid_nickname"].ToString();
		string kid_birthday = dic["kid_birthday"].ToString();
		string kid_realname = dic["kid_realname"].ToString();
		string kid_gender = dic["kid_gender"].ToString();
		string remember_token = dic["remember_token"].ToString();
		string created_at = dic["created_at"].ToString();
		string updated_at = dic["updated_at"].ToString();
		string error = dic["error"].ToString();

		CGerenxinxi data = new CGerenxinxi();

        data.uid = user_id;
        data.realName = kid_nickname;
        data.name = kid_nickname;
        data.age = int.Parse(kid_age);
        data.sex = int.Parse(kid_gender);
        data.headIcon = avatar;
        return data;
	}
	//解析自由画作品信息
	public CShowZiYouHuaInfo ParseShowZiYouHuaInfo(IDictionary dic)
	{
		// Requires "user" and "paint" objects. user_id, gender and paint id must be integers,
		// while orbit is kept as its raw string.
		IDictionary user = (IDictionary)dic["user"];
		IDictionary paint = (IDictionary)dic["paint"];
		
		string user_id = user["user_id"].ToString();
		string autor = user["autor"].ToString();
		string nickname = user["nickname"].ToString();
		string gender = user["gender"].ToString();
		string avater = user["avatar"].ToString();
		string paint_id = paint["id"].ToString();
		string paint_title = paint["title"].ToString();
		string thumb = paint["thumb"].ToString();
		string orbit = paint["orbit"].ToString();
		
		CShowZiYouHuaInfo data = new CShowZiYouHuaInfo();
		
		data.user_id = int.Parse(user_id);
		data.autor = autor;
		data.avater = avater;
		data.nickname = nickname;
		data.gender = int.Parse(gender);
		data.id = int.Parse(paint_id);
		data.title = paint_title;
		data.thumb = thumb;
		data.orbit = orbit;
		
		return data;
	}
    /// <summary>
    /// 解析许愿信息
    /// </summary>
    /// <param name="dic"></param>
    /// <returns></returns>

    public CWishData ParseWishInfo(IDictionary dic)
    {
        // Unlike the other parsers, this one tolerates gaps: the non-generic IDictionary indexer
        // returns null for a missing key on a Dictionary, and every read is null-checked. Any
        // absent object or field therefore leaves its string null and its number at the default.
        var infoDic = (IDictionary)dic["wish"];
        var senderDic = (IDictionary)dic["user"];
        var helperDic = (IDictionary)dic["helper"];
        string wishID = null;

        string audioPath = null;
        string paintPath = null;
        string star = null;
        string complete = null;
        string senderId = null;
        string senderName = null;
        string senderGender = null;
        string senderAvater = null;
        string helperId = null;
        string helperName = null;
        string helperGender = null;
        string helperAvater = null;

        if (infoDic != null)
        {
            if (infoDic["id"] != null)
                wishID = infoDic["id"].ToString();
            if (infoDic["audio_path"] != null)
                audioPath = infoDic["audio_path"].ToString();
            if (infoDic["paint_path"] != null)
                paintPath = infoDic["paint_path"].ToString();
            if (infoDic["star"] != null)
                star = infoDic["star"].ToString();
            if (infoDic["complete"] != null)
                complete = infoDic["complete"].ToString();
        }
        if (senderDic != null)
        {
            if (senderDic["user_id"] != null)
                senderId = senderDic["user_id"].ToString();
            if (senderDic["kid_nickname"] != null)
                senderName = senderDic["kid_nickname"].ToString();
            if (senderDic["kid_gender"] != null)
                senderGender = senderDic["kid_gender"].ToString();
            if (senderDic["avatar"] != null)
                senderAvater = senderDic["avatar"].ToString();
        }
        if (helperDic != null)
        {
            if (helperDic["user_id"] != null)
                helperId = helperDic["user_id"].ToString();
            if (helperDic["kid_nickname"] != null)
                helperName = helperDic["kid_nickname"].ToString();
            if (helperDic["kid_gender"] != null)
                helperGender = helperDic["kid_gender"].ToString();
            if (helperDic["avatar"] != null)
                helperAvater = helperDic["avatar"].ToString();
        }
        // The result always holds exactly one CWishHuazuoData, whose texUrl is the wish's paint
        // path.
        CWishData huazuo = new CWishData();
        huazuo.wishID = wishID;
        CWishHuazuoData drawData = new CWishHuazuoData();
        drawData.texUrl = paintPath;

        huazuo.urlAudio = audioPath;
        if (star != null)
            drawData.allStar = int.Parse(star);
        huazuo.huazuo = new List<CWishHuazuoData>();
        huazuo.huazuo.Add(drawData);
        // Example: complete "1" with an empty paint_path gives drawFnish 0; complete "1" with a
        // paint path, or complete "2" with none, gives 1.
        if (complete == "2" || !string.IsNullOrEmpty(drawData.texUrl))  // 是否回复许愿
        {
            huazuo.drawFnish = 1;
        }
        else
        {
            huazuo.drawFnish = 0;
        }


        // PostMan and mercenary are always non-null objects, so callers can read them even when
        // the reply has no sender or helper; their fields are then null or 0.
        var PostMan = new CGerenxinxi();
        var mercenary = new CGerenxinxi();
        huazuo.PostMan = PostMan;
        huazuo.mercenary = mercenary;
        huazuo.PostMan.uid = senderId;
        huazuo.PostMan.name = senderName;
        if (senderGender != null)
            huazuo.PostMan.sex = int.Parse(senderGender);
        huazuo.PostMan.headIcon = senderAvater;

        huazuo.mercenary.uid = helperId;
        huazuo.mercenary.name = helperName;
        if (helperGender != null)
            huazuo.mercenary.sex = int.Parse(helperGender);
        huazuo.mercenary.headIcon = helperAvater;

        return huazuo;
    }
}

/// <summary>
/// Artwork list item. ParseHuazuo fills id, authorName, headIcon, texUrl, shoucang, dianzan, zanNum
/// and ifshow; the texture fields, time and isEnteryouyoudiantang keep their defaults after
/// parsing.
/// </summary>
public class CHuazuoData
{
	public int id;//id
	public string authorName; //作者名字
	public int zanNum; // 赞数量
    /// <summary>
    /// 是否在优游大厅显示
    /// </summary>
    public int ifshow;

	public string headIcon; // 头像URL
	public string texUrl; //  治愈图地址
	public Texture texture; //  治愈图资源
	public Texture2D texture2d; //  治愈图资源
	public int shoucang; //0为未标记收藏，1为标记收藏
	public int dianzan; //0为无点赞，1为有点赞
    public string time;
    public int isEnteryouyoudiantang;
}

/// <summary>
/// Ranking entry. ParseMingjiang fills only name, headIcon, zanNum and shoucangNum.
/// </summary>
public class CmingjiangData
{
	public string uid; // 服务器返回的ID
	public string name; // 姓名
	public string headIcon; // 头像URL
	public int sex; // 性别
	public int zanNum; // 赞数量
	public int shoucangNum; // 收藏数量
	public string grade; // 等级 初级魔法师 高级魔法师
	public string trank; // 排名 1 2 3
}

/// <summary>
/// Activity entry built by ParseActivityList, which sets piaoshu from the praise count and leaves
/// toupiao at 0.
/// </summary>
public class ChuodongData : CHuazuoData
{
	public int toupiao; // 该活动作品是否已经被用户投票
	public int piaoshu;// 活动作品现在的票数
}

/// <summary>
/// Past activity. It reuses id and texUrl from CHuazuoData, and ParseActivityHistroy stores the
/// remaining fields as the raw strings from the reply.
/// </summary>
public class CActivityHistory : CHuazuoData
{
    public string title;       // 标题
    public string description; // 作品描述

    public string position; // 活动地点
    public string startTime;// 活动开始时间
    public string stopTime; // 活动结束时间
    public string status;   // 活动状态
}

/// <summary>
/// Message board entry built by ParseLiuyanbanList. sex is parsed from the user's gender, and time
/// keeps the raw created_at string.
/// </summary>
public class CliuyanbanData
{
	public string headIcon; // 头像URL
	public string username;    // 昵称
	public int sex; //性别
	public string content;
	public string time;
	public string phoneType;//手机型号
}

/// <summary>
/// Artwork details for the single-artwork reply. user_id, gender and id are parsed integers, and
/// orbit holds the raw string from the reply.
/// </summary>
public class CShowZiYouHuaInfo
{
	public int user_id;// 作者id
	public string autor;// 作者
	public string nickname;// 神笔名
	public string avater;// 头像
	public int gender;// 性别
	public int id;          //治愈图作品id
	public string thumb;// 作品URL
	public string title;// 标题
	public string orbit;//json文件
}
