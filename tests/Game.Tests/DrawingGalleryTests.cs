/*
 * Runs the drawing scene MEADOW#NOSOURCE as reached from the hub after the start-up bundle
 * download, driving it with faked touches, clicks and keys. EnterMeadow sets which colour packs
 * the store reports as bought, starts the game and calls Jianbihua, which enters the scene and
 * waits for the gallery's 30 boxes. StartDrawing taps the centred box, and Centred finds that box
 * by the smallest world x distance from 0. StoreAnswers records the store's paid flags from the
 * messenger, so purchase prompts can be checked by their answers. Each test then follows one path:
 * carousel, packs, runner, toolbar, photos, ways back, AR, publishing or jianbihua locks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine.InAppPurchases;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// MEADOW#NOSOURCE entered from the hub: the gallery's carousel, packs and locks, a drawing's stages, toolbar, choice
    /// and photos, simple drawing's upload through the publish scene, the jianbihua locks, the support button's gate and about
    /// view, and the ways out.
    /// </summary>
    public class DrawingGalleryTests : World
    {
        /// <summary>
        /// The scene's name, which is also the bundle file's name in persistent data.
        /// </summary>
        const string Meadow = "MEADOW#NOSOURCE";

        /// <summary>
        /// Looked up afresh on every use, since reloading the scene replaces the gallery object.
        /// </summary>
        static MiniGalleryController Gallery { get { return GameObject.Find("Main Camera/gallery").GetComponent<MiniGalleryController>(); } }

        /// <summary>The box nearest the centre of the screen.</summary>
        static GameObject Centred()
        {
            // Orders the gallery's children by the absolute world x of each and takes the
            // smallest, the box at the centre.
            return Gallery.transform.Cast<Transform>().OrderBy(t => Mathf.Abs(t.position.x)).First().gameObject;
        }

        /// <summary>The store's record of the packs bought (the others are not).</summary>
        static void Bought(params int[] packs)
        {
            // Product ids follow the colours in order, so pack 2 is orange. All five packs are
            // written, each set bought only if listed, so a call overwrites any earlier store
            // state.
            string[] colours = { "blue", "red", "orange", "green", "purple" };
            for (int p = 0; p < 5; p++) InAppProducts.instance.SetUnlock("com.melrovik.drawing.mi." + colours[p], packs.Contains(p));
        }

        /// <summary>
        /// Starts the program with the packs bought and, once the scene bundle is down, enters the scene from the hub's
        /// jianbihua button; waits until the gallery holds its boxes and takes taps.
        /// </summary>
        void EnterMeadow(params int[] unlockedPacks)
        {
            // Packs are set before StartGame. The test then waits for the bundle download to
            // finish before going to the hub through BtnCenterCity.
            Bought(unlockedPacks);
            StartGame();
            Assert.True(Until(() => DownLoad.downLoadFinish), Log());
            World.Click(Window("UIMainScene"), "BtnCenterCity");
            Jianbihua();
        }

        /// <summary>Taps the hub's jianbihua button once it is open and waits until the gallery takes taps.</summary>
        static void Jianbihua()
        {
            // Waits for the hub window without its transition window and steps one frame before
            // tapping BtnJianbihua. The gallery must hold 30 boxes, and 150 more frames pass
            // before any test input.
            Assert.True(Until(() => Window("UIyouyouhuayuan") != null && Window("UIInterim") == null), Log());
            Step();
            World.Click(Window("UIyouyouhuayuan"), "BtnJianbihua");
            Assert.True(Until(() => GameObject.Find("Main Camera/gallery") != null && Gallery.transform.childCount == 30), Log());
            Step(150);
        }

        static bool Shown(Transform root, string path) { return root.Find(path).gameObject.activeSelf; }

        static void Touch(TouchPhase phase, Vector2 at)
        {
            // The touch is for finger 0 and holds for one frame. Callers clear it with
            // SetTouches() when the gesture ends.
            Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = at });
            Step();
        }

        /// <summary>A finger on the screen moved by the offset over some frames, then lifted.</summary>
        static void Drag(Vector2 from, Vector2 by, int frames)
        {
            Touch(TouchPhase.Began, from);
            // Moves are spread evenly. With by (-200, 0) over 5 frames, the finger sits at x
            // offsets -40, -80, -120, -160 and -200.
            for (int i = 1; i <= frames; i++) Touch(TouchPhase.Moved, from + by * i / frames);
            Touch(TouchPhase.Ended, from + by);
            Input.SetTouches();
            Step();
        }

        /// <summary>A mouse click on the object at the path, seen by the main camera.</summary>
        static void Click(string path) { StoryTests.Touch(Camera.main.WorldToScreenPoint(GameObject.Find(path).transform.position)); }

        /// <summary>
        /// Fails on any engine log line that reports an exception, printing the whole log.
        /// </summary>
        static void NoExceptions() { Assert.False(EngineHost.Log.Any(l => l.Contains("] Exception: ")), Log()); }

        /// <summary>
        /// Half of 1920 × 1080, used as the screen centre where the centred box is touched.
        /// </summary>
        static readonly Vector2 Middle = new Vector2(960, 540);

        /// <summary>Taps the centred box and waits until the runner has shown the drawing's toolbar (or, if it should not start, for as long).</summary>
        static void StartDrawing(bool starts = true)
        {
            // A tap, Began then Ended on the same point, starts the centred box. Until's result is
            // compared with starts, so a locked box passes when the toolbar never appears within
            // 150.
            Touch(TouchPhase.Began, Middle);
            Touch(TouchPhase.Ended, Middle);
            Input.SetTouches();
            Assert.Equal(starts, Until(() => GameObject.Find("GUI/AnimDrawGUI_New") != null, 150));
            Step(3);
        }

        /// <summary>The store's answers to the purchase views the gallery asks for: paid or not.</summary>
        static List<bool> StoreAnswers()
        {
            var answers = new List<bool>();
            // Records only the paid flag of each iapActionComplete message, in arrival order. The
            // list goes on filling as the game runs.
            Messenger.AddListener<IAPAction, string, bool, string>(AppState.EventTypes.iapActionComplete, (action, product, paid, error) => answers.Add(paid));
            return answers;
        }

        [Fact]
        public void FromTheHubTheGalleryRowsTheDrawingsByPackSnapsToTheNextBoxAndALockedBoxGetsTheStoresUnpaidAnswer()
        {
            EnterMeadow();
            // Every box holds its lock first and its drawing second. The box's tag is the first
            // character of the drawing's name, and gallery drawings carry no Looker, unlike scene
            // objects such as 2_0.
            foreach (Transform box in Gallery.transform)
            {
                Transform drawing = box.GetChild(1);
                Assert.Equal(drawing.name[0].ToString(), box.tag);
                Assert.Equal("lockItem", box.GetChild(0).name);
                Assert.Empty(drawing.GetComponentsInChildren<Looker>(true));
            }
            Assert.Equal("box2$12", Centred().name);
            Assert.NotEmpty(GameObject.Find("MainSceneObject").transform.Find("2_0").GetComponentsInChildren<Looker>(true));

            // A 200 px drag to the left moves the gallery one slot of 540 units and snaps box2$13
            // to the centre.
            float x = Gallery.transform.localPosition.x;
            Drag(Middle, new Vector2(-200, 0), 5);
            Assert.True(Until(() => Gallery.transform.localPosition.x == x - 540f, 60));
            Assert.Equal("box2$13", Centred().name);

            // While a 150 px drag to the right is held (25 steps of 6), the gallery follows the
            // finger, sitting 80 to 150 units past its snapped place. On release it snaps back one
            // slot, to box2$12.
            Touch(TouchPhase.Began, Middle);
            for (int i = 1; i <= 25; i++) Touch(TouchPhase.Moved, Middle + new Vector2(6 * i, 0));
            Assert.InRange(Gallery.transform.localPosition.x - (x - 540f), 80f, 150f);
            Touch(TouchPhase.Ended, Middle + new Vector2(150, 0));
            Input.SetTouches();
            Assert.True(Until(() => Gallery.transform.localPosition.x == x, 60));
            Assert.Equal("box2$12", Centred().name);

            // A tap 540 px right of centre, on the neighbouring box, also scrolls the gallery one
            // slot.
            StoryTests.Touch(new Vector3(960 + 540, 540));
            Assert.True(Until(() => Gallery.transform.localPosition.x == x - 540f, 60));

            // The settings' in-app switch is off: the box asks for the full version's view, which the store answers unpaid.
            List<bool> answers = StoreAnswers();
            // The tap must not start a drawing. One unpaid answer arrives, isRunningItem stays
            // false and the lock remains.
            StartDrawing(false);
            Assert.Equal(new[] { false }, answers);
            Assert.False(MiniGalleryController.isRunningItem);
            Assert.Equal("lockItem", Centred().transform.GetChild(0).name);
            NoExceptions();
        }

        [Fact]
        public void APackButtonJumpsToItsPackTheGalleryReopensFromTheHubWhereItWasLeftAndTheSupportButtonOpensTheAboutViewPastTheGate()
        {
            EnterMeadow();
            // The pack4 button scrolls to box4$24, the first box of pack 4. While pack 4 is
            // current, its button's renderer is off and its rect is scaled by 1.2; other pack
            // buttons stay lit.
            Click("Main Camera/mainUIView/pack4");
            Assert.True(Until(() => !MiniGalleryController.isMovingPack && Centred().name == "box4$24", 60), Centred().name);
            Assert.False(GameObject.Find("Main Camera/mainUIView/pack4").GetComponent<Renderer>().enabled);
            Assert.Equal(new Vector3(1.2f, 1.2f, 1), GameObject.Find("Main Camera/mainUIView/pack4/rect").transform.localScale);
            Assert.True(GameObject.Find("Main Camera/mainUIView/pack2").GetComponent<Renderer>().enabled);
            Drag(Middle, new Vector2(-200, 0), 5);
            Assert.True(Until(() => Centred().name == "box4$25" && Centred().transform.position.x == 0f, 60));

            // Leaving for the hub and coming back reloads the scene, yet the gallery reopens at
            // box4$25 where it was left. The bundle is fetched only once.
            World.Click(HuabiUI.instance.gameObject, "Return");
            Jianbihua();
            Assert.Equal(new[] { "0_logo", "1_main", Meadow, "1_main", Meadow }, SceneManager.Loaded);
            Assert.Single(Server.Requests, r => r.Host == "downloads.example");
            Assert.Equal("box4$25", Centred().name);
            Assert.Equal(0f, Centred().transform.position.x);

            // The support button asks the gate's view: close cancels, the three digits asked open the about view.
            const string about = "Main Camera/UIContainer/AboutMelrovik(Clone)";
            Click("Main Camera/mainUIView/btn_support");
            // Cancelling the gate leaves no gate view, no about view and the view mode at None.
            // Passing the gate opens the about view.
            FrameworkTests.CancelGate();
            Step();
            Assert.Null(GameObject.Find("parentalGateUIView_L(Clone)"));
            Assert.Null(GameObject.Find(about));
            Assert.Equal(MageAppUIViewMode.None, AppState.instance.UIViewMode);
            Click("Main Camera/mainUIView/btn_support");
            FrameworkTests.PassGate();
            Step();
            Assert.Null(GameObject.Find("parentalGateUIView_L(Clone)"));
            Assert.NotNull(GameObject.Find(about));
            NoExceptions();
        }

        [Fact]
        public void WithInAppOnTheStoreAnswersForThePackAndOnlyOnceBoughtDoItsBoxesOpen()
        {
            // With in-app purchases enabled in the settings, a locked box asks the store about its
            // pack, and the first answer is unpaid.
            AppSettings.instance.IAP.enabled = true;
            EnterMeadow();
            List<bool> answers = StoreAnswers();
            StartDrawing(false);
            Assert.Equal(new[] { false }, answers);
            Assert.Equal("lockItem", Centred().transform.GetChild(0).name);

            // Once orange (pack 2) is bought, the store answers paid and only the boxes tagged "2"
            // lose their lock. The next tap starts the drawing without another store answer.
            InAppProducts.instance.SetUnlock("com.melrovik.drawing.mi.orange", true);
            StartDrawing(false);
            Assert.Equal(new[] { false, true }, answers);
            foreach (Transform box in Gallery.transform)
                Assert.Equal(box.tag != "2", box.GetChild(0).name == "lockItem");
            StartDrawing();
            Assert.Equal(2, answers.Count);
            NoExceptions();
        }

        [Fact]
        public void TheCentredBoxFadesOutAndTheRunnerSwapsTheGalleryForItsDrawing()
        {
            EnterMeadow(2);
            Touch(TouchPhase.Began, Middle);
            Touch(TouchPhase.Ended, Middle);
            Input.SetTouches();
            // The runner is marked as running right after the tap. Thirty frames into the fade,
            // the alpha is near one half and the gallery still stands.
            Assert.True(MiniGalleryController.isRunningItem);
            Step(30);
            Assert.InRange(MgScreenFaderController.alpha, 0.4f, 0.6f);
            Assert.NotNull(GameObject.Find("Main Camera/gallery"));

            Assert.True(Until(() => GameObject.Find("GUI/AnimDrawGUI_New") != null, 60), Log());
            // Once the toolbar appears, the gallery, its UI, the music, the banner and the AR
            // button are all gone.
            foreach (string gone in new[] { "Main Camera/gallery", "Main Camera/mainUIView", "Main Camera/Audio:music", "GUI/CPAppBanner", "HuabiUI/BtnAR" })
                Assert.Null(GameObject.Find(gone));
            // Only the first stage, 2_0, is in the scene, together with the choice GUI. A
            // umengEvent for 2_0 has gone to the Android device, and the canvas settings arrive
            // later, once the fade is back to 0.
            Assert.NotNull(GameObject.Find("MainSceneObject/2_0/scene/zone0"));
            Assert.Null(GameObject.Find("MainSceneObject/2_1"));
            Assert.NotNull(GameObject.Find("GUI/ChooseScriptMini"));
            Assert.True(ScenarioStages.Stage_Draw.IsGamestart);
            Assert.Contains(AndroidDevice.Calls, c => c.method == "umengEvent" && (string)c.args[0] == "2_0");
            Assert.Null(GameObject.Find("GUI/ContourAnalyzisSettings"));
            Assert.True(Until(() => GameObject.Find("GUI/ContourAnalyzisSettings") != null, 100));
            Assert.Equal(0f, MgScreenFaderController.alpha);
            NoExceptions();
        }

        [Fact]
        public void ToolbarPensSetTheMarkerAndTheRandomPenSpinsThenDrawsEachOtherColourOnce()
        {
            EnterMeadow(2);
            StartDrawing();
            Assert.True(Until(() => GameObject.Find("GUI/ContourAnalyzisSettings") != null, 100));
            ContourAnalyzisSettings canvas = GameObject.Find("GUI/ContourAnalyzisSettings").GetComponent<ContourAnalyzisSettings>();
            const string bar = "GUI/AnimDrawGUI_New/";
            // A pen's name carries its colour, so 0,0,255 gives opaque blue; the eraser pen sets
            // the marker to erase.
            Click(bar + "07_pen:color=0,0,255");
            Assert.Equal(new Color32(0, 0, 255, 255), canvas.MarkerColor);
            Click(bar + "08_pen:color=eraser");
            Assert.True(canvas.MarkerIsEraser);

            // Each random tap turns off the eraser and spins the pen, keeping the old colour until
            // the spin ends. Two spins give blue and red once each, in either order, since they
            // are sorted by red before comparing.
            Transform random = GameObject.Find(bar + "09_pen:color=random").transform;
            var drawn = new List<Color32>();
            for (int i = 0; i < 2; i++)
            {
                Color32 before = canvas.MarkerColor;
                Click(bar + "09_pen:color=random");
                Assert.False(canvas.MarkerIsEraser);
                float angle = random.localEulerAngles.z;
                Step();
                Assert.NotEqual(angle, random.localEulerAngles.z);
                Assert.Equal(before, canvas.MarkerColor);
                Assert.True(Until(() => !random.GetComponent<WidgetSwirlReaction>().IsReacting, 30));
                Step();
                drawn.Add(canvas.MarkerColor);
            }
            Assert.Equal(new[] { new Color32(0, 0, 255, 255), new Color32(255, 0, 0, 255) }, drawn.OrderBy(c => c.r));
            NoExceptions();
        }

        [Fact]
        public void CheatFinishesEachDrawingArrowsStepBetweenThemAndTheChoiceAnswersDrawing()
        {
            EnterMeadow(2);
            StartDrawing();
            const string bar = "GUI/AnimDrawGUI_New/";
            Transform scene = GameObject.Find("MainSceneObject/2_0/scene").transform;
            ContourDrawable zone0 = scene.Find("zone0").GetComponent<ContourDrawable>(), zone1 = scene.Find("zone1").GetComponent<ContourDrawable>();
            GameObject next = GameObject.Find(bar + "03_button:next");
            Animation hint = GameObject.Find(bar + "hint").GetComponent<Animation>();
            // Before the stage's zone is drawn, Next does nothing: Sequence stays 0, Next is
            // dimmed with its off child shown, and no hint plays.
            Click(bar + "03_button:next");
            Assert.Equal(0, ScenarioStages.Stage_Draw.Sequence);
            Assert.False(next.GetComponent<Renderer>().enabled);
            Assert.True(next.transform.Find("off").gameObject.activeSelf);
            Assert.False(hint.IsPlaying("next"));

            // Cheat completes zone0, which stops living, and zone1 then lives. Next lights up and
            // its hint plays, but the drawing is not yet finished.
            Click(bar + "05_button:cheat");
            Assert.False(zone0.IsLiving);
            Assert.True(zone1.IsLiving);
            Assert.False(ScenarioStages.Stage.isFinshDraw);
            Assert.True(next.GetComponent<Renderer>().enabled);
            Assert.True(hint.IsPlaying("next"));
            // Next moves to Sequence 1 and swaps which zone is enabled. Prev starts hidden and
            // appears within 15.
            Click(bar + "03_button:next");
            Assert.Equal(1, ScenarioStages.Stage_Draw.Sequence);
            Assert.True(zone1.enabled);
            Assert.False(zone0.enabled);
            Assert.False(GameObject.Find(bar + "02_button:prev").GetComponent<Renderer>().enabled);
            Assert.True(Until(() => GameObject.Find(bar + "02_button:prev").GetComponent<Renderer>().enabled, 15));

            // Finishing zone1 ends the drawing and sets [choose] to "1". A frame later the scene's
            // ScenarioPlayer is off and the Choose animation plays forward.
            Click(bar + "05_button:cheat");
            Assert.False(zone1.IsLiving);
            Assert.True(ScenarioStages.Stage.isFinshDraw);
            Assert.Equal("1", ScenarioPlayer.global_vars["[choose]"]);
            Step();
            Assert.False(scene.GetComponent<ScenarioPlayer>().enabled);
            Animation choose = GameObject.Find("GUI/AnimDrawGUI_New").GetComponent<Animation>();
            Assert.True(choose.IsPlaying("Choose"));
            Assert.Equal(1f, choose["Choose"].speed);

            // The drawing choice resets [choose] and [toplay] to "0", turns the player back on and
            // plays Choose backwards at speed -1. Prev then returns to the first stage.
            Click(bar + "10_button:drawing");
            Assert.Equal("0", ScenarioPlayer.global_vars["[choose]"]);
            Assert.Equal("0", ScenarioPlayer.global_vars["[toplay]"]);
            Assert.True(Until(() => scene.GetComponent<ScenarioPlayer>().enabled, 30));
            Assert.Equal(-1f, choose["Choose"].speed);

            Click(bar + "02_button:prev");
            Assert.Equal(0, ScenarioStages.Stage_Draw.Sequence);
            NoExceptions();
        }

        [Fact]
        public void InTheLiteAppAPhotoOpensTheLiteInfoViewThatShowsSharesAndDeletesIt()
        {
            // The app type is set to Lite before start, so the photo button opens the lite info
            // view.
            AppSettings.instance.appInfo.activeAppType = MageAppType.Lite;
            EnterMeadow(0);
            StartDrawing();
            string shots = Path.Combine(Application.persistentDataPath, "Screenshots");
            var shown = new List<bool>();
            Messenger.AddListener<MageAppUIViewMode, bool>(AppState.EventTypes.showUIView, (mode, made) => shown.Add(made));
            // Twenty frames after the tap, the screenshot folder still does not exist. When the
            // view shows, the folder holds one file and showUIView has reported a single created
            // view.
            Click("GUI/btn_photo");
            Step(20);
            Assert.False(Directory.Exists(shots));
            Assert.True(Until(() => GameObject.Find("Main Camera/UIContainer/infoUIViewLite(Clone)") != null, 60), Log());
            string file = Assert.Single(Directory.GetFiles(shots));
            Assert.Equal(new[] { true }, shown);
            const string view = "Main Camera/UIContainer/infoUIViewLite(Clone)/";
            SpriteRenderer pic = GameObject.Find(view + "Pic").GetComponent<SpriteRenderer>();
            Assert.True(Until(() => pic.sprite != null, 30));
            // The stored picture has the screen's size.
            Assert.Equal(new Vector2(Screen.width, Screen.height), new Vector2(pic.sprite.texture.width, pic.sprite.texture.height));

            // ShareWX receives that same file's path, and DelPic deletes the file and closes the
            // view.
            Click(view + "ShareWX");
            Assert.Contains(AndroidDevice.Calls, c => c.method == "shareWX" && Path.GetFullPath((string)c.args[0]) == file);
            Click(view + "DelPic");
            Assert.False(File.Exists(file));
            Assert.Null(GameObject.Find("Main Camera/UIContainer/infoUIViewLite(Clone)"));

            // The toolbar camera button opens the view again, and the folder once more holds a
            // single file.
            Click("GUI/AnimDrawGUI_New/04_button:camera");
            Assert.True(Until(() => GameObject.Find("Main Camera/UIContainer/infoUIViewLite(Clone)") != null, 30));
            Assert.Single(Directory.GetFiles(shots));
            NoExceptions();
        }

        [Fact]
        public void HomeOrTheBackKeyFadesOutOfTheDrawingAndReloadsTheGalleryAtItsBox()
        {
            EnterMeadow(2);
            // The drag makes box2$13 the drawing that starts.
            Drag(Middle, new Vector2(-200, 0), 5);
            Step(20);
            StartDrawing();
            // Home ends the game stage at once, fades past half within 10 frames and reloads the
            // scene. The gallery comes back centred on the same box.
            Click("GUI/AnimDrawGUI_New/01_button:home");
            Assert.False(ScenarioStages.Stage_Draw.IsGamestart);
            Step(10);
            Assert.True(MgScreenFaderController.alpha > 0.5f);
            Func<bool> gallery = () => GameObject.Find("Main Camera/gallery") != null && Gallery.transform.childCount == 30;
            Assert.True(Until(gallery, 60), Log());
            Assert.Equal("box2$13", Centred().name);

            Step(150);
            StartDrawing();
            // The Escape key, held for one frame and released, does the same. Past the first two
            // entries, Loaded shows the meadow loaded three times.
            Input.Press(KeyCode.Escape);
            Step();
            Input.Release(KeyCode.Escape);
            Step();
            Assert.False(ScenarioStages.Stage_Draw.IsGamestart);
            Assert.True(Until(gallery, 60), Log());
            Assert.Equal(new[] { Meadow, Meadow, Meadow }, SceneManager.Loaded.Skip(2));
            Assert.Equal("box2$13", Centred().name);
            NoExceptions();
        }

        [Fact]
        public void WithAnArCameraTheRunnerPutsTheChosenPictureOnItsPlanes()
        {
            // The PlayerPrefs entry "13" is set before start. Once in the scene, done2_1 is the
            // only completed picture shown.
            PlayerPrefs.SetString("13", "true");
            MiniGameRunner runner = null;
            // The AR variant of the scene: the runner draws on its own camera.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                // Each time the meadow loads, camera2 is wired to the runner's own child, and
                // runner is captured for the assertions.
                if (scene.name != Meadow) return;
                runner = GameObject.Find("GameController").GetComponent<MiniGameRunner>();
                runner.camera2 = runner.transform.Find("camera2").gameObject;
            };
            EnterMeadow(2);
            Assert.Equal(new[] { "done2_1" }, runner.completePic.Where(p => p.activeSelf).Select(p => p.name));
            // Dragging to the next box and tapping it makes drawing 13 current. The planes take
            // their textures at index 13, and DdDrawingPixel uses that drawing's A texture.
            Drag(Middle, new Vector2(-200, 0), 5);
            Step(20);
            Touch(TouchPhase.Began, Middle);
            Touch(TouchPhase.Ended, Middle);
            Input.SetTouches();
            Assert.True(runner.planeDraw.activeSelf);
            Assert.Equal(13, MiniGameRunner.drawNumber);
            Assert.Same(runner.myTextureShow[13], runner.planeShow.GetComponent<Renderer>().material.mainTexture);
            Assert.Same(runner.myTextureDraw[13], runner.planeDraw.transform.Find("Plane (1)").GetComponent<Renderer>().material.mainTexture);
            Assert.Same(runner.myTextureA[13], DdDrawingPixel.instance.Texture_A);
            // By the time the return button shows, the main camera is gone, camera2 is on and
            // there is no toolbar.
            Assert.True(Until(() => runner.returnBtn.activeSelf, 90));
            Assert.Null(GameObject.Find("Main Camera"));
            Assert.True(runner.camera2.activeSelf);
            Assert.Null(GameObject.Find("GUI/AnimDrawGUI_New"));
            NoExceptions();
        }

        [Fact]
        public void AfterTheLastDrawingDancingSingsItOnTheCarrotAndOnceTheDanceEndsUploadPublishesTheCanvasAsAJianbihuaAndTheNextDrawingStartsAtItsFirst()
        {
            // A signed-in account's token is stored before start, so the publish step can upload.
            PlayerPrefs.SetString("Token", Server.TokenFor(Server.AddAccount("13800000000", "123456").Mobile));
            EnterMeadow(2);
            StartDrawing();
            const string bar = "GUI/AnimDrawGUI_New/";
            // Cheat, next and cheat finish both stages of the drawing. Dancing then sets [toplay]
            // to "1" and clears the finished flag.
            Click(bar + "05_button:cheat");
            Click(bar + "03_button:next");
            Click(bar + "05_button:cheat");
            Step();
            Click(bar + "11_button:dancing");
            Assert.Equal("1", ScenarioPlayer.global_vars["[toplay]"]);
            Assert.Equal("0", ScenarioPlayer.global_vars["[choose]"]);
            Assert.False(ScenarioStages.Stage.isFinshDraw);
            // The carrot shows the choice's texture 12 and its hidden AR model's animator runs.
            Melrovik_ChooseAR choice = Melrovik_ChooseAR.instance;
            Assert.Same(choice.myTexture[12], choice.carrotPic.GetComponent<Renderer>().material.mainTexture);
            Assert.False(choice.iscarrot.activeSelf);
            Assert.True(choice.isARModel.transform.Find("carrot").GetComponent<Animator>().enabled);

            Animation dance = GameObject.Find("MainSceneObject/2_0/scene_ACT").GetComponent<Animation>();
            GameObject upload = choice.Shangchuan;
            bool held = false;
            // Each check asserts that upload and the dance never show together, and records
            // whether the carrot's collider was on while the dance played. The wait ends when
            // upload appears, bounded by 600.
            Assert.True(Until(() =>
            {
                Assert.False(upload.activeSelf && dance.isPlaying);
                held |= dance.isPlaying && choice.iscarrot.GetComponent<BoxCollider>().enabled;
                return upload.activeSelf;
            }, 600), Log());
            Assert.True(held);
            // Once the dance is over, the carrot's collider is off again.
            Assert.False(choice.iscarrot.GetComponent<BoxCollider>().enabled);

            // Shangchuan hides HuabiUI's parent and loads 4_Huazuofabu with the canvas as a
            // jianbihua texture and no m_strTrank.
            World.Click(HuabiUI.instance.gameObject, "Shangchuan");
            Assert.False(HuabiUI.instance.transform.parent.gameObject.activeSelf);
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "4_Huazuofabu"), Log());
            Texture2D shot = HuazuoManage.Instance.m_texture;
            Assert.Equal(UIhuozuozhanshiqu.ETagType.jianbihua, HuazuoManage.Instance.m_type);
            Assert.Null(HuazuoManage.Instance.m_strTrank);
            // Huabu, 800 × 600 units, one pixel a unit.
            Assert.InRange(shot.width, 795, 800);
            // A few pixels short is allowed on each side.
            Assert.InRange(shot.height, 595, 600);

            // Publish opens UIPublish, and BtnUp uploads and shows Success. The server stores one
            // painting with class 1 and topic 0.
            World.Click(DrawGameUI.instance.gameObject, "Fabujiemian/BtnPublish");
            UIPublish publish = DrawGameUI.instance.fabu.GetComponent<UIPublish>();
            Assert.True(Until(() => publish.gameObject.activeSelf), Log());
            Step();
            World.Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(Until(() => publish.success.activeSelf && Shown(publish.success.transform, "Success")), Log());
            Assert.Equal(new[] { 1, 0 }, new[] { Server.Paintings.Single().ClassId, Server.Paintings.Single().TopicId });

            // Back in the meadow, the next drawing starts at its first stage and Next lights up once that is done.
            World.Click(publish.gameObject, "BtnReturn");
            // After returning to the main window, the hub path leads back into the meadow, where
            // box2$13 is dragged to the centre and started.
            Assert.True(Until(() => Window("UIMainScene") != null), Log());
            Step();
            World.Click(Window("UIMainScene"), "BtnCenterCity");
            Jianbihua();
            Drag(Middle, new Vector2(-200, 0), 5);
            Step(20);
            StartDrawing();
            Assert.Equal(0, ScenarioStages.Stage_Draw.Sequence);
            Click(bar + "05_button:cheat");
            Assert.True(GameObject.Find(bar + "03_button:next").GetComponent<Renderer>().enabled);
            NoExceptions();
        }

        [Fact]
        public void HuabiUiKeepsItsArKeyShowsItsDialogsAndReturnsFromADrawingToTheGallery()
        {
            EnterMeadow(2);
            Transform huabi = HuabiUI.instance.transform;
            // The AR key starts on and is stored as 1 under jianbihuaARKey; a tap swaps the icon
            // and stores 0.
            Assert.True(Shown(huabi, "BtnAR/ImgAROn"));
            Assert.Equal(1, PlayerPrefs.GetInt("jianbihuaARKey"));
            World.Click(huabi.gameObject, "BtnAR");
            Assert.True(Shown(huabi, "BtnAR/ImgAROff") && !Shown(huabi, "BtnAR/ImgAROn"));
            Assert.Equal(0, PlayerPrefs.GetInt("jianbihuaARKey"));
            // Delete opens its confirmation, and Sure closes it.
            World.Click(huabi.gameObject, "BtnDelete");
            Assert.True(Shown(huabi, "DeleteAttention"));
            World.Click(huabi.gameObject, "DeleteAttention/BtnSure");
            Assert.False(Shown(huabi, "DeleteAttention"));

            // While a drawing runs, the AR button is hidden. Return loads the meadow a second
            // time, and the new HuabiUI still shows the AR key off.
            StartDrawing();
            Assert.False(Shown(huabi, "BtnAR"));
            World.Click(huabi.gameObject, "Return");
            Assert.True(Until(() => SceneManager.Loaded.Count(n => n == Meadow) == 2 && HuabiUI.instance != null), Log());
            Step();
            Assert.True(Shown(HuabiUI.instance.transform, "BtnAR/ImgAROff"));
            // After this return, the choice's BtnReturnKind is false.
            Assert.False(Melrovik_ChooseAR.instance.BtnReturnKind);
            NoExceptions();
        }

        /// <summary>Shows the lock of the third jianbihua box and taps it.</summary>
        static void TapLockedBox()
        {
            // CreatLock counts every box as free in this build (unLock = the number of boxes), so ResAllLock opens them
            // all; a box past the free ones keeps its lock, shown here as such a build would.
            Transform box = JianbihuaSupport.instance.transform.GetChild(2);
            box.Find("JianbihuaLock(Clone)").gameObject.SetActive(true);
            StoryTests.Touch(Camera.main.WorldToScreenPoint(box.position));
        }

        [Fact]
        public void JianbihuaLocksAskForSignInOrTheGateThenThePayPanelWhoseReturnVipAndPayLeaveTheBoxesUnpaid()
        {
            EnterMeadow();
            // On entry, no box shows its lock and every box takes taps.
            foreach (Transform box in JianbihuaSupport.instance.transform)
            {
                Assert.False(box.Find("JianbihuaLock(Clone)").gameObject.activeSelf);
                Assert.True(box.GetComponent<BoxCollider>().enabled);
            }
            // While signed out, the tap asks for sign-in and leaves the parent gate closed.
            TapLockedBox();
            Transform huabi = HuabiUI.instance.transform;
            Assert.True(Shown(huabi, "LoginAttention"));
            Assert.False(Shown(GameObject.Find("Canvas").transform, "UIPatriarchControl"));
            World.Click(huabi.gameObject, "LoginAttention/BtnClose");
            Assert.False(Shown(huabi, "LoginAttention"));

            // A stored token and user id for a new account take effect once the game restarts.
            string uid = Server.AddAccount("13800000002", "secret").UserId.ToString();
            PlayerPrefs.SetString("Token", Server.TokenFor(uid));
            PlayerPrefs.SetString("UserID", uid);
            Restart();
            EnterMeadow();
            // Package requests are counted so the failed purchase can be shown to add none.
            int packages = Server.Requests.Count(r => r.Path.EndsWith("/api/package"));
            Transform canvas = GameObject.Find("Canvas").transform;
            GameObject pay = canvas.Find("UINeedPay").gameObject;
            // Each locked tap opens the gate with ParentType 66 and disables every paying box's
            // collider. Each character of TxtNumShow found in digits is tapped as the button
            // numbered by its place, the first character being Btn1; the pay panel then opens.
            Func<GameObject> payAfterGate = () =>
            {
                TapLockedBox();
                Step();
                GameObject gate = canvas.Find("UIPatriarchControl").gameObject;
                Assert.True(gate.activeSelf);
                Assert.Equal(66, PlayerPrefs.GetInt("ParentType"));
                Assert.All(JianbihuaSupport.instance.PayingItem, b => Assert.False(b.GetComponent<BoxCollider>().enabled));
                const string digits = "一二三四五六七八九";
                foreach (char c in gate.transform.Find("TxtNumShow").GetComponent<Text>().text.Where(c => digits.IndexOf(c) >= 0))
                    World.Click(gate, "BtnAllNum/Btn" + (digits.IndexOf(c) + 1));
                Step();
                Assert.False(gate.activeSelf);
                Assert.True(pay.activeSelf);
                return pay;
            };
            payAfterGate();
            // The single-purchase price shows its 8 image, not the 20.
            Assert.True(Shown(pay.transform, "BG/PayBtn/BtnSingle/ImgNum/8") && !Shown(pay.transform, "BG/PayBtn/BtnSingle/ImgNum/20"));
            Assert.Equal("简笔画所有图案解锁", pay.transform.Find("BG/TxtMessage").GetComponent<Text>().text);
            // Closing the pay panel gives the paying boxes their colliders back.
            World.Click(pay, "BG/BtnReturn");
            Assert.False(pay.activeSelf);
            Assert.All(JianbihuaSupport.instance.PayingItem, b => Assert.True(b.GetComponent<BoxCollider>().enabled));

            // The VIP route swaps the pay panel for UIShop, and closing the shop also restores the
            // colliders.
            World.Click(payAfterGate(), "BG/PayBtn/BtnVIP");
            GameObject shop = canvas.Find("UIShop").gameObject;
            Assert.True(shop.activeSelf && !pay.activeSelf);
            World.Click(shop, "BG/BtnReturn");
            Assert.False(shop.activeSelf);
            Assert.All(JianbihuaSupport.instance.PayingItem, b => Assert.True(b.GetComponent<BoxCollider>().enabled));

            // The single purchase calls YouYouPay on the device with the pay point and the user
            // id. It fails, so the panel closes, the pay point stays 0 and no package request is
            // sent.
            World.Click(payAfterGate(), "BG/PayBtn/BtnSingle");
            Step(5);
            Assert.Equal("YouYouPay(PayingPoint_box_jianbihuaPackage:" + uid + ")", AndroidDevice.Calls.Last(c => c.method == "YouYouPay").ToString());
            Assert.Contains("购买失败！", Log());
            Assert.False(pay.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("PayingPoint_box_jianbihuaPackage"));
            Assert.Equal(packages, Server.Requests.Count(r => r.Path.EndsWith("/api/package")));
            NoExceptions();
        }
    }
}
