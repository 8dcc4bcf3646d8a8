using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The parent area UILogin: login, register, password reset, baby info, sound, logout and the protect time.</summary>
    public class AccountTests : World
    {
        const string L = "Scroll/bg/bgLogin/", S = "Scroll/bg/bgSign/", Z = "Scroll/bg/bgZhaohuimima/", B = "Scroll/bg/bgBabyinfo/", P = "Scroll/bg/bgParentpanel/";

        [Fact]
        public void LoginStoresTokenAndProfileAndTheNextStartRestoresTheToken()
        {
            Account account = Server.AddAccount("13800000001", "secret1");
            StartGame();
            GameObject w = OpenLogin();
            Assert.True(Shown(w, "Scroll/bg/bgLogin"));
            Type(w, L + "InputPhone/Text", "13800000001");
            Type(w, L + "InputPwd", "secret1");
            Press(w, L + "BtnLogin");
            Assert.True(Until(() => Sent("/api/package") != null), Log());

            ServerRequest login = Sent("/api/account/login");
            Assert.Equal(new[] { "13800000001", "secret1", "2" }, new[] { login.Form["mobile"], login.Form["password"], login.Form["platform"] });
            string token = CSingleton<HttpNetWorkMgr>.Instance.m_strToken;
            Assert.False(string.IsNullOrEmpty(token));
            Assert.Equal(token, Sent("/api/package").Query["api_token"]);
            Assert.Equal(token, PlayerPrefs.GetString("Token"));
            Assert.Equal(account.UserId.ToString(), PlayerPrefs.GetString("UserID"));
            Assert.Equal(account.UserId.ToString(), gerenxinxiModel.Instance.m_curInfo.uid);
            Assert.True(Shown(w, "Scroll/bg/bgParentpanel") && Shown(w, P + "BtnParentLogout"));

            Restart();
            StartGame();
            Assert.Equal(token, CSingleton<HttpNetWorkMgr>.Instance.m_strToken);
        }

        [Fact]
        public void LoginChecksPhoneAndPasswordLengthsBeforeSendingAndShowsTheServersWrongPasswordText()
        {
            Server.AddAccount("13800000001", "secret1");
            StartGame();
            GameObject w = OpenLogin();
            Type(w, L + "InputPhone/Text", "1380000000");
            Type(w, L + "InputPwd", "secret1");
            Press(w, L + "BtnLogin");
            Assert.Equal("请输入11位手机号码", Reminder());
            Type(w, L + "InputPhone/Text", "13800000001");
            Type(w, L + "InputPwd", "12345");
            Press(w, L + "BtnLogin");
            Assert.Equal("请输入6~10位密码", Reminder());
            Assert.Null(Sent("/api/account/login"));

            Type(w, L + "InputPwd", "secret2");
            Press(w, L + "BtnLogin");
            Assert.Equal("密码错误！", Reminder());
            Assert.Equal("", CSingleton<HttpNetWorkMgr>.Instance.m_strToken);
        }

        [Fact]
        public void RegisterWithTheSmsCodeThenResetThePassword()
        {
            const string phone = "13900000002";
            StartGame();
            GameObject w = OpenLogin();
            Press(w, L + "BtnZhucetishi");
            Type(w, S + "InputPhone/Text", phone);
            Press(w, S + "BtnYanzheng");
            Assert.True(Until(() => Server.LastCode(phone) != null), Log());
            Type(w, S + "InputPwd", "secret1");
            Type(w, S + "InputCode/Text", Server.LastCode(phone));
            Press(w, S + "BtnYingsi");
            Press(w, S + "BtnZhuce");
            Assert.Equal("注册成功！", Reminder());
            Assert.NotNull(Server.TokenFor(phone));
            Assert.True(Shown(w, "Scroll/bg/bgLogin") && !Shown(w, "Scroll/bg/bgSign"));

            Press(w, L + "BtnWangjimima");
            Type(w, Z + "InputPhone/Text", phone);
            Press(w, Z + "BtnYanzhengma");
            Assert.True(Until(() => Sent("/api/sms/getVerifyCode").Query["business"] == "2"), Log());
            Type(w, Z + "InputPwd", "secret9");
            Type(w, Z + "InputCode/Text", Server.LastCode(phone));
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
            Type(w, S + "InputPhone/Text", "13900000002");
            Type(w, S + "InputPwd", "secret1");
            Type(w, S + "InputCode/Text", "1234");
            Press(w, S + "BtnZhuce");
            Assert.Equal("确认已阅读隐私政策并勾选", Reminder());
            Assert.Null(Sent("/api/account/register"));
            Press(w, S + "BtnYingsi");
            Press(w, S + "BtnZhuce");
            Assert.Equal("验证码不正确！", Reminder());
            Assert.Null(Server.TokenFor("13900000002"));

            Press(w, "Scroll/BtnBack");
            Press(w, L + "BtnWangjimima");
            Type(w, Z + "InputPhone/Text", "13800000001");
            Type(w, Z + "InputPwd", "secret9");
            Type(w, Z + "InputCode/Text", "1234");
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
            Type(w, B + "InputName/Text", "小笨蛋");
            Press(w, B + "BtnBirth");
            Assert.True(Shown(w, "Scroll/Calendar"));
            w.transform.Find("Scroll/Calendar").GetComponent<SpringGUI.Calendar>().onDayClick.Invoke(new DateTime(2015, 6, 1));
            Assert.Equal("2015年6月1日", w.transform.Find(B + "BtnBirth/Text").GetComponent<Text>().text);
            Assert.False(Shown(w, "Scroll/Calendar"));
            Pick(w, "BtnYear", "2015");
            Pick(w, "BtnMouth", "6");
            Pick(w, "BtnDay", "1");
            Press(w, B + "BtnNan");
            Press(w, B + "BtnBaba");
            Press(w, B + "BtnTijiao");
            Assert.True(Until(() => Sent("/api/account/babyInfo") != null && Window("UILogin") == null), Log());

            ServerRequest baby = Sent("/api/account/babyInfo");
            Assert.Equal(new[] { "小**", "2015-6-1", "1", "1" },
                new[] { baby.Form["kid_nickname"], baby.Form["kid_birthday"], baby.Form["kid_gender"], baby.Form["my_identity"] });
            Assert.Equal(new[] { "小笨蛋", "2015", "6", "1" },
                new[] { "babyname", "babyYear", "babyMouth", "babyDay" }.Select(k => PlayerPrefs.GetString(k)));
            Assert.Equal(1, PlayerPrefs.GetInt("babysex"));
            Assert.Equal(1, PlayerPrefs.GetInt("babyParent"));
        }

        [Fact]
        public void ParentPanelSwitchesSoundLogsOutAndBackKeepsTheProtectTime()
        {
            SignedIn();
            StartGame();
            AudioEffect effect = new GameObject("AudioEffect", typeof(AudioSource), typeof(AudioEffect)).GetComponent<AudioEffect>();
            AudioSource music = GameObject.Find("Audio").GetComponent<AudioSource>();
            GameObject w = OpenLogin();
            Press(w, P + "BtnVolueClose");
            Assert.Equal(2, PlayerPrefs.GetInt("volueopen"));
            Assert.False(music.isPlaying || effect.canPlay);
            Press(w, P + "BtnVolueOpen");
            Assert.Equal(1, PlayerPrefs.GetInt("volueopen"));
            Assert.True(music.isPlaying && effect.canPlay);

            Assert.True(Shown(w, P + "BtnParentLogout") && !Shown(w, P + "BtnParentLogin"));
            Press(w, P + "BtnParentLogout");
            Assert.Null(CSingleton<HttpNetWorkMgr>.Instance.m_strToken);
            Assert.True(Shown(w, P + "BtnParentLogin"));

            w.transform.Find(P + "Slider").GetComponent<Slider>().value = 0.75f;
            Step();
            Assert.Equal("45", w.transform.Find(P + "TxtTime").GetComponent<Text>().text);
            Press(w, "Scroll/BtnBack");
            Assert.Equal(45, PlayerPrefs.GetInt("ProtectTime"));
            Assert.Equal(22, PlayerPrefs.GetInt("NoTime"));
            Assert.Equal(2700f, TimeCal.timer);
            Step();
            Assert.Null(Window("UILogin"));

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
            Assert.Null(Window("UIPatriarchControl"));
            Press(w, "Scroll/BtnBack");
            Step();
            Assert.Null(Window("UILogin"));

            foreach (string button in new[] { "BtnLog", "BtnSign" })
            {
                Press(Window("UIMainScene"), "BtnGonggao");
                GameObject prompt = Window("UItishidenglu");
                Assert.True(prompt != null && Window("UIgonggao") == null, Log());
                Click(prompt, button);
                Step();
                w = Window("UILogin");
                Assert.Null(Window("UItishidenglu"));
                Assert.Equal(button == "BtnLog", Shown(w, "Scroll/bg/bgSign"));
                Assert.Equal(button == "BtnSign", Shown(w, "Scroll/bg/bgLogin"));
                Assert.False(Shown(w, "Scroll/bg/bgParentpanel"));
                for (int i = 0; i < 2 && Window("UILogin") != null; i++)
                {
                    Press(w, "Scroll/BtnBack");
                    Step();
                }
                Assert.Null(Window("UILogin"));
            }
        }

        void SignedIn()
        {
            Server.AddAccount("13800000001", "secret1");
            PlayerPrefs.SetString("Token", Server.TokenFor("13800000001"));
            PlayerPrefs.SetInt("isFirst", 11);
        }

        /// <summary>Main window Setting, then the parental gate solved as a parent would read it.</summary>
        GameObject OpenLogin()
        {
            Press(Window("UIMainScene"), "BtnSetting");
            Step();
            GameObject gate = Window("UIPatriarchControl");
            foreach (char c in gate.transform.Find("TxtNumShow").GetComponent<Text>().text)
                if ("一二三四五六七八九".IndexOf(c) >= 0) Click(gate, "BtnAllNum/Btn" + ("一二三四五六七八九".IndexOf(c) + 1));
            Step();
            Assert.True(Window("UILogin") != null, Log());
            return Window("UILogin");
        }

        ServerRequest Sent(string path)
        {
            return Server.Requests.LastOrDefault(r => r.Path.EndsWith(path, StringComparison.Ordinal));
        }

        /// <summary>A GameButton takes one tap per half second.</summary>
        static void Press(GameObject w, string path)
        {
            Step(16);
            Click(w, path);
        }

        static void Pick(GameObject w, string list, string value)
        {
            Click(w, B + list);
            Step();
            Click(w, B + list + "/ScrollRect/Panel/" + value);
            Assert.Equal(value, w.transform.Find(B + list).GetComponentInChildren<Text>().text);
        }

        static void Type(GameObject w, string path, string s)
        {
            Transform t = w.transform.Find(path);
            if (t.GetComponent<InputField>() != null) t.GetComponent<InputField>().text = s;
            else t.GetComponent<Text>().text = s;
        }

        static bool Shown(GameObject w, string path)
        {
            return w.transform.Find(path).gameObject.activeSelf;
        }

        /// <summary>The text of the reminder that pops next; the reminder is then closed.</summary>
        static string Reminder()
        {
            Assert.True(Until(() => Window("UIReminder") != null), Log());
            Step();
            GameObject r = Window("UIReminder");
            string s = r.transform.Find("BG/Texts/Message").GetComponent<Text>().text;
            Click(r, "BG/BtnReturn");
            Step();
            return s;
        }
    }
}
