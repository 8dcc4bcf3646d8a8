/*
 * Membership shop window. A pay button sends the chosen payingName and the user id, separated by a
 * colon, to a method on the current Android activity. The window stays open after this. The
 * Jianbihua return button calls ResAllLock again and hides the window.
 */
using UnityEngine;

public class UIShop : UIBase {
    //UIBASE BtnReturn
    public void BtnReturnOnClick() {
        //单击事件
        Destroy(gameObject);
    }

    //UIBASE BtnCallBack
    public void BtnPaysOnClick(string payingName) {
        Debug.Log("call:购买会员：" + payingName + gerenxinxiModel.Instance.m_curInfo.uid);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("YouYouPay", payingName + ":" + gerenxinxiModel.Instance.m_curInfo.uid);
    }

    public void BtnJianbihuaReturnOnClick() {
        // Re-enables colliders on the drawing items, which the paying click had disabled.
        JianbihuaSupport.instance.ResAllLock();
        gameObject.SetActive(false);
    }
}
