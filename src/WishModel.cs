/*
 * Holds the paging counters and the wish pool and exhibition lists shared by the wish screens, and
 * sends wish uploads. PostWish passes the caller's callback through the request's object array,
 * and ResUploadWish invokes it when the reply arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WishModel 
{
    private static WishModel instance;
	public int wishPage = 1;
	public int deedPage = 1;

	public int wishPoolPage = 1;
	public int ExhibitionAreaPage = 1;

	public List<CWishData> wishiPoolList = new List<CWishData>();
	public List<CWishData> exhibitionAreaList = new List<CWishData>();

    public static WishModel Instance {
        get {
            // Created on first access and reused after that.
            if (instance == null)
            {
                instance = new WishModel();
            }
            return instance;
        }
    }

    //上传愿望
    public void PostWish(string audio,Action action)
    {
        List<HttpItem> list=new List<HttpItem>();
        list.Add(new HttpItem("audio",audio,null));
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.uploadWish,ResUploadWish,new object[] { action }, list);

    }

	void ResUploadWish(object[] objs, CHttpRes res)
	{
		// A null callback is skipped.
		if (objs [0] != null) {
			((Action)objs [0]).Invoke ();
		}
	}
}


public class CWishData
{

    public string wishID ;

    public string urlAudio;

    public List<CWishHuazuoData> huazuo;
    /// <summary>
    /// UIMyWishItem shows the painting only when this is not 0.
    /// </summary>
    public int drawFnish;
    /// <summary>
    /// Comma-separated samples followed by the channel count and frequency, as built in
    /// UImmzTreeHole; UImmzWishPool also fills it as a cache.
    /// </summary>
    public string audioData;
	public string drawDate;

	public CGerenxinxi PostMan;//发布人
	public CGerenxinxi mercenary;//雇佣者

}

//华作
public class CWishHuazuoData:CHuazuoData
{
    /// <summary>
    /// Raised locally by each rating UIMyWish sends.
    /// </summary>
    public int allStar ;

}
