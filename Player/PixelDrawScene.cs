using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GamePlayer
{
    /// <summary>
    /// PixelDraw's roots as its scene file would hold them: the runner tagged GameController, the gallery camera with its
    /// carousel of the three pictures (MiniGalleryController; a tap on the centred picture reaches
    /// MiniItemController.OnStartGame, which hands it to the runner), the drawing camera, the plane anchors of both
    /// layouts, the reference and drawing planes, DdDrawingPixel, layouts `UI` and `UIPad`, the way back
    /// (`BtnReturnGallery`), `GUI` and HuabiUI.
    /// </summary>
    public static class PixelDrawScene
    {
        static readonly Color[] palette = { Color.black, Color.white, Color.green, Color.red, Color.blue };

        public static void Build()
        {
            // The runner wakes first, so the gallery's copies of the pictures carry their "done" marks.
            GameObject game = new GameObject("GameController");
            game.tag = "GameController";
            var runner = game.AddComponent<MiniGameRunner>();

            // The gallery camera sees 1 unit as 1 pixel; the carousel of boxes sits in front of it.
            GameObject main = Cam("Main Camera", 540f, -1000f).gameObject;
            main.GetComponent<Camera>().farClipPlane = 2000;
            GameObject gallery = At(main.transform, "gallery");
            gallery.transform.localPosition = new Vector3(0, 0, 1000);
            var carousel = gallery.AddComponent<MiniGalleryController>();
            Transform sources = new GameObject("GallerySources").transform;
            sources.position = new Vector3(0, 5000, 0);
            carousel.sourceBoxes = new[] { Quad("box", sources, 300, 300) };

            GameObject camera2 = Cam("Camera2", 5f, -10f).gameObject;
            camera2.SetActive(false);
            Transform anchors = new GameObject("PlanePos").transform;
            At(anchors, "Normel/ReferencePos").transform.position = new Vector3(-3f, 0, 5);
            At(anchors, "Normel/DrawPos").transform.position = new Vector3(2.5f, 0, 5);
            At(anchors, "Pad/ReferencePos").transform.position = new Vector3(0, 2.5f, 5);
            At(anchors, "Pad/DrawPos").transform.position = new Vector3(0, -2f, 5);
            GameObject show = new GameObject("PlaneShow", typeof(MeshRenderer));
            GameObject plane = new GameObject("PlaneDraw", typeof(MeshRenderer), typeof(MeshCollider));
            plane.layer = 8;
            plane.GetComponent<MeshCollider>().sharedMesh = TextureTools.CreatePlaneMesh(180, 170);
            At(plane.transform, "Plane (1)", typeof(MeshRenderer));

            GameObject drawing = new GameObject("Drawing", typeof(DdDrawingPixel), typeof(PlayerInputControllerPixel), typeof(Slider));
            var pixel = drawing.GetComponent<DdDrawingPixel>();
            pixel.lTexture = Tex(36, 34, (x, y) => Color.white);
            pixel.meshRender = plane.GetComponent<MeshRenderer>();
            pixel.allBrush = new[] { Tex(16, 16, (x, y) => Color.white) };
            pixel.slider = drawing.GetComponent<Slider>();
            pixel.slider.value = 1f;
            pixel.currColor = palette[1]; // the colour of Color1, the button the layouts light first
            var input = drawing.GetComponent<PlayerInputControllerPixel>();

            DrawGameUIPixel normal = null;
            foreach (string layout in new[] { "UI", "UIPad" })
            {
                GameObject ui = new GameObject(layout, typeof(DrawGameUIPixel), typeof(ScrollRect));
                ui.layer = 5;
                var draw = ui.GetComponent<DrawGameUIPixel>();
                normal = normal ?? draw;
                draw.PlaneReference = show.transform;
                draw.PlaneDraw = plane.transform;
                draw.scrollRect = ui.GetComponent<ScrollRect>();
                draw.burshButtons = (RectTransform)At(ui.transform, "Brushes").transform;
                draw.colorButtons = (RectTransform)At(ui.transform, "Colors", typeof(BtnListAction)).transform;
                draw.colorButtons.GetComponent<BtnListAction>().btnAction = BtnAction.OnAndOffSprite;
                draw.lineTextureButtons = (RectTransform)At(ui.transform, "Lines").transform;
                for (int i = 0; i < palette.Length; i++)
                {
                    At(ui.transform, "Colors/Color" + i + "/Colour", typeof(Image)).GetComponent<Image>().color = palette[i];
                    At(ui.transform, "Colors/Color" + i + "/On").SetActive(false);
                    At(ui.transform, "Colors/Color" + i + "/Off");
                    At(ui.transform, "Colors/Color" + i, typeof(Image));
                    Wire(ui, "Colors/Color" + i, pixel, "SetColor", i);
                }
                for (int i = 0; i < 3; i++)
                {
                    Wire(ui, "Tab" + i, draw, "SelectScrollRect", i);
                    Wire(ui, "Lines/Line" + i, input, "CreatNewLineTexture", i);
                }
                Wire(ui, "BtnComplete", draw, "CompleteDraw");
                Wire(ui, "BtnRestart", draw, "BackCurrentScene");
            }
            GameObject back = new GameObject("BtnReturnGallery");
            Wire(back, "", normal, "ReadScenes", "Huayuan");
            back.SetActive(false);

            At(new GameObject("GUI").transform, "ContourAnalyzisSettings").SetActive(false);
            GameObject huabi = new GameObject("HuabiUI", typeof(HuabiUI));
            At(huabi.transform, "BtnAR/ImgAROn");
            At(huabi.transform, "BtnAR/ImgAROff");

            // The pictures: the gallery reads the pack from a name's first character and the item from its third.
            Transform pictures = new GameObject("MainSceneObject").transform;
            GameObject[] pics = Enumerable.Range(0, 3).Select(i => At(pictures, "0_" + i)).ToArray();
            foreach (GameObject pic in pics)
            {
                pic.SetActive(false);
                At(pic.transform, "preview");
                At(pic.transform, "scene", typeof(ScenarioPlayer));
                At(pic.transform, "scene_ACT", typeof(ScenarioPlayer));
                At(pic.transform, "Complete").SetActive(false);
                pic.AddComponent<MiniItemController>();
            }
            runner.camera2 = camera2;
            runner.planeShow = show;
            runner.planeDraw = plane;
            runner.returnBtn = back;
            runner.menuPic = pics;
            runner.completePic = pics.Select(p => p.transform.Find("Complete").gameObject).ToArray();
            runner.myTextureShow = runner.myTextureDraw = pics.Select(p => new Texture2D(18, 17)).ToArray();
            runner.myTextureA = pics.Select(p => Tex(18, 17, (x, y) => new Color(1, 1, 1, x >= 4 && x < 14 && y >= 4 && y < 13 ? 1f : 0f))).ToArray();
        }

        /// <summary>The object at a path under a parent, made with the objects on the way, with the components given.</summary>
        public static GameObject At(Transform parent, string path, params Type[] types)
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

        /// <summary>An editor-wired button at a path ("" is the object itself): a click calls the method on the target.</summary>
        static void Wire(GameObject root, string path, Object target, string method, object arg = null)
        {
            GameObject go = path.Length == 0 ? root : At(root.transform, path);
            (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddPersistentListener(target, method, arg);
        }

        static Camera Cam(string name, float size, float z)
        {
            var c = new GameObject(name, typeof(Camera)).GetComponent<Camera>();
            c.gameObject.tag = "MainCamera";
            c.orthographic = true;
            c.orthographicSize = size;
            c.transform.position = new Vector3(0, 0, z);
            return c;
        }

        /// <summary>A flat box of the given size with its mesh bounds and a collider.</summary>
        static GameObject Quad(string name, Transform parent, float w, float h)
        {
            GameObject go = At(parent, name, typeof(MeshRenderer));
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0) } };
            go.AddComponent<BoxCollider>().size = new Vector3(w, h, 10);
            return go;
        }

        static Texture2D Tex(int w, int h, Func<int, int, Color> colour)
        {
            var t = new Texture2D(w, h);
            for (int x = 0; x < w; x++)
                for (int y = 0; y < h; y++) t.SetPixel(x, y, colour(x, y));
            t.Apply();
            return t;
        }
    }
}
