/*
 * Picks the player's head icon: ChooseHeadIcon previews a preset by id, and SureHeadIcon commits
 * it to UserData, gerenxinxiModel, PlayerPrefs, the server and the main UI. A custom panel streams
 * the first webcam into cameraM through the start coroutine. Closing that panel keeps the webcam
 * texture in headCustom. Awake sets the static instance for other screens to call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class UItouxiang : MonoBehaviour
{
    public Transform layoutGroup;
    public int headId;
    public Texture headCustom;
    public RawImage xianshi;
    public static UItouxiang instance;

    private string deviceName;
    private WebCamTexture tex;
    public RawImage objImage;
    public Material cameraM;

    public GameObject image;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // headIcon must hold an integer string, since int.Parse throws on anything else.
        ChooseHeadIcon(int.Parse(gerenxinxiModel.Instance.m_curInfo.headIcon));
    }

    void Update()
    {

    }

    public void StickerPanelMove(float x)
    {
        // Moves the layout group along world x by x units; negative values move it left.
        layoutGroup.position += Vector3.right * x;
    }

    public void ChooseHeadIcon(int i)
    {
        xianshi.texture = RPGPoolManager.Instance.GetHead(i.ToString());
        headId = i;

    }

    public void SureHeadIcon()
    {
        // The id is stored as the same string in both user records and under the SetHeadId
        // PlayerPrefs key.
        UserData.Instance.user.headIcon = headId.ToString();
        gerenxinxiModel.Instance.m_curInfo.headIcon = headId.ToString();
        UIgerenxinxi.instance.Refresh();
        UIgerenxinxi.instance.OpenAndCloseHeadIcon(false);

        SetHeadIcon(headId.ToString(), DianzanRes);
        PlayerPrefs.SetString("SetHeadId", headId.ToString());
        UIMain.instance.SetHeadID();
    }

    public void SetHeadIcon(string headID, Action action)
    {
        List<HttpItem> postParams = new List<HttpItem>();
        postParams.Add(new HttpItem("avatar", headID, null));
        // The callback travels inside the request arguments; ResNotice1 only logs.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.setHeadIcon, ResNotice1, new object[] { action }, postParams);

    }

    private void DianzanRes()
    {
        int result = 0;
    }

    private void ResNotice1(object[] arg1, CHttpRes arg2)
    {
        Debug.Log("ResNotice1");
    }


    public IEnumerator start()
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            WebCamDevice[] devices = WebCamTexture.devices;
            //设置摄像头参数
            deviceName = devices[0].name;
            // Asks for 300 by 300 at 30 frames per second; the device may supply a different size.
            tex = new WebCamTexture(deviceName, 300, 300, 30);
            tex.Play();
            cameraM.mainTexture = tex;
            image.SetActive(false);
            yield return Time.deltaTime;
            image.SetActive(true);
            // The loop runs until StopAllCoroutines in OpenAndCloseUiCustom, reassigning the
            // texture at the end of every frame.
            while (true)
            {
                yield return new WaitForEndOfFrame();
                cameraM.mainTexture = tex;
            }
        }
    }

    public void OpenAndCloseUiCustom(bool open)
    {
        if (open)
        {
            StartCoroutine(start());
            transform.Find("Custom").gameObject.SetActive(true);

        }
        else
        {
            // tex is only set once camera permission is granted; closing before that leaves it
            // null, so Stop is skipped.
            headCustom = GetHeadCustomIcon(); ;
            if (tex != null)
                tex.Stop();
            StopAllCoroutines();
            transform.Find("Custom").gameObject.SetActive(false);
        }
    }

    public Texture GetHeadCustomIcon()
    {
        Texture texture = null;
        texture = tex;
        return texture;
    }
}
