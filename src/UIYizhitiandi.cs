/*
 * On Start, collects the BtnProduct children under "Panel" and sets each one's star state from a
 * saved download flag. The return button checks those products for a download that is still
 * loading. If one is loading, it raises a reminder instead of leaving; otherwise it opens the main
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIYizhitiandi : UIBase
{
    public List<BtnProduct> allProduct = new List<BtnProduct>();

    void Start() {
        GetAllProduct();
        JudgeBtnProduct();
    }

    public void GetAllProduct() {
        foreach (Transform child in transform.Find("Panel"))
        {
            // Iterating a Transform visits only direct children, and only those carrying a
            // BtnProduct are kept.
            if (child.GetComponent<BtnProduct>())
                allProduct.Add(child.GetComponent<BtnProduct>());
        }
    }

    public void JudgeBtnProduct() {
        
            for (int i = 0; i < allProduct.Count; i++) {
                // The key is "ScenesDownLoad:" plus productName. A missing key reads as 0 and
                // gives NeedLoad, while any nonzero value gives LoadFinish.
                if (PlayerPrefs.GetInt("ScenesDownLoad:" + allProduct[i].productName, 0) == 0)
                {
                    allProduct[i].SetStarState(loadType.NeedLoad);
                }
                else
                {
                    allProduct[i].SetStarState(loadType.LoadFinish);
                }
            }
      
    }
    public void BtnReturnOnClick()
    {
        // The first product found in the Loading state sets up the reminder with "UI/UIMainScene"
        // as its target and returns before the main scene is opened.
        foreach (BtnProduct product in allProduct) {
            if (product.nowType == loadType.Loading)
            {
                UIReminder.kind = ReminderKind.ReturnAttention;
                UIReminder.message = "退出将中断下载！";
                UIReminder.objScenes = "UI/UIMainScene";
                CSingleton<UIManager>.Instance.PopWindow("UIReminder");
                return;
            }
        }
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIMainScene");
    }
}
