using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>Pixel drawing, simple drawing in MEADOW#NOSOURCE (its locks, AR choice and upload), button groups and zoom.</summary>
    public class PixelSimpleDrawTests : World
    {
        const string Meadow = "MEADOW#NOSOURCE";

        static GameObject Root(string name, params Type[] types) { return new GameObject(name, types); }

        /// <summary>The object at a path under a parent, made with the objects on the way, with the components given.</summary>
        static GameObject At(Transform parent, string path, params Type[] types)
        {
            foreach (string name in path.Split('/'))
            {
                Transform t = parent.Find(name);
                if (t == null) (t = new GameObject(name).transform).SetParent(parent, false);
                parent = t;
            }
            foreach (Type type in types) parent.gameObject.AddComponent(type);
            return parent.gameObject;
        }

        /// <summary>An editor-wired button at a path: a click calls the method on the target.</summary>
        static void Wire(GameObject root, string path, Object target, string method, object arg = null)
        {
            GameObject go = At(root.transform, path);
            (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddPersistentListener(target, method, arg);
        }

        static Camera Cam(string name, float size, float z)
        {
            var c = Root(name, typeof(Camera)).GetComponent<Camera>();
            c.gameObject.tag = "MainCamera";
            c.orthographic = true;
            c.orthographicSize = size;
            c.transform.position = new Vector3(0, 0, z);
            return c;
        }

        /// <summary>Opens the drawing hub from the main window.</summary>
        static GameObject Hub()
        {
            Click(Window("UIMainScene"), "BtnCenterCity");
            Assert.True(Until(() => Window("UIyouyouhuayuan") != null && Window("UIInterim") == null), Log());
            Step();
            return Window("UIyouyouhuayuan");
        }

        void EnterPixelDraw()
        {
            StartGame();
            Click(Hub(), "BtnXiangsuhua");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "PixelDraw"), Log());
            Step();
        }

        /// <summary>Waits out the gallery's hold on taps after it opens, taps the centred picture with a finger and waits for its drawing.</summary>
        static MiniGameRunner TapPicture()
        {
            Step(125);
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                Input.SetTouches(new Touch { phase = phase, position = new Vector2(Screen.width / 2, Screen.height / 2) });
                Step();
            }
            Input.SetTouches();
            var runner = GameObject.Find("GameController").GetComponent<MiniGameRunner>();
            GameObject galleryCamera = GameObject.Find("Main Camera");
            Assert.True(Until(() => !galleryCamera.activeSelf && runner.camera2.activeSelf && runner.returnBtn.activeSelf), Log());
            return runner;
        }

        /// <summary>The screen point over a cell of the 18×17 drawing plane (3.6 × 3.4 units).</summary>
        static Vector3 Cell(Transform plane, int x, int y)
        {
            return Camera.main.WorldToScreenPoint(plane.position + new Vector3(-1.8f + (x + 0.5f) * 0.2f, -1.7f + (y + 0.5f) * 0.2f, 0));
        }

        [Fact]
        public void PixelDrawColoursCellsInsideTheShapeInTheChosenColourAndPublishesAsXiangsuhua()
        {
            EnterPixelDraw();
            MiniGameRunner runner = TapPicture();
            Assert.Equal(1, MiniGameRunner.drawNumber);
            Assert.Same(runner.myTextureA[1], DdDrawingPixel.instance.Texture_A);
            GameObject ui = GameObject.Find("UI");
            Transform colours = ui.transform.Find("Colors");
            Assert.True(Shown(colours, "Color1/On"));
            Texture2D canvas = DdDrawingPixel.instance.lTexture;
            Assert.Equal(new[] { 18, 17 }, new[] { canvas.width, canvas.height });
            Assert.Equal(FilterMode.Point, canvas.filterMode);

            Click(ui, "Colors/Color3");
            Assert.True(Shown(colours, "Color3/On") && Shown(colours, "Color1/Off"));
            Transform plane = runner.planeDraw.transform;
            StoryTests.Touch(Cell(plane, 6, 5));
            StoryTests.Touch(Cell(plane, 1, 1));
            StoryTests.Touch(Cell(plane, 14, 8));
            Assert.Equal(Color.red, canvas.GetPixel(6, 5));
            Assert.Equal(1, canvas.GetPixels().Count(c => c != Color.white));

            Click(ui, "BtnComplete");
            Assert.Equal("true", PlayerPrefs.GetString("1"));
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "4_Huazuofabu"), Log());
            Assert.Equal(UIhuozuozhanshiqu.ETagType.xiangsuhua, HuazuoManage.Instance.m_type);
            Assert.Same(canvas, HuazuoManage.Instance.m_texture);
            Assert.Null(HuazuoManage.Instance.m_strTrank);
            NoExceptions();
        }

        [Fact]
        public void PixelDrawOnAPadUsesThePadLayoutAddsLineTexturesRestartsOnlyWhenTheGuideVoiceIsSilentAndReturnsToTheHub()
        {
            Screen.width = 2048;
            Screen.height = 1536;
            try
            {
                EnterPixelDraw();
                GameObject pad = GameObject.Find("UIPad");
                Assert.Null(GameObject.Find("UI"));
                var draw = pad.GetComponent<DrawGameUIPixel>();
                Assert.Same(draw, DrawGameUIPixel.instance);
                Assert.Same(GameObject.Find("PlanePos/Pad/DrawPos").transform, draw.PlaneDraw.parent);
                Assert.Same(GameObject.Find("PlanePos/Pad/ReferencePos").transform, draw.PlaneReference.parent);
                Assert.Equal(new Vector3(0, -2f, 5), draw.PlaneDraw.position);

                Click(pad, "Tab2");
                Assert.True(draw.lineTextureButtons.gameObject.activeSelf && !draw.colorButtons.gameObject.activeSelf);
                Assert.Same(draw.lineTextureButtons, draw.scrollRect.content);
                Click(pad, "Lines/Line1");
                GameObject line = GameObject.Find("LineTexture1(Clone)");
                Assert.Same(line.transform, Object.FindObjectOfType<PlayerInputControllerPixel>().currLineTexture);
                Assert.Equal(new Vector3(0, 0, 7.5f), line.transform.position);

                AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
                GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().isLoginAudio();
                Click(pad, "BtnRestart");
                Step(2);
                Assert.Single(SceneManager.Loaded, n => n == "PixelDraw");
                Assert.True(Until(() => !voice.isPlaying));
                Click(pad, "BtnRestart");
                Assert.True(Until(() => SceneManager.Loaded.Count(n => n == "PixelDraw") == 2), Log());
                Assert.Null(GameObject.Find("LineTexture1(Clone)"));

                Click(TapPicture().returnBtn, "");
                Assert.True(Until(() => Window("UIyouyouhuayuan") != null && SceneManager.GetActiveScene().name == "1_main"), Log());
            }
            finally
            {
                Screen.width = 1920;
                Screen.height = 1080;
            }
            NoExceptions();
        }

        /// <summary>
        /// MEADOW#NOSOURCE's roots as its scene file would hold them: cameras, the canvas, 30 drawings (the fifth
        /// dances), the AR model and carrot, `GUI` (Melrovik_ChooseAR), HuabiUI, SimpleDrawSS, three pay boxes, the gate and
        /// pay panel under `Canvas` wired to the jianbihua calls, PayingControl and MiniGameRunner.
        /// </summary>
        static void BuildMeadow()
        {
            GameObject main = Cam("Main Camera", 270f, -1300f).gameObject;
            GameObject arCamera = Cam("ARCamera", 270f, -1300f).gameObject;
            arCamera.SetActive(false);
            GameObject huabu = Root("Huabu", typeof(BoxCollider));
            huabu.tag = "FreeDrawEdit";
            huabu.GetComponent<BoxCollider>().size = new Vector3(400, 300, 1);
            GameObject scene = Root("MainSceneObject");
            GameObject[] drawings = Enumerable.Range(0, 30).Select(i => At(scene.transform, "Drawing" + i)).ToArray();
            foreach (GameObject d in drawings) d.SetActive(false);
            drawings[4].AddComponent<GetAnimations>();
            At(drawings[4].transform, "Dance", typeof(Animation)).GetComponent<Animation>().AddClip(new AnimationClip { length = 10f }, "Dance");

            GameObject gui = Root("GUI", typeof(Melrovik_ChooseAR));
            var ar = gui.GetComponent<Melrovik_ChooseAR>();
            ar.isMainCamera = main;
            ar.isARCamera = arCamera;
            ar.camera2 = Root("DrawCamera");
            ar.AnimGUI = At(gui.transform, "AnimGUI");
            ar.MainSceneObject = scene;
            ar.isARModel = Root("ARModel");
            At(ar.isARModel.transform, "carrot", typeof(Animator));
            ar.iscarrot = Root("Carrot", typeof(BoxCollider));
            ar.iscarrot.transform.position = new Vector3(300, 200, 0);
            ar.AS_music = At(gui.transform, "Music", typeof(AudioSource)).GetComponent<AudioSource>();
            ar.AS_music2 = At(gui.transform, "Music2", typeof(AudioSource)).GetComponent<AudioSource>();
            ar.bg = ar.bg2 = Resources.Load<AudioClip>("Audio/Music");
            ar.carrotPic = Root("CarrotPic", typeof(MeshRenderer));
            ar.mainSceneObject = drawings;
            ar.myTexture = drawings.Select(d => new Texture2D(4, 4)).ToArray();
            ar.objAnimations = new List<Animation>();
            foreach (string panel in new[] { "AnimDrawGUI_New", "ChooseScriptMini", "ContourAnalyzisSettings", "Scenario" })
                At(gui.transform, panel).SetActive(false);
            Wire(gui, "BtnProject", ar, "ChangePic");
            Wire(gui, "BtnCamera", ar, "ChooseAR");

            GameObject ui = Root("UIRoot");
            GameObject huabi = At(ui.transform, "HuabiUI", typeof(HuabiUI));
            var hb = huabi.GetComponent<HuabiUI>();
            At(huabi.transform, "BtnAR/ImgAROn");
            At(huabi.transform, "BtnAR/ImgAROff");
            Wire(huabi, "BtnAR", hb, "BtnARControl");
            foreach (string dialog in new[] { "ARReturnSure", "DeleteAttention", "LoginAttention" }) At(huabi.transform, dialog).SetActive(false);
            Wire(huabi, "Return", hb, "BtnReturnOnClick");
            Wire(huabi, "ARReturn", hb, "OpenAndCloseARReturnSure", true);
            huabi.transform.Find("ARReturn").gameObject.SetActive(false);
            Wire(huabi, "ARReturnSure/BtnSure", hb, "BtnSureOnClick");
            Wire(huabi, "BtnDelete", hb, "OpenAndCloseDeleteAttention", true);
            Wire(huabi, "DeleteAttention/BtnSure", hb, "BtnDeleteSureOnClick");
            Wire(huabi, "LoginAttention/BtnClose", hb, "BtnOpenAndCloseLoginAttention", false);
            Wire(huabi, "Shangchuan", hb, "ShootScreen");
            (ar.Shangchuan = huabi.transform.Find("Shangchuan").gameObject).SetActive(false);

            var shot = Root("SimpleDrawSS", typeof(SimpleDrawSS)).GetComponent<SimpleDrawSS>();
            shot.MainSceneObject = scene.transform;
            shot.testFinish = new Material(Shader.Find("Unlit/Texture"));
            shot.testUI = huabi;

            GameObject boxes = Root("PayingItems", typeof(JianbihuaSupport));
            for (int i = 0; i < 3; i++)
            {
                GameObject box = At(boxes.transform, "jianbihua" + i, typeof(BoxCollider));
                box.transform.position = new Vector3(-120 + 120 * i, -230, -10);
                box.transform.localScale = new Vector3(80, 80, 1);
            }
            Transform canvas = Root("Canvas").transform;
            canvas.gameObject.SetActive(false);
            foreach (string panel in new[] { "UIPatriarchControl", "UINeedPay" })
                Object.Instantiate(Resources.Load<GameObject>(panel), canvas).name = panel;
            var pay = canvas.Find("UINeedPay").GetComponent<UINeedPay>();
            Button single = canvas.Find("UINeedPay/BG/PayBtn/BtnSingle").GetComponent<Button>();
            single.onClick = new Button.ButtonClickedEvent();
            single.onClick.AddPersistentListener(pay, "BtnJianbihuaSigleOnClick", null);
            foreach (Transform panel in canvas) panel.gameObject.SetActive(false);
            canvas.gameObject.SetActive(true);
            Root("PayingControl", typeof(PayingControl));
            Root("MiniGameRunner", typeof(MiniGameRunner));
        }

        /// <summary>Starts the game and, once the scene bundle is down, enters MEADOW#NOSOURCE from the hub.</summary>
        void EnterMeadow()
        {
            StartGame();
            Assert.True(Until(() => DownLoad.downLoadFinish), Log());
            SceneManager.Declare(Meadow, BuildMeadow);
            Click(Hub(), "BtnJianbihua");
            Assert.True(Until(() => JianbihuaSupport.instance != null && JianbihuaSupport.instance.PayingItem.Count == 3), Log());
            Step();
        }

        /// <summary>The gallery's choice of the fifth drawing: Run shows it and its dance starts.</summary>
        static GameObject Pick()
        {
            GameObject drawing = GameObject.Find("MainSceneObject").transform.Find("Drawing4").gameObject;
            Object.FindObjectOfType<MiniGameRunner>().Run(drawing, GameObject.Find("GUI").transform.Find("Scenario").gameObject, 0.1f, 0.1f);
            Assert.True(Until(() => drawing.activeSelf), Log());
            Step();
            return drawing;
        }

        static void NoExceptions()
        {
            string thrown = string.Join("\n", EngineHost.Log.Where(l => l.Contains("] Exception: ")));
            Assert.True(thrown.Length == 0, thrown);
        }

        static bool Shown(Transform root, string path) { return root.Find(path).gameObject.activeSelf; }

        [Fact]
        public void SimpleDrawGoesIntoArAndBackShowsUploadOnceTheDanceEndsAndPublishesTheCanvasAsJianbihua()
        {
            EnterMeadow();
            Animation dance = Pick().GetComponentInChildren<Animation>();
            var ar = Melrovik_ChooseAR.instance;
            GameObject gui = GameObject.Find("GUI");
            Transform huabi = HuabiUI.instance.transform;

            Click(gui, "BtnProject");
            Assert.Same(ar.myTexture[4], ar.carrotPic.GetComponent<MeshRenderer>().material.mainTexture);
            Assert.False(ar.iscarrot.activeSelf);

            Click(gui, "BtnCamera");
            Step(2);
            Assert.True(Melrovik_ChooseAR.Is_ARCamera);
            Assert.True(ar.isARCamera.activeSelf && ar.iscarrot.activeSelf && Shown(huabi, "ARReturn"));
            Assert.False(ar.isMainCamera.activeSelf || ar.MainSceneObject.activeSelf || ar.camera2.activeSelf || Shown(huabi, "Return"));
            Assert.False(ar.isARModel.transform.Find("carrot").GetComponent<Animator>().enabled);

            Click(huabi.gameObject, "ARReturn");
            Assert.True(Shown(huabi, "ARReturnSure"));
            Click(huabi.gameObject, "ARReturnSure/BtnSure");
            Assert.False(Melrovik_ChooseAR.Is_ARCamera || Shown(huabi, "ARReturnSure") || ar.isARCamera.activeSelf || ar.iscarrot.activeSelf);
            Assert.True(ar.isMainCamera.activeSelf && ar.MainSceneObject.activeSelf && Shown(huabi, "Return"));
            Assert.True(ar.isARModel.transform.Find("carrot").GetComponent<Animator>().enabled);

            GameObject upload = ar.Shangchuan;
            bool held = false;
            Assert.True(Until(() =>
            {
                Assert.False(upload.activeSelf && dance.isPlaying);
                held |= dance.isPlaying && ar.iscarrot.GetComponent<BoxCollider>().enabled;
                return upload.activeSelf;
            }, 600), Log());
            Assert.True(held);
            Assert.False(ar.iscarrot.GetComponent<BoxCollider>().enabled);

            Click(huabi.gameObject, "Shangchuan");
            Assert.False(huabi.parent.gameObject.activeSelf);
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "4_Huazuofabu"), Log());
            Texture2D shot = HuazuoManage.Instance.m_texture;
            Assert.Equal(UIhuozuozhanshiqu.ETagType.jianbihua, HuazuoManage.Instance.m_type);
            Assert.Null(HuazuoManage.Instance.m_strTrank);
            // The canvas, 400 × 300 units seen at 2 pixels a unit.
            Assert.InRange(shot.width, 799, 800);
            Assert.InRange(shot.height, 599, 600);
            NoExceptions();
        }

        [Fact]
        public void HuabiUiKeepsItsArKeyShowsItsDialogsAndReturnsToTheGalleryFromADrawingAndToTheHubFromTheGallery()
        {
            EnterMeadow();
            Transform huabi = HuabiUI.instance.transform;
            Assert.True(Shown(huabi, "BtnAR/ImgAROn"));
            Assert.Equal(1, PlayerPrefs.GetInt("jianbihuaARKey"));
            Click(huabi.gameObject, "BtnAR");
            Assert.True(Shown(huabi, "BtnAR/ImgAROff") && !Shown(huabi, "BtnAR/ImgAROn"));
            Assert.Equal(0, PlayerPrefs.GetInt("jianbihuaARKey"));
            Click(huabi.gameObject, "BtnDelete");
            Assert.True(Shown(huabi, "DeleteAttention"));
            Click(huabi.gameObject, "DeleteAttention/BtnSure");
            Assert.False(Shown(huabi, "DeleteAttention"));

            Pick();
            Click(huabi.gameObject, "Return");
            Assert.True(Until(() => SceneManager.Loaded.Count(n => n == Meadow) == 2 && HuabiUI.instance != null), Log());
            Step();
            huabi = HuabiUI.instance.transform;
            Assert.True(Shown(huabi, "BtnAR/ImgAROff"));
            Assert.False(Melrovik_ChooseAR.instance.BtnReturnKind);
            Click(huabi.gameObject, "Return");
            Assert.True(Until(() => GameObject.Find("UIyouyouhuayuan(Clone)") != null), Log());
            Assert.Equal("1_main", SceneManager.GetActiveScene().name);
            NoExceptions();
        }

        /// <summary>Shows the lock of the third box and taps it.</summary>
        static void TapLockedBox()
        {
            // CreatLock counts every box as free in this build (unLock = the number of boxes), so ResAllLock opens them
            // all; a box past the free ones keeps its lock, shown here as such a build would.
            Transform box = JianbihuaSupport.instance.transform.GetChild(2);
            box.Find("JianbihuaLock(Clone)").gameObject.SetActive(true);
            StoryTests.Touch(Camera.main.WorldToScreenPoint(box.position));
        }

        [Fact]
        public void JianbihuaLocksCoverTheBoxesAndALockedBoxAsksForSignInOrTheGateAndPayWhichStaysUnpaid()
        {
            EnterMeadow();
            foreach (Transform box in JianbihuaSupport.instance.transform)
            {
                Assert.False(box.Find("JianbihuaLock(Clone)").gameObject.activeSelf);
                Assert.True(box.GetComponent<BoxCollider>().enabled);
            }
            TapLockedBox();
            Transform huabi = HuabiUI.instance.transform, canvas = GameObject.Find("Canvas").transform;
            Assert.True(Shown(huabi, "LoginAttention"));
            Assert.False(Shown(canvas, "UIPatriarchControl"));
            Click(huabi.gameObject, "LoginAttention/BtnClose");
            Assert.False(Shown(huabi, "LoginAttention"));

            string uid = Server.AddAccount("13800000002", "secret").UserId.ToString();
            PlayerPrefs.SetString("Token", Server.TokenFor(uid));
            PlayerPrefs.SetString("UserID", uid);
            Restart();
            EnterMeadow();
            int packages = Server.Requests.Count(r => r.Path.EndsWith("/api/package"));
            TapLockedBox();
            canvas = GameObject.Find("Canvas").transform;
            Step();
            GameObject gate = canvas.Find("UIPatriarchControl").gameObject;
            Assert.True(gate.activeSelf);
            Assert.False(Shown(HuabiUI.instance.transform, "LoginAttention"));
            Assert.Equal(66, PlayerPrefs.GetInt("ParentType"));
            Assert.All(JianbihuaSupport.instance.PayingItem, b => Assert.False(b.GetComponent<BoxCollider>().enabled));
            const string digits = "一二三四五六七八九";
            foreach (char c in gate.transform.Find("TxtNumShow").GetComponent<Text>().text.Where(c => digits.IndexOf(c) >= 0))
                Click(gate, "BtnAllNum/Btn" + (digits.IndexOf(c) + 1));
            Step();
            Assert.False(gate.activeSelf);
            GameObject pay = canvas.Find("UINeedPay").gameObject;
            Assert.True(pay.activeSelf && Shown(pay.transform, "BG/PayBtn/BtnSingle/ImgNum/8"));
            Assert.False(Shown(pay.transform, "BG/PayBtn/BtnSingle/ImgNum/20"));
            Assert.Equal("简笔画所有图案解锁", pay.transform.Find("BG/TxtMessage").GetComponent<Text>().text);

            Click(pay, "BG/PayBtn/BtnSingle");
            Step(5);
            Assert.Equal("YouYouPay(PayingPoint_box_jianbihuaPackage:" + uid + ")", AndroidDevice.Calls.Last(c => c.method == "YouYouPay").ToString());
            Assert.Contains("购买失败！", Log());
            Assert.False(pay.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("PayingPoint_box_jianbihuaPackage"));
            Assert.Equal(packages, Server.Requests.Count(r => r.Path.EndsWith("/api/package")));
            NoExceptions();
        }

        [Fact]
        public void ButtonGroupsEnlargeOneButtonAtATimeAndPenListsSlideOnlyTheChosenPenOut()
        {
            GameObject Bar(string name) { GameObject g = Root(name); g.SetActive(false); return g; }
            GameObject bar = Bar("Bar"), high = Bar("High"), pixel = Bar("PixelBar"), pens = Bar("Pens");
            bar.AddComponent<ButtonGroup>().isUseChild = true;
            pixel.AddComponent<PixelButtonGroup>();
            for (int i = 0; i < 3; i++)
            {
                At(bar.transform, "Btn" + i, typeof(GameButton));
                At(high.transform, "Btn" + i, typeof(GameButton));
                At(pixel.transform, "Btn" + i + "/Icon", typeof(Button));
                At(pixel.transform, "Btn" + i + "/Tip", typeof(Button));
                At(pixel.transform, "Btn" + i, typeof(Button));
                At(pens.transform, "Pen" + i, typeof(Button));
            }
            high.AddComponent<ButtonHight>().m_btns = high.GetComponentsInChildren<GameButton>(true);
            pens.AddComponent<BtnListAction>().btnAction = BtnAction.PenMove;
            foreach (GameObject g in new[] { bar, high, pixel, pens }) g.SetActive(true);
            Step();

            foreach (var (root, path) in new[] { (bar, "Btn{0}"), (high, "Btn{0}"), (pixel, "Btn{0}/Tip") })
            {
                Func<int, Animation> anim = i => root.transform.Find(string.Format(path, i)).GetComponent<Animation>();
                Click(root, string.Format(path, 0));
                Assert.True(anim(0).IsPlaying("BigBtnAnimation"));
                Step(20);
                Click(root, string.Format(path, 1));
                Assert.True(anim(0).IsPlaying("SmallBtnAnimation"));
                Assert.True(anim(1).IsPlaying("BigBtnAnimation"));
                Assert.Null(anim(2));
                Step(20);
                Click(root, string.Format(path, 1));
                Assert.False(anim(0).isPlaying || anim(1).isPlaying);
            }

            Click(pens, "Pen2");
            Animation pen2 = pens.transform.Find("Pen2").GetComponent<Animation>();
            Assert.True(pen2.IsPlaying("PenOn"));
            Click(pens, "Pen0");
            Assert.True(pen2.IsPlaying("PenOff"));
            Assert.True(pens.transform.Find("Pen0").GetComponent<Animation>().IsPlaying("PenOn"));
            Step(10);
            pens.GetComponent<BtnListAction>().CloseAllBtn();
            Assert.True(pens.transform.Find("Pen0").GetComponent<Animation>().IsPlaying("PenOff"));
        }

        /// <summary>Two fingers, each moved half of `apart` pixels away from the other, for one frame.</summary>
        static void Pinch(float apart)
        {
            Input.SetTouches(new Touch { position = new Vector2(760 - apart / 2, 540), deltaPosition = new Vector2(-apart / 2, 0), phase = TouchPhase.Moved },
                new Touch { position = new Vector2(1160 + apart / 2, 540), deltaPosition = new Vector2(apart / 2, 0), phase = TouchPhase.Moved });
            Step();
            Input.SetTouches();
            Step();
        }

        /// <summary>One finger put down at a point, then held at another.</summary>
        static void Drag(Vector2 from, Vector2 to)
        {
            Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
            Step();
            Input.SetTouches(new Touch { position = to, phase = TouchPhase.Moved });
            Step();
        }

        [Fact]
        public void ZoomScreenPinchZoomsWithinItsLimitsPansWithinTheZoomAndSwitchedOffRecentres()
        {
            Camera cam = Cam("Main Camera", 5.38f, -10f);
            var zoom = cam.gameObject.AddComponent<ZoomScreen>();
            Step();
            Pinch(100);
            Assert.Equal(5.38f, cam.orthographicSize);
            zoom.setZoom(true);
            Pinch(100);
            Assert.Equal(4.38f, cam.orthographicSize, 3);
            Pinch(500);
            Assert.Equal(3f, cam.orthographicSize);

            Drag(new Vector2(960, 540), new Vector2(1152, 540));
            Assert.Equal(-0.05f, cam.transform.position.x, 3);
            Step(200);
            Assert.Equal(-2.38f * 1.75f, cam.transform.position.x, 3);
            Input.SetTouches();
            Pinch(-300);
            Assert.Equal(5.38f, cam.orthographicSize);
            Assert.Equal(0f, cam.transform.position.x);

            Pinch(300);
            Drag(new Vector2(960, 540), new Vector2(960, 740));
            Step(2);
            Assert.True(cam.transform.position.y < 0);
            zoom.setZoom(false);
            Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
            Assert.Equal(5.38f, cam.orthographicSize);
        }
    }
}
