/*
 * Reminder dialog. Callers set the static kind, message and objScenes fields before it opens. When
 * message is set, it goes into the last text entry and is cleared afterwards, so the next reminder
 * falls back to kind. Otherwise the entry at the kind's index is shown. The sure button opens
 * objScenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIReminder : UIBase {
    public static ReminderKind kind;

    public static string message;

    public static string objScenes;

    /// <summary>
    /// Entries must follow the ReminderKind order, with the free-text entry last.
    /// </summary>
    public List<GameObject> AllText = new List<GameObject>();

    public static UIReminder instance;


    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start() {
        if (message != null) {
            if (kind == ReminderKind.ReturnAttention) {
                transform.Find("BG/BtnReturn").gameObject.SetActive(false);
                transform.Find("BG/ReturnAttention").gameObject.SetActive(true);

                AllText[AllText.Count - 1].SetActive(true);
                AllText[AllText.Count - 1].GetComponent<Text>().text = message;
                message = null;
            } else {
                AllText[AllText.Count - 1].SetActive(true);
                AllText[AllText.Count - 1].GetComponent<Text>().text = message;
                message = null;
            }
        } else {
            // The index is the enum's value. For example, NoWifi = 8 shows the ninth entry.
            AllText[(int)kind].SetActive(true);
        }
    }

    // Update is called once per frame
    void Update() {

    }

    //UIBASE BtnReturn
    public void BtnReturnOnClick() {
        //单击事件
        Destroy(gameObject);
    }

    //UIReminder BtnSure
    public void BtnSureOnClick() {
        //单击事件
        CSingleton<UIManager>.Instance.OpenWindow(objScenes);
        Destroy(gameObject);
    }
}
/// <summary>
/// Values run from 0 (Rarely) to 9 (Unopen) and are used as indexes into AllText.
/// </summary>
public enum ReminderKind {
    Rarely,
    Before,
    OddNumbered,
    EvenNumbered,
    WatchAttention,
    Seince,
    Level,
    ReturnAttention,
    NoWifi,
    Unopen
}
