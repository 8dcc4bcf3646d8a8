/*
 * One entry in a video list. SetData shows the title and reads the PlayerPrefs flag keyed by the
 * video id, where 1 means the file is already on disk. A click either plays the local .mp4 through
 * the shared player on UIshipinguan, or downloads it into the persistent data folder, filling the
 * progress image as it goes. Running downloads are counted in UIshipinguan.downloadNum. Deleting
 * an entry only records the id and this object on UIshipinguan and shows a confirm dialog;
 * UIshipinguan.DeleteVideoIE does the actual removal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using RenderHeads.Media;
using RenderHeads.Media.AVProVideo;
public class SpeakItem : MonoBehaviour {
    private CShipinData m_data;
    public RawImage ImgThumbnail;
    public Text TxtTitle;
    public bool downLoadFinish = false;
    public Transform loadOrPlay; 
    /// <summary>
    /// Set only in BtnPlayOnClick, so VideoDownLoad depends on a prior play click.
    /// </summary>
    private string filepath;

    public void SetData(CShipinData data) {
        m_data = data;
        TxtTitle.text = data.videoName;
        loadOrPlay = transform.Find("LoadOrPlay");
        JudgeDownLoad();
    }

    /// <summary>
    /// Shows the play icon when the flag is 1. Any other value, including a missing key (default
    /// 0), hides the container and shows the loading icon.
    /// </summary>
    public void JudgeDownLoad() {
        if (PlayerPrefs.GetInt(m_data.id, 0) == 1) {
            downLoadFinish = true;
            loadOrPlay.gameObject.SetActive(true);

            loadOrPlay.Find("ImgPlay").gameObject.SetActive(true);
            loadOrPlay.Find("ImgLoading").gameObject.SetActive(false);
        } else {
            downLoadFinish = false;
            loadOrPlay.gameObject.SetActive(false);

            loadOrPlay.Find("ImgPlay").gameObject.SetActive(false);
            loadOrPlay.Find("ImgLoading").gameObject.SetActive(true);
        }
    }

    public void BtnPlayOnClick() {
      // The path is the data folder, then the id, then ".mp4". With id "a1" it becomes
      // persistentDataPath + "/a1.mp4".
      filepath = Application.persistentDataPath+"/"+m_data.id+".mp4";       
        if (downLoadFinish) {
            UIshipinguan.instance.AvManage.SetActive(true);
            UIshipinguan.instance.AvShow.SetActive(true);
            MediaPlayer mediaPlayer = UIshipinguan.instance.mediaPlayer;
            MediaPlayer.FileLocation location = MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder;
           
            GameObject audio = GameObject.Find("Audio");
            // Stops the scene's background audio; BtnAvPlayReturn on UIshipinguan restores it.
            audio.GetComponent<AudioSource>().Stop();

            if (!mediaPlayer.OpenVideoFromFile(location, filepath, mediaPlayer.m_AutoStart)) {
                Debug.LogError("Failed to open video!");
            }

            // Shows the player and starts the end-of-video watcher.
            UIshipinguan.instance.BtnAvPlayAndPause(true);
        } else {           
            StartCoroutine(VideoDownLoad());            
        }        
    }

    //视频下载协程
    public IEnumerator VideoDownLoad() {
        Debug.Log(m_data.videoUrl);
        // An id containing "../" could resolve outside the data folder. A null filepath makes
        // GetFullPath throw, which the check also reports as false.
        if (!IsInsideDataFolder(filepath)) {
            Debug.LogError("Invalid video id: " + m_data.id);
            yield break;
        }
        // While this count is above 0, the return button on UIshipinguan shows a warning instead
        // of leaving.
        UIshipinguan.instance.downloadNum++;

        loadOrPlay.gameObject.SetActive(true);
        loadOrPlay.Find("ImgPlay").gameObject.SetActive(false);
        loadOrPlay.Find("ImgLoading").gameObject.SetActive(true);
        WWW www = new WWW(m_data.videoUrl);
        Image img = loadOrPlay.Find("ImgLoading/ImgIng").GetComponent<Image>();
        while (!www.isDone) {
            // progress runs from 0 to 1, which matches the fillAmount range. It updates every 0.1
            // s.
            img.fillAmount = www.progress;
            yield return new WaitForSeconds(0.1f);
        }
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.LogError(www.error);
            // Restores the icons from the saved flag. The flag is unchanged here, so a failed
            // download still counts as not downloaded.
            JudgeDownLoad();
            UIshipinguan.instance.downloadNum--;
            yield break;
        }
        byte[] model = www.bytes;
        int Len = model.Length;
        FileStream sw = new FileStream(filepath, FileMode.Create);
        sw.Write(model, 0, Len);
        sw.Close();
        sw.Dispose();

        loadOrPlay.Find("ImgPlay").gameObject.SetActive(true);
        loadOrPlay.Find("ImgLoading").gameObject.SetActive(false);

        downLoadFinish = true;
        // Written only after the file is on disk, so the flag stays 0 if the write throws.
        PlayerPrefs.SetInt(m_data.id, 1);
        Debug.Log(Len);
        Debug.Log("下载好了。。。吗？" + www.bytesDownloaded);
        UIshipinguan.instance.downloadNum--;
    }

    private static bool IsInsideDataFolder(string path) {
        try {
            // The trailing separator stops a sibling folder from matching. With a base of
            // "/d/files/", the path "/d/files2/x.mp4" fails and "/d/files/../x.mp4" resolves to
            // "/d/x.mp4", which also fails.
            string baseDir = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseDir, System.StringComparison.Ordinal);
        } catch (System.Exception) {
            return false;
        }
    }

    public void ThumbDownLoad() {
        // Skips the download once a texture is set, so repeated calls fetch the thumbnail only
        // once.
        if (ImgThumbnail.texture == null) {
            StartCoroutine(ThumbDownLoadIE());
        }
    }

    public IEnumerator ThumbDownLoadIE() {
        WWW www = new WWW(m_data.imgUrl);
        yield return www;
        ImgThumbnail.texture = www.texture;
    }

    public void BtnDeleteOnClick() {
        // Resets canDelete so that DeleteVideoIE keeps waiting until the dialog confirms.
        UIshipinguan.instance.canDelete = false;
        UIshipinguan.instance.deleteVideoId = m_data.id;
        UIshipinguan.instance.deleteVideoObject = transform.gameObject;
        ScSpeak.instance.transform.Find("VideoDeleteAffirm").gameObject.SetActive(true);
    }

    public void JudgeNeedPay() {
        // Sets the purchase data that LockControl will pass on, then hides the lock object.
        transform.Find("Lock").GetComponent<LockControl>().payingName = "PayingPoint_sr_shipinPackage";
        transform.Find("Lock").GetComponent<LockControl>().message = "第二季绘画视频解锁\n（共三十期 更新中）";
        transform.Find("Lock").GetComponent<LockControl>().payingPrice = 30;
        transform.Find("Lock").gameObject.SetActive(false);

    }
}
