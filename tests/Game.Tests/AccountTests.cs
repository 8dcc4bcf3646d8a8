/*
 * Exercises the game's account screens through the test server in Server, checking what the game
 * sends, stores in PlayerPrefs and shows. Each test seeds the server (accounts, packages, a clock
 * offset) or PlayerPrefs before StartGame. It then reaches windows from the main window: OpenLogin
 * solves the parental gate to reach UILogin, and OpenProfile opens UIgerenxinxi. Input goes
 * through Type and Fill into InputFields and through Press and Click on buttons, and asynchronous
 * results are awaited with Until and Step. Sent finds the last request to a path, and Reminder
 * reads and dismisses the next popup, so messages can be asserted in order.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The account: UILogin (login, register, reset, baby info, sound, logout, protect time), the profile, the avatar and request failures.</summary>
    public class AccountTests : World
    {
        /// <summary>
        /// Prefixes of the panels under UILogin's Scroll/bg. Each ends in a slash, so a child name
        /// is simply appended, as in L + "BtnLogin".
        /// </summary>
        const string L = "Scroll/bg/bgLogin/", S = "Scroll/bg/bgSign/", Z = "Scroll/bg/bgZhaohuimima/", B = "Scroll/bg/bgBabyinfo/", P = "Scroll/bg/bgParentpanel/";
        /// <summary>
        /// Prefix inside the profile window returned by OpenProfile.
        /// </summary>
        const string G = "Background/";

        [Fact]
        public void LoginStoresTokenAndProfileAndTheNextStartRestoresTheToken()
        {
            Account account = Server.AddAccount("13800000001", "secret1");
            StartGame();
            GameObject w = OpenLogin();
            Assert.True(Shown(w, "Scroll/bg/bgLogin") && !Shown(w, "Scroll/bg/bgBabyinfo"));
            Fill(w, L, "13800000001", "secret1");
            Press(w, L + "BtnLogin");
            // The package request is checked to carry the login token, so waiting for it waits
            // until the login response has been handled.
            Assert.True(Until(() => Sent("/api/package") != null), Log());

            ServerRequest login = Sent("/api/account/login");
            Assert.Equal(new[] { "13800000001", "secret1", "2" }, new[] { login.Form["mobile"], login.Form["password"], login.Form["platform"] });
            string token = CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            Assert.False(string.IsNullOrEmpty(token));
            Assert.Equal(new[] { token, token }, new[] { Sent("/api/package").Query["api_token"], PlayerPrefs.GetString("Token") });
            Assert.Equal(account.UserId.ToString(), PlayerPrefs.GetString("UserID"));
            Assert.Equal(account.UserId.ToString(), gerenxinxiModel.Instance.m_curInfo.uid);
            Assert.True(Shown(w, "Scroll/bg/bgParentpanel") && Shown(w, P + "BtnParentLogout"));

            // A fresh start must load the token back from PlayerPrefs into HttpNetWorkMgr without
            // logging in again.
            Restart();
            StartGame();
            Assert.Equal(token, CSingleton<HttpNetWorkMgr>.Instance.m_strToken);
        }

        [Fact]
        public void LoginChecksLengthsBeforeSendingAndShowsTheWrongPasswordText()
        {
            Server.AddAccount("13800000001", "secret1");
            StartGame();
            GameObject w = OpenLogin();
            // Ten digits: refused on the device before any request is made.
            Fill(w, L, "1380000000", "secret1");
            Press(w, L + "BtnLogin");
            Assert.Equal("请输入11位手机号码", Reminder());
            // Five characters is below the six-character minimum the message asks for.
            Fill(w, L, "13800000001", "12345");
            Press(w, L + "BtnLogin");
            Assert.Equal("请输入6~10位密码", Reminder());
            Assert.Null(Sent("/api/account/login"));

            // A valid length with the wrong password does reach the server, and the refusal comes
            // back as a reminder.
            Fill(w, L, "13800000001", "secret2");
            Press(w, L + "BtnLogin");
            Assert.Equal("密码错误！", Reminder());
            // A failed login leaves the token as an empty string, whereas logout (see the parent
            // panel test) sets it to null.
            Assert.Equal("", CSingleton<HttpNetWorkMgr>.Instance.m_strToken);
        }

        [Fact]
        public void RegisterWithTheSmsCodeThenResetThePassword()
        {
            const string phone = "13900000002";
            StartGame();
            GameObject w = OpenLogin();
            Press(w, L + "BtnZhucetishi");
            Fill(w, S, phone, "secret1");
            Press(w, S + "BtnYanzheng");
            // The code exists only after the server has recorded one for this phone, so the test
            // waits for it before typing it in.
            Assert.True(Until(() => Server.LastCode(phone) != null), Log());
            Fill(w, S, phone, "secret1", Server.LastCode(phone));
            // BtnYingsi ticks the consent that registration requires; the next test shows the
            // refusal without it.
            Press(w, S + "BtnYingsi");
            Press(w, S + "BtnZhuce");
            Assert.Equal("注册成功！", Reminder());
            Assert.NotNull(Server.TokenFor(phone));
            Assert.True(Shown(w, "Scroll/bg/bgLogin") && !Shown(w, "Scroll/bg/bgSign"));

            Press(w, L + "BtnWangjimima");
            Fill(w, Z, phone, "secret9");
            Press(w, Z + "BtnYanzhengma");
            // Sent returns the latest matching request, and the earlier sign-up code request would
            // also match the path. Waiting for business "2" waits for the reset panel's own
            // request.
            Assert.True(Until(() => Sent("/api/sms/getVerifyCode").Query["business"] == "2"), Log());
            Fill(w, Z, phone, "secret9", Server.LastCode(phone));
            Press(w, Z + "BtnTijiaoyanzheng");
            Assert.Equal("修改成功！", Reminder());
            Assert.Equal("secret9", Sent("/api/account/resetPwd").Form["password"]);
            Assert.True(Shown(w, "Scroll/bg/bgLogin") && !Shown(w, "Scroll/bg/bgZhaohuimima"));
        }

        [Fact]
        public void RegisterNeedsTheConsentTickAndRegisterAndResetRefuseAWrongCode()
        {
            Server.AddAccount("13800000001", "secret1");
            StartGame();
            GameObject w = OpenLogin();
            Press(w, L + "BtnZhucetishi");
            // No code was requested for this phone, so once consent is ticked the server refuses
            // "1234".
            Fill(w, S, "13900000002", "secret1", "1234");
            Press(w, S + "BtnZhuce");
            Assert.Equal("确认已阅读隐私政策并勾选", Reminder());
            Assert.Null(Sent("/api/account/register"));
            Press(w, S + "BtnYingsi");
            Press(w, S + "BtnZhuce");
            Assert.Equal("验证码不正确！", Reminder());
            Assert.Null(Server.TokenFor("13900000002"));

            // Back leaves the sign-up panel for the login panel, from which the reset panel is
            // opened.
            Press(w, "Scroll/BtnBack");
            Press(w, L + "BtnWangjimima");
            Fill(w, Z, "13800000001", "secret9", "1234");
            Press(w, Z + "BtnTijiaoyanzheng");
            Assert.Equal("验证码不正确！", Reminder());
        }

        [Fact]
        public void BabyInfoMasksABannedNameAndSendsBirthdaySexAndParent()
        {
            SignedIn();
            StartGame();
            GameObject w = OpenLogin();
            Press(w, P + "BtnBabyinfo");
            // The name contains a banned word. The request gets it with the last two characters as
            // ** (see the assert below), while PlayerPrefs keep it as typed.
            Type(w, B + "InputName", "小笨蛋");
            Press(w, B + "BtnBirth");
            Assert.True(Shown(w, "Scroll/Calendar"));
            // The calendar's day event is invoked directly, as a tap on a day would. The birth
            // button then shows the date and the calendar closes.
            w.transform.Find("Scroll/Calendar").GetComponent<SpringGUI.Calendar>().onDayClick.Invoke(new DateTime(2015, 6, 1));
            Assert.Equal("2015年6月1日", Txt(w, B + "BtnBirth/Text"));
            Assert.False(Shown(w, "Scroll/Calendar"));
            // The year, month and day lists are set to the same date through their dropdown items.
            Pick(w, "BtnYear", "2015");
            Pick(w, "BtnMouth", "6");
            Pick(w, "BtnDay", "1");
            Press(w, B + "BtnNan");
            Press(w, B + "BtnBaba");
            Press(w, B + "BtnTijiao");
            // Submitting also closes UILogin, so the wait covers both the request and the close.
            Assert.True(Until(() => Sent("/api/account/babyInfo") != null && Window("UILogin") == null), Log());

            ServerRequest baby = Sent("/api/account/babyInfo");
            Assert.Equal(new[] { "小**", "2015-6-1", "1", "1" },
                new[] { "kid_nickname", "kid_birthday", "kid_gender", "my_identity" }.Select(k => baby.Form[k]));
            Assert.Equal(new[] { "小笨蛋", "2015", "6", "1" },
                new[] { "babyname", "babyYear", "babyMouth", "babyDay" }.Select(k => PlayerPrefs.GetString(k)));
            Assert.Equal(new[] { 1, 1 }, new[] { PlayerPrefs.GetInt("babysex"), PlayerPrefs.GetInt("babyParent") });
        }

        [Fact]
        public void ParentPanelSwitchesSoundLogsOutAndBackKeepsTheProtectTime()
        {
            SignedIn();
            StartGame();
            AudioEffect effect = GameObject.Find("AudioEffect").GetComponent<AudioEffect>();
            AudioSource music = GameObject.Find("Audio").GetComponent<AudioSource>();
            GameObject w = OpenLogin();
            // The asserts pair volueopen 2 with music and effects stopped, and 1 with both
            // playing.
            Press(w, P + "BtnVolueClose");
            Assert.Equal(2, PlayerPrefs.GetInt("volueopen"));
            Assert.False(music.isPlaying || effect.canPlay);
            Press(w, P + "BtnVolueOpen");
            Assert.Equal(1, PlayerPrefs.GetInt("volueopen"));
            Assert.True(music.isPlaying && effect.canPlay);

            Assert.True(Shown(w, P + "BtnParentLogout") && !Shown(w, P + "BtnParentLogin"));
            // Logout sets the token to null and swaps the logout button for the login one.
            Press(w, P + "BtnParentLogout");
            Assert.Null(CSingleton<HttpNetWorkMgr>.Instance.m_strToken);
            Assert.True(Shown(w, P + "BtnParentLogin"));

            // 0.75 on the slider shows 45. Back then stores 45 as ProtectTime and sets
            // TimeCal.timer to 45 × 60 = 2700.
            w.transform.Find(P + "Slider").GetComponent<Slider>().value = 0.75f;
            Step();
            Assert.Equal("45", Txt(w, P + "TxtTime"));
            Press(w, "Scroll/BtnBack");
            Assert.Equal(new[] { 45, 22 }, new[] { PlayerPrefs.GetInt("ProtectTime"), PlayerPrefs.GetInt("NoTime") });
            Assert.Equal(2700f, TimeCal.timer);
            // UILogin is gone one frame after Back.
            Step();
            Assert.Null(Window("UILogin"));

            // After a restart the stored protect time comes back as TimeCal.webTimer, 2700 again.
            Restart();
            StartGame();
            Assert.Equal(2700f, TimeCal.webTimer);
        }

        [Fact]
        public void SettingGateOpensLoginAndTheLoginPromptOpensSignUpOrLogin()
        {
            StartGame();
            GameObject w = OpenLogin();
            Assert.Equal(11, PlayerPrefs.GetInt("ParentType"));
            Press(w, "Scroll/BtnBack");
            Step();
            Assert.Null(Window("UILogin"));

            // With no account signed in, BtnGonggao opens the login prompt rather than UIgonggao.
            // Each prompt button is then checked on a fresh opening.
            foreach (string button in new[] { "BtnLog", "BtnSign" })
            {
                Press(Window("UIMainScene"), "BtnGonggao");
                Assert.True(Window("UItishidenglu") != null && Window("UIgonggao") == null, Log());
                Click(Window("UItishidenglu"), button);
                Step();
                w = Window("UILogin");
                Assert.Null(Window("UItishidenglu"));
                // As checked here, BtnLog leads to the sign-up panel bgSign and BtnSign to the
                // login panel bgLogin.
                Assert.Equal(button == "BtnLog", Shown(w, "Scroll/bg/bgSign"));
                Assert.Equal(button == "BtnSign", Shown(w, "Scroll/bg/bgLogin"));
                Assert.False(Shown(w, "Scroll/bg/bgParentpanel"));
                // Up to two Backs are pressed, one to leave the sub-panel and one to close
                // UILogin; the loop stops once the window is gone.
                for (int i = 0; i < 2 && Window("UILogin") != null; i++)
                {
                    Press(w, "Scroll/BtnBack");
                    Step();
                }
                Assert.Null(Window("UILogin"));
            }
        }

        [Fact]
        public void UserButtonShowsNameIdHeadSexAndTheVipDaysLeft()
        {
            Account a = SignedIn();
            a.KidNickname = "豆豆";
            a.KidGender = 1;
            // Three days and 36000 seconds (ten hours) ahead. The profile shows 3 days left, so
            // the part day is not counted.
            long expire = Server.Now + 3 * 86400 + 36000;
            Server.GrantPackage(a.Mobile, "VIP_YEAR", "VIP", expire);
            StartGame();
            GameObject g = OpenProfile();
            Assert.True(Until(() => Shown(g, G + "VIP")), Log());
            Assert.Equal(new[] { "豆豆", "ID: " + a.UserId, "剩余3天" }, new[] { Txt(g, G + "TxtName"), Txt(g, G + "TxtID"), Txt(g, G + "VIP/TxtTime") });
            Assert.Equal("1", Art(g, G + "BtnHead"));
            Assert.Equal("1", g.transform.Find(G + "ImgSex").GetComponent<Image>().sprite.name);
            // The expiry is stored as an int in the same seconds as Server.Now.
            Assert.Equal(expire, PlayerPrefs.GetInt("PayingPoint_VIP"));
        }

        [Fact]
        public void VipIsRefusedWhenTheDeviceClockIsOffTheServersByMoreThanADay()
        {
            Account a = SignedIn();
            Server.GrantPackage(a.Mobile, "VIP_YEAR", "VIP", Server.Now + 30 * 86400);
            // Two days of clock offset, more than the one day the test name allows. The warning
            // pops on start and again on opening the profile.
            Server.ClockOffsetSeconds = 2 * 86400;
            StartGame();
            Assert.Equal("系统时间异常！", Reminder());
            GameObject g = OpenProfile();
            Assert.Equal("系统时间异常！", Reminder());
            Assert.False(Shown(g, G + "VIP"));
            Assert.Equal(0, PlayerPrefs.GetInt("PayingPoint_VIP"));
            // With the profile refused as well, the name falls back to the default text.
            Assert.Equal("没有名字的宝宝", Txt(g, G + "TxtName"));
        }

        [Fact]
        public void ChoosingAHeadSendsItSavesItAndChangesTheMainWindowHead()
        {
            SignedIn();
            StartGame();
            GameObject g = OpenProfile();
            Click(g, G + "BtnHead");
            Step();
            Assert.True(Shown(g, "HeadIconSelect"));
            Click(g, "HeadIconSelect/Heads/2");
            // Tapping a head only previews it in Xianshi; BtnSure sends it, saves SetHeadId,
            // updates both heads and hides the picker.
            Assert.Equal("2", Art(g, "HeadIconSelect/Xianshi"));
            Click(g, "HeadIconSelect/BtnSure");
            Assert.True(Until(() => Sent("/api/account/setAvatar") != null), Log());
            Assert.Equal("2", Sent("/api/account/setAvatar").Form["avatar"]);
            Assert.Equal("2", PlayerPrefs.GetString("SetHeadId"));
            Assert.Equal(new[] { "2", "2" }, new[] { Art(Window("UIMainScene"), "BtnUser/HeadIcon"), Art(g, G + "BtnHead") });
            Assert.False(Shown(g, "HeadIconSelect"));
        }

        [Fact]
        public void AnExpiredTokenOpensTheLoginPromptAndATransportFailureFiresNetWorkError()
        {
            // Counts NetWorkError events. The listener is removed in finally so it cannot count
            // events in later tests.
            int errors = 0;
            RMetaEventHandler count = e => errors++;
            EventCore.addRMetaEventListener("NetWorkError", count);
            try
            {
                // The server refuses the expired token on start: the login prompt opens with no
                // reminder, and that refusal counts as one NetWorkError.
                PlayerPrefs.SetString("Token", "expired");
                StartGame();
                Assert.True(Until(() => Window("UItishidenglu") != null) && Window("UIReminder") == null, Log());
                Assert.Equal(1, errors);

                // With the server disposed, the next request fails in transport. A reminder shows,
                // a second NetWorkError fires and the profile never opens.
                Server.Dispose();
                Press(Window("UIMainScene"), "BtnUser");
                Assert.Equal("网络错误！", Reminder());
                Assert.Equal(2, errors);
                Assert.Null(Window("UIgerenxinxi"));
            }
            finally
            {
                EventCore.removeRMetaEventListener("NetWorkError", count);
            }
        }

        /// <summary>A token kept from an earlier login, and the parent panel as a later opening of UILogin shows it.</summary>
        Account SignedIn()
        {
            Account a = Server.AddAccount("13800000001", "secret1");
            // The token comes from the server itself, so the game's first request with it
            // succeeds.
            PlayerPrefs.SetString("Token", Server.TokenFor(a.Mobile));
            PlayerPrefs.SetInt("isFirst", 11);
            return a;
        }

        /// <summary>
        /// Opens the profile window through the main window's BtnUser, waits for it, and steps one
        /// more frame before returning it.
        /// </summary>
        static GameObject OpenProfile()
        {
            Press(Window("UIMainScene"), "BtnUser");
            Assert.True(Until(() => Window("UIgerenxinxi") != null), Log());
            Step();
            return Window("UIgerenxinxi");
        }

        /// <summary>Main window Setting, then the parental gate solved as a parent would read it.</summary>
        GameObject OpenLogin()
        {
            Press(Window("UIMainScene"), "BtnSetting");
            Step();
            GameObject gate = Window("UIPatriarchControl");
            // Each character of the shown number that appears in the nine-character list presses
            // the button numbered by its index plus one. The character at index 0 presses Btn1,
            // and the one at index 8 presses Btn9; other characters are skipped.
            foreach (char c in gate.transform.Find("TxtNumShow").GetComponent<Text>().text)
                if ("一二三四五六七八九".IndexOf(c) >= 0) Click(gate, "BtnAllNum/Btn" + ("一二三四五六七八九".IndexOf(c) + 1));
            Step();
            Assert.True(Window("UILogin") != null && Window("UIPatriarchControl") == null, Log());
            return Window("UILogin");
        }

        /// <summary>
        /// The last request whose path ends with the given one, or null when there is none, so a
        /// repeated call returns its latest request.
        /// </summary>
        ServerRequest Sent(string path)
        {
            return Server.Requests.LastOrDefault(r => r.Path.EndsWith(path, StringComparison.Ordinal));
        }

        /// <summary>A GameButton takes one tap per half second.</summary>
        static void Press(GameObject w, string path)
        {
            // Sixteen frames are stepped before each tap so the previous tap's lock has passed.
            Step(16);
            Click(w, path);
        }

        /// <summary>
        /// Opens a dropdown list on the baby-info panel, taps the item named by the value, and
        /// checks that the list's label now shows it.
        /// </summary>
        static void Pick(GameObject w, string list, string value)
        {
            Click(w, B + list);
            Step();
            Click(w, B + list + "/ScrollRect/Panel/" + value);
            Assert.Equal(value, w.transform.Find(B + list).GetComponentInChildren<Text>().text);
        }

        /// <summary>Types into a panel's phone, password and code fields.</summary>
        static void Fill(GameObject w, string panel, string phone, string password, string code = null)
        {
            Type(w, panel + "InputPhone", phone);
            Type(w, panel + "InputPwd", password);
            // Only the sign-up and reset panels get a code; login passes none.
            if (code != null) Type(w, panel + "InputCode", code);
        }

        static void Type(GameObject w, string field, string text)
        {
            // Setting text fires the field's onValueChanged but not onEndEdit, so the game sees
            // the value when it reads the field or listens for changes.
            w.transform.Find(field).GetComponent<InputField>().text = text;
        }

        static string Txt(GameObject w, string path)
        {
            return w.transform.Find(path).GetComponent<Text>().text;
        }

        static string Art(GameObject w, string path)
        {
            return w.transform.Find(path).GetComponent<RawImage>().texture.name;
        }

        static bool Shown(GameObject w, string path)
        {
            // activeSelf is the object's own flag, so it can be true while a parent is inactive.
            return w.transform.Find(path).gameObject.activeSelf;
        }

        /// <summary>The text of the reminder that pops next; the reminder is then closed.</summary>
        static string Reminder()
        {
            Assert.True(Until(() => Window("UIReminder") != null), Log());
            Step();
            GameObject r = Window("UIReminder");
            string s = Txt(r, "BG/Texts/Message");
            // Closing matters: otherwise a later call would find this same popup at once and read
            // its text again.
            Click(r, "BG/BtnReturn");
            Step();
            return s;
        }
    }
}
