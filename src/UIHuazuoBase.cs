/*
 * Shows the texture of a CHuazuoData in a RawImage, using the texture it already has or
 * downloading one from texUrl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Net.Security;

public class UIHuazuoBase : MonoBehaviour
{
    //绘画
    public RawImage huazuo;
    protected CHuazuoData m_data;
    public Image imgHuazuo;

    public void SetDataBase(ref CHuazuoData data)
    {
        // Hidden until a texture is set, so no old image shows during a download.
        huazuo.gameObject.SetActive(false);
        m_data = data;
        if (m_data.texture == null)
            StartCoroutine(DownloadImageIE(m_data.texUrl));
        else
        {
            huazuo.texture = m_data.texture;
            huazuo.gameObject.SetActive(true);
        }
    }
    IEnumerator DownloadImageIE(string path)
    {
        var www = new WWW(path);
        yield return www;
        // On error, the path is logged and the object is still shown with its previous texture.
        if (www.error != null && www.error != string.Empty)
        {
            DBG.DEBUG_MSG("图片路径错误:" + path);
        }
        else
        {
            huazuo.texture = www.texture;
            Debug.Log("下载x:" + huazuo.texture.width + " y:" + huazuo.texture.height);
            // Stored in m_data.texture, which SetDataBase checks before it starts a download.
            m_data.texture = huazuo.texture;
        }
        huazuo.gameObject.SetActive(true);
        www.Dispose();
    }

}
