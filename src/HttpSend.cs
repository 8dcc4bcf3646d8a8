/*
 * Sends HTTP requests with the legacy WWW API on a coroutine and routes the JSON reply. A
 * transport error or an unparseable body goes to NewworkError. A body whose "error" field is not
 * "0" goes to ErrorCodeToString, which shows a reminder text. A successful body is handed to the
 * caller's action together with the message type, the callback and the extra objects. Both error
 * routes pop windows through UIManager, and NewworkError also dispatches a "NetWorkError" event.
 */
using System.Collections;
using System.Collections.Generic;
using UniShare.Json;
using UnityEngine;


/// <summary>
/// HTTP发送
/// </summary>
public class HttpSend : CSingleton<HttpSend>
{
    #region post put
    public void Send(string url, List<HttpItem> list, System.Action<Dictionary<string, object>, EMsgType, System.Action<object[], CHttpRes>, object[]> action, System.Action<object[], CHttpRes> actionObj, EMsgType msgType, object[] objs = null, bool isPost = false)
    {

        // HttpSend is not a MonoBehaviour, so the coroutine is hosted on RPGPoolManager's object
        // and runs only as long as that object is alive.
        RPGPoolManager.Instance.StartCoroutine(SendWWW(url, list, action, actionObj, msgType, objs, isPost));

    }
    private IEnumerator SendWWW(string url, List<HttpItem> list, System.Action<Dictionary<string, object>, EMsgType, System.Action<object[], CHttpRes>, object[]> action, System.Action<object[], CHttpRes> actionObj, EMsgType msgType, object[] objs = null, bool isPost = false)
    {

        WWW www = null;
        // POST builds a multipart form in which entries with bytes become binary data and the rest
        // become text fields; with isPost false, list is ignored and a GET is sent.
        if (isPost == true)
        {
            WWWForm form = new WWWForm();
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].bytes != null)
                    {
                        form.AddBinaryData(list[i].key, list[i].bytes);
                    }
                    else
                    {
                        DBG.DEBUG_MSG("key:" + list[i].key);
                        form.AddField(list[i].key, list[i].value);
                    }

                }
            }
            www = new WWW(url, form);
        }
        else
        {
            www = new WWW(url);
        }
        DBG.DEBUG_MSG("url:" + url);
        // Suspends the coroutine until the download finishes or fails.
        yield return www;
        
        if (!string.IsNullOrEmpty(www.error))
        {
            NewworkError(url, www.text);
        }
        else
        {
            var dics = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
            if (dics != null)
            {
                var error = string.Empty;

                // A null "error" value leaves error as the empty string, which is not "0";
                // ErrorCodeToString("") then reaches the default case and shows the server
                // message.
                if (dics["error"] != null)
                {
                    error = dics["error"].ToString();
                }
                string message = null;
                // A missing or non-string-convertible message is swallowed by the empty catch,
                // leaving message null.
                try
                {
                    message = dics["message"].ToString();
                }
                catch { }
                if (error != "0")
                {

                    // ErrorCodeToString returns false only for "100000", so only that code falls
                    // through to NewworkError's generic handling.
                    if (!ErrorCodeToString(error, message))
                    {
                        NewworkError(url, www.text);
                    }
                    
                }
                else
                {
                    // The success callback runs before the result is logged, so an exception in
                    // the callback skips the log.
                    action(dics, msgType, actionObj, objs);
                    DBG.DEBUG_MSG("result:" + www.text);
                }
            }
            else
            {
                NewworkError(url, www.text);
            }

        }
        www.Dispose();


    }

    /// <summary>
    /// Maps known server codes to user-facing text, stores it in UIReminder.message and pops
    /// UIReminder, returning true. Codes that are not listed, and a null code, show the server's
    /// own message instead. "100000" returns false at once without showing anything.
    /// </summary>
    private bool ErrorCodeToString(string err, string message = null)
    {
        string errStr = string.Empty;
        if (err!=null)
        {
            switch (err)
            {
                case "100000":
                    
                    return false;
                //注册账号
                case "1100001":
                    errStr = "账号、密码、验证码不能为空！";
                    break;

                ///登录账号
                case "1101001":
                    errStr = "密码错误！";
                    break;

                ///修改密码
                case "1101002":
                    errStr = "两次输入的密码不一致！";
                    break;

                ///注册账号
                case "1101101":
                    errStr = "账号已存在！";
                    break;

                ///登录账号
                case "1101102":
                    errStr = "账号不存在！";
                    break;

                ///注册账号
                case "1101103":
                    errStr = "账号不符合规则！";
                    break;

                ///注册账号
                case "1101104":
                    errStr = "账号太长了，请换一个 :）";
                    break;

                ///注册以及活动联系方式
                case "1101201":
                    errStr = "手机号已存在！";
                    break;

                case "1101202":
                    errStr = "手机号不存在！";
                    break;

                case "1101203":
                    errStr = "手机号格式不正确！";
                    break;

                ///注册以及活动联系方式
                case "1101301":
                    errStr = "邮箱已存在！";
                    break;

                case "1101302":
                    errStr = "邮箱不存在！";
                    break;

                case "1101303":
                    errStr = "邮箱不正确！";
                    break;

                ///验证验证码
                case "1101401":
                    errStr = "验证码不正确！";
                    break;

                case "1101402":
                    errStr = "验证码已经发送请稍后再试！";
                    break;

                case "1101403":
                    errStr = "短信量已达每日发送上限，请联系客服！";
                    break;

                case "1101404":
                    errStr = "短信发送失败，错误码";
                    break;

                case "1101405":
                    errStr = "短信业务类型不存在！";
                    break;

                case "1101406":
                    errStr = "短信请求参数错误！";
                    break;

                case "1101407":
                    errStr = "短信配置错误，请联系客服！";
                    break;

                ///第三方登录
                case "1101501":
                    errStr = "第三放登录平台不存在！";
                    break;

                ///作品点赞
                case "1201000":
                    errStr = "作品不存在！";
                    break;

                case "1201001":
                    errStr = "已经赞过！";
                    break;

                ///作品收藏
                case "1201002":
                    errStr = "已经收藏过！";
                    break;

                ///提交作品
                case "1201003":
                    errStr = "作品提交失败！";
                    break;

                case "1201004":
                    errStr = "程序异常作品图片必须上传，请联系客服！";
                    break;

                ///给自己作品点赞
                case "1201005":
                    errStr = "不能给自己点赞！";
                    break;

                ///给自己作品投票
                case "1201006":
                    errStr = "不能给自己投票！";
                    break;

                ///收藏自己作品
                case "1201008":
                    errStr = "不能收藏自己作品！";
                    break;

                ///是否投过票
                case "1201010":
                    errStr = "您已经投票！";
                    break;

                default:
                    errStr = message;
                    break;
            }
        }
        else
        {
            errStr = message;
        }

        UIReminder.message = errStr;
        CSingleton<UIManager>.Instance.PopWindow("UIReminder");
        return true;
    }
    /// <summary>
    /// Logs the failure and shows a popup. If the text contains the authentication-expired phrase,
    /// the login prompt opens. Otherwise the text is split on colon, quote and comma, and the
    /// second-to-last piece is shown. For {"error":"1","message":"x"}, the last piece is "}" and
    /// the one before it is "x". Empty text splits into one piece, so the generic network message
    /// appears.
    /// </summary>
    private void NewworkError(string url, string text)
    {
        DBG.ERROR_MSG("网络错误 url:" + url + "    信息:"+text);
        string[] newstr = text.Split(new char[] { ':','"',','});
        if (text.Contains("身份验证过期或失败"))
        {
            CSingleton<UIManager>.Instance.PopWindow("UItishidenglu");
        }
        else if (newstr.Length < 2)
        {
            UIReminder.message = "网络错误！";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
        }
        else
            {
                UIReminder.message = newstr[newstr.Length - 2];
                CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            }

        EventCore.dispathRMetaEventByParms("NetWorkError", null);
    }
    #endregion
}

/// <summary>
/// Carries an int value passed to the caller's result callback.
/// </summary>
public class CHttpRes
{
    public int flat;
}
