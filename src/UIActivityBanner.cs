/*
 * When the component starts, downloads the image at bannerImagePath and shows it in bannerImage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIActivityBanner : MonoBehaviour
{
    public RawImage bannerImage;
    public string bannerImagePath = "www.melrovik.net/Activity/act_3.png";

    // Use this for initialization
    void Start()
    {
        StartCoroutine(DownloadImageIE(bannerImagePath));
    }

    // Update is called once per frame
    void Update()
    {
	
    }

    IEnumerator DownloadImageIE(string path)
    {

        WWW www = new WWW(path);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            DBG.DEBUG_MSG("图片路径错误:" + path);
        }
        else
        {
            bannerImage.texture = www.texture;
        }
        // The image object is shown even after a failed download, and in that case it keeps
        // whatever texture it already had.
        bannerImage.gameObject.SetActive(true);
        www.Dispose();
    }
}
