using UnityEngine;

public class UIExit : UIBase {

    // Use this for initialization
    void Start() {
        // Plays guide prompt 8. A "YindaoAudio" object must exist in the scene.
        GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(8,true);

    }

    // Update is called once per frame
    void Update() {

    }

    //UIBASE BtnReturn
    public void BtnReturnOnClick() {
        //单击事件
        Destroy(gameObject);
    }

    public void exitGame() {
        Application.Quit();
    }
}
