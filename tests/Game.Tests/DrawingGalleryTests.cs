using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine.InAppPurchases;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The drawing gallery of MEADOW#NOSOURCE: carousel, packs and locks, starting a drawing, the toolbar, photos.</summary>
    public class DrawingGalleryTests : World
    {
        const string Meadow = "MEADOW#NOSOURCE";
        const float Box = 300f;

        /// <summary>A flat box of the given size in world units (1 unit is 1 pixel on the main camera), with a collider.</summary>
        static GameObject Quad(string name, Transform parent, Vector3 position, float w, float h, bool collider = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0) } };
            go.AddComponent<MeshRenderer>();
            if (collider) go.AddComponent<BoxCollider>().size = new Vector3(w, h, 10);
            return go;
        }

        static GameObject Child(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>A toolbar widget "NN_<what>:<argument>" at x along the bottom of the screen.</summary>
        static GameObject Widget(GameObject bar, string name, float x, bool off = false)
        {
            GameObject w = Quad(name, bar.transform, new Vector3(x, -450, 0), 80, 80, false);
            w.AddComponent<SpriteGUIWidget>();
            w.AddComponent<WidgetWobbleReaction>();
            if (off) Quad("off", w.transform, Vector3.zero, 80, 80, false);
            return w;
        }

        /// <summary>The roots of MEADOW#NOSOURCE as the scene file holds them; all wake together once made.</summary>
        void BuildMeadow()
        {
            var roots = new List<GameObject>();
            GameObject Root(string name) { var go = new GameObject(name); go.SetActive(false); roots.Add(go); return go; }

            GameObject cam = Root("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -1000);
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 540;
            camera.farClipPlane = 2000;
            Child("Audio:music", cam.transform).AddComponent<AudioSource>();
            Child("UIContainer", cam.transform).transform.localPosition = new Vector3(0, 0, 500);
            GameObject ui = Child("mainUIView", cam.transform);
            for (int p = 0; p < 5; p++)
            {
                GameObject pack = Quad("pack" + p, ui.transform, new Vector3(-400 + 200 * p, 400, 900), 100, 60);
                Quad("rect", pack.transform, Vector3.zero, 100, 60, false);
                pack.AddComponent<MiniPackSelect>().packIndex = p;
            }

            GameObject sources = Root("GallerySources");
            sources.transform.position = new Vector3(0, 5000, 0);
            GameObject gallery = Child("gallery", cam.transform);
            gallery.transform.localPosition = new Vector3(0, 0, 1000);
            var controller = gallery.AddComponent<MiniGalleryController>();
            controller.lockItem = Quad("lockItem", sources.transform, new Vector3(0, 0, -1), Box, Box, false);
            controller.sourceBoxes = new GameObject[5];
            for (int p = 0; p < 5; p++)
            {
                controller.sourceBoxes[p] = Quad("box" + p, sources.transform, Vector3.zero, Box, Box);
                controller.sourceBoxes[p].tag = p.ToString();
            }

            GameObject drawings = Root("MainSceneObject");
            for (int i = 0; i < 30; i++)
            {
                GameObject item = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("DrawItem/" + i), drawings.transform);
                item.name = i / 6 + "_" + i % 6;
                item.SetActive(false);
            }

            GameObject gui = Root("GUI");
            gui.AddComponent<MouseEmulator>();
            gui.AddComponent<Screenshotter>();
            Child("CPAppBanner", gui.transform);
            Child("ChooseScriptMini", gui.transform, false).AddComponent<ChooseScriptMini>();
            Child("ContourAnalyzisSettings", gui.transform, false).AddComponent<ContourAnalyzisSettings>();
            GameObject bar = Child("AnimDrawGUI_New", gui.transform, false);
            bar.AddComponent<SpriteGUIController>();
            bar.AddComponent<Animation>().AddClip(new AnimationClip { name = "Choose", length = 0.5f }, "Choose");
            var reactions = bar.AddComponent<GUI_Reactions_New>();
            reactions.next = Child("hint", bar.transform).AddComponent<Animation>();
            reactions.next.AddClip(new AnimationClip { name = "next", length = 1f }, "next");
            Widget(bar, "01_button:home", -880);
            Widget(bar, "02_button:prev", -760, true);
            Widget(bar, "03_button:next", -640, true);
            Widget(bar, "04_button:camera", -520, true);
            Widget(bar, "05_button:cheat", -400);
            Widget(bar, "10_button:drawing", 640);
            Widget(bar, "11_button:dancing", 760);
            reactions.colorPen = new[]
            {
                Widget(bar, "06_pen:color=255,0,0", -200), Widget(bar, "07_pen:color=0,0,255", -80),
                Widget(bar, "08_pen:color=eraser", 40), Widget(bar, "09_pen:color=random", 160),
            };
            reactions.colorPen[3].AddComponent<WidgetSwirlReaction>();
            GameObject photo = Quad("btn_photo", gui.transform, new Vector3(880, 450, 0), 80, 80);
            photo.AddComponent<ValvitoTest>();
            var choice = gui.AddComponent<Melrovik_ChooseAR>();
            choice.isMainCamera = cam;
            choice.isARCamera = choice.camera2 = Child("ARCamera", gui.transform, false);
            choice.AnimGUI = bar;
            choice.MainSceneObject = drawings;
            choice.mainSceneObject = drawings.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
            choice.myTexture = choice.mainSceneObject.Select(m => new Texture2D(2, 2)).ToArray();
            choice.isARModel = Child("ARModel", gui.transform);
            Child("carrot", choice.isARModel.transform).AddComponent<Animator>();
            choice.iscarrot = Child("singer", gui.transform);
            choice.carrotPic = Quad("carrotPic", gui.transform, Vector3.zero, 10, 10, false);
            choice.AS_music = gui.AddComponent<AudioSource>();
            choice.AS_music2 = gui.AddComponent<AudioSource>();
            choice.objAnimations = new List<Animation>();

            GameObject game = Root("GameController");
            game.tag = "GameController";
            var runner = game.AddComponent<MiniGameRunner>();
            if (arScene)
            {
                runner.camera2 = Child("camera2", game.transform, false);
                runner.camera2.AddComponent<Camera>();
                runner.returnBtn = Child("return", game.transform, false);
                runner.planeShow = Quad("planeShow", game.transform, Vector3.zero, 10, 10, false);
                runner.planeDraw = Child("planeDraw", game.transform, false);
                var pixels = runner.planeDraw.AddComponent<DdDrawingPixel>();
                pixels.meshRender = Quad("Plane (1)", runner.planeDraw.transform, Vector3.zero, 10, 10, false).GetComponent<MeshRenderer>();
                pixels.allBrush = new[] { new Texture2D(64, 64) };
                pixels.slider = runner.planeDraw.AddComponent<UnityEngine.UI.Slider>();
                pixels.lTexture = new Texture2D(4, 4);
                runner.menuPic = drawings.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
                runner.completePic = runner.menuPic.Select(m => Child("done" + m.name, game.transform, false)).ToArray();
                Texture2D[] Textures() { return runner.menuPic.Select(m => new Texture2D(2, 2)).ToArray(); }
                runner.myTextureShow = Textures();
                runner.myTextureDraw = Textures();
                runner.myTextureA = Textures();
            }
            GameObject huabi = Root("HuabiUI");
            GameObject ar = Child("BtnAR", huabi.transform);
            Child("ImgAROn", ar.transform);
            Child("ImgAROff", ar.transform);
            huabi.AddComponent<HuabiUI>();
            Root("Yingdao").AddComponent<AudioSource>();

            foreach (GameObject root in roots) root.SetActive(true);
        }

        /// <summary>Whether the scene draws on an AR camera's plane (MiniGameRunner's camera2 and its planes).</summary>
        bool arScene;

        static MiniGalleryController Gallery { get { return GameObject.Find("Main Camera/gallery").GetComponent<MiniGalleryController>(); } }

        /// <summary>The box nearest the centre of the screen.</summary>
        static GameObject Centred()
        {
            return Gallery.transform.Cast<Transform>().OrderBy(t => Mathf.Abs(t.position.x)).First().gameObject;
        }

        /// <summary>The store's record of the packs bought (the others are not).</summary>
        static void Bought(params int[] packs)
        {
            string[] colours = { "blue", "red", "orange", "green", "purple" };
            for (int p = 0; p < 5; p++) InAppProducts.instance.SetUnlock("com.melrovik.drawing.mi." + colours[p], packs.Contains(p));
        }

        /// <summary>Opens the scene by its load, then waits until the gallery holds its boxes and takes taps.</summary>
        void EnterMeadow(params int[] unlockedPacks)
        {
            Bought(unlockedPacks);
            SceneManager.Declare(Meadow, BuildMeadow);
            SceneManager.LoadScene(Meadow);
            Step(2);
            Assert.True(GameObject.Find("Main Camera/gallery") != null, Log());
            Step(150);
        }

        static void Touch(TouchPhase phase, Vector2 at)
        {
            Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = at });
            Step();
        }

        /// <summary>A finger on the screen moved by the offset over some frames, then lifted.</summary>
        static void Drag(Vector2 from, Vector2 by, int frames)
        {
            Touch(TouchPhase.Began, from);
            for (int i = 1; i <= frames; i++) Touch(TouchPhase.Moved, from + by * i / frames);
            Touch(TouchPhase.Ended, from + by);
            Input.SetTouches();
            Step();
        }

        /// <summary>A mouse click on the object at the path, seen by the main camera.</summary>
        static void Click(string path) { StoryTests.Touch(Camera.main.WorldToScreenPoint(GameObject.Find(path).transform.position)); }

        static void NoExceptions() { Assert.False(EngineHost.Log.Any(l => l.Contains("] Exception: ")), Log()); }

        static readonly Vector2 Middle = new Vector2(960, 540);

        /// <summary>Taps the centred box and waits until the runner has shown the drawing's toolbar (or, if it should not start, for as long).</summary>
        static void StartDrawing(bool starts = true)
        {
            Touch(TouchPhase.Began, Middle);
            Touch(TouchPhase.Ended, Middle);
            Input.SetTouches();
            Assert.Equal(starts, Until(() => GameObject.Find("GUI/AnimDrawGUI_New") != null, 150));
            Step(3);
        }

        [Fact]
        public void FromTheHubTheGalleryRowsTheDrawingsByPackAndASwipeOrAPanSnapsToTheNextBox()
        {
            Bought();
            StartGame();
            CSingleton<UIManager>.Instance.OpenWindow("UI/UIyouyouhuayuan");
            AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
            Assert.True(Until(() => DownLoad.downLoadFinish && World.Window("UIyouyouhuayuan") != null && !voice.isPlaying), Log());
            SceneManager.Declare(Meadow, BuildMeadow);
            Step();
            World.Click(World.Window("UIyouyouhuayuan"), "BtnJianbihua");
            Assert.True(Until(() => GameObject.Find("Main Camera/gallery") != null && Gallery.transform.childCount == 30), Log());
            foreach (Transform box in Gallery.transform)
            {
                Transform drawing = box.GetChild(1);
                Assert.Equal(drawing.name[0].ToString(), box.tag);
                Assert.Equal("lockItem", box.GetChild(0).name);
                Assert.Empty(drawing.GetComponentsInChildren<Looker>(true));
            }
            Assert.Equal("box2$12", Centred().name);
            Assert.NotEmpty(GameObject.Find("MainSceneObject").transform.Find("2_0").GetComponentsInChildren<Looker>(true));
            Step(120);

            float x = Gallery.transform.localPosition.x;
            Drag(Middle, new Vector2(-200, 0), 5);
            Assert.True(Until(() => Gallery.transform.localPosition.x == x - 540f, 60));
            Assert.Equal("box2$13", Centred().name);

            Touch(TouchPhase.Began, Middle);
            for (int i = 1; i <= 25; i++) Touch(TouchPhase.Moved, Middle + new Vector2(6 * i, 0));
            Assert.InRange(Gallery.transform.localPosition.x - (x - 540f), 80f, 150f);
            Touch(TouchPhase.Ended, Middle + new Vector2(150, 0));
            Input.SetTouches();
            Assert.True(Until(() => Gallery.transform.localPosition.x == x, 60));
            Assert.Equal("box2$12", Centred().name);

            StoryTests.Touch(new Vector3(960 + 540, 540));
            Assert.True(Until(() => Gallery.transform.localPosition.x == x - 540f, 60));
            NoExceptions();
        }

        [Fact]
        public void APackButtonJumpsToItsPackAndTheGalleryReopensWhereItWasLeft()
        {
            EnterMeadow();
            Click("Main Camera/mainUIView/pack4");
            Assert.True(Until(() => !MiniGalleryController.isMovingPack && Centred().name == "box4$24", 60), Centred().name);
            Assert.False(GameObject.Find("Main Camera/mainUIView/pack4").GetComponent<Renderer>().enabled);
            Assert.Equal(new Vector3(1.2f, 1.2f, 1), GameObject.Find("Main Camera/mainUIView/pack4/rect").transform.localScale);
            Assert.True(GameObject.Find("Main Camera/mainUIView/pack2").GetComponent<Renderer>().enabled);
            Drag(Middle, new Vector2(-200, 0), 5);
            Assert.True(Until(() => Centred().name == "box4$25" && Centred().transform.position.x == 0f, 60));

            SceneManager.LoadScene(Meadow);
            Step(2);
            Assert.Equal(4, PlayerPrefs.GetInt("MG_packIdx"));
            Assert.Equal(1, PlayerPrefs.GetInt("MG_boxIdx"));
            Assert.True(Until(() => Gallery.transform.childCount == 30));
            Assert.Equal("box4$25", Centred().name);
            Assert.Equal(0f, Centred().transform.position.x);
            NoExceptions();
        }

        [Fact]
        public void ALockedBoxAsksForThePurchaseViewUntilItsPackIsBought()
        {
            EnterMeadow();
            var asked = new List<GameObject>();
            Messenger.AddListener<GameObject>(AppState.EventTypes.gfvCreateUIView, container => asked.Add(container));
            StartDrawing(false);
            Assert.Equal(new[] { GameObject.Find("Main Camera/UIContainer") }, asked);
            Assert.False(MiniGalleryController.isRunningItem);

            string orange = "com.melrovik.drawing.mi.orange";
            Messenger.Broadcast(AppState.EventTypes.iapActionComplete, IAPAction.Purchase, orange, false, "cancelled");
            Step();
            Assert.Equal("lockItem", Centred().transform.GetChild(0).name);
            InAppProducts.instance.SetUnlock(orange, true);
            Messenger.Broadcast(AppState.EventTypes.iapActionComplete, IAPAction.Purchase, orange, true, (string)null);
            Step();
            foreach (Transform box in Gallery.transform)
                Assert.Equal(box.tag != "2", box.GetChild(0).name == "lockItem");
            StartDrawing();
            Assert.Single(asked);
            NoExceptions();
        }

        [Fact]
        public void TheCentredBoxFadesOutAndTheRunnerSwapsTheGalleryForItsDrawing()
        {
            EnterMeadow(2);
            Touch(TouchPhase.Began, Middle);
            Touch(TouchPhase.Ended, Middle);
            Input.SetTouches();
            Assert.True(MiniGalleryController.isRunningItem);
            Step(30);
            Assert.InRange(MgScreenFaderController.alpha, 0.4f, 0.6f);
            Assert.NotNull(GameObject.Find("Main Camera/gallery"));

            Assert.True(Until(() => GameObject.Find("GUI/AnimDrawGUI_New") != null, 60), Log());
            foreach (string gone in new[] { "Main Camera/gallery", "Main Camera/mainUIView", "Main Camera/Audio:music", "GUI/CPAppBanner", "HuabiUI/BtnAR" })
                Assert.Null(GameObject.Find(gone));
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
            Click(bar + "07_pen:color=0,0,255");
            Assert.Equal(new Color32(0, 0, 255, 255), canvas.MarkerColor);
            Click(bar + "08_pen:color=eraser");
            Assert.True(canvas.MarkerIsEraser);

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
            Click(bar + "03_button:next");
            Assert.Equal(0, ScenarioStages.Stage_Draw.Sequence);
            Assert.False(next.GetComponent<Renderer>().enabled);
            Assert.True(next.transform.Find("off").gameObject.activeSelf);
            Assert.False(hint.IsPlaying("next"));

            Click(bar + "05_button:cheat");
            Assert.False(zone0.IsLiving);
            Assert.True(zone1.IsLiving);
            Assert.False(ScenarioStages.Stage.isFinshDraw);
            Assert.True(next.GetComponent<Renderer>().enabled);
            Assert.True(hint.IsPlaying("next"));
            Click(bar + "03_button:next");
            Assert.Equal(1, ScenarioStages.Stage_Draw.Sequence);
            Assert.True(zone1.enabled);
            Assert.False(zone0.enabled);
            Assert.False(GameObject.Find(bar + "02_button:prev").GetComponent<Renderer>().enabled);
            Assert.True(Until(() => GameObject.Find(bar + "02_button:prev").GetComponent<Renderer>().enabled, 15));

            Click(bar + "05_button:cheat");
            Assert.False(zone1.IsLiving);
            Assert.True(ScenarioStages.Stage.isFinshDraw);
            Assert.Equal("1", ScenarioPlayer.global_vars["[choose]"]);
            Step();
            Assert.False(scene.GetComponent<ScenarioPlayer>().enabled);
            Animation choose = GameObject.Find("GUI/AnimDrawGUI_New").GetComponent<Animation>();
            Assert.True(choose.IsPlaying("Choose"));
            Assert.Equal(1f, choose["Choose"].speed);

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
            AppSettings.instance.appInfo.activeAppType = MageAppType.Lite;
            EnterMeadow(0);
            StartDrawing();
            string shots = Path.Combine(Application.persistentDataPath, "Screenshots");
            var shown = new List<bool>();
            Messenger.AddListener<MageAppUIViewMode, bool>(AppState.EventTypes.showUIView, (mode, made) => shown.Add(made));
            Click("GUI/btn_photo");
            Step(20);
            Assert.False(Directory.Exists(shots));
            Assert.True(Until(() => GameObject.Find("Main Camera/UIContainer/infoUIViewLite(Clone)") != null, 60), Log());
            string file = Assert.Single(Directory.GetFiles(shots));
            Assert.Equal(new[] { true }, shown);
            const string view = "Main Camera/UIContainer/infoUIViewLite(Clone)/";
            SpriteRenderer pic = GameObject.Find(view + "Pic").GetComponent<SpriteRenderer>();
            Assert.True(Until(() => pic.sprite != null, 30));
            Assert.Equal(new Vector2(Screen.width, Screen.height), new Vector2(pic.sprite.texture.width, pic.sprite.texture.height));

            Click(view + "ShareWX");
            Assert.Contains(AndroidDevice.Calls, c => c.method == "shareWX" && Path.GetFullPath((string)c.args[0]) == file);
            Click(view + "DelPic");
            Assert.False(File.Exists(file));
            Assert.Null(GameObject.Find("Main Camera/UIContainer/infoUIViewLite(Clone)"));

            Click("GUI/AnimDrawGUI_New/04_button:camera");
            Assert.True(Until(() => GameObject.Find("Main Camera/UIContainer/infoUIViewLite(Clone)") != null, 30));
            Assert.Single(Directory.GetFiles(shots));
            NoExceptions();
        }

        [Fact]
        public void HomeFadesOutAndReloadsTheGalleryAtTheDrawingsBox()
        {
            EnterMeadow(2);
            Drag(Middle, new Vector2(-200, 0), 5);
            Step(20);
            StartDrawing();
            Click("GUI/AnimDrawGUI_New/01_button:home");
            Assert.False(ScenarioStages.Stage_Draw.IsGamestart);
            Step(10);
            Assert.True(MgScreenFaderController.alpha > 0.5f);
            Assert.True(Until(() => GameObject.Find("Main Camera/gallery") != null && Gallery.transform.childCount == 30, 60), Log());
            Assert.Equal(new[] { Meadow, Meadow }, SceneManager.Loaded);
            Assert.Equal("box2$13", Centred().name);
            NoExceptions();
        }

        [Fact]
        public void InSpeedModeATapLoadsTheBoxsDrawItemAndStartsIt()
        {
            Statue.IsSpeedSimpleDraw = true;
            EnterMeadow();
            Assert.Equal("box2$10", Centred().name);
            StartDrawing();
            GameObject item = GameObject.Find("MainSceneObject/10");
            Assert.NotNull(item.transform.Find("scene/zone0"));
            Assert.Contains(AndroidDevice.Calls, c => c.method == "umengEvent" && (string)c.args[0] == "10");
            NoExceptions();
        }

        [Fact]
        public void WithAnArCameraTheRunnerPutsTheChosenPictureOnItsPlanes()
        {
            PlayerPrefs.SetString("13", "true");
            arScene = true;
            EnterMeadow(2);
            MiniGameRunner runner = GameObject.Find("GameController").GetComponent<MiniGameRunner>();
            Assert.Equal(new[] { "done2_1" }, runner.completePic.Where(p => p.activeSelf).Select(p => p.name));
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
            Assert.True(Until(() => runner.returnBtn.activeSelf, 90));
            Assert.Null(GameObject.Find("Main Camera"));
            Assert.True(runner.camera2.activeSelf);
            Assert.Null(GameObject.Find("GUI/AnimDrawGUI_New"));
            NoExceptions();
        }

        [Fact]
        public void AfterTheLastDrawingDancingShowsItOnTheSingingCarrot()
        {
            EnterMeadow(2);
            StartDrawing();
            const string bar = "GUI/AnimDrawGUI_New/";
            Click(bar + "05_button:cheat");
            Click(bar + "03_button:next");
            Click(bar + "05_button:cheat");
            Step();
            Click(bar + "11_button:dancing");
            Assert.Equal("1", ScenarioPlayer.global_vars["[toplay]"]);
            Assert.Equal("0", ScenarioPlayer.global_vars["[choose]"]);
            Assert.False(ScenarioStages.Stage.isFinshDraw);
            Melrovik_ChooseAR choice = GameObject.Find("GUI").GetComponent<Melrovik_ChooseAR>();
            Assert.Same(choice.myTexture[12], choice.carrotPic.GetComponent<Renderer>().material.mainTexture);
            Assert.False(choice.iscarrot.activeSelf);
            Assert.True(choice.isARModel.transform.Find("carrot").GetComponent<Animator>().enabled);
            NoExceptions();
        }
    }
}
