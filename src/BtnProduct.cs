/*
 * Drives one downloadable product button through three states, which are shown on the loading
 * overlay. UIHuibenguan sets the starting state from the PlayerPrefs flag "ScenesDownLoad:" +
 * productName. A tap either starts DownloadIE or, once the flag is 1, stops the menu audio and
 * hands productName to RPGPoolManager. DownloadIE fills ImgIng with download progress, saves the
 * bytes under persistentDataPath and sets the flag to 1. nowType blocks further taps while a
 * download runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BtnProduct : MonoBehaviour {

    public string productName;
    public string productPath;
    public GameObject loading;
    public GameObject ImgDi;
    public GameObject ImgIng;
    public GameObject ImgBaffle;

    AssetBundle ab;
    public loadType nowType;
    public AudioSource aud;

	// Use this for initialization
	void Start () {
        // Requires an active GameObject named "Audio" with an AudioSource; aud is stopped before
        // the scene changes.
        aud = GameObject.Find("Audio").GetComponent<AudioSource>();
    }

    /// <summary>
    /// 设置状态
    /// </summary>
    /// <param name="state"></param>
    public void SetStarState(loadType state)
    {
        // Acts only while the loading overlay is active. Once LoadFinish hides it, later calls
        // change nothing, nowType included, so the overlay must start active for UIHuibenguan's
        // first call to take effect.
        if (loading.activeSelf)
        {
            nowType = state;
            if (state == loadType.NeedLoad)
            {
                loading.SetActive(true);
                ImgDi.SetActive(false);
                ImgIng.SetActive(false);
                ImgBaffle.SetActive(true);
            }
            else if (state == loadType.LoadFinish)
            {
                loading.SetActive(false);
            }
            else if (state == loadType.Loading)
            {
                loading.SetActive(true);
                ImgDi.SetActive(true);
                ImgIng.SetActive(true);
                ImgBaffle.SetActive(false);
            }
        }
        
    }

    public void BtnProductOnClick()
    {
        Debug.Log("BtnProductOnClick");
        // Ignores taps while this button's own download runs, so each button has at most one
        // DownloadIE running at a time.
        if (nowType == loadType.Loading)
        {
            return;
        }

        // A flag of 0, or a key never set, means the file for this product has not been saved yet.
        if (PlayerPrefs.GetInt("ScenesDownLoad:" + productName, 0) == 0)
        {
            SetStarState(loadType.Loading);
            StartCoroutine(DownloadIE());
        }
        else
        {
            SetStarState(loadType.LoadFinish);
            try
            {
                if (ab != null)
                {
                    SceneManager.LoadScene(productName);

                    CSingleton<UIManager>.Instance.OpenWindow(productName);
                    aud.Stop();
                    Debug.Log("kakaka1");
                    RPGPoolManager.Instance.ChangeScene(productName, true);
                }
                else
                {
                    aud.Stop();
                    RPGPoolManager.Instance.ChangeScene(productName, true);
                }
            }
            catch (System.Exception)
            {
                // Clears the saved flag so the next tap downloads again, then rethrows the
                // exception.
                SetStarState(loadType.NeedLoad);
                PlayerPrefs.SetInt("ScenesDownLoad:" + productName, 0);
                throw;
            }
            
        }

    }



    /// <summary>
    /// 加载
    /// </summary>
    /// <returns></returns>
    public IEnumerator DownloadIE()
    {
        
        Debug.Log(productPath);
        Debug.Log("下载开始");
        WWW www = new WWW("https://cdn.example/Scenes/Android/" + productPath + ".c");
        Debug.Log("0");
        Image img = ImgIng.GetComponent<Image>();
        // Polls every 0.1 s instead of every frame; fillAmount follows progress from 0 to 1.
        while (!www.isDone)
        {
            img.fillAmount = www.progress;
            yield return new WaitForSeconds(0.1f);
        }
        
        // A failed download resets the state so the next tap tries again; otherwise the bytes are
        // written as they come and marked as done.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            www.Dispose();
            SetStarState(loadType.NeedLoad);
            yield break;
        }
        byte[] model = www.bytes;
        Debug.Log(model.Length);
        int Len = model.Length;
        // FileMode.Create overwrites any earlier file saved under the same productName.
        FileStream sw = new FileStream((Application.persistentDataPath + "/" + productName), FileMode.Create);
        sw.Write(model, 0, Len);
        sw.Close();
        sw.Dispose();

        // Set only after the write completes, so a write that throws leaves the flag at 0.
        PlayerPrefs.SetInt("ScenesDownLoad:" + productName, 1);
        SetStarState(loadType.LoadFinish);
    }

}
