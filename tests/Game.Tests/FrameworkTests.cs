/*
 * These tests drive the app framework inside a simulated engine host (the World base) and check
 * the results. Each test builds a small scene from GameObjects, advances frames, and taps widgets
 * by turning their world positions into mouse presses. It then checks AppState, Messenger events,
 * opened URLs, recorded Android calls and loaded scenes. A main camera must exist before any tap,
 * because Tap projects through Camera.main. The gate helpers read the digits the parental gate
 * shows and click the matching children, so they work only while the gate view exists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GamePlayer;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The app framework: settings assets, view buttons and the gate, links, app switching, fades, push, DLC and files.</summary>
    public class FrameworkTests : World
    {
        /// <summary>
        /// The bundle identifier the Android default settings asset is expected to hold. It is
        /// reused as the full-version app id and as the package the switch-app test reports as
        /// installed.
        /// </summary>
        const string FullApp = "com.bridetia.kidsdrawing";

        /// <summary>The scene's main camera at (0, 0, -10), looking along +z.</summary>
        static Camera MainCamera()
        {
            // The MainCamera tag is what lets Camera.main find this object, and Tap depends on
            // that. Sitting at z = -10 and facing +z, the camera sees the widgets placed at z = 0
            // or z = 3.
            var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            return cam.GetComponent<Camera>();
        }

        /// <summary>An object with a collider at the position, as the scene holds a button.</summary>
        static T Widget<T>(string name, Vector3 position, System.Action<T> setup = null) where T : Component
        {
            // The BoxCollider gives the widget something a screen tap can hit, as a real scene
            // button has.
            var go = new GameObject(name, typeof(BoxCollider));
            go.transform.position = position;
            // The object is made inactive first, so Unity holds back the component's Awake and
            // OnEnable. Reactivating it runs them only after setup has filled in the component's
            // fields.
            go.SetActive(false);
            T c = go.AddComponent<T>();
            setup?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>Presses and releases the mouse where the object is on screen.</summary>
        static void Tap(GameObject target)
        {
            // If there is no main camera this throws, since Camera.main is null. The press and the
            // release each get their own frame, so handlers that watch for the button going down
            // and those that watch for it coming up both run.
            Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
            Input.Press(KeyCode.Mouse0);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step();
        }

        /// <summary>The parental gate's view and the digits it asks.</summary>
        internal static GameObject GateView(out int[] asked)
        {
            // The gate is found by its instantiated name, so this throws when no gate is open. The
            // Digits text is split on single spaces, so "4 7 2" becomes {4, 7, 2}.
            GameObject view = GameObject.Find("parentalGateUIView_L(Clone)");
            asked = view.transform.Find("Digits").GetComponent<UnityEngine.UI.Text>().text.Split(' ').Select(int.Parse).ToArray();
            return view;
        }

        internal static void PassGate()
        {
            // The digits are read again on every call. A gate that picked new digits after a wrong
            // tap is therefore still passed.
            GameObject view = GateView(out int[] asked);
            // The asked digits are clicked in the order shown, each through the child named
            // "Digit" plus the number.
            foreach (int d in asked) Click(view, "Digit" + d);
        }

        /// <summary>
        /// Closes the open gate with its Close button and does not answer the digits.
        /// </summary>
        internal static void CancelGate() { Click(GameObject.Find("parentalGateUIView_L(Clone)"), "Close"); }

        /// <summary>The view events of the framework, in order.</summary>
        static List<string> ViewEvents()
        {
            // The list fills as the events fire, so callers read it after acting. Since C# 5,
            // foreach gives each pass its own e, so each lambda records its own event name.
            var events = new List<string>();
            foreach (string e in new[] { AppState.EventTypes.beforeCreateUIView, AppState.EventTypes.cancelCreateUIView, AppState.EventTypes.closeUIView, AppState.EventTypes.afterCloseUIView })
                Messenger.AddListener<MageAppUIViewMode>(e, m => events.Add(e + " " + m));
            // showUIView carries a second argument, and that bool is recorded next to the mode, as
            // in "showUIView AboutView True".
            Messenger.AddListener<MageAppUIViewMode, bool>(AppState.EventTypes.showUIView, (m, made) => events.Add("showUIView " + m + " " + made));
            return events;
        }

        /// <summary>A scene with the camera, the view container and a support button (no gate unless asked).</summary>
        static SupportButton SupportScene(bool gate, string view = "UI/AboutMelrovik")
        {
            MainCamera();
            // The container is placed away from the origin. The support test later finds the about
            // view at (0, 0, 3), not at the container's (41, 13, 10).
            new GameObject("UIContainer").transform.position = new Vector3(41, 13, 10);
            // The button sits at z = 3, and that is the z the opened view ends up with.
            return Widget<SupportButton>("btn_about", new Vector3(-5, 4, 3), b =>
            {
                b.modeUIView = MageAppUIViewMode.AboutView;
                b.uriUIView = view;
                b.widgetSettings.parentalGate = gate;
            });
        }

        [Fact]
        public void SettingsAssetsLoadFromResourcesAndAnIPhoneBuildFallsBackToAnEmptyOne()
        {
            // The asset name is built from the platform (Android) and the profile (Default).
            Assert.Equal("AppSettings_Android_Default", AppSettings.assetFullName);
            AppSettings.AppInformation app = AppSettings.instance.appInfo;
            Assert.Equal(FullApp, app.bundleIdentifier);
            Assert.Equal(FullApp, app.fullVersionAppId);
            Assert.Equal(FullApp + "lite", app.liteVersionAppId);
            // The full-version link is the market scheme followed by the full app id.
            Assert.Equal("market://details?id=" + FullApp, app.GetFullVersionUri());
            // A lite product name is still taken as this app.
            Assert.True(app.IsCurrentAppProduct("kidsdrawinglite"));
            Assert.Equal("UI/Sounds/SingleClick", AppSettings.instance.UI.UriClick);
            Assert.Equal(MageAppUILang.cn, AppState.instance.CurrentLang);
            Assert.True(PrjSettings.instance.settings.activePlatformSettings.usingInputMT);
            Assert.Same(AppSettings.instance, new GameObject("Holder").AddComponent<AppSetingsHolder>().appSettings);

            // Restart clears the loaded settings, so the next access to instance loads again under
            // the new platform. No IPhonePlayer asset exists, so an empty settings object comes
            // back with null sections, and a log line names the missing path.
            Restart();
            Application.platform = RuntimePlatform.IPhonePlayer;
            try
            {
                Assert.NotNull(AppSettings.instance);
                Assert.Null(AppSettings.instance.appInfo);
                Assert.Null(AppSettings.instance.UI);
                Assert.Contains("no Settings/AppSettings_IPhonePlayer_Default.asset in Resources", Log());
            }
            finally
            {
                // The platform is put back even if an assertion fails, so later tests run on
                // Android again.
                Application.platform = RuntimePlatform.Android;
            }
        }

        [Fact]
        public void SupportButtonsGateAsksNewDigitsAfterAWrongTapAndTheAboutViewsCloseButtonClearsTheMode()
        {
            SupportButton support = SupportScene(true);
            List<string> events = ViewEvents();
            Tap(support.gameObject);
            // While the gate is showing, the mode holds both flags at once: the requested view and
            // the gate.
            Assert.Equal(MageAppUIViewMode.AboutView | MageAppUIViewMode.ParentalGateView, AppState.instance.UIViewMode);
            GameObject gate = GateView(out int[] asked);
            // Three distinct digits in the range 1 to 9 are expected.
            Assert.Equal(3, asked.Distinct().Count(d => d >= 1 && d <= 9));
            Click(gate, "Digit" + asked[0]);
            // The wrong tap uses the smallest digit that was not asked. With {2, 5, 8} asked,
            // digit 1 is clicked after 2 was right.
            Click(gate, "Digit" + Enumerable.Range(1, 9).First(d => !asked.Contains(d)));
            Step();
            // A wrong digit keeps the gate up and does not create the view.
            Assert.True(AppState.instance.IsShowParentalGate);
            Assert.Null(GameObject.Find("UIContainer/AboutMelrovik(Clone)"));
            PassGate();
            Step();
            Assert.Null(GameObject.Find("parentalGateUIView_L(Clone)"));
            GameObject view = GameObject.Find("UIContainer/AboutMelrovik(Clone)");
            Assert.NotNull(view);
            // x and y are zero and z comes from the button's 3, so the container's position is not
            // used.
            Assert.Equal(new Vector3(0, 0, 3), view.transform.position);
            // Passing the gate drops the ParentalGateView flag and leaves only the view's own
            // mode.
            Assert.Equal(MageAppUIViewMode.AboutView, AppState.instance.UIViewMode);

            Tap(view.transform.Find("btn_close").gameObject);
            Assert.Null(GameObject.Find("UIContainer/AboutMelrovik(Clone)"));
            Assert.Equal(MageAppUIViewMode.None, AppState.instance.UIViewMode);
            // The wrong tap adds no event. There is a single create and show pair, and the True
            // reports that the view was made.
            Assert.Equal(new[] { "beforeCreateUIView AboutView", "showUIView AboutView True", "closeUIView AboutView", "afterCloseUIView AboutView" }, events);
        }

        [Fact]
        public void ActiveUIViewShowsItsViewBehindAFadeAndHidesIt()
        {
            MainCamera();
            var panel = new GameObject("InfoPanel");
            // The panel starts inactive. The show button turns it on behind a fade, and the hide
            // button (makeActive false) turns it off.
            panel.SetActive(false);
            List<string> events = ViewEvents();
            ActiveUIView show = Widget<ActiveUIView>("btn_show", new Vector3(-2, 0, 0), b => { b.UIView = panel; b.modeUIView = MageAppUIViewMode.AboutView; b.fading = true; });
            ActiveUIView hide = Widget<ActiveUIView>("btn_hide", new Vector3(2, 0, 0), b => { b.UIView = panel; b.modeUIView = MageAppUIViewMode.AboutView; b.makeActive = false; });
            Tap(show.gameObject);
            Assert.Equal(MageAppUIViewMode.AboutView, AppState.instance.UIViewMode);
            Step();
            // The mode is set on the tap, but the panel stays hidden while the screen fader's
            // alpha rises.
            Assert.False(panel.activeSelf);
            Assert.True(MgScreenFaderController.alpha > 0f);
            Assert.True(Until(() => panel.activeSelf, 40));
            // The show button cannot execute while its fade runs, and it becomes usable again
            // within 60 frames.
            Assert.False(show.widgetSettings.canExecute);
            Assert.True(Until(() => show.widgetSettings.canExecute, 60));

            Tap(hide.gameObject);
            // Hiding takes effect at once, with no fade, and clears the mode.
            Assert.False(panel.activeSelf);
            Assert.Equal(MageAppUIViewMode.None, AppState.instance.UIViewMode);
            // Only the create and close events fire. showUIView and afterCloseUIView are not
            // raised for this widget.
            Assert.Equal(new[] { "beforeCreateUIView AboutView", "closeUIView AboutView" }, events);
        }

        [Fact]
        public void EscapeClosesTheOpenViewThroughTheRecognizerThenGoesHome()
        {
            // No gate is set, so the tap opens the info view straight away.
            SupportButton support = SupportScene(false, "UI/infoUIView");
            var recognizer = new GameObject("UIViewRecognizer").AddComponent<UIViewRecognizer>();
            recognizer.exitView = new GameObject("ExitView");
            // The recognizer is given an exit view and the AboutView mode.
            recognizer.ExitViewMode = MageAppUIViewMode.AboutView;
            var home = new List<string>();
            Messenger.AddListener("Esc_Button_Home", () => home.Add("home"));
            new GameObject("01_button:home");
            Tap(support.gameObject);
            Assert.NotNull(GameObject.Find("UIContainer/infoUIView(Clone)"));
            Assert.Equal(MageAppUIViewMode.AboutView, AppState.instance.UIViewMode);

            Key(KeyCode.Escape);
            // The first Escape closes the open view within 2 frames and clears the mode, and it
            // does not reach the home event.
            Assert.True(Until(() => GameObject.Find("UIContainer/infoUIView(Clone)") == null, 2));
            Assert.Equal(MageAppUIViewMode.None, AppState.instance.UIViewMode);
            Assert.Empty(home);
            // With no view open, the second Escape raises Esc_Button_Home once.
            Key(KeyCode.Escape);
            Assert.Equal(new[] { "home" }, home);
        }

        [Fact]
        public void LinksOpenTheirUrlOnlyPastTheGateAndNotWhileWidgetsAreLocked()
        {
            // The support button has no gate, but the view's own link buttons do ask the gate
            // before opening anything.
            Tap(SupportScene(false).gameObject);
            Transform view = GameObject.Find("UIContainer/AboutMelrovik(Clone)").transform;
            Tap(view.Find("btn_home").gameObject);
            CancelGate();
            Tap(view.Find("btn_review").gameObject);
            CancelGate();
            // A cancelled gate opens no URL.
            Assert.Empty(Application.OpenedUrls);
            Tap(view.Find("btn_home").gameObject);
            PassGate();
            Tap(view.Find("btn_review").gameObject);
            PassGate();
            // Each passed gate opens its button's URL, in tap order.
            Assert.Equal(new[] { "http://kids.melrovik.net", "http://www.apps-portal.example/" }, Application.OpenedUrls);

            Application.OpenedUrls.Clear();
            UriOpenButton link = Widget<UriOpenButton>("btn_site", new Vector3(-5, -4, 3), b =>
            {
                b.defaultUri = "http://www.site.example/";
                // The private per-platform table is filled by reflection. Its Android entry wins
                // over defaultUri because the host runs as Android.
                typeof(UriOpenButton).GetField("_uri", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(b, new Dictionary<RuntimePlatform, string> { { RuntimePlatform.Android, "http://www.site.example/android" } });
            });
            // While lockWidgets is set, the tap does nothing.
            AppState.instance.lockWidgets = true;
            Tap(link.gameObject);
            Assert.Empty(Application.OpenedUrls);
            AppState.instance.lockWidgets = false;
            Tap(link.gameObject);
            Assert.Equal(new[] { "http://www.site.example/android" }, Application.OpenedUrls);
        }

        [Fact]
        public void AppLinkOpensTheStorePagePastTheGateThenTheInstalledAppAfterTheRefresh()
        {
            MainCamera();
            var local = new GameObject("local");
            var store = new GameObject("store");
            var changes = new List<string>();
            Messenger.AddListener<string, bool>("mg_adChangeStateAppLink", (key, on) => changes.Add(key + " " + on));
            OpenAppLinkButton link = Widget<OpenAppLinkButton>("btn_app", Vector3.zero, b => { b.appKey = "KidsStories"; b.localAppLink = local; b.storeAppLink = store; });
            // After one frame the link shows the store object and hides the local one, since the
            // app is not reported as installed.
            Step();
            Assert.True(store.activeSelf);
            Assert.False(local.activeSelf);
            Tap(link.gameObject);
            CancelGate();
            Assert.Empty(Application.OpenedUrls);
            Tap(link.gameObject);
            PassGate();
            // The store page uses the package built from appKey.
            Assert.Equal(new[] { "market://details?id=com.bridetia.kidsstories" }, Application.OpenedUrls);

            // From here the device reports only the lite package as installed.
            AndroidDevice.Returns("appIsInstalled", args => (string)args[0] == "com.bridetia.kidsstorieslite");
            // The link checks again within 220 frames, swaps to the local object and broadcasts
            // the change with the key and true.
            Assert.True(Until(() => local.activeSelf, 7 * 30 + 10));
            Assert.False(store.activeSelf);
            Assert.Contains("KidsStories True", changes);
            Tap(link.gameObject);
            // With the app installed the tap skips the gate and opens the app through the device
            // call, passing the lite package and true, and it opens no further URL.
            Assert.False(AppState.instance.IsShowParentalGate);
            AndroidCall open = AndroidDevice.Calls.Last(c => c.method == "openApp");
            Assert.Equal(new object[] { "com.bridetia.kidsstorieslite", true }, open.args);
            Assert.Single(Application.OpenedUrls);
        }

        [Fact]
        public void FullVersionFoundOnResumeReplacesTheSceneAndItsActionsOpenTheAppOrRestart()
        {
            MainCamera();
            var game = new GameObject("Game");
            new GameObject("FVT").AddComponent<FVTSwitchAppController>();
            // For 10 frames nothing switches, since the full version is not installed.
            Step(10);
            Assert.Null(GameObject.Find("SwitchAppUIView(Clone)"));
            Assert.NotNull(GameObject.Find("Game"));

            AndroidDevice.Returns("appIsInstalled", args => (string)args[0] == FullApp);
            // A pause followed by a resume makes the controller check again, and it now finds the
            // full app.
            EngineHost.Pause(true);
            EngineHost.Pause(false);
            Assert.True(Until(() => GameObject.Find("SwitchAppUIView(Clone)") != null, 10));
            // Unity's bool conversion is false for a destroyed object. The old scene content, the
            // camera included, is gone once the switch view shows.
            Assert.False(game);
            Assert.Null(GameObject.Find("Main Camera"));

            Tap(GameObject.Find("SwitchAppUIView(Clone)/btn_open"));
            // The open button asks the device to open the full app, passing true.
            Assert.Equal(new object[] { FullApp, true }, AndroidDevice.Calls.Last(c => c.method == "openApp").args);
            var restarts = new List<string>();
            Messenger.AddListener(AppState.EventTypes.sysRestartApp, () => restarts.Add("restart"));
            Tap(GameObject.Find("SwitchAppUIView(Clone)/btn_close"));
            // The close button raises sysRestartApp once and removes the switch view.
            Assert.Single(restarts);
            Assert.Null(GameObject.Find("SwitchAppUIView(Clone)"));
            Step(60);
            // The Logo scene is not loaded after 60 frames, but it is within 40 more.
            Assert.DoesNotContain(Scenes.Logo, SceneManager.Loaded);
            Assert.True(Until(() => SceneManager.Loaded.Contains(Scenes.Logo), 40));
        }

        [Fact]
        public void PlaneFaderFadesUpAndBackThenCallsBackAndGoes()
        {
            MainCamera();
            var called = new List<MonoBehaviour>();
            MgPlaneFader.StartPlaneFader(f => called.Add(f));
            GameObject fader = MgPlaneFader.instance;
            Renderer plane = fader.GetComponent<Renderer>();
            Step();
            float top = 0f;
            // The peak alpha of the plane's material is tracked each frame until the fader object
            // is destroyed.
            Assert.True(Until(() => { top = Mathf.Max(top, plane.material.color.a); return !fader; }, 200));
            // The fade tops out at 0.85, compared to three decimals. The callback runs once and
            // the static instance is cleared.
            Assert.Equal(0.85f, top, 3);
            Assert.Single(called);
            Assert.Null(MgPlaneFader.instance);
        }

        [Fact]
        public void MelrovikLogoFadesInWaitsFadesOutThenLoadsItsLevel()
        {
            MainCamera();
            var logo = new GameObject("Logo");
            // The logo stays inactive while its material, its target level and its splash type are
            // set, so it starts with them.
            logo.SetActive(false);
            var splash = logo.AddComponent<MelrovikLogo>();
            splash.M = new Material(Shader.Find("Unlit/Transparent"));
            splash.LevelToLoad = "FreeDraw";
            splash.Type = MelrovikLogo.SplashType.FadeOutThenLoadLevel;
            logo.SetActive(true);
            float top = 0f;
            // The material's peak alpha is tracked until FreeDraw is loaded.
            Assert.True(Until(() => { top = Mathf.Max(top, splash.M.color.a); return SceneManager.Loaded.Contains("FreeDraw"); }, 300));
            Assert.Equal(1f, top);
            // Loading must take longer than 2 × (1 / 0.3) + 0.5, about 7.17 seconds: two spans of
            // 1 / 0.3 seconds plus half a second.
            Assert.True(Time.time > 2 * (1f / 0.3f) + 0.5f);
        }

        [Fact]
        public void LogoTapAfterOneSecondFadesTheScreenAndLoadsSceneOne()
        {
            MainCamera();
            // The ScreenFader sits on an object that also has a SceneFader.
            var fader = new GameObject("Fader", typeof(SceneFader)).AddComponent<ScreenFader>();
            LogoTap logo = Widget<LogoTap>("Logo", Vector3.zero);
            Step();
            // After one frame the fader's direction is -1.
            Assert.Equal(-1, fader.direction);
            Tap(logo.gameObject);
            Step(30);
            // The first tap, early in the scene, loads nothing. By 30 frames later the fader has
            // stopped (direction 0).
            Assert.Empty(SceneManager.Loaded);
            Assert.Equal(0, fader.direction);
            Tap(logo.gameObject);
            // The second tap sets the fader's direction to 1 and leads to the Main scene loading
            // within 20 frames.
            Assert.Equal(1, fader.direction);
            Assert.True(Until(() => SceneManager.Loaded.Contains(SceneName.Main), 20));
        }

        [Fact]
        public void AudioHelperClicksOnItsOwnSourceAndPlaysAClipUnderTheCamera()
        {
            Camera cam = MainCamera();
            MgAudioHelper.Click(0.5f);
            // The click plays on a dedicated, automatically created source. Its clip is the
            // SingleClick sound named in the settings' UriClick.
            AudioSource click = GameObject.Find("_auto_AudioClick").GetComponent<AudioSource>();
            Assert.Equal("SingleClick", click.clip.name);
            Assert.True(click.isPlaying);
            Step(5);
            Assert.False(click.isPlaying);
            // A second click reuses the same source.
            MgAudioHelper.Click();
            Assert.True(click.isPlaying);
            AudioClip voice = Resources.Load<AudioClip>("Audio/Voice");
            // Play with speed 2 creates a separate source under the camera, named after the clip.
            AudioSource played = MgAudioHelper.Play(voice, speed: 2f);
            Assert.Same(cam.transform, played.transform.parent);
            Assert.Equal("_auto__audio_Voice", played.name);
            Step(30);
            // The source outlives 30 frames and is destroyed within 10 more.
            Assert.True(played);
            Assert.True(Until(() => !played, 10));
        }

        [Fact]
        public void PushStartsOneSignalWithTheSettingsAppIdAndRelaysNotifications()
        {
            var got = new List<string>();
            Messenger.AddListener<string, Dictionary<string, object>, bool>(AppState.EventTypes.pnsNotification, (m, d, active) => got.Add(m + " " + d["pack"] + " " + active));
            // The controller instance exists before any frame has run.
            Assert.NotNull(AppPushController.instance);
            Step();
            // After one frame OneSignal has been started with the app id taken from the settings.
            Assert.Equal("push-app-id-kidsdrawing", OneSignal.appId);
            // A notification passed to OneSignal's delegate is relayed as pnsNotification, with
            // its message, data and active flag.
            OneSignal.notificationDelegate("New pictures", new Dictionary<string, object> { { "pack", "3" } }, true);
            Assert.Equal(new[] { "New pictures 3 True" }, got);
        }

        /// <summary>A content loader as a program gives: saves each item and asks again after a failed one.</summary>
        public class PackLoader : DLCLoader
        {
            /// <summary>
            /// The list is static and shared by every loader instance, so the test clears it before
            /// each run.
            /// </summary>
            public static readonly List<string> Hooks = new List<string>();
            protected override void DoBeforeLoadingPackage() { Hooks.Add("before"); }
            protected override void DoBeforeRetryLoadingPackage() { Hooks.Add("retry"); }
            protected override void DoAfterLoadingPackage() { Hooks.Add("after"); }
            protected override void DoAfterLoadingItem(string key, WWW www)
            {
                Hooks.Add((www.error == null ? "item " : "failed ") + key);
                // The |= keeps the retry flag set once any item fails, so a later success in the
                // same pass does not clear it.
                _isRetryLoad |= www.error != null;
                // Each item that downloads is saved under persistentDataPath, using the key as its
                // file name.
                if (www.error == null) DLCUtils.LocalSaveStringData(Path.Combine(Application.persistentDataPath, key), www.text);
            }
        }

        [Fact]
        public void DLCLoaderDownloadsItsUrisRetriesAFailureAndCallsItsHooks()
        {
            string content = AppSettings.instance.DLC.suffixContentUri;
            // Only pack1 exists on the test server, so pack2 fails on every pass.
            Server.PutFile("content.example", "/app/pack1.txt", System.Text.Encoding.UTF8.GetBytes("pack one"));
            var uris = new Dictionary<string, string> { { "pack1.txt", content + "/pack1.txt" }, { "pack2.txt", content + "/pack2.txt" } };
            PackLoader.Hooks.Clear();
            Application.internetReachability = NetworkReachability.NotReachable;
            DLCLoader.RunLoader<PackLoader>(uris);
            Step(3);
            // Without network the loader removes its object within 3 frames and calls no hooks.
            Assert.Null(GameObject.Find("_auto_PackLoader"));
            Assert.Empty(PackLoader.Hooks);

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // maxRetryLoadCount is 2 and a failed request waits half a second.
            DLCLoader.RunLoader<PackLoader>(uris, maxRetryLoadCount: 2, waitAfterWWWerror: 0.5f);
            Assert.True(Until(() => GameObject.Find("_auto_PackLoader") == null, 120));
            // The trace shows two passes with a single retry between them: pack1 loads and pack2
            // fails on each, then the after hook runs once.
            Assert.Equal(new[] { "before", "item pack1.txt", "failed pack2.txt", "retry", "item pack1.txt", "failed pack2.txt", "after" }, PackLoader.Hooks);
            Assert.Equal("pack one", DLCUtils.LocalLoadStringData(Path.Combine(Application.persistentDataPath, "pack1.txt")));
        }

        [Fact]
        public void DLCUtilsLoadTexturesAndTextAndFailSoftly()
        {
            string dir = Application.persistentDataPath;
            var tex = new Texture2D(3, 2);
            tex.SetPixel(1, 1, Color.red);
            File.WriteAllBytes(Path.Combine(dir, "a.png"), tex.EncodeToPNG());
            // The PNG loads back with its width of 3 and its red pixel.
            Texture2D png = DLCUtils.LocalLoadPNGTexture(Path.Combine(dir, "a.png"), false);
            Assert.Equal(3, png.width);
            Assert.Equal(Color.red, png.GetPixel(1, 1));
            // The file holds 67 + 128 × 128 / 2 = 8259 bytes.
            File.WriteAllBytes(Path.Combine(dir, "a.pvr"), new byte[67 + 128 * 128 / 2]);
            // The 4-bit loader reports width 128 for this file. The sized loader gives 64 when
            // asked for 64.
            Assert.Equal(128, DLCUtils.LocalLoadPVR4Texture(Path.Combine(dir, "a.pvr")).width);
            Assert.Equal(64, DLCUtils.LocalLoadPVRTexture(Path.Combine(dir, "a.pvr"), 64).width);
            // Asking for 512, or loading a PNG that does not exist, gives the shared black texture
            // rather than throwing.
            Assert.Same(Texture2D.blackTexture, DLCUtils.LocalLoadPVRTexture(Path.Combine(dir, "a.pvr"), 512));
            Assert.Same(Texture2D.blackTexture, DLCUtils.LocalLoadPNGTexture(Path.Combine(dir, "none.png")));
            Assert.True(DLCUtils.LocalSaveStringData(Path.Combine(dir, "t.txt"), "文字"));
            // Non-ASCII text survives a save and load.
            Assert.Equal("文字", DLCUtils.LocalLoadStringData(Path.Combine(dir, "t.txt")));
            // Saving into a folder that does not exist returns false.
            Assert.False(DLCUtils.LocalSaveStringData(Path.Combine(dir, "no", "t.txt"), "x"));
            // A missing text file loads as an empty string.
            Assert.Equal("", DLCUtils.LocalLoadStringData(Path.Combine(dir, "none.txt")));
        }

        [Fact]
        public void SaveZipUnzipsIntoItsFolderAndLeavesOutEntriesThatClimbOut()
        {
            var ms = new MemoryStream();
            // IsStreamOwner is false, so disposing the zip stream leaves ms open for ToArray.
            using (var zip = new ZipOutputStream(ms) { IsStreamOwner = false })
            {
                // The entries are a folder, a file inside it, and a name that climbs out with
                // "../".
                foreach (string name in new[] { "pics/", "pics/a.txt", "../out.txt" })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    // The byte count is name.Length + 5, which matches "data " plus an ASCII name.
                    // For "pics/a.txt" that is 10 + 5 = 15 bytes.
                    if (!name.EndsWith("/")) zip.Write(System.Text.Encoding.UTF8.GetBytes("data " + name), 0, name.Length + 5);
                }
            }
            string dir = Path.Combine(Application.persistentDataPath, "zip");
            Assert.True(SharpZipLibUse.SaveZip(dir, "http://downloads.example/p.zip", ms.ToArray(), null));
            Assert.Equal("data pics/a.txt", File.ReadAllText(Path.Combine(dir, "pics", "a.txt")));
            // The climbing entry is not written beside the target folder.
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "out.txt")));
            // Only a.txt is extracted, and it lands in pics.
            Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(Path.GetFileName));
            // Progress reaches 1 after a successful save.
            Assert.Equal(1f, SharpZipLibUse.progress);
            // Bytes that are not a zip archive, with an empty source URL, make SaveZip return
            // false.
            Assert.False(SharpZipLibUse.SaveZip(dir, "", new byte[] { 1, 2, 3 }, null));
        }

        [Fact]
        public void UseBundleCopiesItsBundleFromStreamingAssetsAndLoadsItsScene()
        {
            string bundles = PoolManager.GetBundlePath();
            Directory.CreateDirectory(bundles);
            File.WriteAllText(bundles + "testbundle2", "UnityFS\nscene TestBundle2\n");
            new GameObject("Bundles").AddComponent<UseBundle>();
            // UseBundle copies the bundle into persistentDataPath and then loads its scene within
            // 30 frames.
            Assert.True(Until(() => SceneManager.Loaded.Contains("TestBundle2"), 30));
            Assert.Equal("UnityFS\nscene TestBundle2\n", File.ReadAllText(Path.Combine(Application.persistentDataPath, "testbundle2")));

            // With LoadType 1, LoadAsset is asked for a resource path and returns the
            // AboutMelrovik asset.
            PoolManager.Instance.LoadType = 1;
            Assert.Equal("AboutMelrovik", PoolManager.Instance.LoadAsset("UI/AboutMelrovik").name);
        }

        [Fact]
        public void SmallComponentsResizeOrderDestroyRelayerAndQuit()
        {
            MainCamera();
            var sparks = new GameObject("Sparks");
            sparks.SetActive(false);
            ParticleEmitter emitter = sparks.AddComponent<ParticleEmitter>();
            emitter.maxSize = 2f;
            // The component is configured while the object is inactive. The 16:9 entry is the one
            // that applies here.
            sparks.AddComponent<ParticelResize>().resizeParam[MageAppAspectRatio.Aspect16by9] =
                new ParticelResize.ResizeParams { scaleSize = 1.5f, isFullParam = true, offsetPosition = new Vector3(1, 0, 0) };
            sparks.SetActive(true);
            Step();
            // The size is scaled by 1.5, so 2 × 1.5 = 3, and the offset moves the object to (1, 0,
            // 0).
            Assert.Equal(3f, emitter.maxSize);
            Assert.Equal(new Vector3(1, 0, 0), sparks.transform.localPosition);

            var layers = new GameObject("Layers");
            layers.SetActive(false);
            GameObject[] quads = { new GameObject("a", typeof(MeshRenderer)), new GameObject("b", typeof(MeshRenderer)) };
            quads[1].transform.SetParent(quads[0].transform);
            layers.AddComponent<SetRenderQueue>().RenderZ = quads;
            layers.SetActive(true);
            // Queues follow the RenderZ order: the first object gets 3001 and the next 3002.
            Assert.Equal(new[] { 3001, 3002 }, quads.Select(q => q.GetComponent<Renderer>().material.renderQueue));
            quads[0].AddComponent<ChangeLayerCamera>().ChangeLayer("UI");
            // Changing the parent's layer to "UI" also changes its child, and both end up on
            // Unity's built-in UI layer, index 5.
            Assert.All(quads, q => Assert.Equal(5, q.layer));

            var burst = new GameObject("Burst", typeof(ParticleSystem));
            // The system lasts 1 second and its particles live 0.5 seconds.
            burst.GetComponent<ParticleSystem>().duration = 1f;
            burst.GetComponent<ParticleSystem>().startLifetime = 0.5f;
            burst.AddComponent<AutoDestroyParticle>();
            Step(40);
            // The burst outlives 40 frames and is destroyed within 10 more.
            Assert.True(burst);
            Assert.True(Until(() => !burst, 10));

            new GameObject("Rate", typeof(Framerate));
            // Creating a Framerate sets vSyncCount to 2.
            Assert.Equal(2, QualitySettings.vSyncCount);
            Tap(Widget<QuitAppBtn>("btn_quit", Vector3.zero).gameObject);
            // Tapping the quit button asks the application to quit.
            Assert.True(Application.hasQuit);
        }
    }
}
