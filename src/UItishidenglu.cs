/*
 * Prompt asking the user to log in or register. Start plays its guide audio. Each button pops the
 * login window with one panel shown, scales it down on Pading screens, closes this prompt, and
 * reports an event string to the current Android activity. Closing hides the prompt when it sits
 * under ButtonUI and destroys it otherwise.
 */
using UnityEngine;
public class UItishidenglu : UIBase {
    // Use this for initialization
    void Start() {
        GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().isLoginAudio();
    }

    //UIBASE BtnReturn
    public void BtnReturnOnClick() {
        //单击事件
        if (transform.parent.name == "ButtonUI") {
            // The copy under ButtonUI is kept for reuse, so it is hidden instead of destroyed.
            gameObject.SetActive(false);
        } else {
            Destroy(gameObject);
        }
    }

    //UItishidenglu BtnLog
    public void BtnLogOnClick() {
        //单击事件
        GameObject loginObj = CSingleton<UIManager>.Instance.PopWindow("UI/UILogin");
        // Shows only bgSign, hiding the parent and login panels.
        loginObj.transform.Find("Scroll/bg/bgParentpanel").gameObject.SetActive(false);
        loginObj.transform.Find("Scroll/bg/bgLogin").gameObject.SetActive(false);
        loginObj.transform.Find("Scroll/bg/bgSign").gameObject.SetActive(true);

        if (GameManager.screenKind == ScreenKind.Pading) {
            loginObj.transform.localScale = new Vector3(0.42f, 0.55f, 0.42f);
        }
        // Closes this prompt after the login window is set up.
        BtnReturnOnClick();

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("umengEvent", "Zhuce");
    }

    //UItishidenglu BtnSign
    public void BtnSignOnClick() {
        //单击事件
        GameObject loginObj = CSingleton<UIManager>.Instance.PopWindow("UI/UILogin");
        loginObj.transform.Find("Scroll/bg/bgParentpanel").gameObject.SetActive(false);
        // Shows bgLogin and hides the parent panel. bgSign keeps whatever state the login window
        // gives it.
        loginObj.transform.Find("Scroll/bg/bgLogin").gameObject.SetActive(true);
        if (GameManager.screenKind == ScreenKind.Pading) {
            loginObj.transform.localScale = new Vector3(0.42f, 0.55f, 0.42f);
        }


        BtnReturnOnClick();

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("umengEvent", "Denglu");
    }

    public void exitGame() {
        Application.Quit();
    }
}
