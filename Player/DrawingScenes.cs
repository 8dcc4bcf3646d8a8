/*
 * Builds the two drawing scenes in code. FreeDraw and Publish both call Common, which makes the
 * camera, board, sketchpads, stamps and input controller and returns the DdDrawing, and then add
 * DrawGameUI roots through Ui. FreeDraw makes all four Roots with fabuing false; Publish makes
 * only "UI" with fabuing true, plus a Huazuofabu object. Ui lays out each hierarchy by slash paths
 * through Obj, which reuses an object already at a path, so later calls on the same path add to or
 * hide the same object. Button clicks are given as triples of target, method name and argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GamePlayer
{
    /// <summary>
    /// The roots of the FreeDraw and 4_Huazuofabu scenes, made as the scene files would hold them: the camera, the board
    /// (layer 9, FreeDrawEdit), `MySketchpads` (DdDrawing with its two sketchpads, layer 31), the input controller, the
    /// sticker holder, the camera canvas and the DrawGameUI roots with their sidebar, panels and publish panel, each button
    /// wired to the handler it calls. The music is the kept one from 0_logo.
    /// </summary>
    public static class DrawingScenes
    {
        /// <summary>
        /// Ui tells the two appreciate roots apart by their "UIAppreciate" prefix.
        /// </summary>
        public static readonly string[] Roots = { "UI", "PadUI", "UIAppreciate", "UIAppreciatePad" };

        public static void FreeDraw()
        {
            DdDrawing dd = Common(out PlayerInputController input);
            foreach (string name in Roots) Ui(name, false, dd, input);
        }

        public static void Publish()
        {
            DdDrawing dd = Common(out PlayerInputController input);
            Ui("UI", true, dd, input);
            new GameObject("Huazuofabu", typeof(Huazuofabu));
        }

        static Texture2D Tex(int w, int h, Color c)
        {
            var t = new Texture2D(w, h);
            // One colour repeated w * h times matches the texture's pixel count.
            t.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
            return t;
        }

        /// <summary>The object at a path under a parent, made as needed, with the given components added.</summary>
        static GameObject Obj(Transform parent, string path, params Type[] types)
        {
            // Each path segment is looked up among the current object's direct children, and a
            // missing one is created, so "A/B/C" makes up to three objects.
            Transform t = parent;
            foreach (string part in path.Split('/'))
            {
                Transform c = t.Find(part);
                if (c == null)
                {
                    // A new object takes the layer of the object passed in, not of its immediate
                    // parent, so a whole UI subtree shares the root's layer.
                    c = new GameObject(part) { layer = parent.gameObject.layer }.transform;
                    c.SetParent(t, false);
                }
                t = c;
            }
            // Types are added on every call, even when the object already existed.
            foreach (Type type in types) t.gameObject.AddComponent(type);
            return t.gameObject;
        }

        static T C<T>(Transform r, string path, params Type[] more) where T : Component
        {
            // T is added first, ahead of any extra types, and then returned.
            return Obj(r, path, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
        }

        /// <summary>A button at a path whose click makes the given calls (target, method, argument or null), in order.</summary>
        static Button Btn(Transform r, string path, params object[] calls)
        {
            Button b = C<Button>(r, path, typeof(Image));
            // Arguments come in triples (target, method, argument) and are added in order, so the
            // count must be a multiple of 3.
            for (int i = 0; i < calls.Length; i += 3) b.onClick.AddPersistentListener((Object)calls[i], (string)calls[i + 1], calls[i + 2]);
            return b;
        }

        static T Sketchpad<T>(string name, Transform parent) where T : Sketchpad
        {
            // Sketchpads live on layer 31 with a mesh filter, renderer and mesh collider.
            var go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider)) { layer = 31 };
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        static DdDrawing Common(out PlayerInputController input)
        {
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.GetComponent<Camera>().orthographic = true;
            camera.transform.position = new Vector3(0, 0, -10);
            // The board sits on layer 9 with tag FreeDrawEdit, at z 0.5 with a 16 by 9 collider,
            // between the camera at z -10 and the sketchpads at z 1.
            var board = new GameObject("Board", typeof(BoxCollider)) { layer = 9, tag = "FreeDrawEdit" };
            board.transform.position = new Vector3(0, 0, 0.5f);
            board.GetComponent<BoxCollider>().size = new Vector3(16, 9, 0.1f);
            new GameObject("StickerPos");

            var drawing = new GameObject("MySketchpads");
            drawing.transform.position = Vector3.forward;
            var dd = drawing.AddComponent<DdDrawing>();
            // The order matters: index 0 is Background and index 1 is Stamp, and both
            // stampSketchpad and the input's CurrSketchapadDraw read index 1.
            dd.allSketchpad = new Sketchpad[] { Sketchpad<BackroundSketchpad>("Background", drawing.transform), Sketchpad<StampSketchpad>("Stamp", drawing.transform) }.ToList();
            dd.stampSketchpad = dd.allSketchpad[1];
            // Passing a null parent leaves CameraCanvas at the scene root and outside
            // allSketchpad.
            dd.cavasSketchpad = Sketchpad<Sketchpad>("CameraCanvas", null);
            dd.allSketchpadColliders = new List<Collider>();
            dd.DrawCourse = new List<string>();
            // Two brushes: the first opaque white, the second white at half alpha.
            dd.allBrush = new[] { Tex(80, 80, Color.white), Tex(80, 80, new Color(1, 1, 1, 0.5f)) };
            var stamps = new GameObject("Stamps").AddComponent<Stamps>();
            stamps.stampKind = StampKind.Order;
            stamps.allStamp = new[] { Tex(16, 16, Color.green), Tex(16, 16, new Color(1, 1, 0)) };
            dd.stampIcon = new[] { stamps };
            // Ui makes one DrawCavas button per entry here, so this array's length sets how many
            // canvas buttons exist.
            dd.allCavas = new[] { Color.white, Color.blue }.Select(c => Sprite.Create(Tex(4, 4, c), new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();
            dd.allCavasObj = new[] { new GameObject("Cavas", typeof(Image)).GetComponent<Image>() }.ToList();
            dd.DrawEdiMaterial = new Material(Shader.Find("Unlit/Texture"));
            dd.customMaterial = new Material(Shader.Find("Unlit/Texture"));
            dd.kila = new GameObject("Kila", typeof(ParticleSystem));
            dd.ARcamera = new GameObject("ARCamera", typeof(Camera));
            dd.ARcamera.SetActive(false);

            input = new GameObject("PlayerInput").AddComponent<PlayerInputController>();
            input.CurrSketchapadDraw = dd.allSketchpad[1];
            input.uiAinm = input.gameObject.AddComponent<Animation>();
            // DoIn is an empty 0.5 second clip registered on the input controller's Animation.
            input.uiAinm.AddClip(new AnimationClip { length = 0.5f }, "DoIn");
            return dd;
        }

        /// <summary>
        /// A DrawGameUI root. The sidebar's tabs pick what a press on the board does (SetPlayerDrawState: 0 brushes, 1 pen
        /// colours, 2 stamps, 3 stickers, 4 eraser, 5 canvases); the finished drawing's edit panel (Bianjijiemian) adds
        /// stickers and a frame; Fabujiemian publishes or leaves.
        /// </summary>
        static void Ui(string name, bool fabuing, DdDrawing dd, PlayerInputController input)
        {
            // Layer 5 is Unity's UI layer, and Obj copies it to every object it creates under this
            // root.
            var root = new GameObject(name) { layer = 5 };
            var ui = root.AddComponent<DrawGameUI>();
            Transform r = root.transform;
            // The object at the path is made or found, then switched off.
            Func<string, GameObject> hidden = path => { GameObject g = Obj(r, path); g.SetActive(false); return g; };
            ui.fabuing = fabuing;
            ui.sidebar = Obj(r, "Sidebar", typeof(Animation));
            // Each of the three pen lists gets three buttons, and each button calls
            // SetPlayerDrawState(1) and then SetColor(i); only the pencil list stays active.
            foreach (string pen in new[] { "pencil", "crayon", "markPen" })
            {
                GameObject list = Obj(r, "Sidebar/penList/Scroll View/Viewport/" + pen, typeof(BtnListAction));
                for (int i = 0; i < 3; i++) Btn(list.transform, "Pen" + i, input, "SetPlayerDrawState", 1, dd, "SetColor", i);
                list.SetActive(pen == "pencil");
            }
            // The scroll view's content is the pencil list, the only list left active.
            Obj(r, "Sidebar/penList/Scroll View", typeof(ScrollRect)).GetComponent<ScrollRect>().content = (RectTransform)r.Find("Sidebar/penList/Scroll View/Viewport/pencil");
            // Brush buttons switch the draw state to 0 and then select brush i.
            for (int i = 0; i < 2; i++) Btn(r, "Sidebar/Brush/BrushList/Btn" + i, input, "SetPlayerDrawState", 0, dd, "SelectBursh", i);
            // Each of these buttons gets an active On child and a hidden Off child.
            foreach (string button in new[] { "BrushList/Btn0", "BrushList/Btn1", "BtnChangeDrawKind", "BtnCustomCavas" })
            {
                Obj(r, "Sidebar/Brush/" + button + "/On");
                hidden("Sidebar/Brush/" + button + "/Off");
            }
            // BtnListAction is added after both brush buttons exist.
            r.Find("Sidebar/Brush/BrushList").gameObject.AddComponent<BtnListAction>().btnAction = BtnAction.OnAndOffSprite;
            // The eraser sets state 4 and then calls SelectEraser with a null argument.
            Btn(r, "Sidebar/Brush/BtnEraser", input, "SetPlayerDrawState", 4, dd, "SelectEraser", null);
            Btn(r, "Sidebar/Brush/BtnChangeDrawKind", ui, "BtnChangeDrawKindOnClick", true);
            Btn(r, "Sidebar/Brush/BtnCustomCavas", dd, "CustomCavas", null);
            Btn(r, "Sidebar/BtnStamp", input, "SetPlayerDrawState", 2);
            Btn(r, "Sidebar/BtnCavas", input, "SetPlayerDrawState", 5);
            Btn(r, "Sidebar/BtnOwnColor", ui, "OpenOwnColor", null);
            Btn(r, "Sidebar/BtnClear", dd, "PageClear", null);
            Btn(r, "Sidebar/BtnFinish", ui, "ReadScenesString", null);
            ui.scrollRect = C<ScrollRect>(r, "Scroll");
            ui.burshButtons = (RectTransform)Obj(r, "Scroll/Brushes").transform;
            ui.colorButtons = (RectTransform)Obj(r, "Scroll/Colors/List").transform;
            ui.stampButtons = (RectTransform)Obj(r, "Scroll/Stamps").transform;
            Btn(r, "Scroll/Stamps/Stamp0", dd, "SelectStamp", 0);
            ui.drawCavas = (RectTransform)Obj(r, "DrawCavas").transform;
            for (int i = 0; i < dd.allCavas.Length; i++) Btn(r, "DrawCavas/Cavas" + i, dd, "DrawCavasSelect", i);
            ui.burshSize = C<Slider>(r, "BrushSize");
            ui.burshSize.value = 0.5f;
            ui.eraserSize = C<Slider>(r, "EraserSize");
            ui.BtnOpenAndClose = C<Button>(r, "BtnOpenAndClose");
            // Appreciate roots return at once; the others open the ReturnAttention dialog, whose
            // BtnSure calls ReadScenes("") and whose BtnCancel closes it with false.
            bool appreciate = name.StartsWith("UIAppreciate");
            ui.returnButton = appreciate ? Btn(r, "BtnReturn", ui, "BtnAppreciateReturnOnClick", null) : Btn(r, "BtnReturn", ui, "OpenAndCloseReturnAttention", true);
            ui.penColor = (RectTransform)Obj(r, "PenColor").transform;
            Color[] colors = { Color.black, Color.red, Color.blue };
            // Each swatch's colour goes on its inner Image object; the next line then adds a
            // separate Image to each direct child of PenColor (Color0..Color2).
            for (int i = 0; i < colors.Length; i++) C<Image>(r, "PenColor/Color" + i + "/Image").color = colors[i];
            foreach (Transform c in ui.penColor) c.gameObject.AddComponent<Image>();

            ui.ownColor = hidden("OwnColor");
            var own = ui.ownColor.AddComponent<OwnColor>();
            own.objTex = Tex(8, 8, Color.white);
            own.ownColorMaterial = new Material(Shader.Find("Unlit/Texture"));
            own.meshImage = Obj(r, "OwnColor/Palette", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
            own.meshImage.tag = "OwnColor";
            own.meshImage.transform.localPosition = new Vector3(0, 0, 0.2f);
            // Two save slots, passing 0 and 1 to ChangeSaveColor.
            own.saveColorButton = new[] { 0, 1 }.Select(i => Btn(r, "OwnColor/Save" + i, own, "ChangeSaveColor", i)).ToArray();
            own.colorView = C<Image>(r, "OwnColor/View");
            own.colorSlider = C<Slider>(r, "OwnColor/Hue");
            Obj(r, "OwnColor/Hue/Background", typeof(Image));
            Btn(r, "OwnColor/BtnFinish", own, "SelectFinish", null);

            // Both frames start hidden, and one select button is made per frame further down.
            ui.frames = new[] { hidden("Frames/Frame0"), hidden("Frames/Frame1") };
            ui.huakuang = hidden("Huakuang");
            // Making the layoutGroup path first ensures its grandparent exists; two steps up is
            // Huakuang/BiankuangPanel.
            ui.biankuangPanel = Obj(r, "Huakuang/BiankuangPanel/Panel/layoutGroup").transform.parent.parent.gameObject;
            for (int i = 0; i < ui.frames.Length; i++) Btn(r, "Huakuang/BiankuangPanel/Panel/layoutGroup/Frame" + i, ui, "SelectFrame", i);
            ui.makeCavas = Obj(r, "MakeCavas");
            ui.trueEdiUI = hidden("TrueEdiUI");
            ui.stickerPanel = Obj(r, "StickerPanel");
            // LR and Interface are made empty here, and Interface receives its buttons below.
            foreach (string part in new[] { "LR", "Interface" }) Obj(r, "StickerPanel/" + part);
            Btn(r, "StickerPanel/Panel/layoutGroup/Sticker0", dd, "SelectSticker", 0);
            Btn(r, "StickerPanel/Interface/BtnRotate", dd, "StickerRotate", null);
            Btn(r, "StickerPanel/Interface/BtnDelete", dd, "StickerDelete", null);
            Btn(r, "StickerPanel/Interface/BtnFinish", dd, "StickerFinish", null);
            ui.fabujiemian = hidden("Fabujiemian");
            Btn(r, "Fabujiemian/BtnEdit", ui, "EdiButton", null);
            // Publish passes true to AllFreeDrawFinish, while the two other buttons in this panel
            // pass nothing.
            Btn(r, "Fabujiemian/BtnPublish", ui, "AllFreeDrawFinish", true);
            Btn(r, "Fabujiemian/BtnReturn", ui, "BtnPublishiReturnOnClick", null);
            ui.bianjijiemian = hidden("Bianjijiemian");
            Btn(r, "Bianjijiemian/tiezhi", input, "SetPlayerDrawState", 3);
            Btn(r, "Bianjijiemian/biankuang", ui, "ChoiceFrame", null);
            Btn(r, "Bianjijiemian/BtnReturn", ui, "EdiReturn", null);
            foreach (string part in new[] { "tiezhi/Select", "biankuang/Select" }) Obj(r, "Bianjijiemian/" + part);
            ui.fakeButtons = hidden("FakeButtons");
            ui.testFinish = new Material(Shader.Find("Unlit/Texture"));
            ui.tesrImage = Obj(r, "TestImage");
            ui.shootRect = hidden("ShootRect");
            // These panels are hidden first; the ReturnAttention buttons are then added inside the
            // hidden panel because Obj finds it by path.
            foreach (string part in new[] { "PlayTest", "ReturnAttention", "Yindao" }) hidden(part);
            Btn(r, "ReturnAttention/BtnSure", ui, "ReadScenes", "");
            Btn(r, "ReturnAttention/BtnCancel", ui, "OpenAndCloseReturnAttention", false);
            Obj(r, "shadow", typeof(Image));
            Obj(r, "Frame");

            ui.fabu = hidden("fabu");
            // Inside the hidden publish panel, only the button row, Success and the retry button
            // stay active in their own right; success, show, Uping, UpFinish, NeedLoad and noWifi
            // start hidden.
            var publish = ui.fabu.AddComponent<UIPublish>();
            publish.buttons = Obj(r, "fabu/buttons");
            publish.upButton = C<GameButton>(r, "fabu/buttons/BtnUp");
            Btn(r, "fabu/buttons/BtnWxSpace", publish, "wxSpaceOnClic", null);
            publish.success = hidden("fabu/success");
            publish.reTry = C<GameButton>(r, "fabu/success/BtnRetry");
            Obj(r, "fabu/success/Success");
            // Inside success, Defeate starts hidden while Success stays active.
            hidden("fabu/success/Defeate");
            publish.show = hidden("fabu/show");
            publish.Uping = hidden("fabu/Uping");
            publish.UpFinish = hidden("fabu/UpFinish");
            publish.NeedLoad = hidden("fabu/NeedLoad");
            publish.noWifi = hidden("fabu/noWifi");
            Btn(r, "fabu/BtnReturn", ui, "BtnPublishiReturnOnClick", null);
            // Only the root named "UI" hands its sliders to the drawing; in FreeDraw the other
            // three roots keep sliders that dd does not reference.
            if (name == "UI")
            {
                dd.sliderBrush = ui.burshSize;
                dd.sliderEraser = ui.eraserSize;
            }
        }
    }
}
