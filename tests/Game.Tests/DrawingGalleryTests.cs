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
        static readonly string[] Products = { "blue", "red", "orange", "green", "purple" };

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
        static void BuildMeadow()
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

            Root("GameController").tag = "GameController";
            roots.Last().AddComponent<MiniGameRunner>();
            GameObject huabi = Root("HuabiUI");
            GameObject ar = Child("BtnAR", huabi.transform);
            Child("ImgAROn", ar.transform);
            Child("ImgAROff", ar.transform);
            huabi.AddComponent<HuabiUI>();
            Root("Yingdao").AddComponent<AudioSource>();

            foreach (GameObject root in roots) root.SetActive(true);
        }

        static MiniGalleryController Gallery { get { return GameObject.Find("Main Camera/gallery").GetComponent<MiniGalleryController>(); } }

        /// <summary>The box nearest the centre of the screen.</summary>
        static GameObject Centred()
        {
            return Gallery.transform.Cast<Transform>().OrderBy(t => Mathf.Abs(t.position.x)).First().gameObject;
        }

        /// <summary>Opens the scene by its load, then waits until the gallery holds its boxes and takes taps.</summary>
        void EnterMeadow(params int[] unlockedPacks)
        {
            foreach (int p in unlockedPacks) InAppProducts.instance.SetUnlock("com.melrovik.drawing.mi." + Products[p], true);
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

        /// <summary>A mouse click at a point of the screen.</summary>
        static void Click(Vector3 screen)
        {
            Input.mousePosition = screen;
            Input.Press(KeyCode.Mouse0);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step();
        }

        static void Click(string path) { Click(Camera.main.WorldToScreenPoint(GameObject.Find(path).transform.position)); }

        static readonly Vector2 Middle = new Vector2(960, 540);

        /// <summary>Taps the centred box and waits until the runner has shown the drawing's toolbar.</summary>
        static void StartDrawing()
        {
            Touch(TouchPhase.Began, Middle);
            Touch(TouchPhase.Ended, Middle);
            Input.SetTouches();
            Assert.True(Until(() => GameObject.Find("GUI/AnimDrawGUI_New") != null, 150), Log());
            Step(3);
        }

        [Fact]
        public void FromTheHubTheGalleryRowsTheDrawingsByPackAndASwipeOrAPanSnapsToTheNextBox()
        {
            StartGame();
            CSingleton<UIManager>.Instance.OpenWindow("UI/UIyouyouhuayuan");
            Assert.True(Until(() => DownLoad.downLoadFinish && World.Window("UIyouyouhuayuan") != null), Log());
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

            Click(new Vector3(960 + 540, 540));
            Assert.True(Until(() => Gallery.transform.localPosition.x == x - 540f, 60));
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
        }
    }
}
