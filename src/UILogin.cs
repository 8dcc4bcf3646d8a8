/*
 * Runs a login and settings screen built from several panels (login, sign-up, password recovery,
 * baby info, parent panel) that are shown and hidden with SetActive. Start wires each button to a
 * handler and restores saved state from PlayerPrefs. Most form handlers check field lengths, pack
 * the fields into HttpItem lists and send them through HttpHandler.ReqMsg; their callbacks switch
 * panels or show a reminder. Awake picks the first panel from a first-run flag. Update turns the
 * slider into minutes in chooseTime, which BackLoginOnClick saves as the protection time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using System.Security.Cryptography;
using LitJson;

public class UILogin : UIBase
{
    public GameObject bgLogin;
    public GameObject bgSign;
    public GameObject bgZhaohuimima;
    public GameObject bgBabyinfo;
    public GameObject bgParentpanel;
    public GameObject calendar;
    public Slider timeControl;
    public Text zhanghao;
    public InputField mima;
    public Text shezhiPhoneNumber;
    public InputField shezhimima;
    public Text yanzheng;
    public GameObject duigou;
    public GameObject yinsiPanel;
    public Text zhaohuimimaphoneNumber;
    public InputField newmima;
    public Text yanzhengma;
    public Text babyname;
    public Text babynameHolder;
    public Text babybirth;
    public GameObject babynan;
    public GameObject babynv;
    public GameObject babybaba;
    public GameObject babymama;
    public GameObject volueopen;
    public GameObject volueclose;
    public Text chooseTime;
    public GameObject aboutus;

    public GameButton m_btnLogin;
    public GameButton m_btnZhucetishi;
    public GameButton m_btnWangjimima;
    public GameButton m_btnWeixin;
    public GameButton m_btnYingsi;
    public GameButton m_btnYingsizhengce;
    public GameButton m_btnZhuce;
    public GameButton m_btnYanzheng;
    public GameButton m_btnYanzhengma;
    public GameButton m_btnTijiaoyanzheng;
    public GameButton m_btnChoosenan;
    public GameButton m_btnChoosenv;
    public GameButton m_btnChoosebaba;
    public GameButton m_btnChoosemama;
    public GameButton m_btnTijiaobaby;
    public GameButton m_btnbabybirth;
    public GameButton m_btnvolueopen;
    public GameButton m_btnvolueclose;
    public GameButton m_btnaboutus;
    public GameButton m_btnbabyinfo;
    public GameButton m_btnparentlogin;
    public GameButton m_btnparentlogout;
    public GameButton m_btnBackLogin;

    public Button btnYear;
    public Button btnMouth;
    public Button btnDay;

    /// <summary>
    /// Set when the login panel is opened from the parent panel, so BackLoginOnClick returns to the
    /// parent panel instead of destroying the window.
    /// </summary>
    private bool isParentLogin;
    /// <summary>
    /// Set when baby info is opened from the parent panel, so BackLoginOnClick returns there rather
    /// than to the login panel.
    /// </summary>
    private bool isParentBabyinfo;

    /// <summary>
    /// Filled by the calendar's day click and shown in the babybirth label; TijiaobabyOnClick
    /// builds the date it sends from the year, month and day buttons instead.
    /// </summary>
    private string babybirthday;

    /// <summary>
    /// The values 1 and 2 match the "1" and "2" strings that YanzhengOnClick and YanzhengmaOnClick
    /// pass with GetVerificationCode.
    /// </summary>
    public enum VerificationType {
        VerRegistered = 1,  //注册验证码
        VerBack = 2,   //找回密码验证码
    }

    /// <summary>
    /// When true, Start leaves the login and logout buttons as they are in the scene instead of
    /// choosing them from the token.
    /// </summary>
    public bool isLoginDeful = false;

    void Awake()
    {
        isParentLogin = false;
        isParentBabyinfo = false;
        // Any stored value other than 11 counts as a first run, including the 0 returned when the
        // key is missing. That case shows the login panel and writes 11, so later launches open
        // the parent panel.
        if (PlayerPrefs.GetInt("isFirst") != 11)
        {
            bgLogin.SetActive(true);
            bgParentpanel.SetActive(false);
            PlayerPrefs.SetInt("isFirst", 11);
        }
        else
        {
            bgLogin.SetActive(false);
            bgParentpanel.SetActive(true);
        }

        // Static handle to the most recently awakened window.
        instance = this;
    }
	void Start ()
	{
        //日期按键选择日期事件
		SpringGUI.Calendar calendar  = this.transform.Find("Scroll").Find("Calendar").GetComponent<SpringGUI.Calendar>();
        calendar.onDayClick.AddListener((DateTime time) =>
        {
            Debug.Log(string.Format("今天是{0}年{1}月{2}日", time.Year, time.Month, time.Day));
            // Numbers are not zero-padded: year 2019, month 3, day 5 gives the year, then 3, then
            // 5, each followed by its unit character.
            babybirthday = string.Format("{0}年{1}月{2}日", time.Year, time.Month, time.Day);
            Debug.Log(babybirthday);
            babybirth.text = babybirthday;
            this.calendar.SetActive(false);
        });
        calendar.onMonthClick.AddListener((DateTime time) =>
        {
            Debug.Log(string.Format("本月是{0}年{1}月", time.Year, time.Month));
        });
        calendar.onYearClick.AddListener((DateTime time) =>
        {
            Debug.Log(string.Format("今年是{0}年", time.Year));
        });

        m_btnLogin.SetClickCallBack(LoginOnClick);
        m_btnZhucetishi.SetClickCallBack(ZhucetishiOnClick);
        m_btnWangjimima.SetClickCallBack(WangjimimaOnClick);
        m_btnWeixin.SetClickCallBack(WeixinOnClick);
        m_btnYingsi.SetClickCallBack(YingsiOnClick);
        m_btnYingsizhengce.SetClickCallBack(YingsizhengceOnClick);
        m_btnZhuce.SetClickCallBack(ZhuceOnClick);
        m_btnYanzheng.SetClickCallBack(YanzhengOnClick);
        m_btnYanzhengma.SetClickCallBack(YanzhengmaOnClick);
        m_btnTijiaoyanzheng.SetClickCallBack(TijiaoyanzhengOnClick);
        m_btnChoosenan.SetClickCallBack(ChoosenanOnClick);
        m_btnChoosenv.SetClickCallBack(ChoosenvOnClick);
        m_btnChoosebaba.SetClickCallBack(ChoosebabaOnClick);
        m_btnChoosemama.SetClickCallBack(ChoosemamaOnClick);
        m_btnTijiaobaby.SetClickCallBack(TijiaobabyOnClick);
        m_btnbabybirth.SetClickCallBack(babybirthOnClick);
        m_btnvolueopen.SetClickCallBack(volueopenOnClick);
        m_btnvolueclose.SetClickCallBack(voluecloseOnClick);
        m_btnaboutus.SetClickCallBack(aboutusOnClick);
        m_btnbabyinfo.SetClickCallBack(babyinfoOnClick);
        m_btnparentlogin.SetClickCallBack(parentloginOnClick);
        m_btnparentlogout.SetClickCallBack(parentlogoutOnClick);
        m_btnBackLogin.SetClickCallBack(BackLoginOnClick);

        // NoTime is written only by BackLoginOnClick (11 or 22), so nonzero means a time was
        // saved. ProtectTime is in minutes and the slider covers 0 to 1 for 0 to 60 minutes, so 30
        // restores 0.5.
        if (PlayerPrefs.GetInt("NoTime") != 0)
        {
            timeControl.value = PlayerPrefs.GetInt("ProtectTime") / 60f;
        }
        //音效键状态
        if (PlayerPrefs.GetInt("volueopen", 1) == 1)
        {
            volueopen.SetActive(true);
            volueclose.SetActive(false);
        }
        else
        {
            volueopen.SetActive(false);
            volueclose.SetActive(true);
        }
        //设置输入的信息显示
        Debug.Log(PlayerPrefs.GetString("babyname"));
        babynameHolder.text = PlayerPrefs.GetString("babyname");
        btnYear.GetComponentInChildren<Text>(true).text = PlayerPrefs.GetString("babyYear"); 
        btnMouth.GetComponentInChildren<Text>(true).text = PlayerPrefs.GetString("babyMouth");
        btnDay.GetComponentInChildren<Text>(true).text = PlayerPrefs.GetString("babyDay");
        // Only 1 selects the male marker; 2 or a missing key shows the female marker.
        if (PlayerPrefs.GetInt("babysex") == 1)
        {
            babynan.SetActive(true);
            babynv.SetActive(false);
        }
        else
        {
            babynan.SetActive(false);
            babynv.SetActive(true);
        }

        // Only 1 selects the father marker; any other value shows the mother marker.
        if(PlayerPrefs.GetInt("babyParent") == 1)
        {
            babybaba.SetActive(true);
            babymama.SetActive(false);
        }
        else
        {
            babybaba.SetActive(false);
            babymama.SetActive(true);
        }

        if (isLoginDeful==false)
        {
            // A null or empty token means logged out, so the login button is shown.
            if (CSingleton<HttpNetWorkMgr>.Instance.m_strToken == null || CSingleton<HttpNetWorkMgr>.Instance.m_strToken == string.Empty)
            {
                m_btnparentlogin.gameObject.SetActive(true);
                m_btnparentlogout.gameObject.SetActive(false);
            }
            else
            {
                m_btnparentlogin.gameObject.SetActive(false);
                m_btnparentlogout.gameObject.SetActive(true);
            }
        }

        // 99 falls into DataBtnOnClick's last branch and hides all three date lists.
        DataBtnOnClick(99);
    }



    private void ResNotice1(object[] arg1, CHttpRes arg2)
    {
    }


    //登陆
    private void LoginOnClick()
    {
        // The list is built before validation and is dropped if a check below returns early.
        List<HttpItem> item = new List<HttpItem>();
        item.Add(new HttpItem("mobile", zhanghao.text));
        item.Add(new HttpItem("password", mima.text));
        item.Add(new HttpItem("platform", "2"));
        Debug.Log(zhanghao.text);
        
        // Only the character count is checked, not whether the characters are digits.
        if(zhanghao.text.Length!=11)
        {
            UIReminder.message = "请输入11位手机号码";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return;
        }
        // Accepts 6 to 10 characters inclusive.
        if (mima.text.Length < 6 || mima.text.Length > 10)
        {
            UIReminder.message = "请输入6~10位密码";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return;
        }

        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.login, ResLoginCallBack, null, item);
    }

    /// <summary>
    /// Copies the token that HttpNetWorkMgr holds into PlayerPrefs, swaps the login and logout
    /// buttons, and moves from the login panel to the parent panel.
    /// </summary>
    private void ResLoginCallBack(object[] objs, CHttpRes res)
    {
        m_btnparentlogin.gameObject.SetActive(false);
        m_btnparentlogout.gameObject.SetActive(true);

        PlayerPrefs.SetString("Token", CSingleton<HttpNetWorkMgr>.Instance.m_strToken);
        bgLogin.SetActive(false);
        bgParentpanel.SetActive(true);
    }

    //去设置密码页面
    private void ZhucetishiOnClick()
    {
        bgLogin.SetActive(false);
        bgSign.SetActive(true);
    }
    //去找回密码页面
    private void WangjimimaOnClick()
    {
        bgLogin.SetActive(false);
        bgZhaohuimima.SetActive(true);
    }
    //微信登陆开发点这
    private void WeixinOnClick()
    {
        Debug.Log("点击了登录微信");
        // Uses Unity's Android bridge to call loginWX on the current activity.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("loginWX");
    }
    //勾起隐私政策按键
    private void YingsiOnClick()
    {
        // The visibility of duigou is the agreement checkbox state that ZhuceOnClick reads.
        if (duigou.activeSelf)
        {
            duigou.SetActive(false);
        }
        else
        {
            duigou.SetActive(true);
        }
    }

    //显示隐私政策
    private void YingsizhengceOnClick()
    {
        yinsiPanel.SetActive(true);
    }
    //立即注册验证码
    private void ZhuceOnClick()
    {
        Debug.Log(shezhiPhoneNumber.text + " " + yanzheng.text);

        List<HttpItem> item = new List<HttpItem>();
        item.Add(new HttpItem("mobile", shezhiPhoneNumber.text));
        item.Add(new HttpItem("password", shezhimima.text));
        item.Add(new HttpItem("vcode", yanzheng.text));
        item.Add(new HttpItem("platform", "2"));

       // Checks run in order (agreement, phone, password, code) and the first failure shows its
       // reminder and stops.
       if(duigou.activeSelf==false)
        {
            UIReminder.message = "确认已阅读隐私政策并勾选";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
           
            return;
        }

        if (shezhiPhoneNumber.text.Length != 11)
        {
            UIReminder.message = "请输入11位手机号码";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return;
        }

        if (shezhimima.text.Length < 6 || shezhimima.text.Length > 10)
        {
            UIReminder.message = "请输入6~10位密码";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return;
        }

        if (yanzheng.text.Length != 4)
        {
            UIReminder.message = "请输入4位验证码";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return;
        }

        // The object array {0} is passed along but SetRegisterRes does not read it.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.register, this.SetRegisterRes, new object[] { 0 }, item);
    }
    void SetRegisterRes(object[] objs, CHttpRes res)
    { 
         UIReminder.message = "注册成功！";
         CSingleton<UIManager>.Instance.PopWindow("UIReminder");
         bgSign.SetActive(false);
         bgLogin.SetActive(true);
    }
    //发送验证码
    private void YanzhengOnClick()
    {
        Debug.Log(shezhiPhoneNumber.text);
        string sendVerPhone = shezhiPhoneNumber.text;

        // No length check is made on the number here; "1" matches VerRegistered.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.GetVerificationCode, this.GetRegisteredVer, new object[] { sendVerPhone, "1" });
    }
    void GetRegisteredVer(object[] objs, CHttpRes res)
    {
    }

    //发送找回密码验证码
    private void YanzhengmaOnClick()
    {
        string fin = zhaohuimimaphoneNumber.text;

        // "2" matches VerBack.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.GetVerificationCode, this.GetBackVer, new object[] { fin, "2" });

        Debug.Log(zhaohuimimaphoneNumber.text);

    }

    void GetBackVer(object[] objs, CHttpRes res)
    {

    }


    //提交验证码
    private void TijiaoyanzhengOnClick()
    {
        Debug.Log(zhaohuimimaphoneNumber.text + " " + yanzhengma.text);

        List<HttpItem> item = new List<HttpItem>();
        item.Add(new HttpItem("mobile", zhaohuimimaphoneNumber.text));
        item.Add(new HttpItem("password", newmima.text));
        item.Add(new HttpItem("vcode", yanzhengma.text));

        // Same length rules as registration, but without the agreement check.
        if (zhaohuimimaphoneNumber.text.Length != 11)
        {
            UIReminder.message = "请输入11位手机号码";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return;
        }
        if (newmima.text.Length < 6 || newmima.text.Length > 10)
        {
            UIReminder.message = "请输入6~10位密码";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return;
        }

        if (yanzhengma.text.Length != 4)
        {
            UIReminder.message = "请输入4位验证码";
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return;
        }

        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.resetPwd, this.SetPwdRes, null, item);


       
    }

    private void SetPwdRes(object[] arg1, CHttpRes arg2)
    {
        UIReminder.message = "修改成功！";
        CSingleton<UIManager>.Instance.PopWindow("UIReminder");
        bgZhaohuimima.SetActive(false);
        bgLogin.SetActive(true);
    }

    //选择男
    private void ChoosenanOnClick()
    {
        // The two markers act as a radio pair: after any click exactly one is visible.
        if (babynan.activeSelf)
        {
            return;
        }
        else
        { 
            babynan.SetActive(true);
            babynv.SetActive(false);
        }
    }
    //选择女
    private void ChoosenvOnClick()
    {
        if (babynv.activeSelf)
        {
            return;
        }
        else
        {
            babynan.SetActive(false);
            babynv.SetActive(true);
        }
    }


    //选择爸爸
    private void ChoosebabaOnClick()
    {
        if (babybaba.activeSelf)
        {
            return;
        }
        else
        {
            babybaba.SetActive(true);
            babymama.SetActive(false);
        }
    }
    //选择妈妈
    private void ChoosemamaOnClick()
    {
        if (babymama.activeSelf)
        {
            return;
        }
        else
        {
            babybaba.SetActive(false);
            babymama.SetActive(true);
        }
    }

    //激活选择时间控件
    private void babybirthOnClick()
    {
        calendar.SetActive(true);
    
    }


    //提交创建宝宝信息
    private void TijiaobabyOnClick()
    {
        List<HttpItem> item = new List<HttpItem>();


        // These lookups omit includeInactive, unlike Start, so only active Text children are
        // found. If any part is empty, the window is destroyed without saving or sending anything.
        if (btnYear.GetComponentInChildren<Text>().text == string.Empty || 
            btnMouth.GetComponentInChildren<Text>().text == string.Empty || 
            btnDay.GetComponentInChildren<Text>().text == string.Empty)
        {
           GameObject.Destroy(this.gameObject);

            return;
        }


        // This local string hides the babybirth Text field. For example, "2018", "5" and "20" give
        // "2018-5-20", and each part is also saved for Start to restore.
        string babybirth = btnYear.GetComponentInChildren<Text>().text + "-";
        PlayerPrefs.SetString("babyYear", btnYear.GetComponentInChildren<Text>().text);
        babybirth = babybirth + btnMouth.GetComponentInChildren<Text>().text + "-";
        PlayerPrefs.SetString("babyMouth", btnMouth.GetComponentInChildren<Text>().text);
        babybirth = babybirth + btnDay.GetComponentInChildren<Text>().text;
        PlayerPrefs.SetString("babyDay", btnDay.GetComponentInChildren<Text>().text);

        Debug.Log(babybirth);

        item.Add(new HttpItem("kid_birthday", babybirth));

        // The server gets 1 or 0, while PlayerPrefs stores 1 or 2. Start tests only for 1, so both
        // schemes agree on which marker is male.
        if (babynan.activeSelf)
        {
            item.Add(new HttpItem("kid_gender", "1"));
            PlayerPrefs.SetInt("babysex", 1);
        }
        else
        {
            item.Add(new HttpItem("kid_gender", "0"));
            PlayerPrefs.SetInt("babysex", 2);
        }

        // The converted name is sent to the server, but the raw input is what gets saved to
        // PlayerPrefs.
        string changeBabyName= Harmonious.Instance.ChangeVocabulary(babyname.text);
        item.Add(new HttpItem("kid_nickname", changeBabyName));

        if (babybaba.activeSelf)
        {
            item.Add(new HttpItem("my_identity", "1"));
            PlayerPrefs.SetInt("babyParent", 1);
        }
        else
        {
            item.Add(new HttpItem("my_identity", "0"));
            PlayerPrefs.SetInt("babyParent", 2);
        }

        Debug.Log(babyname.text + " " + babybirth);
        PlayerPrefs.SetString("babyname", babyname.text);

        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.setBaby, SetBabyRes, new object[] { string.Empty }, item);
        // The window is destroyed right after the request is queued, without waiting for
        // SetBabyRes.
        GameObject.Destroy(this.gameObject);

    }

    private void SetBabyRes(object[] objs, CHttpRes res)
    {
    }

    //声音
    private void volueopenOnClick()
    {
        // Returning early when sound is already on skips rewriting the preference and restarting
        // the music.
        if (volueopen.activeSelf)
        {
            return;
        }
        else
        {
            volueopen.SetActive(true);
            volueclose.SetActive(false);
        }

        PlayerPrefs.SetInt("volueopen", 1);

        // Music comes from the AudioSource on the object named Audio; effects are gated by canPlay
        // on the AudioEffect object. Either is skipped if not found.
        if (GameObject.Find("Audio") != null)
            GameObject.Find("Audio").GetComponent<AudioSource>().Play();
        if (GameObject.Find("AudioEffect") != null)
            GameObject.Find("AudioEffect").GetComponent<AudioEffect>().canPlay = true;
    }
	
    private void voluecloseOnClick()
    {
        if (volueclose.activeSelf)
        {
            return;
        }
        else
        {
            volueopen.SetActive(false);
            volueclose.SetActive(true);
        }

        // 2 marks sound off; Start treats any value but 1 as off.
        PlayerPrefs.SetInt("volueopen", 2);
        if (GameObject.Find("Audio") != null)
            GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
        if (GameObject.Find("AudioEffect") != null)
            GameObject.Find("AudioEffect").GetComponent<AudioEffect>().canPlay = false;
    }

    //关于我们弹出界面
    private void aboutusOnClick()
    {
        aboutus.SetActive(true);
    }

    private void babyinfoOnClick()
    {
        bgBabyinfo.SetActive(true);
        bgParentpanel.SetActive(false);
        isParentBabyinfo = true;
    }

    private void parentloginOnClick()
    {
        bgLogin.SetActive(true);
        bgParentpanel.SetActive(false);

        // This makes BackLoginOnClick return to the parent panel instead of closing the window.
        isParentLogin = true;
    }

    private void parentlogoutOnClick()
    {
        m_btnparentlogin.gameObject.SetActive(true);
        m_btnparentlogout.gameObject.SetActive(false);

        // The token is cleared only in memory; the Token preference written by ResLoginCallBack is
        // left as it is.
        CSingleton<HttpNetWorkMgr>.Instance.m_strToken = null;
        PlayerPrefs.SetString("UserID", null);

    }

    /// <summary>
    /// Panels are tested in priority order: login, privacy, parent, baby info, then a fallback that
    /// shows only the login panel. The protection time is saved after whichever branch runs.
    /// Destroy is deferred by Unity, so that code still runs after a destroy.
    /// </summary>
    public void BackLoginOnClick()
    {
        if (bgLogin.activeSelf)
        {
            if (isParentLogin)
            {
                bgLogin.SetActive(false);
                bgParentpanel.SetActive(true);
            }
            else
            {
                GameObject.Destroy(this.gameObject);
            }
        }
        else if(yinsiPanel.activeSelf)
        {
            yinsiPanel.SetActive(false);
        }
        else if(bgParentpanel.activeSelf)
        {
            if (aboutus.activeSelf)
            {
                aboutus.SetActive(false);
            }
            else
            {
                GameObject.Destroy(this.gameObject);
            }
        }
        else if(bgBabyinfo.activeSelf)
        {
            if (isParentBabyinfo)
            {
                bgBabyinfo.SetActive(false);
                bgParentpanel.SetActive(true);
            }
            else
            {
                bgBabyinfo.SetActive(false);
                bgLogin.SetActive(true);
            }
        }
        else
        {
            bgLogin.SetActive(true);
            bgSign.SetActive(false);
            bgZhaohuimima.SetActive(false);
            bgBabyinfo.SetActive(false);
            bgParentpanel.SetActive(false);
        }

        // chooseTime holds whole minutes written by Update. For example, slider 0.25 gives "15",
        // so ProtectTime is 15 and both timers get 900 seconds. int.Parse throws if the text is
        // not an integer.
        PlayerPrefs.SetInt("ProtectTime", int.Parse(chooseTime.text));
        TimeCal.webTimer = int.Parse(chooseTime.text) * 60;
        TimeCal.timer = int.Parse(chooseTime.text) * 60;
        // NoTime records whether the time is zero (11) or nonzero (22); Start only tests it for
        // nonzero.
        if (TimeCal.webTimer == 0)
        {
            PlayerPrefs.SetInt("NoTime", 11);
        }
        else
        {
            PlayerPrefs.SetInt("NoTime", 22);
        }
    }

    
    //宝宝选择日期按键出现列表
    public void DataBtnOnClick(int kind)
    {
        // 0, 1 or 2 opens the year, month or day list and closes the other two; any other value
        // closes all three.
        if (kind == 0)
        {
            btnYear.transform.Find("ScrollRect").gameObject.SetActive(true);
            btnMouth.transform.Find("ScrollRect").gameObject.SetActive(false);
            btnDay.transform.Find("ScrollRect").gameObject.SetActive(false);
        }
        else if (kind == 1)
        {
            btnYear.transform.Find("ScrollRect").gameObject.SetActive(false);
            btnMouth.transform.Find("ScrollRect").gameObject.SetActive(true);
            btnDay.transform.Find("ScrollRect").gameObject.SetActive(false);
        }
        else if (kind == 2)
        {
            btnYear.transform.Find("ScrollRect").gameObject.SetActive(false);
            btnMouth.transform.Find("ScrollRect").gameObject.SetActive(false);
            btnDay.transform.Find("ScrollRect").gameObject.SetActive(true);
        }
        else
        {
            btnYear.transform.Find("ScrollRect").gameObject.SetActive(false);
            btnMouth.transform.Find("ScrollRect").gameObject.SetActive(false);
            btnDay.transform.Find("ScrollRect").gameObject.SetActive(false);
        }
    }

    //检查网络状态
    public bool NetworkJudge()
    {
        bool isHttp = false;

        // NotReachable means no network of any kind, not just no Wi-Fi. In that case a NoWifi
        // reminder pops up and false is returned.
        if (Application.internetReachability == NetworkReachability.NotReachable)  //无wifi
        {
            UIReminder.kind = ReminderKind.NoWifi;
            CSingleton<UIManager>.Instance.PopWindow("UIReminder");
            return isHttp;
        }
        isHttp = true;
        return isHttp;
    }

    
    //更新保护时长
    void Update () {
      
        if (bgParentpanel.activeSelf)
        {
            // Floors the slider value times 60 each frame, so 0.52 becomes 31.2 and then "31".
            chooseTime.text = Mathf.FloorToInt(timeControl.value*60).ToString();
        }
    }

    public static UILogin instance = null;
    /// <summary>
    /// A separate field from TimeCal.webTimer, which BackLoginOnClick sets.
    /// </summary>
    public static int webTimer = 0;
}
