/*
 * Tests for the free-drawing game. Each test starts the game, walks from the main window through
 * the drawing hub into the FreeDraw scene, and then uses simulated mouse, touch and button input
 * to drive it: painting, erasing, stamping, picking colours, finishing, decorating, publishing to
 * the test server and replaying. Small helpers wrap taps, drags and touches. Px and Painted
 * convert board coordinates into pixels of a pad's texture, so the tests can check what a stroke
 * left behind. The helpers must run in order: Draw comes first, Finish comes before PublishButton,
 * and Step advances frames while Until waits on a condition, with Log as its failure message.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GamePlayer;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Free drawing: setup, strokes, tools, stamps, stickers, finish, publish, local save, replay and return.</summary>
    public class FreeDrawTests : GalleryWorld, IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so this captures the caller's
        /// culture before it is switched to invariant.
        /// </summary>
        readonly CultureInfo culture = CultureInfo.CurrentCulture;

        public FreeDrawTests()
        {
            // Each test starts under the invariant culture. A test may replace it, as the replay
            // test does with de-DE, because Dispose restores the saved value.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Undoes what the tests change: the culture, and the screen size that the first test sets
        /// to 2048 by 1536. The unqualified Dispose() call binds to the inherited method, not to
        /// this explicit implementation, so it does not recurse.
        /// </summary>
        void IDisposable.Dispose()
        {
            CultureInfo.CurrentCulture = culture;
            Screen.width = 1920;
            Screen.height = 1080;
            Dispose();
        }

        static DdDrawing Dd { get { return DdDrawing.instance; } }
        static DrawGameUI Ui { get { return DrawGameUI.instance; } }
        /// <summary>
        /// The tests check pads 0 and 1. Strokes land on 1 by default and on 0 once
        /// BtnChangeDrawKind is toggled. Clearing the page makes 1 current again.
        /// </summary>
        static Sketchpad Pad(int i) { return DdDrawing.instance.allSketchpad[i]; }

        /// <summary>Taps a button of the drawing screen's active root.</summary>
        static void Tap(string path) { Click(Ui.gameObject, path); }
        /// <summary>
        /// In the tests below, Pen(1) paints red and Pen(2) paints blue.
        /// </summary>
        static void Pen(int i) { Tap("Sidebar/penList/Scroll View/Viewport/pencil/Pen" + i); }

        /// <summary>The pad's pixel under a point of the board (the pads span 40.96 by 20.48 units, 50 px a unit).</summary>
        static Color32 Px(Sketchpad pad, float x, float y = 0.01f)
        {
            // The board is 40.96 units wide at 50 px a unit, so x 0 sits at column 1024 and y 0 at
            // row 512. For example, x -1.99 gives -99.5 + 1024 = 924.5, truncated to column 924.
            // The default y of 0.01 gives 512.5, which is row 512.
            return pad.Sketchpad_T.GetPixel((int)(x * 50 + 1024), (int)(y * 50 + 512));
        }

        /// <summary>How many pixels of the pad's column under x are painted.</summary>
        static int Painted(Sketchpad pad, float x)
        {
            // Uses the same column mapping as Px. A painted pixel is one with non-zero alpha,
            // whatever its colour. The default pen gives 28 in this column and the larger brush
            // size gives 48.
            int px = (int)(x * 50 + 1024);
            return Enumerable.Range(0, pad.Sketchpad_T.height).Count(y => pad.Sketchpad_T.GetPixel(px, y).a > 0);
        }

        /// <summary>
        /// Checks alpha only, so a pad counts as clear even if transparent pixels keep colour
        /// values.
        /// </summary>
        static bool Clear(Sketchpad pad) { return pad.Sketchpad_T.GetPixels().All(c => c.a == 0); }

        /// <summary>
        /// Projects the board point through the main camera, so the pointer hits the same spot at
        /// any screen size.
        /// </summary>
        static void Mouse(float x, float y) { Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)); }

        /// <summary>Presses at the first point of the board, moves through the others and lets go (y 0.01).</summary>
        static void Drag(params float[] xs)
        {
            // The press happens with the pointer on the first point. Each later point then gets
            // its own frame. A single argument gives a press and release in place, which is a dot.
            Mouse(xs[0], 0.01f);
            Input.Press(KeyCode.Mouse0);
            Step();
            foreach (float x in xs.Skip(1))
            {
                Mouse(x, 0.01f);
                Step();
            }
            Input.Release(KeyCode.Mouse0);
            // The two frames after release run before any assertion reads the pads or DrawCourse.
            Step(2);
        }

        static void Touches(params Touch[] touches)
        {
            // The touch list holds for the frames that follow. Calling with no touches sets an
            // empty list, which the sticker tests use to end a gesture.
            Input.SetTouches(touches);
            Step();
        }

        /// <summary>The main window's drawing garden (BtnCenterCity), the hub of the drawing games.</summary>
        static GameObject Hub()
        {
            Click(Window("UIMainScene"), "BtnCenterCity");
            // Waits until the hub window exists and the interim window has gone.
            Assert.True(Until(() => Window("UIyouyouhuayuan") != null && Window("UIInterim") == null), Log());
            Step();
            return Window("UIyouyouhuayuan");
        }

        /// <summary>The hub's free-drawing button, until FreeDraw is up and its guide voice has ended.</summary>
        static void Enter(GameObject hub)
        {
            Click(hub, "BtnZiyouhua");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "FreeDraw" && Dd != null), Log());
            Step(2);
            // Drawing input starts only after the guide voice has stopped.
            AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
            Assert.True(Until(() => !voice.isPlaying));
        }

        void Draw()
        {
            // Every drawing test begins here. It starts the game, opens the hub and enters
            // FreeDraw.
            StartGame();
            Enter(Hub());
        }

        /// <summary>Finish: the publish scene with the record.</summary>
        static void Finish()
        {
            Tap("Sidebar/BtnFinish");
            // fabuing is the flag the tests use to recognise publish mode.
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "4_Huazuofabu" && Ui != null && Ui.fabuing), Log());
            Step(2);
        }

        /// <summary>The publish button: the framed picture is captured, then the upload panel opens.</summary>
        static UIPublish PublishButton()
        {
            Tap("Fabujiemian/BtnPublish");
            // The wait also ends only once the record in m_strTrank has gained its frame entry.
            // With a frame picked this is "\nFrame,1", and with nothing drawn the record is just
            // "Frame,0".
            Assert.True(Until(() => Ui.fabu.activeSelf && HuazuoManage.Instance.m_strTrank.Contains("Frame")));
            Step();
            return Ui.fabu.GetComponent<UIPublish>();
        }

        [Fact]
        public void SetupShowsTheScreensRootWithPencilAndClearPadsAndReturnAsksThenReachesTheHubWhereAPadGetsPadUI()
        {
            Draw();
            // Coming from the hub at the 1920 by 1080 default, only the first drawing root exists.
            Assert.Equal(new[] { true, false, false, false }, DrawingScenes.Roots.Select(n => GameObject.Find(n) != null));
            Assert.Same(GameObject.Find("UI").GetComponent<DrawGameUI>(), Ui);
            Assert.NotNull(GameObject.Find("MySketchpads").GetComponent<DdDrawing>());
            ScrollRect pens = Ui.sidebar.transform.Find("penList/Scroll View").GetComponent<ScrollRect>();
            Assert.Equal("pencil", pens.content.name);
            BtnListAction pencils = pens.content.GetComponent<BtnListAction>();
            // The second pencil button is selected by default, with black as the current colour.
            Assert.Same(pencils.btnList[1], pencils.nowBtn);
            Assert.NotNull(pencils.nowBtn.GetComponent<Animation>()["PenOn"]);
            Assert.Equal(Color.black, Dd.currColor);
            Assert.True(Clear(Pad(0)) && Clear(Pad(1)));

            Tap("BtnReturn");
            Assert.True(Ui.transform.Find("ReturnAttention").gameObject.activeSelf);
            Tap("ReturnAttention/BtnCancel");
            Assert.False(Ui.transform.Find("ReturnAttention").gameObject.activeSelf);
            // The screen changes to 2048 by 1536 before the return is confirmed. After re-entry,
            // the second root is the one present and pad 1 sits at (-0.6, 1, 0).
            Screen.width = 2048;
            Screen.height = 1536;
            Tap("BtnReturn");
            Tap("ReturnAttention/BtnSure");
            Assert.True(Until(() => Window("UIyouyouhuayuan") != null), Log());
            Step();
            // After the return, the hub window hangs under Camera0.
            Assert.Equal("Camera0", Window("UIyouyouhuayuan").transform.parent.name);
            Enter(Window("UIyouyouhuayuan"));
            Assert.Equal(new[] { false, true, false, false }, DrawingScenes.Roots.Select(n => GameObject.Find(n) != null));
            Assert.Equal(new Vector3(-0.6f, 1, 0), Pad(1).transform.localPosition);
            // Scene history: logo, main, FreeDraw, back to main, then FreeDraw again.
            Assert.Equal(new[] { "0_logo", "1_main", "FreeDraw", "1_main", "FreeDraw" }, SceneManager.Loaded);
        }

        [Fact]
        public void StrokePaintsAndRecordsItsPathEraserClearsStampsPrintAtTheIntervalAndAPressOffTheBoardDrawsNothing()
        {
            Draw();
            Pen(1);
            // The red stroke covers x -1.99 to 2.01. It is 28 px tall in the middle column and
            // does not reach 2.5, which is 25 columns past its end. Pad 0 stays untouched.
            Drag(-1.99f, 2.01f);
            foreach (float x in new[] { -1.99f, 0.01f, 2.01f }) Assert.Equal(new Color32(255, 0, 0, 255), Px(Pad(1), x));
            Assert.Equal(28, Painted(Pad(1), 0.01f));
            Assert.Equal(0, Px(Pad(1), 2.5f).a);
            Assert.True(Clear(Pad(0)));
            // The whole drag is one record. The colour appears as 1*0*0*1, matching red, followed
            // by each point as x*y.
            Assert.Equal("Paint,0.5,1*0*0*1,0,-1.99*0.01,2.01*0.01,", Dd.DrawCourse.Single());

            Tap("Sidebar/Brush/BtnEraser");
            // The eraser runs from -0.99 to 0.01. Pixels on the centre row are removed, but the
            // row 10 px above (y 0.21) keeps paint, and 1.01 is past the eraser's end.
            Drag(-0.99f, 0.01f);
            Assert.Equal(0, Px(Pad(1), -0.5f).a);
            Assert.Equal(255, Px(Pad(1), -0.5f, 0.21f).a);
            Assert.Equal(255, Px(Pad(1), 1.01f).a);
            Assert.StartsWith("Eraser,0.5,1*0*0*1,0,-0.99*0.01,", Dd.DrawCourse[1]);

            Tap("Sidebar/BtnStamp");
            Tap("Scroll/Stamps/Stamp0");
            // Stamps print one unit apart from the press point, which is 50 px. They alternate
            // yellow and green, and their trailing field alternates 1 and 0 in the record. The
            // midpoint -6.49 between stamps stays empty, and the last stamp is at -2.99 rather
            // than the release at -2.98.
            Drag(-6.99f, -2.98f);
            Color32 green = Color.green, yellow = new Color(1, 1, 0);
            Assert.Equal(new[] { yellow, green, yellow, green, yellow }, new[] { -6.99f, -5.99f, -4.99f, -3.99f, -2.99f }.Select(x => Px(Pad(1), x)));
            Assert.Equal(0, Px(Pad(1), -6.49f).a);
            Assert.Equal("Stamp,0,-6.99*0.01*1,-5.99*0.01*0,-4.99*0.01*1,-3.99*0.01*0,-2.99*0.01*1,", Dd.DrawCourse[2]);

            Pen(1);
            // Press at (8.5, 4.8). By Px's mapping that is column 1449, row 752. Nothing is
            // painted there and no fourth record is added, so DrawCourse still holds three
            // entries.
            Mouse(8.5f, 4.8f);
            Input.Press(KeyCode.Mouse0);
            Step();
            Mouse(8.8f, 4.8f);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step(2);
            Assert.Equal(0, Px(Pad(1), 8.6f, 4.8f).a);
            Assert.Equal(3, Dd.DrawCourse.Count);
        }

        [Fact]
        public void BrushColourSizePickerTraceToggleBackgroundCameraAndPageClearChangeWhatIsDrawn()
        {
            Draw();
            // Brush size 1 with the second brush makes a single blue dot. It is half transparent,
            // with alpha between 120 and 135, and 48 px tall.
            Ui.burshSize.value = 1;
            Tap("Sidebar/Brush/BrushList/Btn1");
            Pen(2);
            Drag(0.01f);
            Color32 half = Px(Pad(1), 0.01f);
            Assert.Equal(new Color32(0, 0, 255, half.a), half);
            Assert.InRange(half.a, 120, 135);
            Assert.Equal(48, Painted(Pad(1), 0.01f));

            Tap("Sidebar/BtnOwnColor");
            Step(2);
            // Once the colour picker is open, a click at world (2, 2) picks a mostly red colour.
            // The preview and save slot 0 take that exact colour.
            Mouse(2, 2);
            Input.Press(KeyCode.Mouse0);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step(2);
            OwnColor own = Ui.ownColor.GetComponent<OwnColor>();
            Assert.True(own.selectColor.r > 0.8f && own.selectColor.g < 0.15f && own.selectColor.b < 0.15f, own.selectColor.ToString());
            Assert.Equal(own.selectColor, own.colorView.color);
            Tap("OwnColor/Save0");
            Assert.Equal(own.selectColor, own.saveColorButton[0].GetComponent<Image>().color);
            Tap("OwnColor/BtnFinish");
            Assert.False(Ui.ownColor.activeSelf);
            Tap("Sidebar/Brush/BrushList/Btn0");
            // The next stroke paints the picked colour exactly. Its record is the second in
            // DrawCourse, after the dot.
            Drag(3.01f, 3.02f);
            Assert.Equal((Color32)own.selectColor, Px(Pad(1), 3.01f));
            Assert.Equal(2, Dd.DrawCourse.Count);

            // Toggling the draw kind shows its Off marker and sends later strokes to pad 0. The
            // toggle adds its own record, "ChangeDrawKind,\n", and sends the Tuse event through
            // the Android bridge.
            Tap("Sidebar/Brush/BtnChangeDrawKind");
            Assert.True(Ui.sidebar.transform.Find("Brush/BtnChangeDrawKind/Off").gameObject.activeSelf);
            Drag(-3.99f, -3.98f);
            Assert.Equal(0, Px(Pad(1), -3.99f).a);
            Assert.Equal(255, Px(Pad(0), -3.99f).a);
            Assert.Equal("ChangeDrawKind,\n", Dd.DrawCourse[2]);
            Assert.Contains(AndroidDevice.Calls, c => c.method == "umengEvent" && (string)c.args[0] == "Tuse");

            Tap("Sidebar/BtnCavas");
            Assert.True(Ui.drawCavas.gameObject.activeSelf);
            Tap("DrawCavas/Cavas1");
            // Choosing background 1 puts that sprite on the first background object.
            Assert.Same(Dd.allCavas[1], Dd.allCavasObj[0].sprite);

            // The custom background asks the device bridge isFreeDrawCamera. Afterwards the test
            // sees no recording, the Off marker shown and the background pad hidden.
            Tap("Sidebar/Brush/BtnCustomCavas");
            Step(2);
            Assert.Contains(AndroidDevice.Calls, c => c.method == "isFreeDrawCamera");
            Assert.False(Dd.recording);
            Assert.True(Ui.sidebar.transform.Find("Brush/BtnCustomCavas/Off").gameObject.activeSelf);
            Assert.False(Dd.cavasSketchpad.gameObject.activeSelf);

            Tap("Sidebar/BtnClear");
            // Clearing the page empties both pads and makes pad 1 current again, even though the
            // last stroke went to pad 0.
            Assert.True(Clear(Pad(0)) && Clear(Pad(1)));
            Assert.Same(Pad(1), PlayerInputController.instance.CurrSketchapadDraw);
        }

        [Fact]
        public void FinishOpensPublishWhereStickersAndAFrameAreAddedAndTheDrawingIsPostedSavedLocallyListedSharedAndLeft()
        {
            // Sign-in is needed so the upload below reaches the server.
            SignIn();
            Draw();
            Pen(1);
            Drag(-1.99f, 2.01f);
            Finish();
            // Finish hands the drawing record, the free-drawing type and the edited texture to
            // HuazuoManage.
            Assert.StartsWith("Paint,0.5,1*0*0*1,0,-1.99*0.01,2.01*0.01,", HuazuoManage.Instance.m_strTrank);
            Assert.Equal(UIhuozuozhanshiqu.ETagType.ziyouhua, HuazuoManage.Instance.m_type);
            Assert.Same(HuazuoManage.Instance.m_texture, Dd.DrawEdiMaterial.mainTexture);
            Assert.True(Ui.fabujiemian.activeSelf);

            Tap("Fabujiemian/BtnEdit");
            Tap("Bianjijiemian/tiezhi");
            Tap("StickerPanel/Panel/layoutGroup/Sticker0");
            // Adding sticker 0 clones it under StickerPos, appends "Sticker,0," to the record and
            // sends the 0Sticker event.
            Transform sticker = GameObject.Find("StickerPos").transform.GetChild(0);
            Assert.Equal("Sticker_0(Clone)", sticker.name);
            Assert.Equal("Sticker,0,", Dd.DrawCourse.Last());
            Assert.Contains(AndroidDevice.Calls, c => c.method == "umengEvent" && (string)c.args[0] == "0Sticker");
            // A one-finger move with a 20 px delta, followed by lifting, leaves the sticker at (1,
            // 0, -1).
            Touches(new Touch { deltaPosition = new Vector2(20, 0), phase = TouchPhase.Moved });
            Touches();
            Assert.Equal(new Vector3(1, 0, -1), sticker.position);
            // The first finger stays at (100, 100). The second moves from (200, 100) to (100,
            // 180), which turns the line between the fingers from 0° to 90°. The sticker ends
            // rotated 90° with scale 0.98.
            Touches(new Touch { position = new Vector2(100, 100) }, new Touch { position = new Vector2(200, 100), phase = TouchPhase.Began });
            Touches(new Touch { position = new Vector2(100, 100) }, new Touch { position = new Vector2(100, 180), phase = TouchPhase.Moved });
            Touches();
            Assert.Equal(0.98f, sticker.localScale.x, 3);
            Assert.Equal(90f, sticker.localEulerAngles.z, 3);
            // After the move and the pinch, the sticker's record holds two fields of nine
            // star-separated parts.
            Assert.Equal(2, Dd.DrawCourse.Last().Split(',').Count(f => f.Split('*').Length == 9));
            Tap("StickerPanel/Interface/BtnRotate");
            Assert.Equal(180f, sticker.localEulerAngles.y, 3);
            // Finishing hides the selection frame (Kuang) and leaves no current sticker.
            Tap("StickerPanel/Interface/BtnFinish");
            Assert.False(sticker.Find("Kuang").gameObject.activeSelf);
            Assert.Null(PlayerInputController.instance.CurrStickerTran);
            int records = Dd.DrawCourse.Count;
            Tap("Bianjijiemian/tiezhi");
            Tap("StickerPanel/Panel/layoutGroup/Sticker0");
            Transform second = PlayerInputController.instance.CurrStickerTran;
            // Deleting the second sticker destroys it, so Unity's equality reports it as null. The
            // record count and the single StickerPos child stay as they were.
            Tap("StickerPanel/Interface/BtnDelete");
            Step();
            Assert.True(second == null);
            Assert.Equal(records, Dd.DrawCourse.Count);
            Assert.Equal(1, GameObject.Find("StickerPos").transform.childCount);

            Tap("Bianjijiemian/biankuang");
            // Frame 1 becomes the only active frame.
            Tap("Huakuang/BiankuangPanel/Panel/layoutGroup/Frame1");
            Assert.True(Ui.frames[1].activeSelf && !Ui.frames[0].activeSelf);
            Tap("Bianjijiemian/BtnReturn");
            UIPublish publish = PublishButton();
            Assert.EndsWith("\nFrame,1", HuazuoManage.Instance.m_strTrank);
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(Until(() => publish.success.activeSelf), Log());
            Assert.True(publish.success.transform.Find("Success").gameObject.activeSelf);
            GameServer.Painting painting = Server.Paintings.Single();
            // The server stores the record as the painting's orbit, with class 2 and topic 1.
            Assert.Equal(HuazuoManage.Instance.m_strTrank, painting.Orbit);
            Assert.Equal(new[] { 2, 1 }, new[] { painting.ClassId, painting.TopicId });
            Texture2D thumb = new Texture2D(1, 1);
            // The thumb file sent with the create request decodes to an image as wide as the
            // drawing texture, which is over 1000 px.
            Assert.True(thumb.LoadImage(Server.Requests.Single(q => q.Path.EndsWith("/api/exhibition/create")).Files["thumb"]));
            Assert.Equal(HuazuoManage.Instance.m_texture.width, thumb.width);
            Assert.True(thumb.width > 1000);
            // The local copy is named with the free-drawing type and the current localDrawingID.
            string local = Path.Combine(Application.persistentDataPath, "LocalDrawing_ziyouhua" + DrawGameUI.localDrawingID + ".png");
            Assert.True(File.Exists(local));

            Click(publish.gameObject, "buttons/BtnWxSpace");
            Step();
            GameObject gate = GameObject.Find("UIPatriarchControl(Clone)");
            // Sharing opens a gate that asks for digits. Each character of the prompt found in the
            // nine-character string is answered by the button numbered with its position plus one.
            // Only then does the shareWXSpace call reach the device.
            foreach (char c in gate.transform.Find("TxtNumShow").GetComponent<Text>().text)
                if ("一二三四五六七八九".IndexOf(c) >= 0) Click(gate, "BtnAllNum/Btn" + ("一二三四五六七八九".IndexOf(c) + 1));
            Assert.Equal("shareWXSpace", AndroidDevice.Calls.Last().method);

            Click(publish.gameObject, "BtnReturn");
            Assert.True(Until(() => Window("UIMainScene") != null), Log());
            // The profile's local free-drawing list shows the saved picture at the thumb's size.
            GameObject works = ProfileTests.Panel(ProfileTests.OpenProfile(), "UIzuopin");
            Click(works, "Local/ziyouhua");
            Texture saved = ProfileTests.Picture(Rows(works, "Local/Scroll", 1)[0]);
            Assert.Equal(new[] { thumb.width, thumb.height }, new[] { saved.width, saved.height });
        }

        [Fact]
        public void PublishOfflineShowsNoWifiAndSignedOutShowsNeedLoadWithoutSending()
        {
            Draw();
            Finish();
            UIPublish publish = PublishButton();
            // With no network, the upload shows noWifi. Once online but signed out, it shows
            // NeedLoad instead.
            Application.internetReachability = NetworkReachability.NotReachable;
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(publish.noWifi.activeSelf);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Step(10);
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(publish.NeedLoad.activeSelf);
            Step(30);
            // Even 30 frames later, no create request has been sent.
            Assert.DoesNotContain(Server.Requests, q => q.Path.Contains("/api/exhibition/create"));
        }

        [Fact]
        public void AFailedUploadShowsDefeateAndRetrySendsItAgain()
        {
            SignIn();
            Draw();
            Finish();
            UIPublish publish = PublishButton();
            // Port 1 on localhost refuses the connection, so the upload fails and shows Defeate
            // with the uploading panel hidden.
            WebHosts.ServerUrl = "http://127.0.0.1:1";
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(Until(() => publish.success.transform.Find("Defeate").gameObject.activeSelf), Log());
            Assert.False(publish.Uping.activeSelf);

            WebHosts.ServerUrl = Server.BaseUrl;
            Click(publish.gameObject, "success/BtnRetry");
            Assert.True(Until(() => publish.success.transform.Find("Success").gameObject.activeSelf), Log());
            // After the retry, the nothing-drawn picture is stored with a record holding only the
            // default frame entry.
            Assert.Equal("Frame,0", Server.Paintings.Single().Orbit);
        }

        [Fact]
        public void AppreciateRedrawsThePublishedRecordToTheSamePixelsAndReturnReopensTheDetailWindow()
        {
            // A device whose locale writes decimal commas: the record's numbers keep their dots.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            SignIn();
            Draw();
            Pen(1);
            Drag(-1.99f, 2.01f);
            Tap("Sidebar/Brush/BtnEraser");
            Drag(-0.99f, 0.01f);
            Tap("Sidebar/BtnStamp");
            Tap("Scroll/Stamps/Stamp0");
            Drag(-2.99f, -0.99f);
            Tap("Sidebar/Brush/BtnChangeDrawKind");
            Pen(2);
            Drag(0.51f, 3.01f);
            // Snapshot of both pads after pen, eraser, stamp and a blue stroke on the other layer.
            // The replay must reproduce these pixels exactly.
            Color[][] drawn = { Pad(0).Sketchpad_T.GetPixels(), Pad(1).Sketchpad_T.GetPixels() };
            Finish();
            Tap("Fabujiemian/BtnEdit");
            Tap("Bianjijiemian/tiezhi");
            Tap("StickerPanel/Panel/layoutGroup/Sticker0");
            Touches(new Touch { deltaPosition = new Vector2(20, 10), phase = TouchPhase.Moved });
            Touches();
            Tap("StickerPanel/Interface/BtnFinish");
            // The sticker's place after the move, which the replay must restore.
            Vector3 stickerAt = GameObject.Find("StickerPos").transform.GetChild(0).localPosition;
            Tap("Bianjijiemian/biankuang");
            Tap("Huakuang/BiankuangPanel/Panel/layoutGroup/Frame1");
            UIPublish publish = PublishButton();
            Click(publish.gameObject, "buttons/BtnUp");
            Assert.True(Until(() => publish.success.activeSelf), Log());
            Click(publish.gameObject, "BtnReturn");
            Assert.True(Until(() => Window("UIMainScene") != null), Log());
            Step();

            // The published painting, from the gallery's free-drawing tab into its detail window, appreciated.
            GameObject gallery = Go(Window("UIMainScene"), "BtnZhanlanguan", "UIhuazuozhanshiqu");
            Click(gallery, "BtnZiyouhua");
            Transform row = Rows(gallery, "Scroll", 1)[0];
            Assert.True(Until(() => row.Find("Huazuo").gameObject.activeSelf), Log());
            Step(16);
            // An empty path clicks the row itself, which opens the detail window.
            Click(row.gameObject, "");
            Assert.True(Until(() => UIhuazuoItem.canPlay), Log());
            Click(Window("UIhuazuoDetail"), "BtnAppreciate");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "FreeDraw" && Ui != null), Log());
            // Appreciating shows only the third drawing root and no Camera1.
            Assert.Equal(new[] { false, false, true, false }, DrawingScenes.Roots.Select(n => GameObject.Find(n) != null));
            Assert.Null(GameObject.Find("Camera1"));
            // The replay waits with the longer limit of 400 until PlayTest appears, then compares
            // each pad pixel for pixel.
            Assert.True(Until(() => Ui.transform.Find("PlayTest").gameObject.activeSelf, 400), Log());
            Assert.True(drawn[0].SequenceEqual(Pad(0).Sketchpad_T.GetPixels()));
            Assert.True(drawn[1].SequenceEqual(Pad(1).Sketchpad_T.GetPixels()));
            Assert.Equal(stickerAt, GameObject.Find("StickerPos").transform.GetChild(0).localPosition);
            // The chosen frame is rebuilt under UIAppreciate as a clone of Frame1.
            Assert.Equal("Frame1(Clone)", GameObject.Find("UIAppreciate/Frame").transform.GetChild(0).name);

            Tap("BtnReturn");
            // Returning from the replay goes back to the main scene. The detail window is placed
            // under Camera1 and the free-drawing kind is reset to Normal.
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "1_main" && Window("UIhuazuoDetail") != null), Log());
            Assert.Equal("Camera1", Window("UIhuazuoDetail").transform.parent.name);
            Assert.Equal(DrawGameUI.FreeDrawKind.Normal, DrawGameUI.freeDrawKind);
        }
    }
}
