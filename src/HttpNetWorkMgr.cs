/*
 * Holds the server base URL, the api token and the user id that HttpHandler puts into requests,
 * and sends a token request unless IsLogin is already set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using System.Net.Sockets;
public class HttpNetWorkMgr : CSingleton<HttpNetWorkMgr>
{
    public bool m_bLogin;
    public bool IsLogin;
    private string strURL = "http://passport.example/ib-yybb-xiaomi";
    public string m_strToken = string.Empty;
    public string m_strUID = "1";


    // 使用步骤1：调用HttpNetWorkMgr.Instance 获取实例；
    // 使用步骤2：调用有关方法；

    public string StrURL {
        get { return strURL; }
        set { strURL = value; }
    }

    //请求token
    public void ReqGetToken(Action  action)
    {

        // The caller's action travels in objs[0] and comes back to ResToken; when IsLogin is
        // already true, the action runs at once.
        if (IsLogin == false)
        {
            CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.getToken, ResToken,new object[] { action });
        }
        else
        {
            if (action != null)
                action();
        }

    }

    private void ResToken(object[] objs, CHttpRes res)
    {
        // Set before the callback, so an action that calls ReqGetToken again skips the request.
        IsLogin = true;
        if (objs[0] != null)
        {
            ((Action)objs[0])();
        }

        DBG.DEBUG_MSG("登录成功");

    }

}
