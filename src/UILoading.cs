using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading window popped by RPGPoolManager.ChangeScene(name, true): it loads the scene named in
/// RPGPoolManager.m_strCurSceneName and stays up until that scene is active (it goes with the old scene,
/// or closes itself where its camera is kept).
/// </summary>
public class UILoading : UIBase
{
    void Start()
    {
        StartCoroutine(LoadSceneIE());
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
        Destroy(gameObject);
    }
}
