/*
 * A UI Button that filters clicks through a cooldown and passes each accepted click on to
 * registered callbacks. The constructor hooks OnClickHandler to onClick. Handlers live in two
 * lists, parameterless ones and ones that take a GameObject, plus a single m_action slot. The Set
 * methods clear both lists before adding, while the Add methods append. An accepted click runs the
 * parameterless list, then the GameObject list, then m_action, and pops UIMark when isShowMark is
 * set. The redDot and glow properties show or hide optional objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameButton : UnityEngine.UI.Button
{
    public bool isCDable = true;
    public GameObject redDot;
    public GameObject glowEffect;
    public bool isShowMark;

    public float cdSeconds = 0.5f;//设置默认cd时间为0.5s

    private Animation anim;

    /// <summary>
    /// Unscaled time of the last accepted click; it only matters once isFirstClick is false.
    /// </summary>
    float mLastClickedTime;

    private System.Action<GameObject> m_action;
    List<UnityAction> mOnClick0 = new List<UnityAction>();
    List<UnityAction<GameObject>> mOnClick1 = new List<UnityAction<GameObject>>();

    bool isFirstClick = true;
    public GameButton()
    {
        onClick.AddListener(OnClickHandler);
    }
    protected void Start()
    {
        // The Animation is cached and kept from autoplaying, so it runs only from OnClickHandler.
        anim = gameObject.GetComponent<Animation>();
        if (null != anim)
        {
            anim.playAutomatically = false;
        }
    }

    /// <summary>
    ///  为了兼容性，保留源代码
    /// </summary>
    /// <param name="handler"></param>
    /// <param name="cdSeconds"></param>
    public void SetClickCallBack(UnityAction handler, float _cdSeconds = 0.5f, bool b = false)
    {
        this.cdSeconds = _cdSeconds;
        this.isShowMark = b;
        // Clears both lists, so GameObject handlers added earlier are dropped as well.
        ClearClickCallBack();
        mOnClick0.Add(handler);
    }
    public void AddClickCallBack(UnityAction handler, System.Action<GameObject> action)
    {
        // Only one action is kept, and a later call replaces it, while the handler list keeps
        // growing with each call.
        m_action = action;
        mOnClick0.Add(handler);
    }
    public void RemoveClickCallBack(UnityAction handler)
    {
        if (ContainsClickCallBack(handler))
        {
            mOnClick0.Remove(handler);
        }
    }
    public bool ContainsClickCallBack(UnityAction handler)
    {
        return mOnClick0.Contains(handler);
    }
    /// <summary>
    ///  为了兼容性，保留源代码
    /// </summary>
    /// <param name="handler"></param>
    public void SetClickCallBack(UnityAction<GameObject> handler)
    {
        ClearClickCallBack();
        mOnClick1.Add(handler);
    }
    public void AddClickCallBack(UnityAction<GameObject> handler)
    {
        mOnClick1.Add(handler);
    }
    public void RemoveClickCallBack(UnityAction<GameObject> handler)
    {
        if (ContainsClickCallBack(handler))
        {
            mOnClick1.Remove(handler);
        }
    }
    public bool ContainsClickCallBack(UnityAction<GameObject> handler)
    {
        return mOnClick1.Contains(handler);
    }

    public void ClearClickCallBack()
    {
        mOnClick1.Clear();
        mOnClick0.Clear();
    }

    /// <summary>
    /// 使用一个全局的变量mLastClickedTime来记录上一次click的时间
    /// 在click事件发生时，拿到当前的Time.unscaledTime，减去这个变量mLastClickedTime
    /// 得到两次click事件的时间差ClickedTimeSpan，若这个ClickedTimeSpan超过设置的cdSeconds，则那么这一次点击事件的回调触发
    /// </summary>
    void OnClickHandler()
    {
        //播放组件中的动画
        if (null != anim)
        {
            // The animation plays on every click, including clicks the cooldown then rejects.
            anim.Play();
        }

        float currentTime = Time.unscaledTime;
        // Example with cdSeconds 0.5: clicks at 10.0 and 10.3 fire only the first, and a click at
        // 10.5 fires and becomes the new reference. Rejected clicks leave mLastClickedTime
        // unchanged.
        if (isFirstClick || !isCDable || currentTime - mLastClickedTime >= cdSeconds)
        {
            isFirstClick = false;
            mLastClickedTime = currentTime;

            if (mOnClick0 != null)
            {
                // The list is copied before the loop, so a handler added during a callback is not
                // called this time.
                UnityAction[] list0 = mOnClick0.ToArray();
                int n = list0.Length;
                for (int i = 0; i < n; i++)
                {
                    list0[i]();
                }
            }
            if (mOnClick1 != null)
            {
                UnityAction<GameObject>[] list1 = mOnClick1.ToArray();
                int n = list1.Length;
                for (int i = 0; i < n; i++)
                {
                    list1[i](gameObject);
                }
            }
            if (m_action != null)
            {
                m_action(gameObject);
            }

            if (isShowMark)
            {
                CSingleton<UIManager>.Instance.PopWindow("UIMark");
            }
        }

    }

    public bool redDotVisible
    {
        get { return null != redDot && redDot.activeSelf; }
        set
        {
            if (null != redDot)
                redDot.SetActive(value);
        }
    }

    public bool glowEffectVisible
    {
        get
        {
            return null != glowEffect && glowEffect.activeSelf;
        }
        set
        {
            if (null != glowEffect)
                glowEffect.SetActive(value);
        }
    }
}
