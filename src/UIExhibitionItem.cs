/*
 * Shows one exhibited wish as a list row and forwards its button taps to the exhibition panel.
 * SetData fills the head icon, name and star total from a CWishData and starts downloading the
 * first painting. Before the panel acts, each button records this row and its wish as the panel's
 * current selection.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class UIExhibitionItem:MonoBehaviour
{
    public CWishData currWish;
    public AudioClip clip;
    public void SetData(CWishData data)
    {
        currWish = data;
        transform.Find("MoveSc/ImgHeadIconDi/RawImage").GetComponent<RawImage>().texture = RPGPoolManager.Instance.GetHead(currWish.PostMan.headIcon);
        transform.Find("MoveSc/ImgIdBg/TxtId").GetComponent<Text>().text = currWish.PostMan.name;
        transform.Find("MoveSc/ImgStarNum/TxtNum").GetComponent<Text>().text = ":"+currWish.huazuo[0].allStar;
        if (currWish.huazuo[0] != null && currWish.huazuo[0].texUrl!=null)
        {
            StartCoroutine(DownLoadPaint());
        }
    }
    public void ChangeSelectItem()
    {
        UImmzExhibitionArea.instance.currentWishData = currWish;
        UImmzExhibitionArea.instance.currentUIExhibitionItem = this;
    }
    public void BtnAudioOnClick()
    {
        ChangeSelectItem();
        UImmzExhibitionArea.instance.BtnAudioOnClick(currWish);
    }
    public void BtnEvaluateOnClick()
    {
        // The On child marks a wish that has not been rated yet. Confirming a rating hides it, so
        // later taps do nothing here. Opening the rating panel also resets the star choice to one.
        if(transform.Find("MoveSc/BtnEvaluate/On").gameObject.activeSelf)
        {
            ChangeSelectItem();
            UImmzExhibitionArea.instance.BtnEvaluateOnClick(currWish);
            UImmzExhibitionArea.instance.EcaluateStar(1);
        }
        
    }
    public IEnumerator DownLoadPaint()
    {
        WWW www = new WWW(currWish.huazuo[0].texUrl);
        yield return www;
        transform.Find("MoveSc/tu").GetComponent<RawImage>().texture = www.texture;
        // The texture is kept on the wish so the panel's details view can show it without another
        // download.
        currWish.huazuo[0].texture = www.texture;
    }

}
