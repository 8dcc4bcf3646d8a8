/*
 * Purchase dialog. Callers fill the static payingName, payingPrice and message fields before it
 * opens. Start shows the price digit image and the message. Pay buttons send "payingName:uid" to a
 * method on the current Android activity. The general buttons destroy the window. The Jianbihua
 * buttons only hide it and call JianbihuaSupport.ResAllLock so the drawing items get their
 * colliders back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINeedPay : UIBase {
    public static string payingName;
    public static float payingPrice;
    public static string message;

    void Start() {
        SetPayingPrice();
    }

    public void SetPayingPrice() {
        // Shows only the child whose name matches the price text. A price of 8 turns "8" into "8";
        // a price with no matching child leaves every child hidden.
        foreach (Transform child in transform.Find("BG/PayBtn/BtnSingle/ImgNum")) {
            child.gameObject.SetActive(false);
            if (child.name.Equals(payingPrice.ToString())) {
                child.gameObject.SetActive(true);
            }
        }
        transform.Find("BG/TxtMessage").GetComponent<Text>().text = message;
    }

    //UINeedPay BtnReturn
    public void BtnReturnOnClick() {
        Destroy(gameObject);
    }

    //UINeedPay BtnSigle
    public void BtnSigleOnClick() {
        Debug.Log("call:单次购买：" + payingName);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("YouYouPay", payingName + ":" + gerenxinxiModel.Instance.m_curInfo.uid);
        Destroy(gameObject);
    }

    public void BtnVIPOnClick() {
        CSingleton<UIManager>.Instance.PopWindow("UIShop");
        Destroy(gameObject);
    }

    //UINeedPay BtnReturn
    public void BtnJianbihuaReturnOnClick() {
        gameObject.SetActive(false);
        JianbihuaSupport.instance.ResAllLock();
    }

    //UINeedPay BtnVIP
    public void BtnJianbihuaVIPOnClick() {
        // Expects a sibling named UIShop under the same parent.
        gameObject.transform.parent.Find("UIShop").gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    //UINeedPay BtnSigle
    public void BtnJianbihuaSigleOnClick() {
        Debug.Log("call:单次购买：" + payingName);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("YouYouPay", payingName + ":" + gerenxinxiModel.Instance.m_curInfo.uid);
        gameObject.SetActive(false);
        JianbihuaSupport.instance.ResAllLock();
    }
}
