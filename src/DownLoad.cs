/*
 * Makes a named scene available at startup, or falls back to an asset bundle kept in persistent
 * storage. Awake registers the instance and runs UseLocalOrNot, which starts an async load of the
 * scene without activating it. If that call throws, it loads the stored bundle file; if the file
 * is absent or does not load, it starts DownloadIE. DownloadIE saves the downloaded bytes to that
 * same file and then loads it. The static downLoadFinish flag tells other scripts whether the
 * content is ready, and downLoadIELock keeps a second download from starting while one runs.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DownLoad : MonoBehaviour
{
    /// <summary>
    /// Static so other scripts can poll it; it is set as soon as the async load starts, before that
    /// load completes.
    /// </summary>
    public static bool downLoadFinish = false;
    public bool downLoadIELock = false;
    public static DownLoad instance;

    void Awake()
    {
        instance = this;
        UseLocalOrNot();
    }


    /// <summary>
    /// 使用本地还是下载
    /// </summary>
    public void UseLocalOrNot()
    {
        try
        {
            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("MEADOW#NOSOURCE");
            // With activation held, the scene loads but does not switch in until some caller sets
            // allowSceneActivation back to true.
            asyncOperation.allowSceneActivation = false;
            downLoadFinish = true;
        }
        catch (System.Exception)
        {
            Debug.Log("????");
            //加载失败。先判断本地存在不
            if (File.Exists(Application.persistentDataPath + "/MEADOW#NOSOURCE"))
            {
                try
                {
                    AssetBundle ab1 = AssetBundle.LoadFromFile(Application.persistentDataPath + "/MEADOW#NOSOURCE");
                    downLoadFinish = true;
                    Debug.Log(downLoadFinish);
                    // LoadFromFile returns null for an unreadable file, so the flag is undone and
                    // a fresh download replaces the file.
                    if (ab1 == null)
                    {
                        downLoadFinish = false;
                        if (!downLoadIELock)
                        {
                            downLoadIELock = true;
                            StartCoroutine("DownloadIE");
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                //没有就下载
                if (!downLoadIELock)
                {
                    downLoadIELock = true;
                    StartCoroutine("DownloadIE");
                }
            }
        }
    }

    //下载void包
    public IEnumerator DownloadIE()
    {
        Debug.Log("下载开始");
        WWW www = new WWW("https://downloads.example/Scenes/Android/jianbihua/mn3.c");
        Debug.Log("0");
        // Checks every 0.1 seconds, logging progress, until the request completes.
        while (!www.isDone)
        {
            Debug.Log(www.progress);
            yield return new WaitForSeconds(0.1f);
        }
        //返回包要转成file包
        if (!string.IsNullOrEmpty(www.error))
        {
            // On error or an empty body, nothing is written and the lock is released, so a later
            // UseLocalOrNot call can try again.
            downLoadIELock = false;
            yield break;
        }
        byte[] model = www.bytes;
        int Len = model.Length;
        Debug.Log(Len);
        if (Len == 0)
        {
            downLoadIELock = false;
            yield break;
        }
        //存储
        var sw = new System.IO.FileStream(Application.persistentDataPath + "/MEADOW#NOSOURCE", FileMode.Create);
        sw.Write(model, 0, Len);
        sw.Close();
        sw.Dispose();
        yield return new WaitForSeconds(0.1f);
        Debug.Log(Len);
        Debug.Log("下载好了。。。吗？" + www.bytesDownloaded);
        AssetBundle ab1 = AssetBundle.LoadFromFile(Application.persistentDataPath + "/MEADOW#NOSOURCE");
        // The content counts as ready only if the saved file loads as a bundle.
        downLoadFinish = ab1 != null;
        downLoadIELock = false;
    }

    public void ClearAllIE()
    {
        // Stops a running DownloadIE; downLoadIELock keeps whatever value it had.
        StopAllCoroutines();

    }
}
