using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The roots of the FreeDraw and 4_Huazuofabu scenes, made as the scene files would hold them: the camera, the music, the
    /// board (layer 9, FreeDrawEdit), DdDrawing with its two sketchpads (layer 31), the input controller, the sticker
    /// holder, the camera canvas and the DrawGameUI roots with their sidebar, panels and publish panel. Declare() hands
    /// them to the scene list; pixel and simple drawing reuse Publish.
    /// </summary>
    public static class DrawingScenes
    {
        public static readonly string[] Roots = { "UI", "PadUI", "UIAppreciate", "UIAppreciatePad" };

        public static void Declare()
        {
            SceneManager.Declare(SceneName.Ziyouhua, FreeDraw);
            SceneManager.Declare("4_Huazuofabu", Publish);
        }

        public static void FreeDraw()
        {
            DdDrawing dd = Common();
            foreach (string name in Roots) Ui(name, false, dd);
        }

        public static void Publish()
        {
            Ui("UI", true, Common());
            new GameObject("Huazuofabu", typeof(Huazuofabu));
        }

        public static Texture2D Tex(int w, int h, Color c)
        {
            var t = new Texture2D(w, h);
            t.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
            return t;
        }

        /// <summary>The object at a path under a parent, made as needed, with the given components added.</summary>
        static GameObject Obj(Transform parent, string path, params Type[] types)
        {
            Transform t = parent;
            foreach (string part in path.Split('/'))
            {
                Transform c = t.Find(part);
                if (c == null)
                {
                    c = new GameObject(part) { layer = parent.gameObject.layer }.transform;
                    c.SetParent(t, false);
                }
                t = c;
            }
            foreach (Type type in types) t.gameObject.AddComponent(type);
            return t.gameObject;
        }

        static T C<T>(Transform r, string path, params Type[] more) where T : Component
        {
            return Obj(r, path, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
        }

        static T Sketchpad<T>(string name, Transform parent) where T : Sketchpad
        {
            var go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider)) { layer = 31 };
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        static DdDrawing Common()
        {
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.GetComponent<Camera>().orthographic = true;
            camera.transform.position = new Vector3(0, 0, -10);
            var board = new GameObject("Board", typeof(BoxCollider)) { layer = 9, tag = "FreeDrawEdit" };
            board.transform.position = new Vector3(0, 0, 0.5f);
            board.GetComponent<BoxCollider>().size = new Vector3(16, 9, 0.1f);
            new GameObject("StickerPos");
            new GameObject("Audio", typeof(AudioSource));

            var drawing = new GameObject("DdDrawing");
            drawing.transform.position = Vector3.forward;
            var dd = drawing.AddComponent<DdDrawing>();
            dd.allSketchpad = new Sketchpad[] { Sketchpad<BackroundSketchpad>("Background", drawing.transform), Sketchpad<StampSketchpad>("Stamp", drawing.transform) }.ToList();
            dd.stampSketchpad = dd.allSketchpad[1];
            dd.cavasSketchpad = Sketchpad<Sketchpad>("CameraCanvas", null);
            dd.allSketchpadColliders = new System.Collections.Generic.List<Collider>();
            dd.DrawCourse = new System.Collections.Generic.List<string>();
            dd.allBrush = new[] { Tex(80, 80, Color.white), Tex(80, 80, new Color(1, 1, 1, 0.5f)) };
            var stamps = new GameObject("Stamps").AddComponent<Stamps>();
            stamps.stampKind = StampKind.Order;
            stamps.allStamp = new[] { Tex(16, 16, Color.green), Tex(16, 16, new Color(1, 1, 0)) };
            dd.stampIcon = new[] { stamps };
            dd.allCavas = new[] { Color.white, Color.blue }.Select(c => Sprite.Create(Tex(4, 4, c), new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();
            dd.allCavasObj = new[] { new GameObject("Cavas", typeof(Image)).GetComponent<Image>() }.ToList();
            dd.DrawEdiMaterial = new Material(Shader.Find("Unlit/Texture"));
            dd.customMaterial = new Material(Shader.Find("Unlit/Texture"));
            dd.kila = new GameObject("Kila", typeof(ParticleSystem));
            dd.ARcamera = new GameObject("ARCamera", typeof(Camera));
            dd.ARcamera.SetActive(false);

            var input = new GameObject("PlayerInput").AddComponent<PlayerInputController>();
            input.CurrSketchapadDraw = dd.allSketchpad[1];
            input.uiAinm = input.gameObject.AddComponent<Animation>();
            input.uiAinm.AddClip(new AnimationClip { length = 0.5f }, "DoIn");
            return dd;
        }

        static void Ui(string name, bool fabuing, DdDrawing dd)
        {
            var root = new GameObject(name) { layer = 5 };
            var ui = root.AddComponent<DrawGameUI>();
            Transform r = root.transform;
            Func<string, GameObject> hidden = path => { GameObject g = Obj(r, path); g.SetActive(false); return g; };
            ui.fabuing = fabuing;
            ui.sidebar = Obj(r, "Sidebar", typeof(Animation));
            foreach (string pen in new[] { "pencil", "crayon", "markPen" })
            {
                GameObject list = Obj(r, "Sidebar/penList/Scroll View/Viewport/" + pen, typeof(BtnListAction));
                for (int i = 0; i < 3; i++) Obj(list.transform, "Pen" + i, typeof(Image), typeof(Button));
                list.SetActive(pen == "pencil");
            }
            Obj(r, "Sidebar/penList/Scroll View", typeof(ScrollRect)).GetComponent<ScrollRect>().content = (RectTransform)r.Find("Sidebar/penList/Scroll View/Viewport/pencil");
            for (int i = 0; i < 2; i++) Obj(r, "Sidebar/Brush/BrushList/Btn" + i, typeof(Button));
            foreach (string button in new[] { "BrushList/Btn0", "BrushList/Btn1", "BtnChangeDrawKind", "BtnCustomCavas" })
            {
                Obj(r, "Sidebar/Brush/" + button + "/On");
                hidden("Sidebar/Brush/" + button + "/Off");
            }
            r.Find("Sidebar/Brush/BrushList").gameObject.AddComponent<BtnListAction>().btnAction = BtnAction.OnAndOffSprite;
            ui.scrollRect = C<ScrollRect>(r, "Scroll");
            ui.burshButtons = (RectTransform)Obj(r, "Scroll/Brushes").transform;
            ui.colorButtons = (RectTransform)Obj(r, "Scroll/Colors/List").transform;
            ui.stampButtons = (RectTransform)Obj(r, "Scroll/Stamps").transform;
            ui.drawCavas = (RectTransform)Obj(r, "DrawCavas").transform;
            ui.burshSize = C<Slider>(r, "BrushSize");
            ui.burshSize.value = 0.5f;
            ui.eraserSize = C<Slider>(r, "EraserSize");
            ui.BtnOpenAndClose = C<Button>(r, "BtnOpenAndClose");
            ui.returnButton = C<Button>(r, "BtnReturn");
            ui.penColor = (RectTransform)Obj(r, "PenColor").transform;
            Color[] colors = { Color.black, Color.red, Color.blue };
            for (int i = 0; i < colors.Length; i++) C<Image>(r, "PenColor/Color" + i + "/Image").color = colors[i];
            foreach (Transform c in ui.penColor) c.gameObject.AddComponent<Image>();

            ui.ownColor = hidden("OwnColor");
            var own = ui.ownColor.AddComponent<OwnColor>();
            own.objTex = Tex(8, 8, Color.white);
            own.ownColorMaterial = new Material(Shader.Find("Unlit/Texture"));
            own.meshImage = Obj(r, "OwnColor/Palette", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
            own.meshImage.tag = "OwnColor";
            own.meshImage.transform.localPosition = new Vector3(0, 0, 0.2f);
            own.saveColorButton = new[] { 0, 1 }.Select(i => C<Button>(r, "OwnColor/Save" + i, typeof(Image))).ToArray();
            own.colorView = C<Image>(r, "OwnColor/View");
            own.colorSlider = C<Slider>(r, "OwnColor/Hue");
            Obj(r, "OwnColor/Hue/Background", typeof(Image));

            ui.frames = new[] { hidden("Frames/Frame0"), hidden("Frames/Frame1") };
            ui.huakuang = Obj(r, "Huakuang");
            ui.makeCavas = Obj(r, "MakeCavas");
            ui.trueEdiUI = hidden("TrueEdiUI");
            ui.stickerPanel = Obj(r, "StickerPanel");
            foreach (string part in new[] { "Panel/layoutGroup", "LR", "Interface" }) Obj(r, "StickerPanel/" + part);
            ui.biankuangPanel = Obj(r, "BiankuangPanel/Panel/layoutGroup").transform.parent.parent.gameObject;
            ui.fabujiemian = hidden("Fabujiemian");
            ui.bianjijiemian = hidden("Bianjijiemian");
            foreach (string part in new[] { "tiezhi/Select", "biankuang/Select" }) Obj(r, "Bianjijiemian/" + part);
            ui.fakeButtons = hidden("FakeButtons");
            ui.testFinish = new Material(Shader.Find("Unlit/Texture"));
            ui.tesrImage = Obj(r, "TestImage");
            ui.shootRect = hidden("ShootRect");
            foreach (string part in new[] { "PlayTest", "ReturnAttention", "Yindao" }) hidden(part);
            Obj(r, "shadow", typeof(Image));
            Obj(r, "Frame");

            ui.fabu = hidden("fabu");
            var publish = ui.fabu.AddComponent<UIPublish>();
            publish.buttons = Obj(r, "fabu/buttons");
            publish.upButton = C<GameButton>(r, "fabu/buttons/BtnUp");
            publish.success = hidden("fabu/success");
            publish.reTry = C<GameButton>(r, "fabu/success/BtnRetry");
            Obj(r, "fabu/success/Success");
            hidden("fabu/success/Defeate");
            publish.show = hidden("fabu/show");
            publish.Uping = hidden("fabu/Uping");
            publish.UpFinish = hidden("fabu/UpFinish");
            publish.NeedLoad = hidden("fabu/NeedLoad");
            publish.noWifi = hidden("fabu/noWifi");
            if (name == "UI")
            {
                dd.sliderBrush = ui.burshSize;
                dd.sliderEraser = ui.eraserSize;
            }
        }
    }

    /// <summary>Free drawing: setup, strokes, tools, stamps, stickers, finish, publish, local save, replay and return.</summary>
    public class FreeDrawTests : GalleryWorld, IDisposable
    {
        readonly CultureInfo culture = CultureInfo.CurrentCulture;

        public FreeDrawTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            DrawingScenes.Declare();
        }

        void IDisposable.Dispose()
        {
            CultureInfo.CurrentCulture = culture;
            Screen.width = 1920;
            Screen.height = 1080;
            Dispose();
        }

        static DdDrawing Dd { get { return DdDrawing.instance; } }
        static DrawGameUI Ui { get { return DrawGameUI.instance; } }
        static Sketchpad Pad(int i) { return DdDrawing.instance.allSketchpad[i]; }

        /// <summary>The pad's pixel under a point of the board (the pads span 40.96 by 20.48 units, 50 px a unit).</summary>
        static Color32 Px(Sketchpad pad, float x, float y = 0.01f)
        {
            return pad.Sketchpad_T.GetPixel((int)(x * 50 + 1024), (int)(y * 50 + 512));
        }

        /// <summary>How many pixels of the pad's column under x are painted.</summary>
        static int Painted(Sketchpad pad, float x)
        {
            int px = (int)(x * 50 + 1024);
            return Enumerable.Range(0, pad.Sketchpad_T.height).Count(y => pad.Sketchpad_T.GetPixel(px, y).a > 0);
        }

        static bool Clear(Sketchpad pad) { return pad.Sketchpad_T.GetPixels().All(c => c.a == 0); }

        static void Mouse(float x, float y) { Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)); }

        /// <summary>Presses at the first point of the board, moves through the others and lets go (y 0.01).</summary>
        static void Drag(params float[] xs)
        {
            Mouse(xs[0], 0.01f);
            Input.Press(KeyCode.Mouse0);
            Step();
            foreach (float x in xs.Skip(1))
            {
                Mouse(x, 0.01f);
                Step();
            }
            Input.Release(KeyCode.Mouse0);
            Step(2);
        }

        static void Touches(params Touch[] touches)
        {
            Input.SetTouches(touches);
            Step();
        }

        /// <summary>Starts the game, opens the drawing hub and taps its free-drawing button.</summary>
        GameObject Hub()
        {
            StartGame();
            CSingleton<UIManager>.Instance.OpenWindow("UI/UIyouyouhuayuan");
            Assert.True(Until(() => Window("UIyouyouhuayuan") != null && Window("UIInterim") == null), Log());
            Step();
            return Window("UIyouyouhuayuan");
        }

        static void Enter(GameObject hub)
        {
            Click(hub, "BtnZiyouhua");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "FreeDraw" && Dd != null), Log());
            Step(2);
            AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
            Assert.True(Until(() => !voice.isPlaying));
        }

        /// <summary>Free drawing with one red stroke, finished: the publish scene with the record.</summary>
        void EnterPublish()
        {
            Enter(Hub());
            Dd.SetColor(1);
            Drag(-1.99f, 2.01f);
            Ui.ReadScenesString();
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "4_Huazuofabu" && Ui != null && Ui.fabuing), Log());
            Step(2);
        }

        /// <summary>The publish button: the framed picture is captured, then the upload panel opens.</summary>
        static UIPublish PublishButton()
        {
            Ui.AllFreeDrawFinish(true);
            Assert.True(Until(() => Ui.fabu.activeSelf && HuazuoManage.Instance.m_strTrank.Contains("Frame")));
            Step();
            return Ui.fabu.GetComponent<UIPublish>();
        }

        [Fact]
        public void SetupShowsTheScreensRootWithPencilAndClearPadsAndReturnReachesTheHub()
        {
            Enter(Hub());
            Assert.Equal(new[] { true, false, false, false }, DrawingScenes.Roots.Select(n => GameObject.Find(n) != null));
            Assert.Same(GameObject.Find("UI").GetComponent<DrawGameUI>(), Ui);
            ScrollRect pens = Ui.sidebar.transform.Find("penList/Scroll View").GetComponent<ScrollRect>();
            Assert.Equal("pencil", pens.content.name);
            BtnListAction pencils = pens.content.GetComponent<BtnListAction>();
            Assert.Same(pencils.btnList[1], pencils.nowBtn);
            Assert.NotNull(pencils.nowBtn.GetComponent<Animation>()["PenOn"]);
            Assert.Equal(Color.black, Dd.currColor);
            Assert.True(Clear(Pad(0)) && Clear(Pad(1)));

            Ui.OpenAndCloseReturnAttention(true);
            Assert.True(Ui.transform.Find("ReturnAttention").gameObject.activeSelf);
            Screen.width = 2048;
            Screen.height = 1536;
            Ui.ReadScenes("");
            Assert.True(Until(() => Window("UIyouyouhuayuan") != null), Log());
            Step();
            Assert.Equal("Camera0", Window("UIyouyouhuayuan").transform.parent.name);
            Enter(Window("UIyouyouhuayuan"));
            Assert.Equal(new[] { false, true, false, false }, DrawingScenes.Roots.Select(n => GameObject.Find(n) != null));
            Assert.Equal(new Vector3(-0.6f, 1, 0), Pad(1).transform.localPosition);
            Assert.Equal(new[] { "0_logo", "1_main", "FreeDraw", "1_main", "FreeDraw" }, SceneManager.Loaded);
        }

        [Fact]
        public void StrokePaintsAndRecordsItsPathEraserClearsAndAPressOffTheBoardDrawsNothing()
        {
            Enter(Hub());
            Dd.SetColor(1);
            Drag(-1.99f, 2.01f);
            foreach (float x in new[] { -1.99f, 0.01f, 2.01f }) Assert.Equal(new Color32(255, 0, 0, 255), Px(Pad(1), x));
            Assert.Equal(28, Painted(Pad(1), 0.01f));
            Assert.Equal(0, Px(Pad(1), 2.5f).a);
            Assert.True(Clear(Pad(0)));
            Assert.Equal("Paint,0.5,1*0*0*1,0,-1.99*0.01,2.01*0.01,", Dd.DrawCourse.Single());

            Dd.SelectEraser();
            Drag(-0.99f, 0.01f);
            Assert.Equal(0, Px(Pad(1), -0.5f).a);
            Assert.Equal(255, Px(Pad(1), -0.5f, 0.21f).a);
            Assert.Equal(255, Px(Pad(1), 1.01f).a);
            Assert.StartsWith("Eraser,0.5,1*0*0*1,0,-0.99*0.01,", Dd.DrawCourse[1]);

            PlayerInputController.instance.SetPlayerDrawState(1);
            Mouse(8.5f, 4.8f);
            Input.Press(KeyCode.Mouse0);
            Step();
            Mouse(8.8f, 4.8f);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step(2);
            Assert.Equal(0, Px(Pad(1), 8.6f, 4.8f).a);
            Assert.Equal(2, Dd.DrawCourse.Count);
        }

        [Fact]
        public void BrushColourSizePickerTraceToggleBackgroundCameraAndPageClearChangeWhatIsDrawn()
        {
            Enter(Hub());
            Ui.burshSize.value = 1;
            Dd.SelectBursh(1);
            Dd.SetColor(2);
            Drag(0.01f);
            Color32 half = Px(Pad(1), 0.01f);
            Assert.Equal(new Color32(0, 0, 255, half.a), half);
            Assert.InRange(half.a, 120, 135);
            Assert.Equal(48, Painted(Pad(1), 0.01f));

            Ui.OpenOwnColor();
            Step(2);
            Mouse(2, 2);
            Input.Press(KeyCode.Mouse0);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step(2);
            OwnColor own = Ui.ownColor.GetComponent<OwnColor>();
            Assert.True(own.selectColor.r > 0.8f && own.selectColor.g < 0.15f && own.selectColor.b < 0.15f, own.selectColor.ToString());
            Assert.Equal(own.selectColor, own.colorView.color);
            own.ChangeSaveColor(0);
            Assert.Equal(own.selectColor, own.saveColorButton[0].GetComponent<Image>().color);
            own.SelectFinish();
            Assert.False(Ui.ownColor.activeSelf);
            Dd.SelectBursh(0);
            Drag(3.01f, 3.02f);
            Assert.Equal((Color32)own.selectColor, Px(Pad(1), 3.01f));
            Assert.Equal(2, Dd.DrawCourse.Count);

            Ui.BtnChangeDrawKindOnClick(true);
            Assert.True(Ui.sidebar.transform.Find("Brush/BtnChangeDrawKind/Off").gameObject.activeSelf);
            Drag(-3.99f, -3.98f);
            Assert.Equal(0, Px(Pad(1), -3.99f).a);
            Assert.Equal(255, Px(Pad(0), -3.99f).a);
            Assert.Equal("ChangeDrawKind,\n", Dd.DrawCourse[2]);
            Assert.Contains(AndroidDevice.Calls, c => c.method == "umengEvent" && (string)c.args[0] == "Tuse");

            Dd.DrawCavasSelect(1);
            Assert.Same(Dd.allCavas[1], Dd.allCavasObj[0].sprite);

            Dd.CustomCavas();
            Step(2);
            Assert.Contains(AndroidDevice.Calls, c => c.method == "isFreeDrawCamera");
            Assert.False(Dd.recording);
            Assert.True(Ui.sidebar.transform.Find("Brush/BtnCustomCavas/Off").gameObject.activeSelf);
            Assert.False(Dd.cavasSketchpad.gameObject.activeSelf);

            Dd.PageClear();
            Assert.True(Clear(Pad(0)) && Clear(Pad(1)));
            Assert.Same(Pad(1), PlayerInputController.instance.CurrSketchapadDraw);
        }

        [Fact]
        public void StampsPrintAtTheIntervalAndStickersArePlacedMovedPinchedFinishedAndDeleted()
        {
            Enter(Hub());
            PlayerInputController.instance.SetPlayerDrawState(2);
            Dd.SelectStamp(0);
            Drag(-1.99f, 2.01f);
            Color32 green = Color.green, yellow = new Color(1, 1, 0);
            Assert.Equal(new[] { yellow, green, yellow, green, yellow }, new[] { -1.99f, -0.99f, 0.01f, 1.01f, 2.01f }.Select(x => Px(Pad(1), x)));
            Assert.Equal(0, Px(Pad(1), -1.49f).a);
            Assert.Equal("Stamp,0,-1.99*0.01*1,-0.99*0.01*0,0.01*0.01*1,1.01*0.01*0,2.01*0.01*1,", Dd.DrawCourse.Single());

            PlayerInputController.instance.SetPlayerDrawState(3);
            Dd.SelectSticker(0);
            Transform sticker = GameObject.Find("StickerPos").transform.GetChild(0);
            Assert.Equal("Sticker_0(Clone)", sticker.name);
            Assert.Equal("Sticker,0,", Dd.DrawCourse[1]);
            Assert.Contains(AndroidDevice.Calls, c => c.method == "umengEvent" && (string)c.args[0] == "0Sticker");
            Touches(new Touch { deltaPosition = new Vector2(20, 0), phase = TouchPhase.Moved });
            Touches();
            Assert.Equal(new Vector3(1, 0, -1), sticker.position);
            Touches(new Touch { position = new Vector2(100, 100) }, new Touch { position = new Vector2(200, 100), phase = TouchPhase.Began });
            Touches(new Touch { position = new Vector2(100, 100) }, new Touch { position = new Vector2(100, 180), phase = TouchPhase.Moved });
            Touches();
            Assert.Equal(0.98f, sticker.localScale.x, 3);
            Assert.Equal(90f, sticker.localEulerAngles.z, 3);
            Assert.Equal(2, Dd.DrawCourse[1].Split(',').Count(f => f.Split('*').Length == 9));
            Dd.StickerRotate();
            Assert.Equal(180f, sticker.localEulerAngles.y, 3);
            Dd.StickerFinish();
            Assert.False(sticker.Find("Kuang").gameObject.activeSelf);
            Assert.Null(PlayerInputController.instance.CurrStickerTran);

            Dd.SelectSticker(0);
            Transform second = PlayerInputController.instance.CurrStickerTran;
            Assert.Equal(3, Dd.DrawCourse.Count);
            Dd.StickerDelete();
            Step();
            Assert.True(second == null);
            Assert.Equal(2, Dd.DrawCourse.Count);
            Assert.Equal(1, GameObject.Find("StickerPos").transform.childCount);
        }

        [Fact]
        public void FinishOpensPublishWhereAFramedDrawingIsPostedSavedLocallySharedAndLeft()
        {
            SignIn();
            EnterPublish();
            Assert.StartsWith("Paint,0.5,1*0*0*1,0,-1.99*0.01,2.01*0.01,", HuazuoManage.Instance.m_strTrank);
            Assert.Equal(UIhuozuozhanshiqu.ETagType.ziyouhua, HuazuoManage.Instance.m_type);
            Assert.Same(HuazuoManage.Instance.m_texture, Dd.DrawEdiMaterial.mainTexture);
            Assert.True(Ui.fabujiemian.activeSelf);
            Ui.EdiButton();
            Ui.ChoiceFrame();
            Ui.SelectFrame(1);
            Assert.True(Ui.frames[1].activeSelf && !Ui.frames[0].activeSelf);
            Ui.EdiReturn();

            UIPublish publish = PublishButton();
            Assert.EndsWith("\nFrame,1", HuazuoManage.Instance.m_strTrank);
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(Until(() => publish.success.activeSelf), Log());
            Assert.True(publish.success.transform.Find("Success").gameObject.activeSelf);
            GameServer.Painting painting = Server.Paintings.Single();
            Assert.Equal(HuazuoManage.Instance.m_strTrank, painting.Orbit);
            Assert.Equal(2, painting.ClassId);
            Assert.Equal(1, painting.TopicId);
            Texture2D thumb = new Texture2D(1, 1);
            Assert.True(thumb.LoadImage(Server.Requests.Single(q => q.Path.EndsWith("/api/exhibition/create")).Files["thumb"]));
            Assert.Equal(HuazuoManage.Instance.m_texture.width, thumb.width);
            Assert.True(thumb.width > 1000);

            string local = Path.Combine(Application.persistentDataPath, "LocalDrawing_ziyouhua" + DrawGameUI.localDrawingID + ".png");
            var saved = new Texture2D(1, 1);
            Assert.True(saved.LoadImage(File.ReadAllBytes(local)));
            Assert.Equal(new[] { thumb.width, thumb.height }, new[] { saved.width, saved.height });

            publish.wxSpaceOnClic();
            Step();
            GameObject gate = GameObject.Find("UIPatriarchControl(Clone)");
            foreach (char c in gate.transform.Find("TxtNumShow").GetComponent<Text>().text)
                if ("一二三四五六七八九".IndexOf(c) >= 0) Click(gate, "BtnAllNum/Btn" + ("一二三四五六七八九".IndexOf(c) + 1));
            Assert.Equal("shareWXSpace", AndroidDevice.Calls.Last().method);

            Ui.BtnPublishiReturnOnClick();
            Assert.True(Until(() => Window("UIMainScene") != null), Log());
        }

        [Fact]
        public void PublishOfflineShowsNoWifiAndSignedOutShowsNeedLoadWithoutSending()
        {
            EnterPublish();
            UIPublish publish = PublishButton();
            Application.internetReachability = NetworkReachability.NotReachable;
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(publish.noWifi.activeSelf);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Step(10);
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(publish.NeedLoad.activeSelf);
            Step(30);
            Assert.DoesNotContain(Server.Requests, q => q.Path.Contains("/api/exhibition/create"));
        }

        [Fact]
        public void AFailedUploadShowsDefeateAndRetryOfAWishDrawingSendsWishPost()
        {
            SignIn();
            Server.AddAccount("13900000000", "123456");
            GameServer.Wish wish = Server.AddWish("13900000000", "0.1,0.2", "13800000000");
            EnterPublish();
            HuazuoManage.Instance.ifWish = new CWishData { wishID = wish.Id.ToString() };
            UIPublish publish = PublishButton();
            WebHosts.ServerUrl = "http://127.0.0.1:1";
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(Until(() => publish.success.transform.Find("Defeate").gameObject.activeSelf), Log());
            Assert.False(publish.Uping.activeSelf);

            WebHosts.ServerUrl = Server.BaseUrl;
            Click(publish.gameObject, "success/BtnRetry");
            Assert.True(Until(() => publish.success.transform.Find("Success").gameObject.activeSelf), Log());
            Assert.Equal(HuazuoManage.Instance.m_strTrank, Server.Wishes.Single().Orbit);
            Assert.NotEqual("", Server.Wishes.Single().PaintUrl);
            Assert.Null(HuazuoManage.Instance.ifWish);
            Assert.Empty(Server.Paintings);
        }

        [Fact]
        public void AppreciateRedrawsThePublishedRecordToTheSamePixelsAndReturnReopensTheDetailWindow()
        {
            SignIn();
            Enter(Hub());
            Dd.SetColor(1);
            Drag(-1.99f, 2.01f);
            Dd.SelectEraser();
            Drag(-0.99f, 0.01f);
            PlayerInputController.instance.SetPlayerDrawState(2);
            Dd.SelectStamp(0);
            Drag(-2.99f, -0.99f);
            Ui.BtnChangeDrawKindOnClick(true);
            PlayerInputController.instance.SetPlayerDrawState(1);
            Dd.SetColor(2);
            Drag(0.51f, 3.01f);
            PlayerInputController.instance.SetPlayerDrawState(3);
            Dd.SelectSticker(0);
            Touches(new Touch { deltaPosition = new Vector2(20, 10), phase = TouchPhase.Moved });
            Touches();
            Dd.StickerFinish();
            Color[][] drawn = { Pad(0).Sketchpad_T.GetPixels(), Pad(1).Sketchpad_T.GetPixels() };
            Vector3 stickerAt = GameObject.Find("StickerPos").transform.GetChild(0).localPosition;
            Ui.ReadScenesString();
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "4_Huazuofabu" && Ui != null && Ui.fabuing), Log());
            Step(2);
            Ui.SelectFrame(1);
            UIPublish publish = PublishButton();
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(Until(() => publish.success.activeSelf), Log());
            Ui.BtnPublishiReturnOnClick();
            Assert.True(Until(() => Window("UIMainScene") != null), Log());
            Step();

            // The published painting, from the gallery's free-drawing tab into its detail window, appreciated.
            GameObject gallery = Go(Window("UIMainScene"), "BtnZhanlanguan", "UIhuazuozhanshiqu");
            Click(gallery, "BtnZiyouhua");
            Transform row = Rows(gallery, "Scroll", 1)[0];
            Assert.True(Until(() => row.Find("Huazuo").gameObject.activeSelf), Log());
            Step(16);
            Click(row.gameObject, "");
            Assert.True(Until(() => UIhuazuoItem.canPlay), Log());
            Click(Window("UIhuazuoDetail"), "BtnAppreciate");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "FreeDraw" && Ui != null), Log());
            Assert.Equal(new[] { false, false, true, false }, DrawingScenes.Roots.Select(n => GameObject.Find(n) != null));
            Assert.Null(GameObject.Find("Camera1"));
            Assert.True(Until(() => Ui.transform.Find("PlayTest").gameObject.activeSelf, 400), Log());
            Assert.True(drawn[0].SequenceEqual(Pad(0).Sketchpad_T.GetPixels()));
            Assert.True(drawn[1].SequenceEqual(Pad(1).Sketchpad_T.GetPixels()));
            Assert.Equal(stickerAt, GameObject.Find("StickerPos").transform.GetChild(0).localPosition);
            Assert.Equal("Frame1(Clone)", GameObject.Find("UIAppreciate/Frame").transform.GetChild(0).name);

            Ui.BtnAppreciateReturnOnClick();
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "1_main" && Window("UIhuazuoDetail") != null), Log());
            Assert.Equal("Camera1", Window("UIhuazuoDetail").transform.parent.name);
            Assert.Equal(DrawGameUI.FreeDrawKind.Normal, DrawGameUI.freeDrawKind);
        }
    }
}
