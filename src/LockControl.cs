/*
 * Click handler for a lock button. It copies this button's purchase name, price and message into
 * the static fields of UINeedPay. It then stores ParentType 77 in PlayerPrefs and pops the
 * parent-control window with its time control turned off.
 */
using UnityEngine;

public class LockControl : MonoBehaviour {
    public string payingName;
    public float payingPrice;
    public string message;

    public void BtnLockOnClick() {
        Debug.Log(transform.parent.name + ":OnClick");
        // Must be set before the pay window's Start reads these static fields.
        UINeedPay.payingName = payingName;
        UINeedPay.payingPrice = payingPrice;
        UINeedPay.message = message;
        PlayerPrefs.SetInt("ParentType", 77);
        GameObject obj = CSingleton<UIManager>.Instance.PopWindow("UIPatriarchControl");
        obj.GetComponent<UIPatriarchControl>().isTimeControl = false;
    }
}
