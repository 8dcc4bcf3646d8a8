/*
 * Drives the parental gate window, UIPatriarchControl, through its own buttons. Shown reads the
 * digits the gate asks for back out of its text, and PassGate taps them, so each test reaches what
 * lies past the gate the way a parent would. The openers checked are the shop button, the two
 * share handlers on UIPublish, which end in an Android device call with a saved picture, and a
 * delete opener that sets UIshipinguan.canDelete. Other tests cover a wrong tap, the play-time
 * lock raised by TimeCal's countdown, the pay window reached from a locked book, and the settings
 * toggles kept in PlayerPrefs.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Parental gate, play-time limit, pay flow and settings.</summary>
    public class GateTests : World
    {
        /// <summary>
        /// Character i stands for the number i + 1, so IndexOf plus one turns a shown character
        /// back into 1 to 9, and any other character gives -1 + 1 = 0.
        /// </summary>
        const string Digits = "一二三四五六七八九";

        /// <summary>The digits the gate asks for, read back from its Chinese text.</summary>
        static int[] Shown(GameObject gate)
        {
            // The separators joining the digits map to 0 and are dropped by n > 0. For a text
            // whose digit characters sit at indexes 1, 4 and 6 of Digits, the result is 2, 5, 7,
            // in the order shown.
            return gate.transform.Find("TxtNumShow").GetComponent<Text>().text.Select(c => Digits.IndexOf(c) + 1).Where(n => n > 0).ToArray();
        }

        /// <summary>Taps the three digits shown, as a parent would.</summary>
        internal static void PassGate()
        {
            GameObject gate = Window("UIPatriarchControl");
            // The taps follow the order of the text, which the first test shows to be ascending.
            foreach (int n in Shown(gate)) Click(gate, "BtnAllNum/Btn" + n);
            // One step lets the gate close itself. A null Window then means the taps were
            // accepted; otherwise the calling test fails here.
            Step();
            Assert.Null(Window("UIPatriarchControl"));
        }

        /// <summary>What each of the share, delete and shop openers does before the gate.</summary>
        static void OpenGate(int parentType)
        {
            // The gate learns which opener called it through this pref. The delete check uses 55
            // and then reads hall.canDelete.
            PlayerPrefs.SetInt("ParentType", parentType);
            // PopWindow returns the new window, and isTimeControl is cleared on it before Step
            // runs any frame, so this gate is not marked as the play-time one.
            CSingleton<UIManager>.Instance.PopWindow("UIPatriarchControl").GetComponent<UIPatriarchControl>().isTimeControl = false;
            Step();
        }

        /// <summary>A logged-in player, as a previous login leaves the prefs; returns the user id.</summary>
        string LogIn()
        {
            // The account exists only on the test server. Writing Token and UserID is all a stored
            // login amounts to here, so StartGame must run after this for the game to read them.
            string uid = Server.AddAccount("13800000001", "secret").UserId.ToString();
            PlayerPrefs.SetString("Token", Server.TokenFor(uid));
            PlayerPrefs.SetString("UserID", uid);
            return uid;
        }

        /// <summary>
        /// Counts every request sent to the package endpoint. Comparing the count before and after
        /// the buys shows whether any was sent.
        /// </summary>
        int PackageRequests() { return Server.Requests.Count(r => r.Path.EndsWith("/api/package")); }

        [Fact]
        public void GateShowsThreeDigitsInChineseAndPassingActsByParentType()
        {
            LogIn();
            StartGame();
            // The shop button raises the gate first; UIShop appears only after PassGate.
            Click(Window("UIMainScene"), "BtnShop");
            Step();
            GameObject gate = Window("UIPatriarchControl");
            // objNum is private, so reflection reads the numbers the gate picked. Sorting them and
            // indexing Digits with n - 1 builds the characters the text should show; for example,
            // 7 becomes Digits[6].
            var chosen = ((int[])typeof(UIPatriarchControl).GetField("objNum", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(gate.GetComponent<UIPatriarchControl>())).OrderBy(n => n).Select(n => Digits[n - 1]).ToArray();
            Assert.Equal(3, chosen.Distinct().Count());
            // The expected text puts the smallest digit first, so the gate lists its digits in
            // ascending order whatever order objNum holds them in.
            Assert.Equal(chosen[0] + "、" + chosen[1] + "和" + chosen[2], gate.transform.Find("TxtNumShow").GetComponent<Text>().text);
            PassGate();
            Assert.NotNull(Window("UIShop"));

            // The share handlers need a texture to save; a 4 by 4 one is enough to get a file
            // written.
            HuazuoManage.Instance.m_texture = new Texture2D(4, 4);
            var fabu = new GameObject("fabu");
            // The object stays inactive, so UIPublish's Unity Awake and Start do not run and only
            // its click handlers are exercised.
            fabu.SetActive(false);
            var publish = fabu.AddComponent<UIPublish>();
            string pic = Path.Combine(Application.persistentDataPath, "sharePic.png");
            foreach (string share in new[] { "shareWXSpace", "shareWX" })
            {
                // The space share goes first, then the friend share. Each raises the gate, and the
                // Android call carrying the saved picture's path as its first argument comes only
                // after PassGate.
                if (share == "shareWX") publish.wxFriendOnClic(); else publish.wxSpaceOnClic();
                Step();
                PassGate();
                Assert.Equal(pic, AndroidDevice.Calls.Last().args[0]);
                Assert.Equal(share, AndroidDevice.Calls.Last().method);
                Assert.Equal(0xFF, File.ReadAllBytes(pic)[0]);
                // Deleting the picture means the next round's byte check reads a file written by
                // that round.
                File.Delete(pic);
            }

            var hall = new GameObject("UIshipinguan").AddComponent<UIshipinguan>();
            // Disabled so its Unity Start and Update stay idle; the test only watches canDelete
            // flip when the gate is passed.
            hall.enabled = false;
            OpenGate(55);
            Assert.False(hall.canDelete);
            PassGate();
            Assert.True(hall.canDelete);
        }

        [Fact]
        public void WrongTapResetsTheGateAndReturnClosesIt()
        {
            StartGame();
            Click(Window("UIMainScene"), "BtnSetting");
            Step();
            GameObject gate = Window("UIPatriarchControl");
            int[] shown = Shown(gate);
            // These are the six digits the gate did not ask for, so any of them is a wrong tap.
            int[] wrong = Enumerable.Range(1, 9).Except(shown).ToArray();
            Click(gate, "BtnAllNum/Btn" + shown[0]);
            // After one right tap and one wrong one, the wrong button still lights its On child,
            // so the gate does not judge a tap by itself.
            Click(gate, "BtnAllNum/Btn" + wrong[0]);
            Assert.True(gate.transform.Find("BtnAllNum/Btn" + wrong[0] + "/On").gameObject.activeSelf);
            // The third tap ends the attempt. The gate stays open, every button is back to Off,
            // and the same three digits are still asked for, so a failed try keeps the puzzle.
            Click(gate, "BtnAllNum/Btn" + wrong[1]);
            Step();
            Assert.NotNull(Window("UIPatriarchControl"));
            for (int i = 1; i <= 9; i++)
            {
                Assert.True(gate.transform.Find("BtnAllNum/Btn" + i + "/Off").gameObject.activeSelf);
                Assert.False(gate.transform.Find("BtnAllNum/Btn" + i + "/On").gameObject.activeSelf);
            }
            Assert.Equal(shown, Shown(gate));

            // Return closes the gate without running its opener's action, so no share call reached
            // the device.
            Click(gate, "Return");
            Step();
            Assert.Null(Window("UIPatriarchControl"));
            Assert.DoesNotContain(AndroidDevice.Calls, c => c.method.StartsWith("share"));
        }

        [Fact]
        public void PlayTimeRunningOutLocksWithAGateWithoutReturnAndPassingRestoresTheTimer()
        {
            // ProtectTime 45 gives webTimer 45 * 60 = 2700 at start.
            PlayerPrefs.SetInt("NoTime", 22);
            PlayerPrefs.SetInt("ProtectTime", 45);
            StartGame();
            Assert.Equal(2700f, TimeCal.webTimer);
            // A countdown of a twentieth of a second lets five steps run it out.
            TimeCal.timer = 0.05f;
            Step(5);
            GameObject gate = Window("UIPatriarchControl");
            Assert.NotNull(gate);
            // This gate hides Return, so the only way on is to pass it; lock is set to 11 while it
            // shows.
            Assert.False(gate.transform.Find("Return").gameObject.activeSelf);
            Assert.Equal(11, PlayerPrefs.GetInt("lock"));
            // Exactly one gate under Camera1 shows that the expired timer raised it once, not once
            // a frame.
            Assert.Single(GameObject.Find("Camera1").transform.Cast<Transform>(), t => t.name == "UIPatriarchControl(Clone)");

            PassGate();
            // Passing resets the timer to webTimer, and the range leaves room for the frame time
            // spent since.
            Assert.InRange(TimeCal.timer, 2699f, 2700f);
            Step(5);
            // Five steps later no new gate has opened, because the countdown restarted from 2700.
            Assert.Null(Window("UIPatriarchControl"));
        }

        [Fact]
        public void PlayTimeLimitWaitsWhileNoTimeIs11OrADrawingBoardIsOpen()
        {
            StartGame();
            // NoTime 11 holds the countdown even at 0, so five steps bring no gate.
            PlayerPrefs.SetInt("NoTime", 11);
            TimeCal.timer = 0;
            Step(5);
            Assert.Null(Window("UIPatriarchControl"));

            PlayerPrefs.SetInt("NoTime", 0);
            // With NoTime cleared, an existing object named MySketchpads also holds the countdown.
            var pad = new GameObject("MySketchpads");
            Step(5);
            Assert.Null(Window("UIPatriarchControl"));
            // Destroy takes effect at the end of a frame. The steps after it let the expired
            // countdown raise the gate and set lock to 11.
            Object.Destroy(pad);
            Step(3);
            Assert.NotNull(Window("UIPatriarchControl"));
            Assert.Equal(11, PlayerPrefs.GetInt("lock"));
        }

        [Fact]
        public void LockedBookAsksTheGateThenNeedPayAndShopBuysGoUnpaidAndUnlockNothing()
        {
            string uid = LogIn();
            StartGame();
            // The book hall opens over several frames. Until waits for it, and the 30 steps let
            // its list load before the package request count is taken.
            Click(Window("UIMainScene"), "BtnHuibenguan");
            Assert.True(Until(() => Window("UIHuibenguan") != null), Log());
            Step(30);
            int packages = PackageRequests();
            // JudgeLock hides every lock in this build: the lock's own click is driven here.
            Click(Window("UIHuibenguan"), "BookList/ScrollRect/Panel/Book/Lock");
            Step();
            PassGate();
            Step();
            GameObject pay = Window("UINeedPay");
            // The single-buy button shows its child named 20 and hides the one named 30.
            Assert.True(pay.transform.Find("BG/PayBtn/BtnSingle/ImgNum/20").gameObject.activeSelf);
            Assert.False(pay.transform.Find("BG/PayBtn/BtnSingle/ImgNum/30").gameObject.activeSelf);
            Assert.Equal("所有卡米系列绘本解锁", pay.transform.Find("BG/TxtMessage").GetComponent<Text>().text);

            // The single buy calls YouYouPay with the package point and the user id joined by a
            // colon. It ends unpaid: the log shows the failure text and the pay window closes.
            Click(pay, "BG/PayBtn/BtnSingle");
            Step(5);
            Assert.Equal("YouYouPay(PayingPoint_kami_huibenPackage:" + uid + ")", AndroidDevice.Calls.Last().ToString());
            Assert.Contains("购买失败！", Log());
            Assert.Null(Window("UINeedPay"));

            // The same lock and gate again, this time leading to the VIP button, which swaps
            // UINeedPay for UIShop.
            Click(Window("UIHuibenguan"), "BookList/ScrollRect/Panel/Book/Lock");
            Step();
            PassGate();
            Step();
            Click(Window("UINeedPay"), "BG/PayBtn/BtnVIP");
            Step();
            Assert.Null(Window("UINeedPay"));
            Click(Window("UIShop"), "BG/BtnVIPYear");
            Step(5);
            // The yearly VIP buy reaches the device the same way. Afterwards no package request
            // was sent, both pay prefs read 0 and the VIP flag stays false, so an unpaid buy
            // unlocks nothing.
            Assert.Equal("YouYouPay(PayingPoint_VIP_year:" + uid + ")", AndroidDevice.Calls.Last().ToString());
            Assert.Equal(packages, PackageRequests());
            Assert.Equal(0, PlayerPrefs.GetInt("PayingPoint_kami_huibenPackage"));
            Assert.Equal(0, PlayerPrefs.GetInt("PayingPoint_VIP"));
            Assert.False(gerenxinxiModel.Instance.m_curInfo.VIP);
        }

        [Fact]
        public void SettingsTogglesAreKeptAndShownOnReopenAndMusicFollowsThem()
        {
            StartGame();
            AudioSource music = GameObject.Find("Audio").GetComponent<AudioSource>();
            // SetingCommon opens the settings window directly, with no gate.
            gerenxinxiModel.Instance.SetingCommon();
            Step();
            GameObject set = Window("UISetting");
            Assert.True(set.transform.Find("Background/Set/SoundOpen").gameObject.activeSelf);
            // Tapping an Open button switches that setting off, and music stops at once, before
            // any step.
            Click(set, "Background/Set/SoundOpen");
            Click(set, "Background/Set/MusicOpen");
            Assert.False(music.isPlaying);
            Click(set, "Background/Set/BtnLanguage");
            Assert.True(set.transform.Find("Background/Set/BgLanguage").gameObject.activeSelf);
            Click(set, "Background/Set/BgLanguage/BtnChinese");
            Click(set, "Background/Set/BtnInfo");
            Assert.True(set.transform.Find("Background/Info").gameObject.activeSelf);
            Assert.False(set.transform.Find("Background/Set").gameObject.activeSelf);
            Click(set, "Background/Info/BtnBack");
            Assert.True(set.transform.Find("Background/Set").gameObject.activeSelf);
            Click(set, "Background/BtnClose");
            Step();
            Assert.Null(Window("UISetting"));
            // Closing writes the toggles to PlayerPrefs as the strings False, not as ints.
            Assert.Equal("False", PlayerPrefs.GetString("soundKey"));
            Assert.Equal("False", PlayerPrefs.GetString("musicKey"));
            Assert.Equal("False", PlayerPrefs.GetString("chineseKey"));

            gerenxinxiModel.Instance.SetingCommon();
            Step();
            set = Window("UISetting");
            // The reopened window rebuilds its buttons from those prefs: Close buttons are shown
            // and Open buttons hidden.
            Assert.False(set.transform.Find("Background/Set/SoundOpen").gameObject.activeSelf);
            Assert.True(set.transform.Find("Background/Set/SoundClose").gameObject.activeSelf);
            Assert.True(set.transform.Find("Background/Set/MusicClose").gameObject.activeSelf);
            Assert.False(set.transform.Find("Background/Set/BgLanguage/BtnChinese/Yes").gameObject.activeSelf);
            Assert.True(set.transform.Find("Background/Set/BgLanguage/BtnEnglish/Yes").gameObject.activeSelf);
            // MusicClose turns music back on and stores True straight away.
            Click(set, "Background/Set/MusicClose");
            Assert.True(music.isPlaying);
            Assert.Equal("True", PlayerPrefs.GetString("musicKey"));
            // The parental-control button ends in a device webview call with argument 2.
            Click(set, "Background/Set/BtnJiazhangkongzhi");
            Assert.Equal("webview(2)", AndroidDevice.Calls.Last().ToString());
        }
    }
}
