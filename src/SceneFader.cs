using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Leaves the scene with a fade: LoadScene starts the ScreenFader's fade to its colour, waits
/// FadeDuration and loads the scene; later calls are ignored.
/// </summary>
public class SceneFader : MonoBehaviour
{
    public float FadeDuration = 0.5f;

    bool _loading;

    public void LoadScene(int sceneIndex)
    {
        if (_loading)
        {
            return;
        }
        _loading = true;
        StartCoroutine(FadeAndLoad(sceneIndex));
    }

    IEnumerator FadeAndLoad(int sceneIndex)
    {
        ScreenFader.dir = 1;
        yield return new WaitForSeconds(FadeDuration);
        SceneManager.LoadScene(sceneIndex);
    }
}
