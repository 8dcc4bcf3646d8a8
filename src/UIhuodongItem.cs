/*
 * Shows one activity entry: the author head, favourite and vote sprites chosen by their flags, the
 * vote count and the artwork. If the entry has no texture yet, the artwork is downloaded from
 * texUrl and stored back on the entry, so a later SetData with the same entry reuses it. Vote and
 * favourite clicks send a request only while the flag is 0. The success callback sets the flag to
 * 1 and switches the sprite.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIhuodongItem : MonoBehaviour
{
    public RawImage huazuo;
    public GameButton m_btnHeadIcon;
    public GameButton m_btnShoucang;
    public GameButton m_btnToupiao;
    public GameButton m_btnHuazuoItem;
    public Text m_texdepiao;

    /// <summary>
    /// Set by SetData; the click handlers and the download coroutine all read this entry.
    /// </summary>
    ChuodongData m_data;
    // Use this for initialization
    void Start()
    {
        m_btnToupiao.SetClickCallBack(toupiaoOnClick);
        m_btnShoucang.SetClickCallBack(shoucangOnClick);
        m_btnHeadIcon.SetClickCallBack(headIconOnClick);
    }

    public void SetData(ChuodongData data)
    {
        m_data = data;
        m_btnHeadIcon.GetComponent<RawImage>().texture = RPGPoolManager.Instance.GetHead(data.headIcon);
        if (data.shoucang == 0)
        {
            m_btnShoucang.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("huazuoDetail/but_vote_off");
        }
        else
        {
            m_btnShoucang.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("huazuoDetail/but_vote_on");
        }
        if (data.toupiao == 0)
        {
            m_btnToupiao.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("but_vote_06");
        }
        else
        {
            m_btnToupiao.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("but_vote_03");
        }

        m_texdepiao.text =  "得票："+data.piaoshu;

        // A null texture starts a download; otherwise the cached texture is shown at once.
        if (data.texture == null)
        {
            StartCoroutine(DownloadImageIE(data.texUrl));
        }
        else
        {
            huazuo.texture=data.texture;
            huazuo.gameObject.SetActive(true);
        }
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
            huazuo.texture = www.texture;
            m_data.texture = huazuo.texture;
        }
        // The artwork is shown even when the download failed, keeping its previous texture.
        huazuo.gameObject.SetActive(true);
        www.Dispose();
    }

    void toupiaoOnClick()
    {
        // After a successful vote the flag is 1, so further clicks send nothing.
        if (m_data.toupiao == 0)
        {
            HuazuoModel.Instance.HuazuoToupiao(m_data.id, ToupiaoRes);
        }

    }
    void ToupiaoRes()
    {
        m_data.toupiao = 1;
        m_btnToupiao.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("but_vote_03");
    }

    void shoucangOnClick()
    {
        if (m_data.shoucang == 0)
        {
            // The favourite request takes the id as a string, while the vote request takes it
            // directly.
            HuazuoModel.Instance.HuazuoShoucang(m_data.id.ToString(), ShoucangRes);
        }

    }
    void ShoucangRes()
    {
        m_data.shoucang = 1;
        m_btnShoucang.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("huazuoDetail/but_vote_on");
    }

    void headIconOnClick()
    {
        gerenxinxiModel.Instance.Opengerenzuopin();
    }
}
