/*
 * Runs one list entry for an origami video. SetData binds a CShipinData and JudgeDownLoad shows a
 * play icon only when PlayerPrefs holds 1 under the video's id. BtnPlayOnClick opens the saved mp4
 * in the MediaPlayer owned by UIshipinguan, or starts VideoDownLoad, which saves the file and
 * stores 1 for that id. ScOrigami binds items through SetData and refreshes them through
 * JudgeNeedPay and ThumbDownLoad. Deleting stores the id and object on UIshipinguan and shows
 * ScOrigami's confirm panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class OrigamiItem : MonoBehaviour {
    private CShipinData m_data;
    public RawImage ImgThumbnail;
    public Text TxtTitle;
    public bool downLoadFinish = false;
    public Transform loadOrPlay;
    /// <summary>
    /// Built in BtnPlayOnClick before either playing or downloading, which is the only place it
    /// gets a value.
    /// </summary>
    string filepath;
    public void SetData(CShipinData data)
    {
        m_data = data;
        TxtTitle.text = data.videoName;
        // Looked up once so JudgeDownLoad and VideoDownLoad can toggle its ImgPlay and ImgLoading
        // children.
        loadOrPlay = transform.Find("LoadOrPlay");
        JudgeDownLoad();
    }
    /// <summary>
    /// 内存里有没有视频文件
    /// </summary>
    public void JudgeDownLoad()
    {
        // A missing key reads as 0, so a video never downloaded shows neither icon.
        if (PlayerPrefs.GetInt(m_data.id, 0) == 1)
        {
            downLoadFinish = true;
            loadOrPlay.gameObject.SetActive(true);
            loadOrPlay.Find("ImgPlay").gameObject.SetActive(true);
            loadOrPlay.Find("ImgLoading").gameObject.SetActive(false);
        }
        else
        {
            downLoadFinish = false;
            loadOrPlay.gameObject.SetActive(false);
            loadOrPlay.Find("ImgPlay").gameObject.SetActive(false);
            loadOrPlay.Find("ImgLoading").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 播放或者下载
    /// </summary>
    public void BtnPlayOnClick()
    {
        filepath = Application.persistentDataPath + "/" + m_data.id + ".mp4";
        if (downLoadFinish)
        {
            UIshipinguan.instance.AvManage.SetActive(true);
            UIshipinguan.instance.AvShow.SetActive(true);
            RenderHeads.Media.AVProVideo.MediaPlayer mediaPlayer = UIshipinguan.instance.mediaPlayer;
            RenderHeads.Media.AVProVideo.MediaPlayer.FileLocation readFileType = RenderHeads.Media.AVProVideo.MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder;
            // Background audio is stopped before the video opens so the two don't play together.
            GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
            if (!mediaPlayer.OpenVideoFromFile(readFileType, filepath, mediaPlayer.m_AutoStart))
            {
                Debug.LogError("Failed to open video!");
            }
            UIshipinguan.instance.BtnAvPlayAndPause(true);
        }
        else
        {
            // Unlike the drawing items, nothing is written to PlayerPrefs at this point; the id
            // keeps its old value until the download succeeds.
            StartCoroutine(VideoDownLoad());
        }
    }
    /// <summary>
    /// 视频文件下载
    /// </summary>
    /// <returns></returns>
    public IEnumerator VideoDownLoad()
    {
        UIshipinguan.instance.downloadNum++;
        Debug.Log(m_data.videoUrl);
        loadOrPlay.gameObject.SetActive(true);
        loadOrPlay.Find("ImgPlay").gameObject.SetActive(false);
        loadOrPlay.Find("ImgLoading").gameObject.SetActive(true);
        WWW www = new WWW(m_data.videoUrl);
        Image img = loadOrPlay.transform.Find("ImgLoading/ImgIng").GetComponent<Image>();
        // Checks every 0.1 seconds; fillAmount follows progress from 0 to 1 as the ring fills.
        while (!www.isDone)
        {
            img.fillAmount = www.progress;            
            yield return new WaitForSeconds(0.1f);
        }
        // On failure JudgeDownLoad restores the icons from the unchanged stored value, and the
        // active-download count is lowered before leaving.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            JudgeDownLoad();
            UIshipinguan.instance.downloadNum--;
            yield break;
        }
        // The response is written and then flagged as downloaded.
        byte[] model = www.bytes;
        int Len = model.Length;
        // FileMode.Create overwrites a file already saved under this id.
        FileStream sw = new FileStream(filepath, FileMode.Create);
        sw.Write(model, 0, Len);
        sw.Close();
        sw.Dispose();
        loadOrPlay.Find("ImgPlay").gameObject.SetActive(true);
        loadOrPlay.Find("ImgLoading").gameObject.SetActive(false);
        downLoadFinish = true;
        PlayerPrefs.SetInt(m_data.id, 1);
        Debug.Log(Len);
        Debug.Log("下载好了。。。吗？" + www.bytesDownloaded);
        UIshipinguan.instance.downloadNum--;
    }
    /// <summary>
    /// Item预览图下载
    /// </summary>
    public void ThumbDownLoad()
    {
        // A texture already assigned blocks a new request, so repeated refreshes reuse the loaded
        // image.
        if (ImgThumbnail.texture == null)
        {
            StartCoroutine(ThumbDownLoadIE());
        }
    }
    /// <summary>
    /// 协程加载预览图
    /// </summary>
    /// <returns></returns>
    public IEnumerator ThumbDownLoadIE()
    {
        WWW www = new WWW(m_data.imgUrl);
        yield return www;
        ImgThumbnail.texture = www.texture;
    }
    /// <summary>
    /// 点击了删除视频按钮
    /// </summary>
    public void BtnDeleteOnClick()
    {
        // Cleared here and set back to true only when the parent check passes with ParentType 55.
        UIshipinguan.instance.canDelete = false;//首先把删除允许置否
        UIshipinguan.instance.deleteVideoId = m_data.id;
        UIshipinguan.instance.deleteVideoObject = transform.gameObject;
        ScOrigami.instance.transform.Find("VideoDeleteAffirm").gameObject.SetActive(true);
    }
    /// <summary>
    /// 设置付费解锁信息，并隐藏锁
    /// </summary>
    public void JudgeNeedPay()
    {
        // The lock receives its paying name, message and price of 30 and is then hidden.
        transform.Find("Lock").GetComponent<LockControl>().payingName = "PayingPoint_or_shipinPackage";
        transform.Find("Lock").GetComponent<LockControl>().message = "第二季折纸视频解锁\n（共三十期 更新中）";
        transform.Find("Lock").GetComponent<LockControl>().payingPrice = 30;
        transform.Find("Lock").gameObject.SetActive(false);
    }
}
