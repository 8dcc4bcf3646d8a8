/*
 * Tracks which button in a group is selected and plays clips on it when the selection changes.
 * Start wires either the m_btns array or every child. Children get a GameButton callback or, when
 * isButton is set, a ButtonItem that points back here. Every click ends in OnClickObj, which plays
 * m_strSuoxiao on the previous object and m_strFangda on the new one, then stores the new one in
 * m_objlast.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using UnityEngine.UI.Extensions;

public class ButtonGroup : MonoBehaviour
{
    public GameButton[] m_btns;
    public GameObject m_objCur;
    public GameObject m_objlast;
    public bool isUseChild = false;
    public bool isButton = false;

    string m_strFangda = "BigBtnAnimation";
    string m_strSuoxiao = "SmallBtnAnimation";

    // Use this for initialization
    void Start()
    {
        if (!isUseChild)
        {
            for (int i = 0; i < m_btns.Length; i++)
            {
                // AddClickCallBack keeps only one action per GameButton, so registering OnClickObj
                // here replaces any action set on that button earlier.
                m_btns[i].AddClickCallBack(OnClick, OnClickObj);
            }
        }
        else
        {
            int i1 = transform.childCount;
            for (int i = 0; i < i1; i++)
            {
                Transform child = transform.GetChild(i); 

                if (isButton)
                { 
                    //动态增加ButtonItem
                    Button But = child.gameObject.GetComponent<Button>();
                    if(But != null)
                    {
                        ButtonItem buttonitem = But.gameObject.AddComponent<ButtonItem>();
                        // ButtonItem forwards its Button's onClick to group.OnClickObj, so the
                        // group has to be assigned right after the component is added.
                        buttonitem.group = this;
                    }
                }
                else
                {
                    GameButton gb = child.GetComponent<GameButton>();
                    gb.AddClickCallBack(OnClick, OnClickObj);
                }
            }
        }
    }

    public void OnClick()
    {
    }

    public void OnClickObj(GameObject obj)
    {
        m_objCur = obj; 

        // A repeat click on the current selection returns early, so neither clip is replayed.
        if (m_objCur == m_objlast)
        {
            return;
        }

        if (m_objlast != null)
        {    
            Play(m_objlast, m_strSuoxiao);
        }

        Play(m_objCur, m_strFangda);
        m_objlast = m_objCur;
    }

    void Play(GameObject obj,string name)
    {
        Animation anim = obj.GetComponent<Animation>();
        if (anim == null)
        {
            anim = obj.AddComponent<Animation>();
            // Both clips are loaded when the Animation component is first created, so either name
            // can be played later whichever one was asked for first.
            AnimationClip clip = RPGPoolManager.Instance.LoadAsset<AnimationClip>("Animation/" + m_strFangda);
            anim.AddClip(clip, m_strFangda);

            AnimationClip clip1 = RPGPoolManager.Instance.LoadAsset<AnimationClip>("Animation/" + m_strSuoxiao);
            anim.AddClip(clip1, m_strSuoxiao);
        }
        anim.Play(name);
    }
}
