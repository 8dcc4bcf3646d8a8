/*
 * Runs a parent check window: three distinct digits from 1 to 9 are drawn and shown as Chinese
 * numerals, and the user must press three buttons. BtnNumOnClick records each press, and after
 * three presses PassJudge either clears the buttons through Recover or calls SuccessPass.
 * SuccessPass resets the timer when isTimeControl is true; otherwise it acts on the ParentType
 * value the caller stored in PlayerPrefs, then destroys the window. For ParentType 66 the window
 * is instead reset, given new digits and hidden so it can be shown again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UIPatriarchControl : UIBase {
    /// <summary>
    /// 是否是时间控制
    /// </summary>
    public bool isTimeControl = true;
    public List<Button> BtnAllNum = new List<Button>();
    public Text TxtNumShow;
    /// <summary>
    /// Index n-1 holds the numeral for n, so digits must stay within 1 to 9.
    /// </summary>
    string[] numC = new string[] { "一", "二", "三", "四", "五", "六", "七", "八", "九" };
    /// <summary>
    /// Zero means an empty slot; RandomNumCreat only fills slots still at zero, so callers reset
    /// this array before drawing again.
    /// </summary>
    int[] objNum = new int[3];
    /// <summary>
    /// One slot per press, true when that press hit a target digit.
    /// </summary>
    bool[] success = new bool[3];
    /// <summary>
    /// Counts presses made so far and indexes success.
    /// </summary>
    int comparNum;
    public static UIPatriarchControl instance;
    void Awake()
    {
        instance = this;
    }
    void Start () {
        RandomNumCreat();
	}
	public void RandomNumCreat()
    {
        int[] allNum = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        for (int i = 0; i < objNum.Length; i++)
        {
            while(objNum[i]==0)
            {
                // Range with int arguments excludes 9, so indices 0 to 8 cover all nine digits.
                int num=UnityEngine.Random.Range(0,9);
                // A used digit is zeroed in the pool and the draw is retried, so the three targets
                // are always different; e.g. index 4 gives 5 and leaves allNum[4] at 0.
                if (allNum[num]==0)
                {
                    continue;
                }
                else
                {
                    objNum[i] = allNum[num];
                    allNum[num] = 0;
                }
            }
        }
        TxtNumShowOnStar();
        Debug.Log("目标数字："+objNum[0]+" "+objNum[1]+" "+objNum[2]);
    }
    public void TxtNumShowOnStar()
    {
        List<int> newObjNum = new List<int>();
        newObjNum.AddRange(objNum);
        // Sorted copy, so objNum {7, 2, 5} is shown as 二、五和七.
        newObjNum.Sort();
        TxtNumShow.text = numC[newObjNum[0]-1] + "、" + numC[newObjNum[1]-1] + "和" + numC[newObjNum[2]-1];
    }
    public void BtnNumOnClick(int num)
    {
        GameObject btnObj = BtnAllNum[num - 1].gameObject;
        // Pressing a button already switched on does nothing, so each digit counts once.
        if (btnObj.transform.Find("Off").gameObject.activeSelf)
        {
            btnObj.transform.Find("Off").gameObject.SetActive(false);
            btnObj.transform.Find("On").gameObject.SetActive(true);
            for (int i = 0; i < objNum.Length; i++)
            {
                if (num == objNum[i])
                {
                    // Marks the slot for this press, not for the target's position; e.g. targets
                    // {2, 5, 7} and presses 2, 9, 7 give {true, false, true}.
                    success[comparNum] = true;                   
                }
            }
            comparNum++;
            if (comparNum==objNum.Length)
            {
                PassJudge();
            }
        }       
    }
    /// <summary>
    /// 判断是否点对了
    /// </summary>
    public void PassJudge()
    {
        for (int i = 0; i < success.Length; i++)
        {
            // A single wrong press resets the buttons and counters, keeping the same targets.
            if (!success[i])
            {
                Recover();
                break;
            }
            else if (i==success.Length-1)
            {
                SuccessPass();
            }
        }
    }
    /// <summary>
    /// 恢复初始状态
    /// </summary>
    public void Recover()
    {
        for (int i = 0; i < BtnAllNum.Count; i++)
        {
            BtnAllNum[i].transform.Find("Off").gameObject.SetActive(true);
            BtnAllNum[i].transform.Find("On").gameObject.SetActive(false);
        }
        for (int i = 0; i < success.Length; i++)
        {
            success[i] = false;
        }
        comparNum = 0;
    }
    /// <summary>
    /// 过关了
    /// </summary>
    public void SuccessPass()
    {
        Debug.Log("家长控制通过");
        // Without an object named TimeCal no action runs and the window is only destroyed.
        if (GameObject.Find("TimeCal"))
        {
            if (isTimeControl)//时间控制
            {
                TimeCal.timer = TimeCal.webTimer;
            }
            else
            {
                if (PlayerPrefs.GetInt("ParentType")==11)//系统跳转
                {
                    CSingleton<UIManager>.Instance.PopWindow("UI/UILogin");
                }
                else if (PlayerPrefs.GetInt("ParentType") == 44)//微信分享
                {
                    Debug.Log("点击了微信分享");
                    AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo2 = ajc.GetStatic<AndroidJavaObject>("currentActivity");
                    // Shares sharePic.png as it already is; this branch doesn't write the file.
                    jo2.Call("shareWX", Application.persistentDataPath + "/sharePic.png");
                }
                else if (PlayerPrefs.GetInt("ParentType") == 55)//删除视频
                {
                    UIshipinguan.instance.canDelete = true;                    
                }
                else if (PlayerPrefs.GetInt("ParentType") == 66)//三期视频
                {
                    // Reactivates the sibling UINeedPay panel, then resets and hides this window
                    // instead of destroying it.
                    transform.parent.Find("UINeedPay").gameObject.SetActive(true);
                    objNum = new int[3];
                    Recover();
                    RandomNumCreat();
                    gameObject.SetActive(false);
                    return;
                }
                else if (PlayerPrefs.GetInt("ParentType") == 77)//付款界面
                {
                    CSingleton<UIManager>.Instance.PopWindow("UINeedPay");
                }
                else if (PlayerPrefs.GetInt("ParentType") == 88)//商店界面
                {
                    CSingleton<UIManager>.Instance.PopWindow("UIShop");
                }
                else//需要截屏的分享
                {
                    // ParentType values not handled above reach here; the texture's JPG encoding
                    // is written first, and only 22 and 33 go on to share it.
                    string imagePath = Application.persistentDataPath + "/sharePic.png";
                    Debug.Log(imagePath);
                    Texture2D tex2d = HuazuoManage.Instance.m_texture;
                    FileStream sw = new FileStream(imagePath, FileMode.Create, FileAccess.Write);
                    byte[] datas = tex2d.EncodeToJPG();
                    sw.Write(datas, 0, datas.Length);
                    sw.Close();
                    sw.Dispose();
                    if (PlayerPrefs.GetInt("ParentType") == 22)
                    {
                        Debug.Log("点击了微信分享");
                        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo2 = ajc.GetStatic<AndroidJavaObject>("currentActivity");
                        jo2.Call("shareWXSpace", imagePath);
                    }
                    else if (PlayerPrefs.GetInt("ParentType") == 33)
                    {
                        Debug.Log("点击了微信分享");
                        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo2 = ajc.GetStatic<AndroidJavaObject>("currentActivity");
                        jo2.Call("shareWX", imagePath);
                    }
                }
            }
        }
        // Runs for every path except 66, which returns earlier.
        Destroy(this.gameObject);
    }
    /// <summary>
    /// 返回按钮
    /// </summary>
    public void BtnReturnOnClick()
    {
        // For 66 the window is kept and reset as in SuccessPass, and JianbihuaSupport resets its
        // locks.
        if(PlayerPrefs.GetInt("ParentType") == 66)
        {
            objNum = new int[3];
            Recover();
            RandomNumCreat();
            gameObject.SetActive(false);
            JianbihuaSupport.instance.ResAllLock();
            return;
        }
        Destroy(this.gameObject);
        if (UIshipinguan.instance)
        {
            // Called after the destroy request, and only when a UIshipinguan instance exists.
            UIshipinguan.instance.StopContinueDelete();
        }
    }
}
