/*
 * Drives the pixel-drawing scene and several of its UI components through simulated frames, clicks
 * and touches, then checks the resulting object, texture and scene state. The scene tests share a
 * path: EnterPixelDraw starts the game and opens PixelDraw through the hub. TapPicture then taps
 * the centred gallery picture and waits until the runner's drawing camera and return button are
 * shown. Cell turns a grid cell of the drawing plane into a screen point for StoryTests.Touch. The
 * pad test changes the static Screen size and restores 1920×1080 in a finally block, so a failure
 * there does not change the screen for other tests. The button-group and zoom tests build their
 * own objects instead of loading a scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GamePlayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>Pixel drawing, button groups and zoom (simple drawing in MEADOW#NOSOURCE: DrawingGalleryTests).</summary>
    public class PixelSimpleDrawTests : World
    {
        /// <summary>
        /// Creates a bare GameObject with the given component types already added.
        /// </summary>
        static GameObject Root(string name, params Type[] types) { return new GameObject(name, types); }

        /// <summary>
        /// Builds an orthographic camera with orthographicSize as its half-height in world units,
        /// placed at depth z on the view axis.
        /// </summary>
        static Camera Cam(string name, float size, float z)
        {
            var c = Root(name, typeof(Camera)).GetComponent<Camera>();
            // The MainCamera tag makes Camera.main return this camera, which Cell and any
            // component reading Camera.main rely on.
            c.gameObject.tag = "MainCamera";
            c.orthographic = true;
            c.orthographicSize = size;
            c.transform.position = new Vector3(0, 0, z);
            return c;
        }

        /// <summary>Opens the drawing hub from the main window.</summary>
        static GameObject Hub()
        {
            // Clicking BtnCenterCity opens the hub, but it passes through UIInterim first, so the
            // wait also requires the interim window to be gone before the hub is returned.
            Click(Window("UIMainScene"), "BtnCenterCity");
            Assert.True(Until(() => Window("UIyouyouhuayuan") != null && Window("UIInterim") == null), Log());
            // One further frame lets the hub's components run before the caller clicks into it.
            Step();
            return Window("UIyouyouhuayuan");
        }

        void EnterPixelDraw()
        {
            StartGame();
            // BtnXiangsuhua loads the PixelDraw scene; later lookups such as GameObject.Find("UI")
            // only work once it is the active scene.
            Click(Hub(), "BtnXiangsuhua");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "PixelDraw"), Log());
            Step();
        }

        /// <summary>Waits out the gallery's hold on taps after it opens, taps the centred picture with a finger and waits for its drawing.</summary>
        static MiniGameRunner TapPicture()
        {
            // A tap sent during the gallery's hold would be ignored, the runner's cameras would
            // never switch, and the wait below would time out.
            Step(125);
            // Began then Ended on consecutive frames makes one tap at a single point.
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                // Screen.width / 2 is integer division; at 1920×1080 the tap lands at (960, 540).
                Input.SetTouches(new Touch { phase = phase, position = new Vector2(Screen.width / 2, Screen.height / 2) });
                Step();
            }
            // Clears the touch list so later frames see no finger still resting on the gallery.
            Input.SetTouches();
            var runner = GameObject.Find("GameController").GetComponent<MiniGameRunner>();
            GameObject galleryCamera = GameObject.Find("Main Camera");
            // The picture has opened once the gallery camera is inactive and the runner's camera2
            // and returnBtn are both active.
            Assert.True(Until(() => !galleryCamera.activeSelf && runner.camera2.activeSelf && runner.returnBtn.activeSelf), Log());
            return runner;
        }

        /// <summary>The screen point over a cell of the 18×17 drawing plane (3.6 × 3.4 units).</summary>
        static Vector3 Cell(Transform plane, int x, int y)
        {
            // Cells are 0.2 units on a plane centred at its position, so cell (x, y) has its
            // centre at -1.8 + (x + 0.5)·0.2 and -1.7 + (y + 0.5)·0.2. For example, cell (6, 5)
            // sits at (-0.5, -0.6) from the plane's centre before Camera.main projects it to
            // pixels.
            return Camera.main.WorldToScreenPoint(plane.position + new Vector3(-1.8f + (x + 0.5f) * 0.2f, -1.7f + (y + 0.5f) * 0.2f, 0));
        }

        [Fact]
        public void PixelDrawColoursCellsInsideTheShapeInTheChosenColourAndPublishesAsXiangsuhua()
        {
            EnterPixelDraw();
            MiniGameRunner runner = TapPicture();
            // The centred picture is drawing 1, and its texture is myTextureA[1], the entry the
            // drawer is handed.
            Assert.Equal(1, MiniGameRunner.drawNumber);
            Assert.Same(runner.myTextureA[1], DdDrawingPixel.instance.Texture_A);
            GameObject ui = GameObject.Find("UI");
            Transform colours = ui.transform.Find("Colors");
            Assert.True(Shown(colours, "Color1/On"));
            Texture2D canvas = DdDrawingPixel.instance.lTexture;
            // One texel per grid cell (18×17), and point filtering so each cell shows as a
            // hard-edged square.
            Assert.Equal(new[] { 18, 17 }, new[] { canvas.width, canvas.height });
            Assert.Equal(FilterMode.Point, canvas.filterMode);

            Transform plane = runner.planeDraw.transform;
            // With the starting colour chosen, a touch on cell (6, 5) leaves it white.
            StoryTests.Touch(Cell(plane, 6, 5));
            Assert.Equal(Color.white, canvas.GetPixel(6, 5));
            Click(ui, "Colors/Color3");
            Assert.True(Shown(colours, "Color3/On") && Shown(colours, "Color1/Off"));
            StoryTests.Touch(Cell(plane, 6, 5));
            // Cells (1, 1) and (14, 8) lie outside the shape. The count below shows that only (6,
            // 5) took the red.
            StoryTests.Touch(Cell(plane, 1, 1));
            StoryTests.Touch(Cell(plane, 14, 8));
            Assert.Equal(Color.red, canvas.GetPixel(6, 5));
            Assert.Equal(1, canvas.GetPixels().Count(c => c != Color.white));

            // Completing records "true" under the PlayerPrefs key "1" and moves to the
            // 4_Huazuofabu scene. HuazuoManage then holds the same canvas object, type xiangsuhua
            // and no m_strTrank.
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
            // Screen sizes are static and must be set before the scene loads, so that the 4:3 pad
            // layout (UIPad instead of UI) is chosen.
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
                // Under PlanePos/Pad/DrawPos the drawing plane sits at (0, -2, 5).
                Assert.Equal(new Vector3(0, -2f, 5), draw.PlaneDraw.position);

                // Tab2 shows the line-texture buttons, hides the colour buttons and makes the line
                // buttons the scroll view's content.
                Click(pad, "Tab2");
                Assert.True(draw.lineTextureButtons.gameObject.activeSelf && !draw.colorButtons.gameObject.activeSelf);
                Assert.Same(draw.lineTextureButtons, draw.scrollRect.content);
                // Line1 instantiates LineTexture1 at (0, 0, 7.5), and PlayerInputControllerPixel
                // keeps it as currLineTexture.
                Click(pad, "Lines/Line1");
                GameObject line = GameObject.Find("LineTexture1(Clone)");
                Assert.Same(line.transform, Object.FindObjectOfType<PlayerInputControllerPixel>().currLineTexture);
                Assert.Equal(new Vector3(0, 0, 7.5f), line.transform.position);

                AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
                // isLoginAudio leaves the YindaoAudio voice playing, so the first restart click is
                // refused and PixelDraw has still been loaded only once two frames later.
                GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().isLoginAudio();
                Click(pad, "BtnRestart");
                Step(2);
                Assert.Single(SceneManager.Loaded, n => n == "PixelDraw");
                // Once the voice has stopped, restart reloads PixelDraw a second time. The reload
                // also removes the LineTexture1 clone.
                Assert.True(Until(() => !voice.isPlaying));
                Click(pad, "BtnRestart");
                Assert.True(Until(() => SceneManager.Loaded.Count(n => n == "PixelDraw") == 2), Log());
                Assert.Null(GameObject.Find("LineTexture1(Clone)"));

                // An empty path clicks the return button itself, which goes back to 1_main with
                // the hub window open.
                Click(TapPicture().returnBtn, "");
                Assert.True(Until(() => Window("UIyouyouhuayuan") != null && SceneManager.GetActiveScene().name == "1_main"), Log());
            }
            finally
            {
                // Puts back the 1920×1080 size used by the other tests, even when an assertion
                // above has thrown.
                Screen.width = 1920;
                Screen.height = 1080;
            }
            NoExceptions();
        }

        static void NoExceptions()
        {
            // Collects every engine log line containing "] Exception: ". An empty string means
            // none were logged, and otherwise the lines become the failure message.
            string thrown = string.Join("\n", EngineHost.Log.Where(l => l.Contains("] Exception: ")));
            Assert.True(thrown.Length == 0, thrown);
        }

        /// <summary>
        /// Transform.Find returns null for a missing path, so a wrong path fails with a null
        /// reference instead of returning false.
        /// </summary>
        static bool Shown(Transform root, string path) { return root.Find(path).gameObject.activeSelf; }

        [Fact]
        public void ButtonGroupsEnlargeOneButtonAtATimeAndPenListsSlideOnlyTheChosenPenOut()
        {
            // Bars start inactive so that every child and component is in place before activation
            // runs their start-up code.
            GameObject Bar(string name) { GameObject g = Root(name); g.SetActive(false); return g; }
            GameObject bar = Bar("Bar"), high = Bar("High"), pixel = Bar("PixelBar"), pens = Bar("Pens");
            bar.AddComponent<ButtonGroup>().isUseChild = true;
            pixel.AddComponent<PixelButtonGroup>();
            for (int i = 0; i < 3; i++)
            {
                PixelDrawScene.At(bar.transform, "Btn" + i, typeof(GameButton));
                PixelDrawScene.At(high.transform, "Btn" + i, typeof(GameButton));
                // Each pixel-bar button gets Icon and Tip children carrying Button components; its
                // animation plays on Tip, the path checked below.
                PixelDrawScene.At(pixel.transform, "Btn" + i + "/Icon", typeof(Button));
                PixelDrawScene.At(pixel.transform, "Btn" + i + "/Tip", typeof(Button));
                PixelDrawScene.At(pixel.transform, "Btn" + i, typeof(Button));
                PixelDrawScene.At(pens.transform, "Pen" + i, typeof(Button));
            }
            // ButtonHight is handed its buttons explicitly; the true argument includes children
            // that are still inactive at this point.
            high.AddComponent<ButtonHight>().m_btns = high.GetComponentsInChildren<GameButton>(true);
            pens.AddComponent<BtnListAction>().btnAction = BtnAction.PenMove;
            foreach (GameObject g in new[] { bar, high, pixel, pens }) g.SetActive(true);
            Step();

            // Each group must behave the same: the first choice enlarges, a new choice shrinks the
            // old one and enlarges the new one, and choosing the same button again starts nothing.
            foreach (var (root, path) in new[] { (bar, "Btn{0}"), (high, "Btn{0}"), (pixel, "Btn{0}/Tip") })
            {
                Func<int, Animation> anim = i => root.transform.Find(string.Format(path, i)).GetComponent<Animation>();
                Click(root, string.Format(path, 0));
                Assert.True(anim(0).IsPlaying("BigBtnAnimation"));
                Step(20);
                Click(root, string.Format(path, 1));
                Assert.True(anim(0).IsPlaying("SmallBtnAnimation"));
                Assert.True(anim(1).IsPlaying("BigBtnAnimation"));
                // Btn2 was never chosen and carries no Animation component at all.
                Assert.Null(anim(2));
                Step(20);
                Click(root, string.Format(path, 1));
                Assert.False(anim(0).isPlaying || anim(1).isPlaying);
            }

            // Choosing a pen slides it out with PenOn. Choosing another slides the previous one
            // back with PenOff, and CloseAllBtn slides the current one back too.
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
            // The fingers are centred on x = 960 (mid-screen at 1920 wide). Pinch(100) puts them
            // at 710 and 1210 with deltas of -50 and +50, so the gap grows from 400 to 500 in one
            // frame; a negative apart brings them together.
            Input.SetTouches(new Touch { position = new Vector2(760 - apart / 2, 540), deltaPosition = new Vector2(-apart / 2, 0), phase = TouchPhase.Moved },
                new Touch { position = new Vector2(1160 + apart / 2, 540), deltaPosition = new Vector2(apart / 2, 0), phase = TouchPhase.Moved });
            Step();
            // Releasing and stepping once more means the next gesture starts with no fingers down.
            Input.SetTouches();
            Step();
        }

        /// <summary>One finger put down at a point, then held at another.</summary>
        static void Drag(Vector2 from, Vector2 to)
        {
            // Touches are not cleared afterwards, so the finger stays held at `to` through the
            // caller's later Steps.
            Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
            Step();
            Input.SetTouches(new Touch { position = to, phase = TouchPhase.Moved });
            Step();
        }

        [Fact]
        public void ZoomScreenPinchZoomsWithinItsLimitsPansWithinTheZoomAndSwitchedOffRecentres()
        {
            // 5.38 is both the starting size and, as the pinches below show, the largest size zoom
            // allows.
            Camera cam = Cam("Main Camera", 5.38f, -10f);
            var zoom = cam.gameObject.AddComponent<ZoomScreen>();
            Step();
            // Before setZoom(true) a pinch leaves the size unchanged.
            Pinch(100);
            Assert.Equal(5.38f, cam.orthographicSize);
            zoom.setZoom(true);
            Pinch(100);
            // With this camera, spreading the fingers by 100 pixels lowers the size by 1, from
            // 5.38 to 4.38.
            Assert.Equal(4.38f, cam.orthographicSize, 3);
            Pinch(500);
            // A 500-pixel spread would go below 3, so the size stops at 3, its lower limit.
            Assert.Equal(3f, cam.orthographicSize);

            // After one frame of a 192-pixel drag right, the camera has moved only -0.05 in x.
            // Held for 200 frames, it settles at -2.38 × 1.75 = -4.165, where 2.38 is 5.38 minus
            // the zoomed size 3.
            Drag(new Vector2(960, 540), new Vector2(1152, 540));
            Assert.Equal(-0.05f, cam.transform.position.x, 3);
            Step(200);
            Assert.Equal(-2.38f * 1.75f, cam.transform.position.x, 3);
            Input.SetTouches();
            // Pinching out returns the size to 5.38, and at full size the pan is recentred to x =
            // 0.
            Pinch(-300);
            Assert.Equal(5.38f, cam.orthographicSize);
            Assert.Equal(0f, cam.transform.position.x);

            Pinch(300);
            Drag(new Vector2(960, 540), new Vector2(960, 740));
            Step(2);
            Assert.True(cam.transform.position.y < 0);
            // Switching zoom off puts the camera back at (0, 0, -10) and size 5.38, even though it
            // was zoomed and panned.
            zoom.setZoom(false);
            Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
            Assert.Equal(5.38f, cam.orthographicSize);
        }
    }
}
