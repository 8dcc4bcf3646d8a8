/*
 * Builds the meadow scene's roots in code. Build calls the helpers in an order that later steps
 * depend on: the thirty drawing prefabs must exist before Runner collects them, and Choice reads
 * the bar from Toolbar, the panel from Huabi and the runner's camera2. The drawings are loaded
 * from Resources, kept inactive under MainSceneObject, and shared by the runner, the AR choice and
 * SimpleDrawSS. Panels and buttons are found or made by slash paths through At, and Wire replaces
 * a button's click event with a single method call.
 */
using System.Collections.Generic;
using System.Linq;
using Engine.InAppPurchases;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>
    /// The roots of MEADOW#NOSOURCE, the scene of the downloaded bundle, as its scene file holds them: the drawing
    /// gallery, the drawing stage with its toolbar and photo button, the carrot's AR choice, simple drawing on Huabu,
    /// the jianbihua pay boxes with their gate and pay panel, and the framework's back key and support button.
    /// One unit is one pixel on the main camera.
    /// </summary>
    public static class MeadowScene
    {
        /// <summary>
        /// This is the side length of the gallery's lock item and of each pack's source box.
        /// </summary>
        const float Box = 300f;

        public static void Build()
        {
            GameObject cam = MakeCamera("Main Camera", true);
            Gallery(cam);
            GameObject drawings = new GameObject("MainSceneObject");
            for (int i = 0; i < 30; i++)
            {
                // A missing prefab leaves Resources.Load returning null, and Instantiate then
                // throws.
                GameObject item = Object.Instantiate(Resources.Load<GameObject>("DrawItem/" + i), drawings.transform);
                // Names follow index / 6 and index % 6: item 13 is "2_1" and item 29 is "4_5".
                item.name = i / 6 + "_" + i % 6;
                item.SetActive(false);
            }
            GameObject bar = Toolbar();
            GameObject huabi = Huabi(drawings);
            // Runner runs as an argument before Choice, and it reads the 30 items already made
            // above.
            Choice(cam, bar, drawings, huabi, Runner(drawings));
            new GameObject("Yingdao").AddComponent<AudioSource>();
            PayBoxes();

            var recognizer = new GameObject("UIViewRecognizer", typeof(OpenUIView)).AddComponent<UIViewRecognizer>();
            // The view its OpenUIView opens: the photo's.
            recognizer.exitView = Resources.Load<GameObject>("UI/infoUIView");
            new GameObject("InAppStore", typeof(InAppStore));
        }

        /// <summary>A flat box of the given size, with a collider unless told.</summary>
        static GameObject Quad(string name, Transform parent, Vector3 position, float w, float h, bool collider = true)
        {
            // The mesh holds just the two opposite corners, so its bounds span w by h.
            GameObject go = Child(name, parent);
            go.transform.localPosition = position;
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0) } };
            go.AddComponent<MeshRenderer>();
            // The collider is 10 units deep.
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

        /// <summary>The object at a path under a parent, made with the objects on the way.</summary>
        static GameObject At(Transform parent, string path)
        {
            // A missing segment is created active under the current object, so the path is built
            // on demand.
            foreach (string name in path.Split('/')) parent = parent.Find(name) ?? Child(name, parent).transform;
            return parent.gameObject;
        }

        /// <summary>An editor-wired button at a path: a click calls the method on the target.</summary>
        static GameObject Wire(GameObject root, string path, Object target, string method, object arg = null)
        {
            GameObject go = At(root.transform, path);
            // An existing Button is reused, but its click event is replaced on the next line,
            // which drops any listeners it had.
            Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
            button.onClick = new Button.ButtonClickedEvent();
            button.onClick.AddPersistentListener(target, method, arg);
            return go;
        }

        static GameObject MakeCamera(string name, bool active)
        {
            var go = new GameObject(name) { tag = "MainCamera" };
            // At z -1000 with a far plane of 2000, the camera sees up to world z 1000; an
            // orthographic size of 540 makes the view 1080 units tall.
            go.transform.position = new Vector3(0, 0, -1000);
            Camera camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 540;
            camera.farClipPlane = 2000;
            go.SetActive(active);
            return go;
        }

        /// <summary>Under the main camera: the music, the container of views, the pack buttons, the support button and the carousel.</summary>
        static void Gallery(GameObject cam)
        {
            var music = Child("Audio:music", cam.transform).AddComponent<AudioSource>();
            music.clip = Resources.Load<AudioClip>("Audio/Music");
            music.loop = true;
            Child("UIContainer", cam.transform).transform.localPosition = new Vector3(0, 0, 500);
            GameObject ui = Child("mainUIView", cam.transform);
            for (int p = 0; p < 5; p++)
            {
                // Five packs sit at x = -400, -200, 0, 200 and 400, at y 400 and z 900 in front of
                // the camera.
                GameObject pack = Quad("pack" + p, ui.transform, new Vector3(-400 + 200 * p, 400, 900), 100, 60);
                Quad("rect", pack.transform, Vector3.zero, 100, 60, false);
                pack.AddComponent<MiniPackSelect>().packIndex = p;
            }
            var support = Quad("btn_support", ui.transform, new Vector3(-880, 400, 900), 80, 80).AddComponent<SupportButton>();
            support.modeUIView = MageAppUIViewMode.AboutView;
            support.widgetSettings.parentalGate = true;

            GameObject sources = new GameObject("GallerySources");
            // The source objects sit at y 5000, far outside the camera's 540-unit half height.
            sources.transform.position = new Vector3(0, 5000, 0);
            var controller = Child("gallery", cam.transform).AddComponent<MiniGalleryController>();
            controller.transform.localPosition = new Vector3(0, 0, 1000);
            controller.lockItem = Quad("lockItem", sources.transform, new Vector3(0, 0, -1), Box, Box, false);
            controller.sourceBoxes = new GameObject[5];
            for (int p = 0; p < 5; p++)
            {
                controller.sourceBoxes[p] = Quad("box" + p, sources.transform, Vector3.zero, Box, Box);
                // Each box is tagged with its index as text, "0" to "4"; Unity requires such tags
                // to be defined.
                controller.sourceBoxes[p].tag = p.ToString();
            }
        }

        /// <summary>A toolbar widget "NN_what:argument" at x along the bottom of the screen.</summary>
        static GameObject Widget(GameObject bar, string name, float x, bool off = false)
        {
            // Widgets lie along y -450 as 80 by 80 quads without colliders.
            GameObject w = Quad(name, bar.transform, new Vector3(x, -450, 0), 80, 80, false);
            w.AddComponent<SpriteGUIWidget>();
            w.AddComponent<WidgetWobbleReaction>();
            // The off child sits on top of its widget at the same size.
            if (off) Quad("off", w.transform, Vector3.zero, 80, 80, false);
            return w;
        }

        /// <summary>`GUI`: mouse, screenshots, the stage's panels, the drawing toolbar and the photo button.</summary>
        static GameObject Toolbar()
        {
            GameObject gui = new GameObject("GUI");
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
            // Names follow the "NN_what:argument" pattern, and the x positions step by 120 along
            // each side.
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
            // Only the fourth pen, the random one, gets the swirl reaction.
            reactions.colorPen[3].AddComponent<WidgetSwirlReaction>();
            Quad("btn_photo", gui.transform, new Vector3(880, 450, 0), 80, 80).AddComponent<ValvitoTest>();
            return bar;
        }

        /// <summary>
        /// The runner tagged GameController, with the drawing camera and planes of the AR drawing. Its camera2 is left
        /// unset: this scene draws on the stage (a set camera2 is the AR variant).
        /// </summary>
        static MiniGameRunner Runner(GameObject drawings)
        {
            var game = new GameObject("GameController") { tag = "GameController" };
            var runner = game.AddComponent<MiniGameRunner>();
            // camera2 is made inactive and is not set on the runner; Choice finds it by name
            // later.
            Child("camera2", game.transform, false).AddComponent<Camera>();
            runner.returnBtn = Child("return", game.transform, false);
            runner.planeShow = Quad("planeShow", game.transform, Vector3.zero, 10, 10, false);
            runner.planeDraw = Child("planeDraw", game.transform, false);
            var pixels = runner.planeDraw.AddComponent<DdDrawingPixel>();
            pixels.meshRender = Quad("Plane (1)", runner.planeDraw.transform, Vector3.zero, 10, 10, false).GetComponent<MeshRenderer>();
            pixels.allBrush = new[] { new Texture2D(64, 64) };
            pixels.slider = runner.planeDraw.AddComponent<Slider>();
            pixels.lTexture = new Texture2D(4, 4);
            // menuPic follows the holder's child order, so it holds the 30 drawings in load order.
            runner.menuPic = drawings.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
            // Each drawing gets a hidden "done" object named after it, for example "done2_1".
            runner.completePic = runner.menuPic.Select(m => Child("done" + m.name, game.transform, false)).ToArray();
            // Each of the three texture arrays has 30 entries, one per drawing.
            runner.myTextureShow = Blanks(30);
            runner.myTextureDraw = Blanks(30);
            runner.myTextureA = Blanks(30);
            return runner;
        }

        static Texture2D[] Blanks(int n) { return Enumerable.Range(0, n).Select(i => new Texture2D(2, 2)).ToArray(); }

        /// <summary>Melrovik_ChooseAR on `GUI`: the main and AR cameras, the singing carrot and its picture, the music.</summary>
        static void Choice(GameObject cam, GameObject bar, GameObject drawings, GameObject huabi, MiniGameRunner runner)
        {
            // The bar's parent is the GUI object, which is where this component goes.
            var choice = bar.transform.parent.gameObject.AddComponent<Melrovik_ChooseAR>();
            choice.isMainCamera = cam;
            // The AR camera also gets the MainCamera tag from MakeCamera, but it starts inactive.
            choice.isARCamera = MakeCamera("ARCamera", false);
            choice.camera2 = runner.transform.Find("camera2").gameObject;
            choice.AnimGUI = bar;
            choice.MainSceneObject = drawings;
            choice.mainSceneObject = runner.menuPic;
            choice.myTexture = Blanks(30);
            choice.isARModel = new GameObject("ARModel");
            Child("carrot", choice.isARModel.transform).AddComponent<Animator>();
            choice.iscarrot = new GameObject("Carrot", typeof(BoxCollider));
            choice.iscarrot.transform.position = new Vector3(600, 300, 0);
            // With no parent, the picture sits at the scene root, 10 units behind the carrot at
            // the same x and y.
            choice.carrotPic = Quad("CarrotPic", null, new Vector3(600, 300, 10), 200, 200, false);
            choice.AS_music = choice.gameObject.AddComponent<AudioSource>();
            choice.AS_music2 = choice.gameObject.AddComponent<AudioSource>();
            // Both music slots share one clip.
            choice.bg = choice.bg2 = Resources.Load<AudioClip>("Audio/Music");
            choice.objAnimations = new List<Animation>();
            // This Find expects Huabi to have already made Shangchuan.
            choice.Shangchuan = huabi.transform.Find("Shangchuan").gameObject;
        }

        /// <summary>`UIRoot/HuabiUI` with its buttons and dialogs, the canvas `Huabu` behind the drawing and SimpleDrawSS.</summary>
        static GameObject Huabi(GameObject drawings)
        {
            GameObject huabi = Child("HuabiUI", new GameObject("UIRoot").transform);
            var hb = huabi.AddComponent<HuabiUI>();
            At(huabi.transform, "BtnAR/ImgAROn");
            At(huabi.transform, "BtnAR/ImgAROff");
            Wire(huabi, "BtnAR", hb, "BtnARControl");
            Wire(huabi, "Return", hb, "BtnReturnOnClick");
            // ARReturn and, further down, Shangchuan are wired first and then hidden.
            Wire(huabi, "ARReturn", hb, "OpenAndCloseARReturnSure", true).SetActive(false);
            Wire(huabi, "ARReturnSure/BtnSure", hb, "BtnSureOnClick");
            Wire(huabi, "BtnDelete", hb, "OpenAndCloseDeleteAttention", true);
            Wire(huabi, "DeleteAttention/BtnSure", hb, "BtnDeleteSureOnClick");
            Wire(huabi, "LoginAttention/BtnClose", hb, "BtnOpenAndCloseLoginAttention", false);
            Wire(huabi, "Shangchuan", hb, "ShootScreen").SetActive(false);
            // The dialogs are hidden only after Wire has built their buttons inside them.
            foreach (string dialog in new[] { "ARReturnSure", "DeleteAttention", "LoginAttention" }) At(huabi.transform, dialog).SetActive(false);

            // Huabu is tagged FreeDrawEdit and sits at z 500 with an 800 by 600 collider.
            var huabu = new GameObject("Huabu", typeof(BoxCollider)) { tag = "FreeDrawEdit" };
            huabu.transform.position = new Vector3(0, 0, 500);
            huabu.GetComponent<BoxCollider>().size = new Vector3(800, 600, 1);
            var shot = new GameObject("SimpleDrawSS").AddComponent<SimpleDrawSS>();
            shot.MainSceneObject = drawings.transform;
            shot.testFinish = new Material(Shader.Find("Unlit/Texture"));
            shot.testUI = huabi;
            return huabi;
        }

        /// <summary>
        /// The jianbihua boxes (JianbihuaSupport on `PayingItems`), and under `Canvas` the gate, the pay panel wired to the
        /// jianbihua calls and the shop its VIP button opens; PayingControl takes the phone's pay answer.
        /// </summary>
        static void PayBoxes()
        {
            GameObject boxes = new GameObject("PayingItems", typeof(JianbihuaSupport));
            for (int i = 0; i < 3; i++)
            {
                GameObject box = Child("jianbihua" + i, boxes.transform);
                box.AddComponent<BoxCollider>();
                // The three boxes stand at x -800 and y = 200, 0 and -200, scaled 120 by 120.
                box.transform.position = new Vector3(-800, 200 - 200 * i, -10);
                box.transform.localScale = new Vector3(120, 120, 1);
            }
            Transform canvas = new GameObject("Canvas").transform;
            foreach (string panel in new[] { "UIPatriarchControl", "UINeedPay", "UIShop" })
                Object.Instantiate(Resources.Load<GameObject>(panel), canvas).name = panel;
            GameObject pay = canvas.Find("UINeedPay").gameObject;
            var needPay = pay.GetComponent<UINeedPay>();
            Wire(pay, "BG/PayBtn/BtnSingle", needPay, "BtnJianbihuaSigleOnClick");
            Wire(pay, "BG/PayBtn/BtnVIP", needPay, "BtnJianbihuaVIPOnClick");
            Wire(pay, "BG/BtnReturn", needPay, "BtnJianbihuaReturnOnClick");
            GameObject shop = canvas.Find("UIShop").gameObject;
            Wire(shop, "BG/BtnReturn", shop.GetComponent<UIShop>(), "BtnJianbihuaReturnOnClick");
            // All three panels are hidden once their buttons are wired.
            foreach (Transform panel in canvas) panel.gameObject.SetActive(false);
            new GameObject("PayingControl", typeof(PayingControl));
        }
    }
}
