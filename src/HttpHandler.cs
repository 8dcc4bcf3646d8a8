/*
 * Turns a message type and its arguments into a request URL on the server base held by
 * HttpNetWorkMgr, sends it through HttpSend, and routes the parsed reply back. ReqMsg picks the
 * path, the query and GET or POST for each type, then gives HttpSend ResMsg as the reply handler.
 * ResMsg passes most replies to ClientProtocol.Decode before it invokes the caller's action. The
 * objs array carries the arguments for each type and comes back unchanged to the action, so
 * callers can carry context through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HttpHandler : CSingleton<HttpHandler>
{
    /// <summary>
    /// Page value that IsZeroPage treats as the first page; it is compared as text against the
    /// reply's curPage.
    /// </summary>
    string m_strZeroPage = "0";

    /// <summary>
    /// Reports whether more list pages follow: a missing hasmore key counts as more, and only the
    /// text "0" means no more, so hasmore 0 gives false and 1 gives true.
    /// </summary>
    public bool IsListMore(Dictionary<string, object> info)
    {
        object tempInfo = null;
        if (!info.TryGetValue("hasmore", out tempInfo))
        {
            return true;
        }

        string valueStr = tempInfo.ToString();
        if (valueStr == "0")
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Builds the URL for msgType and sends it. For paged types, objs[0] must be a boxed int page
    /// number, because (int)objs[0] throws InvalidCastException on a long or string, and a null
    /// objs throws before anything is sent. A type with no branch goes to the bare base URL as a
    /// GET.
    /// </summary>
    public void ReqMsg(EMsgType msgType, Action<object[], CHttpRes> action = null, object[] objs = null, List<HttpItem> list = null)
    {
        // Stays false (GET) unless a branch below marks the type as a write; HttpSend receives it
        // along with list.
        bool isPost = false;
        // The base is read on every call, so a change to StrURL affects all later requests.
        string strURL = CSingleton<HttpNetWorkMgr>.Instance.StrURL;
        // The three show categories differ only in the path segment 1, 2 or 3.
        if (msgType == EMsgType.jianbihua)
        {
            strURL += "/api/exhibition/show/1?" + "page=" + (int)objs[0] +
                "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.ziyouhua)
        {
            strURL += "/api/exhibition/show/2?" + "page=" + (int)objs[0] +
                "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.xiangsuhua)
        {
            strURL += "/api/exhibition/show/3?" + "page=" + (int)objs[0] +
                "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.huazuoBaiyin)
        {
            // Palace lists take a grade of 1 to 3 and send no api_token.
            strURL += "/api/exhibition/palace?grade=1&page=" + (int)objs[0];
        }
        else if (msgType == EMsgType.huazuoHuangjin)
        {
            strURL += "/api/exhibition/palace?" + "grade=2" + "&page=" + (int)objs[0];
        }
        else if (msgType == EMsgType.huazuoBaijin)
        {
            strURL += "/api/exhibition/palace?" + "grade=3" + "&page=" + (int)objs[0];
        }
        else if (msgType == EMsgType.mingjiangBaiyin)
        {
            // Famous lists use the query key garde with values 1 to 3, plus the token.
            strURL += "/api/exhibition/famous?garde=1&page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.mingjiangHuangjin)
        {
            strURL += "/api/exhibition/famous?garde=2&page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.mingjiangBaijin)
        {
            strURL += "/api/exhibition/famous?garde=3&page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.GetActivityList)
        {
            // Here objs[0] is the topic id and objs[1] the page, so both must be boxed ints.
            strURL += "/api/exhibition/topic-paints?id=" + (int)objs[0] + "&page=" + (int)objs[1] ;
            Debug.Log("dev GetActivityList url"+ strURL);
        } 
        else if (msgType == EMsgType.activityHistoryList)
        {
            strURL += "/api/exhibition/topic-show";
        }
        else if (msgType == EMsgType.Vote)
        {
            // Writes such as this one are POSTs, and the token is still put in the query string.
            strURL += "/api/exhibition/poll?api_token="+ CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        }
        else if (msgType == EMsgType.GetliuyanbanList)
        {
            strURL += "/api/feedback/lists?page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.PostLiuyan)
        {
            strURL += "/api/feedback/create?api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        }
        else if(msgType == EMsgType.Notice)
        {
            strURL += "/api/announce/detail?type="+ (int)objs[0] + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.huazuoDianzan)
        {
            strURL += "/api/exhibition/praise?api_token=" +
                 CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        }
        else if (msgType == EMsgType.gerenZhanshi)
        {
            isPost = true;

            strURL += "/api/exhibition/setShowFlag?api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.huazuoShoucang)
        {
            strURL += "/api/exhibition/favorite?api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        }
        else if (msgType == EMsgType.huazuoPost)
        {
            strURL += "/api/exhibition/create?api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        }
        else if (msgType == EMsgType.getToken)
        {
            // The user is identified by m_strUID, and no api_token is added.
            strURL = strURL + "/tokens?user_id=" + CSingleton<HttpNetWorkMgr>.Instance.m_strUID + "&" + "from=melrovik";
        }
        else if(msgType == EMsgType.gerenJ)
        {
            strURL += "/api/exhibition/getFavorites?class=1&page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.gerenZ)
        {
            strURL += "/api/exhibition/getFavorites?class=2&page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.gerenX)
        {
            strURL += "/api/exhibition/getFavorites?class=3&page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.gerenData)
        {
            strURL += "/api/account/getProfile?api_token=" + 
                CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            Debug.Log("dev gerenData url" + strURL.Split('?')[0]);
        }
        else if (msgType == EMsgType.setHeadIcon)
        {
            strURL += "/api/account/setAvatar?api_token=" +
                CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        }
        else if (msgType == EMsgType.setBaby)
        {
            strURL += "/api/account/babyInfo?api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        }
        else if (msgType == EMsgType.login)
        {
            strURL += "/api/account/login";
            isPost = true;
        }
        else if (msgType == EMsgType.GetVerificationCode)
        {
            // objs[0] and objs[1] are appended through ToString, so any object types work here,
            // unlike the int casts elsewhere.
            strURL += "/api/sms/getVerifyCode?mobile=" + objs[0] + "&business=" + objs[1];
        }
        else if (msgType == EMsgType.register)
        {
            strURL += "/api/account/register";
            isPost = true;
        }
        else if (msgType == EMsgType.resetPwd)
        {
            strURL += "/api/account/resetPwd";
            isPost = true;
        }
        else if (msgType == EMsgType.PersonJ)
        {
            strURL += "/api/exhibition/getPaintsByUser?class=1&page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.PersonZ)
        {
            strURL += "/api/exhibition/getPaintsByUser?class=2&page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if (msgType == EMsgType.PersonX)
        {
            strURL += "/api/exhibition/getPaintsByUser?class=3&page=" + (int)objs[0]
                + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if(msgType == EMsgType.ShowZiYouHuaInfo)
        {
            strURL += "/api/exhibition/detail?id=" + (int)objs[0] + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if(msgType == EMsgType.uploadWish)
        {
            strURL += "/api/wish/create?api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        }
        else if(msgType == EMsgType.OwnWish)
        {
            strURL += "/api/wish/myWish?page=" + (int)objs[0] + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if(msgType == EMsgType.OwnDeed)
        {
            strURL += "/api/wish/myHelp?page=" + (int)objs[0] + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if(msgType == EMsgType.WishPool)
        {
            // objs[0] and objs[1] must both be boxed ints.
            strURL += "/api/wish/wishList/1?page=" + (int)objs[0]+"&"+ (int)objs[1] + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if(msgType == EMsgType.WishReserve)
        {
            // This is a POST whose id travels in the query string, taken from objs[0].ToString().
            strURL += "/api/wish/reserve?api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken+"&id="+ objs[0].ToString();
            isPost = true;
        }else if(msgType == EMsgType.wishPost)
        {
            strURL += "/api/wish/fill?api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        }
        else if(msgType == EMsgType.wishExhibition)
        {
            // objs[1] picks the list number in the path and objs[0] the page; objs {2, 3} yields
            // /api/wish/wishList/3?page=2&3&api_token=….
            strURL += "/api/wish/wishList/" + (int)objs[1] + "?page=" + (int)objs[0] + "&" + (int)objs[1] + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }
        else if(msgType == EMsgType.wishEvaluate)
        {
            // id and star come from objs[0] and objs[1] through ToString and are sent in the query
            // of a POST.
            strURL += "/api/wish/comment?id=" + objs[0].ToString() +" &star=" + objs[1].ToString() + "&api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            isPost = true;
        } else if (msgType == EMsgType.payingPoint) {
            // A GET with only the token, so callers such as PayingControl pass no objs.
            strURL += "/api/package?api_token=" + CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
        }

        // The caller's action and objs travel with the request and come back to ResMsg together
        // with the reply.
        CSingleton<HttpSend>.Instance.Send(strURL, list, ResMsg, action, msgType, objs, isPost);
    }

    /// <summary>
    /// Replies for huazuoDianzan, huazuoShoucang and PostLiuyan skip ClientProtocol.Decode; every
    /// other type is decoded before the action runs, so the action can rely on it. The action
    /// receives the original objs and a newly constructed CHttpRes, not the reply dictionary.
    /// </summary>
    public void ResMsg(Dictionary<string, object> info, EMsgType msgType, Action<object[], CHttpRes> action, object[] objs)
    {
        bool a = IsListMore(info);
        bool b = IsZeroPage(info);
        if (msgType != EMsgType.huazuoDianzan && msgType != EMsgType.huazuoShoucang && msgType != EMsgType.PostLiuyan)
        {
            CSingleton<ClientProtocol>.Instance.Decode(info, msgType);
        }
        if (action != null)
        {
            action(objs, new CHttpRes());
        }
    }

    /// <summary>
    /// Reports whether the reply is the first page: true when curPage is missing or its text equals
    /// m_strZeroPage, so curPage 0 gives true and 3 gives false.
    /// </summary>
    public bool IsZeroPage(Dictionary<string, object> info)
    {
        object tempInfo = null;
        if (!info.TryGetValue("curPage", out tempInfo))
        {
            return true;
        }

        string valueStr = tempInfo.ToString();
        if (valueStr == m_strZeroPage)
        {
            return true;
        }
        return false;
    }

}
