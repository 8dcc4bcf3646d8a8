/*
 * Keeps one selected button per group and restyles it according to btnAction. Awake gathers the
 * buttons and attaches a BtnItem to each, and clicks come back through OnClickObj. Each of its
 * four handlers demotes the previous nowBtn and promotes the clicked one. CloseAllBtn and
 * SetDefaultBtn let other code reset or preselect the group.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BtnListAction : MonoBehaviour 
{
    public BtnAction btnAction;
    public Button nowBtn;
    public List<Button> btnList = new List<Button>();
    public bool AutoFindBtnInChild = true;
    void Awake()
    {
        // Only direct children are searched, and children without a Button are skipped; buttons
        // assigned in the inspector stay ahead of them in the list.
        if (AutoFindBtnInChild)
        {
            foreach (Transform BtnItem in transform)
            {

                Button btn = BtnItem.GetComponent<Button>();
                if (btn != null)
                {
                    btnList.Add(btn);
                }
            }
        }
        // BtnItem is added at runtime, so SetDefaultBtn only works once this Awake has run.
        for (int i = 0; i < btnList.Count; i++)
        {
            BtnItem btn = btnList[i].gameObject.AddComponent<BtnItem>();
            btn.btnList = this;
        }
    }
    // Use this for initialization
	void Start () 
    {
	}
	

    public void OnClickObj(GameObject obj)
    {
        if (btnAction == BtnAction.PenMove)
        {
            PenMoveAnim(obj);
        }
        else if (btnAction == BtnAction.OnAndOffSprite) 
        {
            OnAndOffAnim(obj);
        }
        else if (btnAction == BtnAction.OAOMove)
        {
            OAOMoveAnim(obj);
        }
        else if (btnAction == BtnAction.DataChoice) 
        {
            DataChoiceMethod(obj);
        }
    }

    public void PenMoveAnim(GameObject obj) 
    {
        // The previous button is lowered before nowBtn is overwritten; clicking the current button
        // again ends with PenOn on it.
        if (nowBtn != null&& nowBtn.GetComponent<Animation>() != null)
        {
            nowBtn.GetComponent<Animation>().Play("PenOff");
        }
        nowBtn = obj.GetComponent<Button>();
        Animation anim;
        // The Animation and both clips are created on a button's first selection and reused
        // afterwards, registered under the names played here and in CloseAllBtn.
        if (nowBtn.GetComponent<Animation>() == null)
        {
            anim = nowBtn.gameObject.AddComponent<Animation>();
            AnimationClip c1 = RPGPoolManager.Instance.LoadAsset<AnimationClip>("Animation/PenOn");
            anim.AddClip(c1, "PenOn");
            AnimationClip c = RPGPoolManager.Instance.LoadAsset<AnimationClip>("Animation/PenOff");
            anim.AddClip(c, "PenOff"); 
        }
        else 
        {
            anim = nowBtn.GetComponent<Animation>();
        }
        anim.Play("PenOn");
    }

    public void OnAndOffAnim(GameObject obj)
    {
        // Each button needs children named On and Off; the old one shows Off, the new one On.
        if (nowBtn != null)
        {
            nowBtn.transform.Find("Off").gameObject.SetActive(true);
            nowBtn.transform.Find("On").gameObject.SetActive(false);
        }
        nowBtn = obj.GetComponent<Button>();
        nowBtn.transform.Find("On").gameObject.SetActive(true);
        nowBtn.transform.Find("Off").gameObject.SetActive(false);
    }

    public void OAOMoveAnim(GameObject obj)
    {
        // Combines both styles: the pen animation plus the On/Off children, with the same lazy
        // Animation setup.
        if (nowBtn != null && nowBtn.GetComponent<Animation>() != null)
        {
            nowBtn.GetComponent<Animation>().Play("PenOff");
            nowBtn.transform.Find("Off").gameObject.SetActive(true);
            nowBtn.transform.Find("On").gameObject.SetActive(false);
        }
        nowBtn = obj.GetComponent<Button>();
        nowBtn.transform.Find("On").gameObject.SetActive(true);
        nowBtn.transform.Find("Off").gameObject.SetActive(false);
        Animation anim;
        if (nowBtn.GetComponent<Animation>() == null)
        {
            anim = nowBtn.gameObject.AddComponent<Animation>();
            AnimationClip c1 = RPGPoolManager.Instance.LoadAsset<AnimationClip>("Animation/PenOn");
            anim.AddClip(c1, "PenOn");
            AnimationClip c = RPGPoolManager.Instance.LoadAsset<AnimationClip>("Animation/PenOff");
            anim.AddClip(c, "PenOff"); 
        }
        else 
        {
            anim = nowBtn.GetComponent<Animation>();
        }
        anim.Play("PenOn");
    }

    public void DataChoiceMethod(GameObject obj) 
    {
        // The clicked button's Text is copied into TxtShow, looked up as a child three parents up,
        // and then the button's grandparent is hidden.
        nowBtn = obj.GetComponent<Button>();
        obj.transform.parent.parent.parent.Find("TxtShow").GetComponent<Text>().text = obj.GetComponentInChildren<Text>().text ;
        obj.transform.parent.parent.gameObject.SetActive(false);
    }

    public void CloseAllBtn() 
    {
        // Only OnAndOffSprite and PenMove groups are reset; nowBtn keeps its value, so the next
        // click still demotes it.
        if (nowBtn != null)
        {
            if (btnAction == BtnAction.OnAndOffSprite)
            {
                nowBtn.transform.Find("On").gameObject.SetActive(false);
                nowBtn.transform.Find("Off").gameObject.SetActive(true);
            }
            else if (btnAction == BtnAction.PenMove)
            {
                if (nowBtn.GetComponent<Animation>() != null)
                {
                    nowBtn.GetComponent<Animation>().Play("PenOff");
                }
            }
        }
    }

    public void SetDefaultBtn(int id) 
    {
        // Goes through BtnItem.OnClick so a preset choice behaves like a user click; an id at or
        // past the count is ignored.
        if (id < btnList.Count)
        {
            btnList[id].GetComponent<BtnItem>().OnClick();
        }
    }
}
