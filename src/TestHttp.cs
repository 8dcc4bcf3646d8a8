/*
 * Requests a token at start through the HttpNetWorkMgr singleton, passing an empty callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TestHttp : MonoBehaviour {

    public Texture2D textrue;
    List<HttpItem> list = new List<HttpItem>();

    void Start () {
        CSingleton<HttpNetWorkMgr>.Instance.ReqGetToken(SendCallBack);
    }

    void SendCallBack()
    {
        
    }

    void postSucceed()
    {
    }
}
