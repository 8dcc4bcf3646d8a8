/*
 * Exercises small game components one fact at a time: each fact builds a minimal hierarchy in
 * code, activates it, steps frames, then asserts on the resulting state, sounds, logs or saved
 * prefs. Make returns inactive objects so fields can be set before the components wake.
 * ButtonPanel builds the shared button panel used by the sound and animation facts. Facts that
 * need the objects the logo scene keeps call StartGame first and fetch those objects with
 * SoundRoots. Taps go through StoryTests.Touch, and this class's Tap turns GUI coordinates into
 * screen ones.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The small components: sounds, button actions, scene loading, language objects, sorting, guides, the token request, animations, clouds and the log overlay.</summary>
    public class SmallComponentTests : World
    {
        /// <summary>An inactive object under the parent with the components; the caller sets their fields and activates it.</summary>
        static GameObject Make(string name, GameObject parent, params System.Type[] components)
        {
            var go = new GameObject(name);
            // Deactivated before any component is added, so the components' Awake and OnEnable
            // wait for the caller's SetActive(true), which comes after the caller has filled their
            // fields.
            go.SetActive(false);
            // false keeps the new object's local transform instead of preserving its world
            // position; a null parent leaves the object at the scene root.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            foreach (System.Type t in components) go.AddComponent(t);
            return go;
        }

        static AudioClip Clip(string name) { return Resources.Load<AudioClip>("Audio/" + name); }

        /// <summary>The kept sound objects the logo scene makes: the music under AudioStart and the click sounds' AudioEffect.</summary>
        static void SoundRoots(out AudioSource music, out AudioEffect effect)
        {
            // GameObject.Find sees only active objects, so these lookups work only after StartGame
            // has run the logo scene and while those objects stay active.
            music = GameObject.Find("Audio").GetComponent<AudioSource>();
            effect = GameObject.Find("AudioEffect").GetComponent<AudioEffect>();
        }

        /// <summary>A panel under AudioFindButton: BtnA, Row/BtnC (buttons), Row/Label, and BtnB with its own AudioEffectItem and sound.</summary>
        static GameObject ButtonPanel()
        {
            // The panel stays inactive while its children are added and switched on, so none of
            // them wakes until the panel does at the end.
            GameObject panel = Make("Panel", null);
            Make("BtnA", panel, typeof(Image), typeof(Button)).SetActive(true);
            GameObject row = Make("Row", panel);
            Make("BtnC", row, typeof(Image), typeof(Button)).SetActive(true);
            Make("Label", row, typeof(Text)).SetActive(true);
            row.SetActive(true);
            // BtnB is filled in while inactive: it gets its own clip and a persistent listener
            // that calls BtnAnimOnClick by name with a null argument.
            GameObject b = Make("BtnB", panel, typeof(Image), typeof(Button), typeof(AudioEffectItem));
            b.GetComponent<AudioEffectItem>().btnOwnEffect = Clip("Music");
            b.GetComponent<Button>().onClick.AddPersistentListener(b.GetComponent<AudioEffectItem>(), "BtnAnimOnClick", null);
            b.SetActive(true);
            // AudioFindButton is added last so that, on activation, it finds every button under
            // the panel; the first fact asserts one AudioEffectItem on each button, none on the
            // Label, and no second one on BtnB.
            panel.AddComponent<AudioFindButton>();
            panel.SetActive(true);
            Step();
            return panel;
        }

        /// <summary>
        /// GUI y counts down from the top and screen y counts up from the bottom: on a screen 1080
        /// high, guiY 25 becomes screen y 1055.
        /// </summary>
        static void Tap(float x, float guiY) { StoryTests.Touch(new Vector3(x, Screen.height - guiY, 0)); }

        [Fact]
        public void MusicAndClickSoundsFollowVolueopenAcrossScenesAndEachButtonGetsOneClickSound()
        {
            StartGame();
            SoundRoots(out AudioSource music, out AudioEffect effect);
            Assert.True(music.isPlaying && effect.canPlay);
            SceneManager.LoadScene("FreeDraw");
            Step();
            Assert.Equal("FreeDraw", SceneManager.GetActiveScene().name);
            // Both sound objects outlive the change to FreeDraw; the Unity bool check on effect
            // fails once it is destroyed.
            Assert.True(music.isPlaying && effect);

            GameObject panel = ButtonPanel();
            // Counts AudioEffectItems per child: BtnB keeps only its own, and Label, which holds
            // only a Text, gets none.
            Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "BtnA", "BtnB", "Row/BtnC", "Row/Label" }.Select(p => panel.transform.Find(p).GetComponents<AudioEffectItem>().Length));
            AudioSource click = effect.GetComponent<AudioSource>();
            Click(panel, "Row/BtnC");
            Assert.True(click.isPlaying);
            Assert.Same(effect.defaultAudio[0], click.clip);
            // Clicked while the default sound still plays, BtnB leaves the default clip in place;
            // only after the source goes quiet does its own Music clip play.
            Click(panel, "BtnB");
            Assert.Same(effect.defaultAudio[0], click.clip);
            Assert.True(Until(() => !click.isPlaying));
            Click(panel, "BtnB");
            Assert.True(click.isPlaying);
            Assert.Equal("Music", click.clip.name);

            // Sound switched off in an earlier run: no music and silent clicks; without AudioEffect a click is silent too.
            PlayerPrefs.SetInt("volueopen", 2);
            // PlayerPrefs set before Restart are still read after it. The panel made here, before
            // StartGame, is clicked while no AudioEffect exists.
            Restart();
            panel = ButtonPanel();
            Click(panel, "BtnA");
            StartGame();
            SoundRoots(out music, out effect);
            // With volueopen at 2, the music stays silent and canPlay is false, so the later click
            // plays nothing.
            Assert.False(music.isPlaying || effect.canPlay);
            Click(ButtonPanel(), "BtnA");
            Assert.False(effect.GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void BtnAnimOnClickPlaysTheElasticClipOnceAtATime()
        {
            GameObject btn = ButtonPanel().transform.Find("BtnB").gameObject;
            btn.GetComponent<Button>().onClick.Invoke();
            // The Animation is fetched only after the first click; ButtonPanel never adds one, so
            // the click supplies it.
            Animation anim = btn.GetComponent<Animation>();
            Assert.True(anim.IsPlaying("elastic"));
            // Three frames in, a second click does not rewind the clip: its time is still past
            // zero. Repeated clicks keep one component with one clip.
            Step(3);
            btn.GetComponent<Button>().onClick.Invoke();
            Assert.True(anim["elastic"].time > 0);
            Assert.True(Until(() => !anim.isPlaying));
            btn.GetComponent<Button>().onClick.Invoke();
            Assert.True(anim.IsPlaying("elastic"));
            Assert.Equal(1, anim.GetClipCount());
            Assert.Single(btn.GetComponents<Animation>());
        }

        [Fact]
        public void ButtonPlayActionPlaysItsSoundAndSpineAnimationOnPressNotWhileTheSoundLasts()
        {
            GameObject role = Make("Role", null, typeof(SkeletonGraphic));
            SkeletonGraphic sg = role.GetComponent<SkeletonGraphic>();
            sg.startingAnimation = "idle";
            sg.startingLoop = true;
            role.SetActive(true);
            GameObject btn = Make("BtnRole", null, typeof(AudioSource), typeof(Image), typeof(ButtonPlayAction));
            AudioSource sound = btn.GetComponent<AudioSource>();
            sound.playOnAwake = false;
            ButtonPlayAction action = btn.GetComponent<ButtonPlayAction>();
            action.aud = Clip("Voice");
            action.sg = sg;
            action.animChangeName = "jump";
            btn.SetActive(true);
            Step();

            // The sound starts within the press, but the Spine track still shows idle; the switch
            // to a non-looping jump appears only after one more Step.
            ExecuteEvents.Execute(btn, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            Assert.True(sound.isPlaying);
            Assert.Equal("idle", sg.AnimationState.GetCurrent(0).animationName);
            Step();
            Spine.TrackEntry track = sg.AnimationState.GetCurrent(0);
            Assert.Equal("jump", track.animationName);
            Assert.False(track.loop);

            // A press while the sound has played for over two frames keeps the same track entry,
            // so the animation is not restarted.
            Step(2);
            ExecuteEvents.Execute(btn, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            Step();
            Assert.True(sound.time > 2 * EngineHost.frameDeltaTime);
            Assert.Same(track, sg.AnimationState.GetCurrent(0));
            ExecuteEvents.Execute(btn, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            Assert.Contains("BtnRoleUp", Log());
            // Once the sound ends, a press replaces the track entry again.
            Assert.True(Until(() => !sound.isPlaying));
            ExecuteEvents.Execute(btn, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            Step();
            Assert.NotSame(track, sg.AnimationState.GetCurrent(0));
        }

        [Fact]
        public void CloseParentClosesTheGatePanelWhenItsButtonIsTapped()
        {
            GameObject root = Make("UI Root", null);
            // Orthographic size 540 makes the view 1080 world units tall; the camera sits at z
            // -10, so objects at z 0 lie in front of it.
            Camera cam = Make("Camera", root, typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
            cam.transform.localPosition = new Vector3(0, 0, -10);
            cam.orthographic = true;
            cam.orthographicSize = 540;
            cam.gameObject.SetActive(true);
            GameObject gate = Make("Panel_ParentControl", root);
            GameObject close = Make("Close", gate, typeof(BoxCollider), typeof(CloseParent));
            close.transform.localPosition = new Vector3(300, 200, 0);
            close.GetComponent<CloseParent>().Panel_ParentControl = gate;
            close.SetActive(true);
            gate.SetActive(true);
            root.SetActive(true);
            Step();

            // The first tap, at the world origin, misses Close's collider at (300, 200) and leaves
            // the gate open; the second tap hits it.
            StoryTests.Touch(cam.WorldToScreenPoint(Vector3.zero));
            Assert.True(gate.activeSelf);
            StoryTests.Touch(cam.WorldToScreenPoint(close.transform.position));
            Assert.False(gate.activeSelf);
        }

        [Fact]
        public void StartUICountrolLoadsTheSceneItsButtonNamesAndAsksThePhoneForTheParentPage()
        {
            GameObject ui = Make("StartUI", null, typeof(StartUICountrol));
            ui.SetActive(true);
            // The two named scenes get ReadScenes with their own name as argument; the null entry
            // gets patriarchControl, on a button named just Btn.
            var buttons = new[] { "FreeDraw", "Nowhere", null }.Select(scene =>
            {
                GameObject b = Make("Btn" + scene, ui, typeof(Image), typeof(Button));
                b.GetComponent<Button>().onClick.AddPersistentListener(ui.GetComponent<StartUICountrol>(), scene == null ? "patriarchControl" : "ReadScenes", scene);
                b.SetActive(true);
                return b.GetComponent<Button>();
            }).ToArray();
            Step();

            // An unknown scene only logs Unity's load error and leaves the active scene unchanged.
            buttons[1].onClick.Invoke();
            Step();
            Assert.Contains("Scene 'Nowhere' couldn't be loaded", Log());
            Assert.NotEqual("Nowhere", SceneManager.GetActiveScene().name);
            buttons[2].onClick.Invoke();
            // AndroidDevice.Calls records each call made toward the Android side; the last entry's
            // class and method come from patriarchControl.
            AndroidCall call = AndroidDevice.Calls.Last();
            Assert.Equal(new[] { "com.unity3d.player.UnityPlayer.currentActivity", "jiazhang" }, new[] { call.className, call.method });
            // SceneManager.LoadScene takes effect on the next frame, hence the Step before the
            // check.
            buttons[0].onClick.Invoke();
            Step();
            Assert.Equal("FreeDraw", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SelectLangGObjShowsTheCurrentLanguagesObjectAndFollowsChanges()
        {
            GameObject flags = Make("Flags", null);
            foreach (string n in new[] { "ru", "en", "ch" }) Make(n, flags).SetActive(true);
            var select = flags.AddComponent<Select_Lang_GObj>();
            select.ruGO = flags.transform.Find("ru").gameObject;
            select.enGO = flags.transform.Find("en").gameObject;
            select.chGO = flags.transform.Find("ch").gameObject;
            flags.SetActive(true);
            System.Func<string> shown = () => string.Join(",", new[] { select.ruGO, select.enGO, select.chGO }.Where(g => g.activeSelf).Select(g => g.name));
            // All three objects start active; on activation only the object for the current
            // language stays on, here ch, and none hides every one.
            Assert.Equal("ch", shown());
            AppState.instance.CurrentLang = MageAppUILang.ru;
            Assert.Equal("ru", shown());
            AppState.instance.CurrentLang = MageAppUILang.none;
            Assert.Equal("", shown());

            // Object.Destroy completes at the end of the frame. After that, a language change
            // leaves Messenger's table with no langUI entry, so no listener of the component
            // remains.
            Object.Destroy(flags);
            Step();
            AppState.instance.CurrentLang = MageAppUILang.en;
            Assert.False(Messenger.eventTable.ContainsKey(AppState.EventTypes.langUI));
        }

        [Fact]
        public void UIDepthLiftsAUIObjectAboveLaterSiblingsAndSetsSpriteOrders()
        {
            GameObject canvas = Make("Canvas", null, typeof(Canvas));
            foreach (string n in new[] { "Back", "Front" })
            {
                GameObject g = Make(n, canvas, typeof(Image));
                g.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
                g.SetActive(true);
            }
            // Back is the earlier sibling, so without UIDepth the later Front would draw over it.
            canvas.transform.Find("Back").gameObject.AddComponent<UIDepth>().order = 3;
            canvas.SetActive(true);
            GameObject sprite = Make("Sprite", null, typeof(SpriteRenderer), typeof(UIDepth));
            Make("Part", sprite, typeof(SpriteRenderer)).SetActive(true);
            UIDepth depth = sprite.GetComponent<UIDepth>();
            depth.isUI = false;
            depth.order = 7;
            sprite.SetActive(true);
            Step();

            var es = new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
            var hits = new System.Collections.Generic.List<RaycastResult>();
            es.RaycastAll(new PointerEventData(es) { position = Vector2.zero }, hits);
            // RaycastAll sorts hits topmost first, so Back listed before Front shows the order-3
            // UIDepth lifting it, through a nested Canvas with overrideSorting.
            Assert.Equal(new[] { "Back", "Front" }, hits.Select(h => h.gameObject.name));
            Assert.True(canvas.transform.Find("Back").GetComponent<Canvas>().overrideSorting);
            // With isUI false, UIDepth sets order 7 on the root's SpriteRenderer and on its
            // child's, and adds no Canvas.
            Assert.Equal(new[] { 7, 7 }, sprite.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sortingOrder));
            Assert.Null(sprite.GetComponent<Canvas>());
        }

        [Fact]
        public void GuideManagerOpensEachWindowsGuideOnceAndOnlyWhenGuidesAreOn()
        {
            GuideManager guides = CSingleton<GuideManager>.Instance;
            guides.SetGuideData();
            // Guides are off at first: the window's key returns false and no Guide clone appears.
            Assert.False(guides.IsShowGuide("UI/UIMainCity"));
            Step();
            Assert.Null(GameObject.Find("Guide(Clone)"));

            Statue.isOpenGuide = true;
            // Keys are matched as given: UIMainCity without the UI/ prefix opens nothing.
            guides.IsShowGuide("UIMainCity");
            Step();
            Assert.Null(GameObject.Find("Guide(Clone)"));
            // The call returns false even as it opens the guide, so the fact looks for the
            // Guide(Clone) object instead. Once closed, that window's guide does not reopen.
            Assert.False(guides.IsShowGuide("UI/UIMainCity"));
            GameObject guide = GameObject.Find("Guide(Clone)");
            Assert.NotNull(guide);
            Click(guide, "BtnClose");
            Step();
            Assert.Null(GameObject.Find("Guide(Clone)"));
            guides.IsShowGuide("UI/UIMainCity");
            Step();
            Assert.Null(GameObject.Find("Guide(Clone)"));
            guides.IsShowGuide("UIgonggao");
            Assert.NotNull(GameObject.Find("Guide(Clone)"));
        }

        [Fact]
        public void TestHttpGetsTheTokenOnceAndAnUnknownUserGetsTheReminder()
        {
            StartGame();
            // No account exists yet, so the request ends in the reminder window and no login.
            Make("TestHttp", null, typeof(TestHttp)).SetActive(true);
            Assert.True(Until(() => Window("UIReminder") != null), Log());
            Assert.Equal("账号不存在！", UIReminder.message);
            Assert.False(CSingleton<HttpNetWorkMgr>.Instance.IsLogin);

            // An account with UserId 1 lets the next TestHttp get a token; the request carries
            // user_id and from in its query.
            Server.AddAccount("13800000001", "secret1").UserId = 1;
            Make("TestHttp", null, typeof(TestHttp)).SetActive(true);
            Assert.True(Until(() => CSingleton<HttpNetWorkMgr>.Instance.IsLogin), Log());
            GameServer.ServerRequest sent = Server.Requests.Last(r => r.Path.EndsWith("/tokens"));
            Assert.Equal(new[] { "1", "melrovik" }, new[] { sent.Query["user_id"], sent.Query["from"] });
            Assert.NotEmpty(CSingleton<HttpNetWorkMgr>.Instance.m_strToken);
            // Already logged in, a third TestHttp sends nothing: the token requests stay at two,
            // the failed one and the successful one.
            Make("TestHttp", null, typeof(TestHttp)).SetActive(true);
            Step(5);
            Assert.Equal(2, Server.Requests.Count(r => r.Path.EndsWith("/tokens")));
        }

        [Fact]
        public void GetAnimationsHandsTheSceneModelsAnimationsToTheARChooserButNotAClones()
        {
            GameObject gui = Make("GUI", null, typeof(AudioSource), typeof(Melrovik_ChooseAR));
            Melrovik_ChooseAR chooser = gui.GetComponent<Melrovik_ChooseAR>();
            chooser.AS_music = gui.GetComponent<AudioSource>();
            chooser.objAnimations = new System.Collections.Generic.List<Animation>();
            gui.SetActive(true);
            GameObject model = Make("Model", null);
            GameObject leaf = Make("Leaf", model, typeof(Animation));
            Make("Bud", leaf, typeof(Animation)).SetActive(true);
            leaf.SetActive(true);
            Make("Stem", model).SetActive(true);
            model.AddComponent<GetAnimations>();
            // The clone is made from the inactive model, so it starts inactive and is switched on
            // before the original; its animations must not reach the chooser.
            Object.Instantiate(model).SetActive(true);
            model.SetActive(true);
            Step();

            Assert.True(chooser.BtnReturnKind);
            // Leaf comes before Bud, parent before child. Stem, which has no Animation, adds
            // nothing, and every entry's root is the original model.
            Assert.Equal(new[] { "Leaf", "Bud" }, chooser.objAnimations.Select(a => a.name));
            Assert.All(chooser.objAnimations, a => Assert.Same(model.transform, a.transform.root));
        }

        [Fact]
        public void UIfeijiFliesThePlaneNowAndThenAndUIyuncengWrapsTheCloud()
        {
            Random.InitState(7);
            GameObject plane = Make("feiji", null, typeof(Animation), typeof(UIfeiji));
            Animation anim = plane.GetComponent<Animation>();
            // playAutomatically is off, so the two-second feiji clip plays only when UIfeiji
            // starts it.
            anim.playAutomatically = false;
            anim.AddClip(new AnimationClip { name = "feiji", length = 2f }, "feiji");
            plane.SetActive(true);
            GameObject cloud = Make("yunceng", null, typeof(UIyunceng));
            cloud.GetComponent<UIyunceng>().speed = 10;
            cloud.transform.localPosition = new Vector3(-2000, 5, 1);
            cloud.SetActive(true);

            Step(10);
            // Speed 10 moves the cloud 10 units left per step here: ten steps take x from -2000 to
            // -2100, with y and z untouched.
            Assert.Equal(new Vector3(-2100, 5, 1), cloud.transform.localPosition);
            Step();
            // One step more wraps the cloud to +2100 rather than taking it to -2110.
            Assert.Equal(new Vector3(2100, 5, 1), cloud.transform.localPosition);
            for (int flight = 0; flight < 2; flight++)
            {
                // Two flights in a row: each starts within the 6000 bound and ends within 90.
                Assert.True(Until(() => anim.IsPlaying("feiji"), 6000));
                Assert.True(Until(() => !anim.isPlaying, 90));
            }
        }

        [Fact]
        public void DBGKeepsTheLogAndItsOverlayShowsAndClearsIt()
        {
            Make("DBG", null, typeof(DBG)).SetActive(true);
            // Messages join the static debugString with \r\n; WARNING_MSG takes a non-string, 2,
            // and writes it as text.
            DBG.DEBUG_MSG("one");
            DBG.WARNING_MSG(2);
            // A failed pool load reports its path both in the same string and in Unity's log.
            RPGPoolManager.Instance.LoadAsset<AudioClip>("Audio/None");
            Assert.Equal("one\r\n2\r\nAudio/None  路径错误\r\n", DBG.debugString);
            Assert.Contains("Audio/None  路径错误", Log());

            DBG overlay = Object.FindObjectOfType<DBG>();
            // Taps use GUI coordinates: (130, 25) switches the overlay on and later off, (130, 60)
            // below it changes nothing, and (230, 25) clears the string.
            Tap(130, 25);
            Assert.True(overlay.isDebugShow);
            Tap(130, 60);
            Assert.True(overlay.isDebugShow);
            Tap(130, 25);
            Assert.False(overlay.isDebugShow);
            Tap(230, 25);
            Assert.Equal("", DBG.debugString);
        }
    }
}
