/*
 * Shows a logo while the main scene loads, then fades over to it. Start runs one coroutine that
 * holds scene activation for LogoWait seconds and polls until canEnter is set through the static
 * instance. It then plays the two fade clips, starts a guide clip, shows the first-run guide once
 * and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoFade : MonoBehaviour {

    Animation anim;
    public static LogoFade instance;
    public float LogoWait = 1;
    public bool canEnter = false;
    private void Awake()
    {
        instance = this;
        anim = GetComponent<Animation>();
    }
	// Use this for initialization
	void Start () {
        StartCoroutine(MainFadeAsync());
    }
    public IEnumerator MainFadeAsync()
    {
        AsyncOperation asy = SceneManager.LoadSceneAsync("1_main");
        // Activation is held so the logo stays up for at least LogoWait seconds even when loading
        // finishes sooner.
        asy.allowSceneActivation = false;
        yield return new WaitForSeconds(LogoWait);
        asy.allowSceneActivation = true;
        yield return new WaitForEndOfFrame();
        transform.Find("Camera").GetComponent<AudioListener>().enabled = false;
        while (!canEnter)
        {
            yield return new WaitForSeconds(0.1f);
        }
        anim.Play("LogoFadeOut");
        yield return new WaitForSeconds(anim.GetClip("LogoFadeOut").length);
        transform.Find("ImgLogo").gameObject.SetActive(false);
        anim.Play("LogoFadeIn");
        yield return new WaitForSeconds(anim.GetClip("LogoFadeIn").length);
        // The key read is "MainYindaoAudio1". Unless it holds 11, clip 1 plays; otherwise clip 11
        // plays only while playWelcomeAudio is positive.
        if (PlayerPrefs.GetInt("MainYindaoAudio" + 1) != 11)
        {
            GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(1, false);
        }
        else
        {
            if (UIMain.playWelcomeAudio > 0)
            {
                GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(11, true);
            }
        }
        UIMain.playWelcomeAudio--;

        if (PlayerPrefs.GetInt("FirstInGameMain", 0) == 0)
        {
            UIMain.instance.transform.Find("Guide").gameObject.SetActive(true);
            PlayerPrefs.SetInt("FirstInGameMain", 1);
        }
        Destroy(gameObject);
    }
}
