/*
 * Shows or hides a lock overlay on each child of this object, one overlay per child, and handles
 * clicks on those overlays. CreatLock runs 0.1 s after Start. It collects the children into
 * PayingItem, gives each child a JianbihuaLock prefab, and disables the child's collider.
 * ResAllLock then unlocks items: the first unLock items are unlocked, and the rest only when the
 * user is VIP or the package flag in PlayerPrefs is 1. A click on a PayingBox fills the static
 * UINeedPay fields, opens the parent-control window, and disables every item collider. The pay and
 * shop windows call ResAllLock again when they close.
 */
using System.Collections.Generic;
using UnityEngine;

/*   脚本功能：根据PlayerPrefs： 特定key值存储的状态判定加载解锁图片还是锁定图片；
 *          挂载到一起动态创建所有的需要付款解锁才能看到的图片选项上
 *   PlayerPrefs.Setint（key，0）设为未解锁状态，继续显示加锁图片
 *   PlayerPrefs.Setint（key，1）设为已解锁状态，加载解锁图片
 */
public class JianbihuaSupport : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so UINeedPay and UIShop reach this component through it; only the most
    /// recently awakened instance is kept.
    /// </summary>
    public static JianbihuaSupport instance;

    /// <summary>
    /// Filled by CreatLock in child order, so index i in ResAllLock is the i-th child.
    /// </summary>
    public List<GameObject> PayingItem = new List<GameObject>();
    //无需付款即解锁的数量
    public int unLock = 6;

    void Awake() {
        instance = this;
    }

    void Start() {
        // Until CreatLock runs, PayingItem is empty and no child has a lock.
        Invoke("CreatLock",0.1f);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            RayFindPayingBox();
        }
    }

    public void CreatLock() {
        foreach (Transform child in transform) {
            PayingItem.Add(child.gameObject);
            GameObject lockPrefeb = Instantiate(Resources.Load("JianbihuaLock") as GameObject);
            // The clone keeps the name "JianbihuaLock(Clone)", which ResAllLock looks up under
            // each child.
            lockPrefeb.transform.parent = child;
            lockPrefeb.transform.localPosition = Vector3.zero;
            lockPrefeb.transform.localScale = Vector3.one;
            child.GetComponent<BoxCollider>().enabled = false;
        }
        // Every index then satisfies i < unLock, so ResAllLock unlocks all items. For example, 10
        // children give unLock = 10 and unlock indices 0 to 9.
        unLock = PayingItem.Count;
        ResAllLock();
    }

    /// <summary>
    /// Only unlocks: items that fail all three tests keep their current overlay and collider state,
    /// and nothing here turns an overlay back on.
    /// </summary>
    public void ResAllLock() {
        int count = PayingItem.Count;
        for (int i = 0; i < count; i++) {
            if (i < unLock) {
                PayingItem[i].transform.Find("JianbihuaLock(Clone)").gameObject.SetActive(false);
                PayingItem[i].GetComponent<BoxCollider>().enabled = true;
            }else if (gerenxinxiModel.Instance.m_curInfo.VIP) {
                PayingItem[i].transform.Find("JianbihuaLock(Clone)").gameObject.SetActive(false);
                PayingItem[i].GetComponent<BoxCollider>().enabled = true;
            } else if (PlayerPrefs.GetInt("PayingPoint_box_jianbihuaPackage", 0) == 1) {
                PayingItem[i].transform.Find("JianbihuaLock(Clone)").gameObject.SetActive(false);
                PayingItem[i].GetComponent<BoxCollider>().enabled = true;
            }
        }
    }

    //射线找到当前点击的谁
    public void RayFindPayingBox() {
        // Needs a camera tagged MainCamera.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            // The logged name is two levels above the collider that was hit.
            if (hit.collider.gameObject.name.Contains("PayingBox")) {
                Debug.Log(hit.collider.transform.parent.parent.name);  //传递的名字是购买码
                // Without a token, the login prompt opens and no purchase data is set.
                if (string.IsNullOrEmpty(CSingleton<HttpNetWorkMgr>.Instance.m_strToken)) {
                    HuabiUI.instance.BtnOpenAndCloseLoginAttention(true);
                    return;
                }
                // Sets the static fields before the window opens, because UINeedPay reads them
                // when it starts.
                PlayerPrefs.SetInt("ParentType", 66);
                GameObject.Find("Canvas").transform.Find("UIPatriarchControl").gameObject.SetActive(true);
                GameObject.Find("Canvas").transform.Find("UIPatriarchControl").GetComponent<UIPatriarchControl>().isTimeControl = false;
                UINeedPay.payingName = "PayingPoint_box_jianbihuaPackage";
                UINeedPay.message = "简笔画所有图案解锁";
                UINeedPay.payingPrice = 8;

                // Item colliders stay off until ResAllLock runs again.
                LockAllItemClick();
            }
        }
    }

    public void LockAllItemClick() {
        foreach (GameObject item in PayingItem) {
            item.GetComponent<BoxCollider>().enabled = false;
        }
    }
}
