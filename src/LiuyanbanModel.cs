/*
 * Keeps one shared list of message-board records and posts new messages over HTTP through
 * HttpHandler. The caller's callback rides inside the request's object array and is invoked by
 * ResPostLiuyan when the response arrives. GetLiuyanbanData separately builds a record filled with
 * random sample values.
 */
using System.Collections.Generic;
using UnityEngine;
using Foundation.HTTP;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class LiuyanbanModel : CSingleton<LiuyanbanModel>
{
    public List<CliuyanbanData> m_listLiuyanban = new List<CliuyanbanData>();
    public bool isInit = false;
    public LiuyanbanModel()
    {

    }

    public void OpenLiuyanban()
    {
       
    }
    /// <summary>
    /// 发送留言
    /// </summary>
    public void ReqPostLiuyan(string title, string content,Action action)
    {
        // An empty or null title is replaced with "1", so the request always carries a non-empty
        // title field.
        if (string.IsNullOrEmpty(title))
            title = "1";
        List<HttpItem> items = new List<HttpItem>();
        items.Add(new HttpItem("title", title));
        items.Add(new HttpItem("content", content));
        // The callback is packed as element 0 of the object array, which is where ResPostLiuyan
        // reads it back.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.PostLiuyan, ResPostLiuyan, new object[] { action }, items);
    }
     void ResPostLiuyan(object[] objs, CHttpRes res)
    {
        // A null callback is skipped, and the response object res is not inspected.
        if(objs[0]!=null)
        {
            ((Action)objs[0])();
        }
    }
    public CliuyanbanData GetLiuyanbanData()
    {
        CliuyanbanData data = new CliuyanbanData();
        // Unity's int Random.Range excludes the upper bound, so the head key is 1 to 9, sex is 0
        // or 1, and the time minutes are 10 to 59.
        data.headIcon = UnityEngine.Random.Range(1, 10).ToString();
        data.username = "小可爱:" + UnityEngine.Random.Range(1, 10).ToString();
        data.sex = UnityEngine.Random.Range(0, 2);
        data.content = "留言:" + UnityEngine.Random.Range(1, 100).ToString();
        data.time = "10:" + UnityEngine.Random.Range(10, 60);
        data.phoneType = "Ihpone:" + UnityEngine.Random.Range(6, 8);
        return data;
    }
}
