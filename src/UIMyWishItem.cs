/*
 * Binds one wish to a list row and shows its On or Off state according to drawFnish. For any other
 * drawFnish value it downloads the painting and caches the texture on the wish data, which
 * UIMyWish checks before opening its detail panel. Selecting the row hands its wish to UIMyWish
 * through that panel's static instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class UIMyWishItem : UIBase
{
    public RawImage huazuo;
    public GameObject audioPlay;

    public CWishData currWish;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(CWishData data)
    {
        currWish = data;

        // drawFnish 0 shows the On child and leaves the image untouched; any other value shows Off
        // and the painting.
        if (data.drawFnish == 0)
        {
            audioPlay.transform.Find("On").gameObject.SetActive(true);
            audioPlay.transform.Find("Off").gameObject.SetActive(false);
        }
        else
        {
            huazuo.texture = data.huazuo[0].texture;
            audioPlay.transform.Find("On").gameObject.SetActive(false);
            audioPlay.transform.Find("Off").gameObject.SetActive(true);
            if (currWish.huazuo[0] != null && currWish.huazuo[0].texUrl != null)
            {
                StartCoroutine(DownLoadPaint());
            }
        }

      
    }

    //料图
    public IEnumerator DownLoadPaint()
    {
        WWW www = new WWW(currWish.huazuo[0].texUrl);
        yield return www;
        huazuo.texture = www.texture;
        // Cached on the shared data so UIMyWish.OpenAndCloseParticulars sees a non-null texture.
        currWish.huazuo[0].texture = www.texture;
    }

    //切换选中项
    public void ChangeSelectItem()
    {
        // Must run before UIMyWish opens its detail or rating panel, since both read these fields.
        UIMyWish.instance.currentWishData = currWish;
        UIMyWish.instance.currentWishUIData = this;
    }
}
