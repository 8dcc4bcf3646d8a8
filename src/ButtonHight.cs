/*
 * Keeps one selected button in a set and plays clips when the selection changes, in the same way
 * as ButtonGroup. Start registers on the m_btns array or, when isUseChild is set, on every child.
 * Each child gets its GameButton callback, or, with isButton also set, a ButtonItem if the child
 * has a Button. OnClickObj plays m_strSuoxiao on the last selection and m_strFangda on the new
 * one, then remembers the new one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using UnityEngine.UI.Extensions;

public class ButtonHight : MonoBehaviour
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
                // Each GameButton stores a single action, so this replaces any action it held
                // before.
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
                    if (But != null)
                    {
                        ButtonItem buttonitem = But.gameObject.AddComponent<ButtonItem>();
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

        // Clicking the already selected object exits before any clip plays.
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

    void Play(GameObject obj, string name)
    {
        Animation anim = obj.GetComponent<Animation>();
        if (anim == null)
        {
            anim = obj.AddComponent<Animation>();
            // Both clips are added together on first use, so later calls find either name already
            // present.
            AnimationClip clip = RPGPoolManager.Instance.LoadAsset<AnimationClip>("Animation/" + m_strFangda);
            anim.AddClip(clip, m_strFangda);

            AnimationClip clip1 = RPGPoolManager.Instance.LoadAsset<AnimationClip>("Animation/" + m_strSuoxiao);
            anim.AddClip(clip1, m_strSuoxiao);
        }
        anim.Play(name);
    }
}
