/*
 * Runs one list entry for a drawing video. SetData binds a CShipinData, and JudgeDownLoad sets the
 * play or loading icons from the PlayerPrefs value stored under the video's id, where only 1 means
 * the file is saved. BtnPlayOnClick either opens the saved mp4 in the shared MediaPlayer held by
 * UIshipinguan or starts VideoDownLoad, which writes the bytes under persistentDataPath and then
 * stores 1. ScDraw calls SetData when it binds a page, and its JudgeAllItem repeats JudgeNeedPay
 * and ThumbDownLoad. Deleting only records the id and object on UIshipinguan and opens the confirm
 * panel on ScDraw.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DrawItem : MonoBehaviour {
    private CShipinData m_data;
    public RawImage ImgThumbnail;
    public Text TxtTitle;
    public bool downLoadFinish = false;
    public Transform loadOrPlay;
    /// <summary>
    /// Set only in BtnPlayOnClick and written by VideoDownLoad, so a download has to be started
    /// through BtnPlayOnClick for the path to exist.
    /// </summary>
    string filepath;
    public void SetData(CShipinData data)
    {
        m_data = data;
        TxtTitle.text = data.videoName;
        // Kept because JudgeDownLoad and the download coroutine look up its ImgPlay and ImgLoading
        // children.
        loadOrPlay = transform.Find("LoadOrPlay");
        JudgeDownLoad();
    }
    /// <summary>
    /// 内存里有没有视频文件
    /// </summary>
    public void JudgeDownLoad()
    {
        // Any value but 1 counts as not downloaded, including the 2 written when a download
        // starts; e.g. a failed download leaves 2 and the entry falls back to hidden icons.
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
            // GameObject.Find gives null when no active object is named Audio, and the stop is
            // then skipped.
            GameObject audioGo= GameObject.Find("Audio");
            if (audioGo)
            {
                audioGo.GetComponent<AudioSource>().Stop();
            }            
            if (!mediaPlayer.OpenVideoFromFile(readFileType, filepath, mediaPlayer.m_AutoStart))
            {
                Debug.LogError("Failed to open video!");
            }
            UIshipinguan.instance.BtnAvPlayAndPause(true);
        }
        else
        {
            PlayerPrefs.SetInt(m_data.id, 2);
            StartCoroutine(VideoDownLoad());
        }
    }
    /// <summary>
    /// 视频文件下载
    /// </summary>
    /// <returns></returns>
    public IEnumerator VideoDownLoad()
    {
        // Counts active downloads on the shared UI. The decrement happens when the coroutine
        // ends, whether the download succeeded or failed.
        UIshipinguan.instance.downloadNum++;
        Debug.Log(m_data.videoUrl);
        loadOrPlay.gameObject.SetActive(true);
        loadOrPlay.Find("ImgPlay").gameObject.SetActive(false);
        loadOrPlay.Find("ImgLoading").gameObject.SetActive(true);
        WWW www=new WWW(m_data.videoUrl);
        Image img = loadOrPlay.transform.Find("ImgLoading/ImgIng").GetComponent<Image>();
        // Polls every 0.1 seconds and copies progress, 0 to 1, into the loading image's
        // fillAmount.
        while (!www.isDone)
        {
            img.fillAmount = www.progress;
            yield return new WaitForSeconds(0.1f);            
        }
        // No file is written on error and the stored value is unchanged, so JudgeDownLoad rebuilds
        // the icons from it.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            JudgeDownLoad();
            UIshipinguan.instance.downloadNum--;
            yield break;
        }
        byte[] model = www.bytes;
        int Len = model.Length;
        // FileMode.Create replaces any earlier file saved under the same id.
        FileStream sw = new FileStream(filepath, FileMode.Create);
        sw.Write(model, 0, Len);
        sw.Close();
        sw.Dispose();
        
        loadOrPlay.Find("ImgPlay").gameObject.SetActive(true);
        loadOrPlay.Find("ImgLoading").gameObject.SetActive(false);
        downLoadFinish = true;
        // Stored only after the file is closed, so a write that throws leaves the value short of
        // 1.
        PlayerPrefs.SetInt(m_data.id, 1);
        Debug.Log(Len);
        Debug.Log("下载好了。。。吗？"+ www.bytesDownloaded);
        UIshipinguan.instance.downloadNum--;
    }
    /// <summary>
    /// Item预览图下载
    /// </summary>
    public void ThumbDownLoad()
    {
        // Only an empty texture starts a request, so later JudgeAllItem refreshes keep an image
        // already loaded.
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
        // canDelete stays false until the parent check passes; UIPatriarchControl sets it to true
        // when ParentType is 55.
        UIshipinguan.instance.canDelete = false;//首先把删除允许置否
        UIshipinguan.instance.deleteVideoId = m_data.id;
        UIshipinguan.instance.deleteVideoObject = transform.gameObject;
        ScDraw.instance.transform.Find("VideoDeleteAffirm").gameObject.SetActive(true);       
    }
    /// <summary>
    /// 设置付费解锁信息，并隐藏锁
    /// </summary>
    public void JudgeNeedPay()
    {
        // The lock gets its price and message and is then hidden, so each item refreshed here ends
        // with its lock inactive.
        transform.Find("Lock").GetComponent<LockControl>().payingName = "PayingPoint_dr_shipinPackage";
        transform.Find("Lock").GetComponent<LockControl>().message = "第二季绘画视频解锁\n（共三十期 更新中）";
        transform.Find("Lock").GetComponent<LockControl>().payingPrice = 30;
        transform.Find("Lock").gameObject.SetActive(false);
    }
}
