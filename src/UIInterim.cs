/*
 * Transition screen between two windows. The caller sets uiPath and lastUIBase before this opens.
 * Start sets loading to true, fades out, opens uiPath, and then waits until other code sets
 * loading back to false. After that it destroys the previous window, fades in, shows the drawing
 * guide once, and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIInterim : UIBase {
    /// <summary>
    /// Static and set by the caller before this window starts.
    /// </summary>
    public static string uiPath;

    public static bool loading = false;

    public static UIBase lastUIBase;

    Animation anim;
    Image img;
    // Use this for initialization
    void Start() {
        anim = GetComponent<Animation>();
        img = GetComponentInChildren<Image>();
        loading = true;
        StartCoroutine("MainFadeAsync");
    }

    // Update is called once per frame
    void Update() {

    }

    public IEnumerator MainFadeAsync() {

        yield return null;

        anim.Play("FadeOut");
        yield return new WaitForSeconds(anim.GetClip("FadeOut").length);

        CSingleton<UIManager>.Instance.OpenWindow(uiPath);
        // Polls every 0.2 s. If nothing clears loading, this object and lastUIBase are never
        // destroyed.
        while (loading) {
            yield return new WaitForSeconds(0.2f);
        }
        if (lastUIBase != null) {
            Destroy(lastUIBase.gameObject);
        }

        anim.Play("FadeIn");
        yield return new WaitForSeconds(anim.GetClip("FadeIn").length);

        // The guide shows only for "UI/UIyouyouhuayuan". The flag is set only on that path, so
        // other windows leave it at 0.
        if(PlayerPrefs.GetInt("FirstInGameDraw", 0) == 0) {
            if (uiPath == "UI/UIyouyouhuayuan") {
                UIyouyouhuayuan.instance.transform.Find("Guide").gameObject.SetActive(true);
                PlayerPrefs.SetInt("FirstInGameDraw", 1);
            }
        }

        Destroy(gameObject);
    }

}
