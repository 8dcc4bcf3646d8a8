/*
 * Builds the story scene from short text entries. Make parses each entry and calls Add, which
 * creates or reuses objects along a path and records every top-level object in roots; F and C look
 * objects up through that dictionary. Roots runs all Make calls first, then sets fields by path,
 * fills both levels' parallel step lists through Steps, Game, Sounds and Act, and lets Wire fill
 * the GameObject fields still empty by name. The lookups only work after the Make calls that
 * create their objects, and Wire must come after the explicit assignments, since it only fills
 * null fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static ObjectActionType;

namespace GamePlayer
{
    /// <summary>
    /// The story game's scene (Xiaohongmao): camera with the build settings, microphone, the NGUI panels under UI Root
    /// and the levels, as the scene file holds them.
    /// </summary>
    public class StoryScene
    {
        /// <summary>
        /// Path prefixes. F splits a path at its first '/', so every path must begin with a root
        /// name. Hud has no trailing slash, so its users add "/" themselves.
        /// </summary>
        const string U = "UI Root/", Hud = U + "Panel_HUD", L0 = "Levels/Level0";
        const string Opt = U + "Panel_Options/", Idx = U + "Panel_Index/";
        /// <summary>
        /// Top-level objects by name. Only Add fills this; F, C and Wire read from it instead of
        /// searching the scene.
        /// </summary>
        readonly Dictionary<string, Transform> roots = new Dictionary<string, Transform>();

        GameObject F(string path)
        {
            // For example, "UI Root/Camera" gives i = 7, root "UI Root" and child path "Camera". A
            // path without '/' returns the root itself, and an unknown root throws
            // KeyNotFoundException.
            int i = path.IndexOf('/');
            Transform root = roots[i < 0 ? path : path.Substring(0, i)];
            return (i < 0 ? root : root.Find(path.Substring(i + 1))).gameObject;
        }
        T C<T>(string path) { return F(path).GetComponent<T>(); }

        /// <summary>Makes the objects of a path from a root of the scene that are missing, then adds the components to the last.</summary>
        GameObject Add(string path, params Type[] types)
        {
            // t stays null until the first segment is resolved, and that tells the loop to look in
            // roots instead of under a parent.
            Transform t = null;
            foreach (string name in path.Split('/'))
            {
                // The first segment looks in roots, and later segments look only among the direct
                // children of t.
                Transform next = t != null ? t.Find(name) : roots.TryGetValue(name, out Transform r) ? r : null;
                if (next == null)
                {
                    next = new GameObject(name).transform;
                    // New top-level objects are left unparented and recorded in roots, so later
                    // paths starting with that name reuse them.
                    if (t != null) next.SetParent(t, false);
                    else roots[name] = next;
                }
                t = next;
            }
            // Components are added on every call, so a second entry for the same path adds to the
            // same reused object. For example, "Panel_ParentControl/Popup_ParentControl" creates
            // Panel_ParentControl, and the later "!Panel_ParentControl:ParentalControl" only adds
            // ParentalControl to it and deactivates it.
            foreach (Type type in types) t.gameObject.AddComponent(type);
            return t.gameObject;
        }

        /// <summary>Makes one object an entry (entries apart by a line or a ";") under a path: "[!][*]path[@x,y][:Component,...]" (! inactive, * an NGUI button: a BoxCollider).</summary>
        void Make(string under, string lines)
        {
            // Both line breaks and ';' separate entries, and blank pieces are dropped. This lets
            // the Bar strings, which end in "; ", join the verbatim text.
            foreach (string line in lines.Split('\n', ';').Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                // The flags are removed first, then ':' separates the path from the component list
                // and '@' separates the position. "HO/Easy/Apple@-7,2:SpriteRenderer" gives the
                // path "HO/Easy/Apple", the position "-7,2" and the types [SpriteRenderer].
                string[] parts = line.TrimStart('!', '*').Split(':'), at = parts[0].Split('@');
                IEnumerable<Type> types = (parts.Length > 1 ? parts[1].Split(',') : new string[0]).Select(PrefabLoader.FindType);
                // For '*' entries the BoxCollider is added ahead of the listed components.
                GameObject go = Add(under + at[0], (line.Contains('*') ? types.Prepend(typeof(BoxCollider)) : types).ToArray());
                if (at.Length > 1)
                {
                    // The invariant culture makes "1.5" read the same in every locale. The
                    // position is local with z = 0, so "!Puzzle@-5,0" puts Puzzle at (-5, 0, 0)
                    // under Level0.
                    float[] xy = at[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    go.transform.localPosition = new Vector3(xy[0], xy[1], 0);
                }
                // The object is deactivated only after its components have been added.
                if (line.StartsWith("!")) go.SetActive(false);
            }
        }

        /// <summary>The scene's roots, wired as the scene file holds them.</summary>
        public static void Build() { new StoryScene().Roots(); }

        void Roots()
        {
            // Creates the top-level objects; "UI Root@1000,0" moves the whole UI root to x = 1000.
            Make("", @"Main Camera:Camera,XiaohongmaoBuildSettings,ZoomScreen,HudInit; Microphone:AudioSource,MicrophoneInput; !ParticleEffect
                UI Root@1000,0; Levels:Levels");
            Make(U, @"Camera:Camera,UICamera; Panel_Help; Panel_Info; Menu_BG; Title; ZenmefenSplash; Panel_ASE; Panel_Restart
                !UniWebViewObj:UniWebView; Panel_ParentControl/Popup_ParentControl:UILabel; !Panel_ParentControl:ParentalControl
                *Panel_WEB/Return:ReturnBtn; Panel_Menu:MenuPanel; *Panel_Menu/New:BtnNewGame; *Panel_Menu/btnContinue:BtnContinue
                *Panel_Menu/Index:BtnIndex; *Panel_Menu/Langues:BtnShowLangues,LangueManager; *Panel_Menu/MoreGame:MoreGameBtn
                *Panel_Menu/Parents:ParentsBtn; *Panel_Menu/btnQuit:BtnQuit; *Panel_ParentControl/Close:CloseParent
                *Panel_Difficulty/Facile:BtnDifficulty
                *Panel_Difficulty/Normal:BtnDifficulty; Panel_Options:OptionPanel; *Panel_Options/Close:BtnCloseOption
                *Panel_Options/btnHome:BtnRetourMenu; *Panel_Options/Sound:UISprite,BtnSound; Panel_Langues:UISprite
                *Panel_Langues/EnglishButton:ChangeLangue; *Panel_Langues/FrenchButton:ChangeLangue
                *Panel_Langues/ItlalianButton:ChangeLangue; *Panel_Langues/GermanButton:ChangeLangue
                *Panel_Langues/SpanishButton:ChangeLangue; *Panel_Langues/ChineseButton:ChangeLangue; *Panel_Index/Close:BtnCloseIndex
                *Panel_Index/Level1:BtnScreenIndex; Panel_Index/Level1/Label; Panel_Index/Level1/Lock
                *Panel_Index/Level2:BtnScreenIndex; Panel_Index/Level2/Label; Panel_Index/Level2/Lock; *Panel_HUD/nextButton:BtnNext
                *Panel_HUD/prevButton:BtnPrevious; *Panel_HUD/nextButtonDisable:BtnNextDisable; *Panel_HUD/Options:BtnOptions
                Panel_Narrator/Box:UIPlaySound; Panel_Narrator/Box/Label:UILabel,UILocalize; *Panel_Popup/BG_Noir:UIButton,BtnClosePopup
                Panel_Popup/BG:UIPlaySound; *Panel_Popup/BG/Close:UIButton,BtnClosePopup; Panel_Popup/BG/Label:UILabel,UILocalize
                Panel_Dial/Dial1:UIPlaySound; Panel_Dial/Dial1/Label:UILabel,UILocalize; Panel_HO:HoPanel,UIPlayTween
" + Bar("EasyBar", 2) + Bar("NormalBar", 3) + @"
                Panel_HO/HardBar; Panel_HO/HoBarBG; Panel_HO/ProgressBar:Animator,SpriteRenderer; *Panel_HO/HintBtn:BtnHintHo
                *Panel_HO/ReplayBtn:BtnReplayHo; Panel_Game:GamePanel; Panel_Game/Progress:Animator,SpriteRenderer
                *Panel_Game/HintGame:BtnHintGame; *Panel_Game/ReplayGame:BtnReplayGame");
            // Children such as Puzzle/Easy/P0 come before "!Puzzle@-5,0:GamePuzzle", so that entry
            // only adds the component to the existing Puzzle, positions it and deactivates it.
            Make(L0 + "/", @"Door; Wolf; Bird:Animation; Flame1; Flame2; !Fruit1; !Fruit2; Chick1; Chick2; HO/Easy/Apple@-7,2:SpriteRenderer
                HO/Easy/Key@-7,-2:SpriteRenderer; HO/Normal/Basket@-8,3:SpriteRenderer
                HO/Normal/Cake@-6,-3:SpriteRenderer; HO/Normal/Flower@-2,1:SpriteRenderer; HO/Hard; HO:HoList
                Puzzle/Easy/P0@1.5,1:BoxCollider2D; Puzzle/Easy/P1@-1.5,-1:BoxCollider2D; Puzzle/Normal/P0@1.5,1.5:BoxCollider2D
                Puzzle/Normal/P1@-1.5,-1.5:BoxCollider2D; Puzzle/Normal/P2@1.5,-1.5:BoxCollider2D; Puzzle/Hard; Puzzle/PuzzleFinish
                Puzzle/PuzzleSolution:SpriteRenderer; !Puzzle@-5,0:GamePuzzle; Blow/Candle@-4,-3.5:BoxCollider2D; !Blow:GameBlow
                Shake/Tree@-4,3.5:BoxCollider2D; !Shake:GameShake; Click/Egg1@-9,-4:BoxCollider2D; Click/Egg2@-9,4:BoxCollider2D
                !Click:GameClick");
            // Level0 already exists from the previous Make, so "Level0:GamePlay" only adds
            // GamePlay. Level1 is placed at x = 19.2.
            Make("Levels/", @"Level0:GamePlay; Level1/HO/Easy; Level1/HO/Normal; Level1/HO/Hard; Level1/HO:HoList; Level1@19.2,0:GamePlay
                Transition:SpriteRenderer");

            GameObject cam = F("Main Camera");
            cam.tag = "MainCamera";
            cam.GetComponent<Camera>().orthographic = true;
            var settings = cam.GetComponent<XiaohongmaoBuildSettings>();
            // The chained assignment sets all three language flags to true.
            settings.Anglais = settings.Allemand = settings.Chinese = true;
            settings.ASE_Code = "XHM";
            var uiCam = C<Camera>(U + "Camera");
            uiCam.transform.localPosition = new Vector3(0, 0, -10);
            uiCam.orthographic = true;
            uiCam.orthographicSize = 540;
            var sound = C<BtnSound>(Opt + "Sound");
            sound.SpriteSound = sound.gameObject;
            sound.SpriteSoundOn = "sound_on";
            sound.SpriteSoundOff = "sound_off";
            C<BtnDifficulty>(U + "Panel_Difficulty/Normal").Difficulty = BtnDifficulty.DifficultyEnum.Normal;
            // These are parallel arrays: buttons[i] + "Button" names the object made above, and
            // names[i] becomes its langueName.
            string[] buttons = { "English", "French", "Itlalian", "German", "Spanish", "Chinese" }, names = { "English", "Français", "Italiano", "Deutsch", "Español", "中文" };
            for (int i = 0; i < buttons.Length; i++) C<ChangeLangue>(U + "Panel_Langues/" + buttons[i] + "Button").langueName = names[i];
            C<BtnScreenIndex>(Idx + "Level1").Level_index = 1;
            C<BtnScreenIndex>(Idx + "Level2").Level_index = 2;
            var nextDisable = C<BtnNextDisable>(Hud + "/nextButtonDisable");
            nextDisable.Black_Popup_Go = F(U + "Panel_Popup/BG_Noir");
            nextDisable.Close_Popup_Go = F(U + "Panel_Popup/BG/Close");
            var tween = C<UIPlayTween>(U + "Panel_HO");
            tween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            tween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
            var ho = C<HoPanel>(U + "Panel_HO");
            ho.TxtHoToFind = Color.black;
            ho.TxtHoFind = ho.SpriteHoFind = Color.red;
            ho.SpriteBtnHoToFind = "to_find";
            ho.SpriteBtnHoFind = "found";
            var game = C<GamePanel>(U + "Panel_Game");
            game.ReplayBtn = F(U + "Panel_Game/ReplayGame");
            game.HintBtn = F(U + "Panel_Game/HintGame");
            game.HintBtn.GetComponent<BtnHintGame>().ProgressBar = F(U + "Panel_Game/Progress");
            // Level0() and Level1() fill their GamePlay components and return the objects in this
            // order.
            C<Levels>("Levels").levels = new[] { Level0(), Level1() };
            // Runs after the explicit assignments above, which it leaves alone because it only
            // fills null fields.
            Wire();
            int k = 0;
            // Every BoxCollider under UI Root, inactive ones included, gets its own world position
            // at x = 1000, with y = -500, -496, -492 and so on.
            foreach (BoxCollider c in F("UI Root").GetComponentsInChildren<BoxCollider>(true)) c.transform.position = new Vector3(1000, -500 + 4 * k++, 0);
        }

        GameObject Level0()
        {
            // The later indices depend on this order: 0 Door, 1 Wolf, 2 Bird, 3 and 4 the flames,
            // 5 and 6 the fruits, 7 and 8 the chicks.
            GameObject[] things = "Door Wolf Bird Flame1 Flame2 Fruit1 Fruit2 Chick1 Chick2".Split(' ').Select(n => F(L0 + "/" + n)).ToArray();
            var fly = things[2].GetComponent<Animation>();
            fly.playAutomatically = false;
            fly.AddClip(new AnimationClip { name = "Fly", length = 0.5f }, "Fly");
            // A single blank 50×50 sprite with a centred pivot is shared by every HO
            // SpriteRenderer, inactive ones included.
            Sprite sprite = Sprite.Create(new Texture2D(50, 50), new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f));
            foreach (SpriteRenderer r in F(L0 + "/HO").GetComponentsInChildren<SpriteRenderer>(true)) r.sprite = sprite;
            var list = C<HoList>(L0 + "/HO");
            list.SoundPopupList = Sounds<HoList.SoundLoc>(3);
            list.SoundEasyList = Sounds<HoList.SoundLoc>(2);
            list.SoundNormalList = Sounds<HoList.SoundLoc>(3);
            C<GamePuzzle>(L0 + "/Puzzle").SoundPopupList = Sounds<GamePuzzle.SoundLoc>(3);
            // Blow hides the flames (3, 4), Shake shows the fruits (5, 6) and Click shows the
            // chicks (7, 8).
            Game<GameBlow.SoundLoc, GameBlow.ObjectsAction>("Blow", Hide, things[3], things[4]).nbBlowMax = 2;
            var shake = Game<GameShake.SoundLoc, GameShake.ObjectsAction>("Shake", Show, things[5], things[6]);
            shake.nbShakeMax = 2;
            shake.popupNextDisableStr = "SHAKE_IT";
            var click = Game<GameClick.SoundLoc, GameClick.ObjectsAction>("Click", Show, things[7], things[8]);
            click.nbClickMax = 2;
            // The chicks start hidden, so the Click game has something to show.
            click.ObjectsStartAction = new List<int> { (int)Hide, (int)Hide };

            var play = C<GamePlay>(L0);
            play.ScreenObject = things.Take(3).ToList();
            play.ObjectsStartAction = new List<int> { (int)Show, (int)Hide, (int)Show };
            play.ObjectsStartActionAnimName = new List<string> { "", "", "" };
            // This entry is added before Steps inserts the empty entry at index 0, so it ends up
            // at index 1. That is why actionGameObject[2] below is 1.
            play.ObjectActionList.Add(Act<GamePlay.ObjectsAction>((0, Hide, ""), (1, Show, ""), (2, Anim, "Fly")));
            // This makes nine steps (indices 0–8). The keys fill the narrator slots 0 and 1, and
            // the remaining seven slots are "".
            Steps(play, "L0_NARRATOR L0_DIAL", ActionName.Narrator, ActionName.Dial, ActionName.ObjectAction, ActionName.HO,
                ActionName.Game, ActionName.Game, ActionName.Game, ActionName.Game, ActionName.Next_Level);
            // These indices point into the step list: 1 is Dial, 6 and 7 are the Shake and Click
            // games.
            play.actionPopup[1] = F(U + "Panel_Dial/Dial1");
            play.actionPopup[6] = shake.gameObject;
            play.actionPopup[7] = click.gameObject;
            // Replaces Steps' zeros. Slots 4–7 match the four Game steps, in the order Puzzle,
            // Blow, Shake, Click.
            play.actionGameType = new List<int> { 0, 0, 0, 0, (int)GameType.Puzzle, (int)GameType.Blow, (int)GameType.Shake, (int)GameType.Click, 0 };
            play.actionGameObject[2] = 1;
            play.jumpNextAction[2] = true;
            return play.gameObject;
        }

        /// <summary>
        /// Five steps, with only the two narrator keys set. Every other list keeps Steps' defaults.
        /// </summary>
        GameObject Level1()
        {
            var play = C<GamePlay>("Levels/Level1");
            Steps(play, "L1_NARRATOR L1_POPUP", ActionName.Narrator, ActionName.Popup, ActionName.NextAction, ActionName.FreemiumEnd, ActionName.TheEnd);
            return play.gameObject;
        }

        /// <summary>The hidden-object bar of a difficulty: its items' buttons, icons and labels.</summary>
        static string Bar(string bar, int items)
        {
            // Each item yields three entries: a BG button (its '*' adds a BoxCollider), an icon
            // and a label. Bar("EasyBar", 2) therefore adds Item0 and Item1.
            return string.Concat(Enumerable.Range(0, items).Select(i => $"*Panel_HO/{bar}/Item{i}/BG:UISprite,UIPlayTween,UIPlaySound,HoBtnDepth; " +
                $"Panel_HO/{bar}/Item{i}/BG/Icon:UI2DSprite; Panel_HO/{bar}/Item{i}/Label:UILabel,UILocalize; "));
        }

        /// <summary>A level's parallel step lists as the editor fills them: the narrator keys given, no popup, game or object change unless set after.</summary>
        static void Steps(GamePlay play, string keys, params ActionName[] steps)
        {
            // Inserting at index 0 shifts any entries added earlier up by one.
            play.ObjectActionList.Insert(0, Act<GamePlay.ObjectsAction>());
            play.actionList = steps.Select(s => (int)s).ToList();
            // For example, "L1_NARRATOR L1_POPUP" with five steps gives [L1_NARRATOR, L1_POPUP,
            // "", "", ""]. Take cuts off any keys beyond the number of steps.
            play.actionNarrator = keys.Split(' ').Concat(steps.Select(s => "")).Take(steps.Length).ToList();
            play.actionPopup = steps.Select(s => (GameObject)null).ToList();
            play.actionGameType = steps.Select(s => 0).ToList();
            play.actionGameObject = steps.Select(s => 0).ToList();
            play.jumpNextAction = steps.Select(s => false).ToList();
            // If Resources.Load finds no clip it returns null, and Sounds then leaves the first
            // clip unset.
            play.SoundLocList = Sounds<GamePlay.SoundLoc>(steps.Length, Resources.Load<AudioClip>("Audio/Voice"));
        }

        /// <summary>The blow, shake or click game of level 0: count 1 changes object 0, count 2 object 1.</summary>
        dynamic Game<TSound, TAct>(string name, ObjectActionType change, params GameObject[] objects) where TAct : new()
        {
            // The component is found by its type name ("Blow" gives GameBlow) and set through
            // dynamic, so a member name that does not exist fails only at run time.
            dynamic game = F(L0 + "/" + name).GetComponent("Game" + name);
            game.SoundPopupList = Sounds<TSound>(3);
            game.ScreenObject = objects.ToList();
            // Each object i gets one action that applies the given change to it.
            game.ObjectActionList = Enumerable.Range(0, objects.Length).Select(i => Act<TAct>((i, change, ""))).ToList();
            // These are two fixed entries, matching the two objects that every caller passes.
            game.startIndex = new List<int> { 0, 1 };
            game.endIndex = new List<int> { 0, 1 };
            return game;
        }

        /// <summary>Voice lists for each language, of empty clips unless one is given for the first.</summary>
        static List<T> Sounds<T>(int clips, AudioClip first = null)
        {
            return new[] { "English", "Français", "Deutsch", "中文" }.Select(l =>
            {
                // Calls T's constructor with the language name and the clip count. Through
                // dynamic, AudioClipList[0] is replaced only when a clip is given.
                dynamic s = Activator.CreateInstance(typeof(T), l, clips);
                if (first != null) s.AudioClipList[0] = first;
                return (T)s;
            }).ToList();
        }

        /// <summary>
        /// Splits the tuples into three parallel lists of equal length. With no arguments it gives
        /// three empty lists, which is the empty entry Steps inserts.
        /// </summary>
        static T Act<T>(params (int obj, ObjectActionType change, string anim)[] changes) where T : new()
        {
            dynamic a = new T();
            a.ObjectToAction = changes.Select(c => c.obj).ToList();
            a.ActionOfObject = changes.Select(c => (int)c.change).ToList();
            a.ActionAnimName = changes.Select(c => c.anim).ToList();
            return (T)a;
        }

        /// <summary>Sets each GameObject field left empty to the scene object of the same name, as the editor's references do.</summary>
        void Wire()
        {
            var byName = new Dictionary<string, GameObject>();
            // Includes inactive objects. When two objects share a key, the first one seen is kept.
            foreach (Transform t in roots.Values.SelectMany(r => r.GetComponentsInChildren<Transform>(true))) byName.TryAdd(Key(t.name), t.gameObject);
            // Aliases for fields whose names differ from their objects' names. For example, a
            // field keyed "languagepanel" gets Panel_Langues.
            byName["languagepanel"] = byName["panellangues"];
            byName["parentalcontrolpanel"] = byName["panelparentcontrol"];
            byName["particlehinteffect"] = byName["particleeffect"];
            // Covers every public instance GameObject field of every MonoBehaviour under the
            // roots, but only fields still null.
            foreach (MonoBehaviour m in roots.Values.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)))
                foreach (FieldInfo f in m.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (f.FieldType == typeof(GameObject) && f.GetValue(m) == null && byName.TryGetValue(Key(f.Name), out GameObject g)) f.SetValue(m, g);
        }

        /// <summary>
        /// "Black_Popup_Go" becomes "Black_Popup" and then "blackpopup". "BG_Noir" becomes
        /// "bgnoir", so field and object names compare without underscores or case.
        /// </summary>
        static string Key(string name) { return (name.EndsWith("_Go") ? name.Substring(0, name.Length - 3) : name).Replace("_", "").ToLowerInvariant(); }
    }
}
