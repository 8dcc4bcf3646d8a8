/*
 * Takes purchase results, requests the package data through HttpHandler, then refreshes the lock
 * state in whichever screens match the purchased name.
 */
using UnityEngine;

public class PayingControl : MonoBehaviour {
    public static PayingControl instance;
    public static string selectPayingName;
    void Awake()
    {
        instance = this;
    }

    public void ResAllPayingPoint()
    {
        // Writes the value 1 to PlayerPrefs under each name in allPayingList.
        for(int i = 0; i < gerenxinxiModel.Instance.m_curInfo.allPayingList.Count; i++)
        {
            PlayerPrefs.SetInt(gerenxinxiModel.Instance.m_curInfo.allPayingList[i], 1);
        }
    }

    public void ResponePayInfo(string payname)
    {
        if (payname.Equals("failed"))
        {
            Debug.Log("购买失败！");
            return;
        }
        // Keeps the text before the first colon, so "abc:xyz" gives "abc"; a string with no colon
        // is kept whole.
        string[] str = payname.Split(':');
        Debug.Log("dev 购买成功。"+ str[0]);
        selectPayingName = str[0];
        // The name is kept in a static field and read by ResSelectPayingPoint when the reply
        // arrives.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.payingPoint,ResSelectPayingPoint);
    }

    public void ResSelectPayingPoint(object[]objs ,CHttpRes res)
    {
        // Substring checks run in order and the first match wins; a name that matches none changes
        // nothing.
        if (selectPayingName.Contains("jianbihua"))
        {
            JianbihuaSupport.instance.ResAllLock();
        }
        else if (selectPayingName.Contains("huiben"))
        {
            UIHuibenguan.instance.JudgeLock();
        }
        else if (selectPayingName.Contains("shipin"))
        {
            ScDraw.instance.JudgeAllItem(false);
            ScOrigami.instance.JudgeAllItem(false);
            ScSpeak.instance.JudgeAllItem(false);
        }
    }

    /// <summary>
    /// Runs the same refresh from the stored name, without sending any request.
    /// </summary>
    public void ResTest()
    {
        if (selectPayingName.Contains("jianbihua"))
        {
            JianbihuaSupport.instance.ResAllLock();
        }
        else if (selectPayingName.Contains("huiben"))
        {
            UIHuibenguan.instance.JudgeLock();
        }
        else if (selectPayingName.Contains("shipin"))
        {
            ScDraw.instance.JudgeAllItem(false);
            ScOrigami.instance.JudgeAllItem(false);
            ScSpeak.instance.JudgeAllItem(false);
        }
    }
}
