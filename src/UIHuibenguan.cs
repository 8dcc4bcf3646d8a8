/*
 * Runs the picture-book shelf window. Start collects the BtnProduct buttons under
 * BookList/ScrollRect/Panel and sets each one's state from its saved download flag. It then hides
 * and configures their locks and plays a guide audio clip. The window also slides the shelf with
 * an eased coroutine guarded by moving, and toggles background brightness. On return it warns
 * through UIReminder while any product is still downloading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHuibenguan : UIBase
{
    public static UIHuibenguan instance;
    bool moving;

    public List<BtnProduct> allProduct = new List<BtnProduct>();

    public int unLock=1;

    public float lerpf = 0.5f;
    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Order matters: allProduct must be filled before the state and lock passes loop over it.
        GetAllProduct();
        JudgeBtnProduct();
        JudgeLock();
        SetAllLock();
        GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(9, false);
    }

    public void GetAllProduct()
    {
        // Visits only direct children of Panel and skips those without BtnProduct; calling this
        // again appends the same buttons a second time.
        foreach (Transform book in transform.Find("BookList/ScrollRect/Panel"))
        {
            if (book.GetComponent<BtnProduct>())
            {
                allProduct.Add(book.GetComponent<BtnProduct>());
            }
        }
    }

    public void JudgeBtnProduct()
    {
        for (int i = 0; i < allProduct.Count; i++)
        {

            // Reads the same key BtnProduct sets after saving. This runs while each button's
            // overlay is still active, which SetStarState needs in order to act.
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

    /// <summary>
    /// 判断锁的状态
    /// </summary>
    public void JudgeLock()
    {
        foreach (var item in allProduct)
        {
            // Every product's Lock child is deactivated here.
            item.transform.Find("Lock").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 给所有的锁进行赋值
    /// </summary>
    public void SetAllLock()
    {
        foreach (var item in allProduct)
        {
            // Each product needs a child named Lock with a LockControl; all of them get the same
            // paying name, message and a price of 20.
            item.transform.Find("Lock").GetComponent<LockControl>().payingName = "PayingPoint_kami_huibenPackage";
            item.transform.Find("Lock").GetComponent<LockControl>().message = "所有卡米系列绘本解锁";
            item.transform.Find("Lock").GetComponent<LockControl>().payingPrice = 20;
        }
    }

    /// <summary>
    /// 左右移动背景
    /// </summary>
    public void BtnPanelMove(float mov)
    {
        // moving stays true until the coroutine finishes, so taps during a slide are ignored.
        if (!moving)
        {
            moving = true;
            StartCoroutine(PanelMoveAsync(mov));
        }
    }

    /// <summary>
    /// 异步移动主题显示画板
    /// </summary>
    /// <returns></returns>
    public IEnumerator PanelMoveAsync(float mov)
    {
        yield return null;
        float ch = 0f;
        float chIng = 0f;
        Transform panel = transform.Find("BookList/ScrollRect/Panel");
        Vector3 oldPos = panel.localPosition;
        // Each frame moves the panel by lerpf of the remaining distance and stops once less than 5
        // units remain. Example: with mov=400 and lerpf=0.5, ch goes 200, 300, 350, 375, 387.5,
        // 393.75, 396.875, a total move of 396.875 over 7 frames. If |mov| is 5 or less, the panel
        // does not move.
        while (Mathf.Abs(ch - mov) > 5)
        {
            yield return null;
            // chIng is this frame's step and must be computed before ch is updated.
            chIng = Mathf.Lerp(ch, mov, lerpf) - ch;
            ch = Mathf.Lerp(ch, mov, lerpf);

            panel.localPosition += new Vector3(chIng, 0, 0);
        }

        moving = false;
    }

    /// <summary>
    /// 点击亮度改变按钮，图片明暗改变
    /// </summary>
    public void BtnLightOnClick()
    {
        Image mask = transform.Find("background/ImgBackground").GetComponent<Image>();
        // Any red value other than exactly 1 counts as dimmed and is restored to white; otherwise
        // the background dims to 0.3 grey.
        if (mask.color.r != 1)
        {
            mask.color = Color.white;
        }
        else
        {
            mask.color = new Color(0.3f, 0.3f, 0.3f, 1);
        }
    }

    /// <summary>
    /// 按钮触发飞机喇叭功能
    /// </summary>
    public void BtnTrumpetOnClick()
    {
        Transform trumpet = transform.Find("Car/BtnTrumpet");
        Animation anim = trumpet.GetComponent<Animation>();
        AudioSource aus = trumpet.GetComponent<AudioSource>();
        // Restarts only when both the animation and the sound have finished.
        if (!anim.isPlaying && !aus.isPlaying)
        {
            anim.Play();
            aus.Play();
        }
    }

    /// <summary>
    /// 返回按钮功能
    /// </summary>
    public void BtnReturnOnClick()
    {

        foreach (var item in allProduct)
        {
            // A single downloading product is enough to show the reminder instead of opening the
            // main scene; UIReminder is given UI/UIMainScene as its target.
            if (item.nowType == loadType.Loading)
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
