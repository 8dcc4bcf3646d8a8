/*
 * Walks the main app's windows by clicking named buttons and waiting for the result. A move
 * between windows goes through UIInterim, destroys the old window and shows the new one under
 * Camera0 or Camera1, which Arrive waits for. Guarded buttons are tested signed out or with
 * Application.internetReachability set offline; there a UIReminder, read by Reminder, replaces the
 * move. Scene changes are checked through SceneManager.Loaded in load order, guide voices through
 * the YindaoAudio and Audio sources, and the back key through Back's press and release.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The main app's windows: main buttons, the city, hall and reception windows, the drawing hub, guide voices, back key.</summary>
    public class NavigationTests : World
    {
        [Fact]
        public void CenterCityClicksAndFadesFromMainToDrawingHubUnderCamera0()
        {
            StartGame();
            GameObject main = Window("UIMainScene");
            AudioEffect effect = GameObject.Find("AudioEffect").GetComponent<AudioEffect>();
            Click(main, "BtnCenterCity");
            // The click sound is the first default clip on AudioEffect, checked before any step.
            Assert.True(effect.audioSource.isPlaying && effect.audioSource.clip == effect.defaultAudio[0]);
            // UIInterim is already up right after the click, before the move finishes.
            Assert.NotNull(Window("UIInterim"));
            GameObject hub = Arrive(main, "UIyouyouhuayuan");
            Assert.Equal("Camera0", hub.transform.parent.name);
            Assert.True(hub.transform.Find("Guide").gameObject.activeSelf);
            // The first visit shows the hub's Guide and records FirstInGameDraw as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("FirstInGameDraw"));
            Assert.Contains(AndroidDevice.Calls, c => c.method == "umengEvent" && (string)c.args[0] == "CenterCity");
        }

        [Fact]
        public void YizhitiandiIsUnopenAndVideoHallOfflineShowsNoWifi()
        {
            StartGame();
            GameObject main = Window("UIMainScene");
            Click(main, "BtnYizhitiandi");
            // Log() supplies the failure message, so a failed check prints the engine log.
            Assert.True(Reminder("Unopen"), Log());
            Click(Window("UIReminder"), "BG/BtnReturn");
            Step();
            // Going offline after the reminder closes makes the video hall show NoWifi instead of
            // starting a move, so no UIInterim appears.
            Application.internetReachability = NetworkReachability.NotReachable;
            Click(main, "BtnQiaoshouCity");
            Assert.True(Reminder("NoWifi"));
            Assert.Null(Window("UIInterim"));
        }

        [Fact]
        public void GuardedWindowsAskForSignInOrNetwork()
        {
            StartGame();
            GameObject main = Window("UIMainScene");
            Click(main, "BtnMengmengCity");
            // Signed out, the city button pops the sign-in prompt on Camera1 instead of moving.
            GameObject prompt = Window("UItishidenglu");
            Assert.Equal("Camera1", prompt.transform.parent.name);
            Step();
            Click(prompt, "BtnReturn");
            // Signed out and offline, the notice button shows only NoWifi and opens no prompt,
            // notice window, tree or transition, so the network check comes before the sign-in
            // one.
            Application.internetReachability = NetworkReachability.NotReachable;
            Click(main, "BtnGonggao");
            Assert.True(Reminder("NoWifi"));
            Assert.Null(Window("UItishidenglu"));
            Assert.Null(Window("UIgonggao"));
            Assert.Null(Window("UImmzMainTree"));
            Assert.Null(Window("UIInterim"));
        }

        [Fact]
        public void SignedInMainPopsNoticesAndOpensWishTree()
        {
            // A type 1 notice fills the launch text, TxtShangxian.
            Server.SetNotice(1, "Hello", "Launch notice");
            SignIn();
            StartGame();
            GameObject main = Window("UIMainScene");
            Click(main, "BtnGonggao");
            GameObject notices = Window("UIgonggao");
            Assert.Equal("Camera1", notices.transform.parent.name);
            Text launch = notices.transform.Find("Gonggao/TxtShangxian").GetComponent<Text>();
            Assert.True(Until(() => launch.text == "Launch notice"), Log());
            Click(notices, "BtnClose");
            // A destroyed Unity object compares equal to null, so this waits for the close to
            // finish.
            Assert.True(Until(() => notices == null));
            Click(main, "BtnMengmengCity");
            // Signed in, the same city button reaches the tree window under Camera0.
            Assert.Equal("Camera0", Arrive(main, "UImmzMainTree").transform.parent.name);
            NoExceptions();
        }

        [Fact]
        public void MainCityButtonsAndBack()
        {
            SignIn();
            StartGame();
            GameObject city = Open("UI/UIMainCity");
            Click(city, "BtnYouyouyishiting");
            Assert.True(Reminder("Unopen"));
            Click(city, "BtnYindao");
            Assert.True(city.transform.Find("Yindao").gameObject.activeSelf);
            // Go taps a button and expects the named window to follow. The city is opened again
            // for each later move because the previous move left it.
            Go(city, "BtnBack", "UIMainScene");
            Go(Open("UI/UIMainCity"), "BtnQihuanzhanlanguan", "UIhuazuozhanshiqu");
            Go(Open("UI/UIMainCity"), "BtnYouyouhuayuan", "UIyouyouhuayuan");
            NoExceptions();
        }

        [Fact]
        public void ReceptionOpensServiceAndNoticesAndGoesBackToMainCity()
        {
            SignIn();
            StartGame();
            GameObject kefu = Go(Open("UI/UIyishiting"), "BtnKefu", "UIkefu");
            Assert.Equal("10000000000", kefu.transform.Find("lianxiwomen/TxtPhone").GetComponent<Text>().text);
            // Closing service returns to the reception window, whose new instance is used from
            // here on.
            GameObject hall = Go(kefu, "BtnClose", "UIyishiting");
            Assert.Equal("Camera0", Go(hall, "BtnGonggaolan", "UIgonggao").transform.parent.name);
            Go(Open("UI/UIyishiting"), "BtnBack", "UIMainCity");
            NoExceptions();
        }

        [Fact]
        public void GalleryHallOpensItsThreeWindowsAndGoesBackToMainCity()
        {
            SignIn();
            StartGame();
            GameObject hall = Open("UI/UIqihuanzhanlanguan");
            // Each nested Go enters a sub-window and comes back, so hall is reassigned to the
            // gallery hall's new instance before the next button.
            hall = Go(Go(hall, "BtnYouyoudiantang", "UIyouyoudiantang"), "BtnBack", "UIqihuanzhanlanguan");
            hall = Go(Go(hall, "BtnActiveshow", "UIactivezhanqu"), "BtnBack", "UIqihuanzhanlanguan");
            Go(hall, "BtnHuazuozhanshiqu", "UIhuazuozhanshiqu");
            Go(Open("UI/UIqihuanzhanlanguan"), "BtnBack", "UIMainCity");
            NoExceptions();
        }

        [Fact]
        public void DrawingHubLoadsFreeAndPixelDrawThroughLoadingAndComesBackToHub()
        {
            StartGame();
            GameObject hub = Open("UI/UIyouyouhuayuan");
            Click(hub, "BtnZiyouhua");
            // UILoading shows at once, and the scene load finishes later.
            Assert.NotNull(Window("UILoading"));
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "FreeDraw"), Log());
            hub = BackToHub();
            Click(hub, "BtnXiangsuhua");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "PixelDraw"), Log());
            BackToHub();
            // Loaded lists every scene load in order, so each drawing scene went back to 1_main
            // and nothing else loaded in between.
            Assert.Equal(new[] { "0_logo", "1_main", "FreeDraw", "1_main", "PixelDraw", "1_main" }, SceneManager.Loaded);
        }

        [Fact]
        public void JianbihuaOfflineRemindsAndOnceDownloadedLoadsItsScene()
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            StartGame();
            GameObject hub = Open("UI/UIyouyouhuayuan");
            Click(hub, "BtnJianbihua");
            // Offline, BtnJianbihua shows the Message child with this text and starts no loading.
            Assert.True(Reminder("Message"));
            Assert.Equal("如遇无法进入，请打开网络后再点击简笔画", Window("UIReminder").transform.Find("BG/Texts/Message").GetComponent<Text>().text);
            Assert.Null(Window("UILoading"));

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Reloading the main scene with the network on lets the download run. The wait needs
            // both DownLoad.downLoadFinish and the hub.
            RPGPoolManager.Instance.BackHuazuozhanshiqu();
            Assert.True(Until(() => DownLoad.downLoadFinish && GameObject.Find("UIyouyouhuayuan(Clone)") != null), Log());
            Step();
            // The downloaded file is saved under persistentDataPath with the scene's name, and the
            // same button then loads that scene.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "MEADOW#NOSOURCE")));
            Click(GameObject.Find("UIyouyouhuayuan(Clone)"), "BtnJianbihua");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "MEADOW#NOSOURCE"), Log());
        }


        [Fact]
        public void GuideVoicePlaysOnceAndDucksMusicUntilItEnds()
        {
            StartGame();
            AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
            AudioSource music = GameObject.Find("Audio").GetComponent<AudioSource>();
            // The start's own guide voice must end and the music return to full volume before the
            // city is opened.
            Assert.True(Until(() => !voice.isPlaying && music.volume == 1f));
            GameObject city = Open("UI/UIMainCity");
            Assert.True(voice.isPlaying);
            // While a guide voice plays, the music is ducked to 0.1, and MainYindaoAudio12 is set
            // to 11.
            Assert.Equal(0.1f, music.volume);
            Assert.Equal(11, PlayerPrefs.GetInt("MainYindaoAudio12"));
            Assert.True(Until(() => !voice.isPlaying));
            Step();
            // One step after the voice ends, the volume is back to 1.
            Assert.Equal(1f, music.volume);

            Go(city, "BtnBack", "UIMainScene");
            Open("UI/UIMainCity");
            // The second visit plays nothing, since the pref set on the first visit keeps the
            // voice to one play.
            Assert.False(voice.isPlaying);
            Assert.Equal(1f, music.volume);
        }

        [Fact]
        public void MainGuidePanelPlaysItsVoicesAndGuideCloses()
        {
            StartGame();
            AudioSource music = GameObject.Find("Audio").GetComponent<AudioSource>();
            Assert.True(Until(() => !GameObject.Find("YindaoAudio").GetComponent<AudioSource>().isPlaying && music.volume == 1f));
            GameObject main = Window("UIMainScene");
            // The Guide is closed first; the end of the test checks it was removed from the
            // window, not just hidden.
            Click(main, "Guide/BtnClose");
            Click(main, "BtnYindao");
            GameObject panel = main.transform.Find("Yindao").gameObject;
            Assert.True(panel.activeSelf);
            Step();
            Click(main, "Yindao/BtnVoice1");
            // Two steps let the voice start.
            Step(2);
            Assert.True(panel.GetComponent<AudioSource>().isPlaying);
            Assert.Equal(0.1f, music.volume);
            Click(main, "Yindao/BtnExit");
            Assert.False(panel.activeSelf);
            // Exit hides the panel and restores full volume.
            Assert.Equal(1f, music.volume);
            Assert.Null(main.transform.Find("Guide"));
        }

        [Fact]
        public void BackKeyClosesNoticesAndOnMainPopsExitWhichReturns()
        {
            SignIn();
            StartGame();
            GameObject notices = Go(Open("UI/UIyishiting"), "BtnGonggaolan", "UIgonggao");
            Back();
            // The back key closes the notice window, and a second press on the reception window
            // pops no exit dialog.
            Assert.True(Until(() => notices == null));
            Back();
            Assert.Null(Window("UIExit"));

            Open("UI/UIMainScene");
            AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
            Assert.True(Until(() => !voice.isPlaying));
            // Run twice to show that each back press on the main window pops exactly one UIExit
            // under Camera1 with a voice, and that BtnReturn closes it. The voice is stopped so
            // the next round sees a fresh play.
            for (int i = 0; i < 2; i++)
            {
                Back();
                Assert.Equal(1, GameObject.Find("Camera1").transform.Cast<Transform>().Count(t => t.name == "UIExit(Clone)"));
                Assert.True(voice.isPlaying);
                Click(Window("UIExit"), "BtnReturn");
                Step();
                Assert.Null(Window("UIExit"));
                voice.Stop();
            }
            // Application.hasQuit stays false, so returning does not quit.
            Assert.False(Application.hasQuit);
        }

        [Fact]
        public void MarkClosesItselfAfterThirtySeconds()
        {
            StartGame();
            GameObject mark = CSingleton<UIManager>.Instance.PopWindow("UIMark");
            // 29 * 30 = 870 steps must leave the mark open; the wait after it gives the self-close
            // a further limit of 60.
            Step(29 * 30);
            Assert.True(mark != null);
            Assert.True(Until(() => mark == null, 60));
        }

        /// <summary>
        /// Waits for three things together: the old window destroyed, the next one present and the
        /// transition gone. The step after that lets the new window run a frame before it is
        /// returned.
        /// </summary>
        static GameObject Arrive(GameObject old, string next)
        {
            Assert.True(Until(() => old == null && Window(next) != null && Window("UIInterim") == null), next + "\n" + Log());
            Step();
            return Window(next);
        }

        /// <summary>The drawing scene's Back (DrawGameUI, HuabiUI): 1_main opens on the hub again.</summary>
        static GameObject BackToHub()
        {
            // Called as the drawing scene's Back would call it, and the wait covers the scene
            // load.
            RPGPoolManager.Instance.BackHuazuozhanshiqu();
            Assert.True(Until(() => GameObject.Find("UIyouyouhuayuan(Clone)") != null), Log());
            Assert.Equal("1_main", SceneManager.GetActiveScene().name);
            Step();
            return GameObject.Find("UIyouyouhuayuan(Clone)");
        }

        static bool Reminder(string text)
        {
            // The step lets a reminder raised by the last click appear. A missing window gives
            // false rather than an exception.
            Step();
            GameObject reminder = Window("UIReminder");
            // Each message is a child of BG/Texts, and the shown one names which reminder it is.
            return reminder != null && reminder.transform.Find("BG/Texts/" + text).gameObject.activeSelf;
        }

        static void Back()
        {
            // A step between press and release lets the game see the key down on its own frame,
            // and the step after release lets it react.
            Input.Press(KeyCode.Escape);
            Step();
            Input.Release(KeyCode.Escape);
            Step();
        }

        static void NoExceptions()
        {
            // Any engine log line carrying the text of a logged exception fails the test.
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("] Exception: "));
        }
    }
}
