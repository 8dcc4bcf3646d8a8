using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading window popped by RPGPoolManager.ChangeScene(name, true): it loads the scene named in
/// RPGPoolManager.m_strCurSceneName and stays up until that scene is active (it goes with the old scene,
/// or closes itself as the scene arrives where its camera is kept).
/// </summary>
public class UILoading : UIBase
{
    void Start()
    {
        SceneManager.sceneLoaded += Loaded;
        StartCoroutine(LoadSceneIE());
    }

    /// <summary>Closes as the scene arrives, also where its kept camera is switched off by the new scene.</summary>
    void Loaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= Loaded;
        Destroy(gameObject);
    }

    private IEnumerator LoadSceneIE()
    {
        RPGPoolManager pool = RPGPoolManager.Instance;
        Resources.UnloadUnusedAssets();
        pool.asyncOperation = SceneManager.LoadSceneAsync(pool.m_strCurSceneName);
        while (!pool.asyncOperation.isDone)
        {
            yield return null;
        }
    }
}
