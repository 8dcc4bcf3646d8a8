using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static ObjectActionType;

namespace Game.Tests
{
    /// <summary>The story game: splash and menu, step engine, hidden objects, puzzle, blow, shake, click, language, web pages.</summary>
    public class StoryTests : World
    {
        const string U = "UI Root/", Menu = U + "Panel_Menu", Hud = U + "Panel_HUD", Next = Hud + "/nextButton", L0 = "Levels/Level0";
        const string Opt = U + "Panel_Options/", Idx = U + "Panel_Index/", Bar = U + "Panel_HO/EasyBar/", Gate = U + "Panel_ParentControl", Web = U + "Panel_WEB";
        GameObject root;
        Camera uiCam;

        GameObject F(string path) { return root.transform.Find(path).gameObject; }
        bool On(string path) { return F(path).activeInHierarchy; }
        T C<T>(string path) { return F(path).GetComponent<T>(); }
        int Action { get { return PlayerPrefs.GetInt("Action"); } }
        static string Pref(string key) { return PlayerPrefs.GetString(key); }

        /// <summary>An NGUI tap on a widget: press and release over it, seen by the UI camera.</summary>
        void Tap(string path) { Touch(uiCam.WorldToScreenPoint(F(path).transform.position)); }
        /// <summary>A tap on something of the story's world, seen by Camera.main.</summary>
        void TapScene(string path) { Touch(Camera.main.WorldToScreenPoint(F(path).transform.position)); }
        internal static void Touch(Vector3 screen)
        {
            Input.mousePosition = screen;
            Input.Press(KeyCode.Mouse0);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step();
        }

        /// <summary>Makes the objects of a path under the scene's root that are missing, then adds the components to the last.</summary>
        GameObject Add(string path, params Type[] types)
        {
            Transform t = root.transform;
            foreach (string name in path.Split('/'))
            {
                Transform next = t.Find(name);
                if (next == null)
                {
                    next = new GameObject(name).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            foreach (Type type in types) t.gameObject.AddComponent(type);
            return t.gameObject;
        }

        /// <summary>Makes one object an entry (entries apart by a line or a ";") under a path: "[!][*]path[@x,y][:Component,...]" (! inactive, * an NGUI button: a BoxCollider).</summary>
        void Make(string under, string lines)
        {
            foreach (string line in lines.Split('\n', ';').Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                string[] parts = line.TrimStart('!', '*').Split(':'), at = parts[0].Split('@');
                IEnumerable<Type> types = (parts.Length > 1 ? parts[1].Split(',') : new string[0]).Select(PrefabLoader.FindType);
                GameObject go = Add(under + at[0], (line.Contains('*') ? types.Prepend(typeof(BoxCollider)) : types).ToArray());
                if (at.Length > 1)
                {
                    float[] xy = at[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    go.transform.localPosition = new Vector3(xy[0], xy[1], 0);
                }
                if (line.StartsWith("!")) go.SetActive(false);
            }
        }

        /// <summary>The story scene's roots, inactive and wired as the scene file holds them.</summary>
        void Build(bool lite = false, bool oneLanguage = false)
        {
            root = new GameObject("Story");
            root.SetActive(false);
            Make("", @"Main Camera:Camera,XiaohongmaoBuildSettings,ZoomScreen,HudInit; Microphone:AudioSource,MicrophoneInput; !ParticleEffect
                UI Root@1000,0; Levels:Levels");
            Make(U, @"Camera:Camera,UICamera; Panel_Help; Panel_Info; Menu_BG; Title; ZenmefenSplash; Panel_ASE; Panel_Restart
                !UniWebViewObj:UniWebView; Panel_ParentControl/Popup_ParentControl:UILabel; !Panel_ParentControl:ParentalControl
                *Panel_WEB/Return:ReturnBtn; Panel_Menu:MenuPanel; *Panel_Menu/New:BtnNewGame; *Panel_Menu/btnContinue:BtnContinue
                *Panel_Menu/Index:BtnIndex; *Panel_Menu/Langues:BtnShowLangues,LangueManager; *Panel_Menu/MoreGame:MoreGameBtn
                *Panel_Menu/Parents:ParentsBtn; Panel_Menu/btnQuit; *Panel_Difficulty/Facile:BtnDifficulty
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
                *Panel_HO/EasyBar/Item0/BG:UISprite,UIPlayTween,UIPlaySound,HoBtnDepth; Panel_HO/EasyBar/Item0/BG/Icon:UI2DSprite
                Panel_HO/EasyBar/Item0/Label:UILabel,UILocalize; *Panel_HO/EasyBar/Item1/BG:UISprite,UIPlayTween,UIPlaySound,HoBtnDepth
                Panel_HO/EasyBar/Item1/BG/Icon:UI2DSprite; Panel_HO/EasyBar/Item1/Label:UILabel,UILocalize; Panel_HO/NormalBar
                Panel_HO/HardBar; Panel_HO/HoBarBG; Panel_HO/ProgressBar:Animator,SpriteRenderer; *Panel_HO/HintBtn:BtnHintHo
                *Panel_HO/ReplayBtn:BtnReplayHo; Panel_Game:GamePanel; Panel_Game/Progress:Animator,SpriteRenderer
                *Panel_Game/HintGame:BtnHintGame; *Panel_Game/ReplayGame:BtnReplayGame");
            Make(L0 + "/", @"Door; Wolf; Bird:Animation; Flame1; Flame2; !Fruit1; !Fruit2; Chick1; Chick2; HO/Easy/Apple@-7,2:SpriteRenderer
                HO/Easy/Key@-7,-2:SpriteRenderer; HO/Normal; HO/Hard; HO:HoList; Puzzle/Easy/P0@1.5,1:BoxCollider2D
                Puzzle/Easy/P1@-1.5,-1:BoxCollider2D; Puzzle/Normal; Puzzle/Hard; Puzzle/PuzzleFinish
                Puzzle/PuzzleSolution:SpriteRenderer; !Puzzle@-5,0:GamePuzzle; Blow/Candle@-4,-3.5:BoxCollider2D; !Blow:GameBlow
                Shake/Tree@-4,3.5:BoxCollider2D; !Shake:GameShake; Click/Egg1@-9,-4:BoxCollider2D; Click/Egg2@-9,4:BoxCollider2D
                !Click:GameClick");
            Make("Levels/", @"Level0:GamePlay; Level1/HO/Easy; Level1/HO/Normal; Level1/HO/Hard; Level1/HO:HoList; Level1@19.2,0:GamePlay
                Transition:SpriteRenderer");

            GameObject cam = F("Main Camera");
            cam.tag = "MainCamera";
            cam.GetComponent<Camera>().orthographic = true;
            var settings = cam.GetComponent<XiaohongmaoBuildSettings>();
            settings.Anglais = settings.Allemand = settings.Chinese = !oneLanguage;
            settings.freemiumVersion = lite;
            settings.ASE_Code = "XHM";
            uiCam = C<Camera>(U + "Camera");
            uiCam.transform.localPosition = new Vector3(0, 0, -10);
            uiCam.orthographic = true;
            uiCam.orthographicSize = 540;
            var sound = C<BtnSound>(Opt + "Sound");
            sound.SpriteSound = sound.gameObject;
            sound.SpriteSoundOn = "sound_on";
            sound.SpriteSoundOff = "sound_off";
            C<BtnDifficulty>(U + "Panel_Difficulty/Normal").Difficulty = BtnDifficulty.DifficultyEnum.Normal;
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
            C<Levels>("Levels").levels = new[] { Level0(), Level1() };
            Wire();
            int k = 0;
            foreach (BoxCollider c in F("UI Root").GetComponentsInChildren<BoxCollider>(true)) c.transform.position = new Vector3(1000, -500 + 4 * k++, 0);
        }

        GameObject Level0()
        {
            GameObject[] things = "Door Wolf Bird Flame1 Flame2 Fruit1 Fruit2 Chick1 Chick2".Split(' ').Select(n => F(L0 + "/" + n)).ToArray();
            var fly = things[2].GetComponent<Animation>();
            fly.playAutomatically = false;
            fly.AddClip(new AnimationClip { name = "Fly", length = 0.5f }, "Fly");
            Sprite sprite = Sprite.Create(new Texture2D(50, 50), new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f));
            C<SpriteRenderer>(L0 + "/HO/Easy/Apple").sprite = C<SpriteRenderer>(L0 + "/HO/Easy/Key").sprite = sprite;
            var list = C<HoList>(L0 + "/HO");
            list.SoundPopupList = Sounds<HoList.SoundLoc>(3);
            list.SoundEasyList = Sounds<HoList.SoundLoc>(2);
            C<GamePuzzle>(L0 + "/Puzzle").SoundPopupList = Sounds<GamePuzzle.SoundLoc>(3);
            Game<GameBlow.SoundLoc, GameBlow.ObjectsAction>("Blow", Hide, things[3], things[4]).nbBlowMax = 2;
            var shake = Game<GameShake.SoundLoc, GameShake.ObjectsAction>("Shake", Show, things[5], things[6]);
            shake.nbShakeMax = 2;
            shake.popupNextDisableStr = "SHAKE_IT";
            var click = Game<GameClick.SoundLoc, GameClick.ObjectsAction>("Click", Show, things[7], things[8]);
            click.nbClickMax = 2;
            click.ObjectsStartAction = new List<int> { (int)Hide, (int)Hide };

            var play = C<GamePlay>(L0);
            play.ScreenObject = things.Take(3).ToList();
            play.ObjectsStartAction = new List<int> { (int)Show, (int)Hide, (int)Show };
            play.ObjectsStartActionAnimName = new List<string> { "", "", "" };
            play.ObjectActionList.Add(Act<GamePlay.ObjectsAction>((0, Hide, ""), (1, Show, ""), (2, Anim, "Fly")));
            Steps(play, "L0_NARRATOR L0_DIAL", ActionName.Narrator, ActionName.Dial, ActionName.ObjectAction, ActionName.HO,
                ActionName.Game, ActionName.Game, ActionName.Game, ActionName.Game, ActionName.Next_Level);
            play.actionPopup[1] = F(U + "Panel_Dial/Dial1");
            play.actionPopup[7] = click.gameObject;
            play.actionGameType = new List<int> { 0, 0, 0, 0, (int)GameType.Puzzle, (int)GameType.Blow, (int)GameType.Shake, (int)GameType.Click, 0 };
            play.actionGameObject[2] = 1;
            play.jumpNextAction[2] = true;
            return play.gameObject;
        }

        GameObject Level1()
        {
            var play = C<GamePlay>("Levels/Level1");
            Steps(play, "L1_NARRATOR", ActionName.Narrator, ActionName.FreemiumEnd, ActionName.TheEnd);
            return play.gameObject;
        }

        /// <summary>A level's parallel step lists as the editor fills them: the narrator keys given, no popup, game or object change unless set after.</summary>
        static void Steps(GamePlay play, string keys, params ActionName[] steps)
        {
            play.ObjectActionList.Insert(0, Act<GamePlay.ObjectsAction>());
            play.actionList = steps.Select(s => (int)s).ToList();
            play.actionNarrator = keys.Split(' ').Concat(steps.Select(s => "")).Take(steps.Length).ToList();
            play.actionPopup = steps.Select(s => (GameObject)null).ToList();
            play.actionGameType = steps.Select(s => 0).ToList();
            play.actionGameObject = steps.Select(s => 0).ToList();
            play.jumpNextAction = steps.Select(s => false).ToList();
            play.SoundLocList = Sounds<GamePlay.SoundLoc>(steps.Length, Resources.Load<AudioClip>("Audio/Voice"));
        }

        /// <summary>The blow, shake or click game of level 0: count 1 changes object 0, count 2 object 1.</summary>
        dynamic Game<TSound, TAct>(string name, ObjectActionType change, params GameObject[] objects) where TAct : new()
        {
            dynamic game = F(L0 + "/" + name).GetComponent("Game" + name);
            game.SoundPopupList = Sounds<TSound>(3);
            game.ScreenObject = objects.ToList();
            game.ObjectActionList = Enumerable.Range(0, objects.Length).Select(i => Act<TAct>((i, change, ""))).ToList();
            game.startIndex = new List<int> { 0, 1 };
            game.endIndex = new List<int> { 0, 1 };
            return game;
        }

        /// <summary>Voice lists for each language, of empty clips unless one is given for the first.</summary>
        static List<T> Sounds<T>(int clips, AudioClip first = null)
        {
            return new[] { "English", "Français", "Deutsch", "中文" }.Select(l =>
            {
                dynamic s = Activator.CreateInstance(typeof(T), l, clips);
                if (first != null) s.AudioClipList[0] = first;
                return (T)s;
            }).ToList();
        }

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
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) byName.TryAdd(Key(t.name), t.gameObject);
            byName["languagepanel"] = byName["panellangues"];
            byName["parentalcontrolpanel"] = byName["panelparentcontrol"];
            byName["particlehinteffect"] = byName["particleeffect"];
            foreach (MonoBehaviour m in root.GetComponentsInChildren<MonoBehaviour>(true))
                foreach (FieldInfo f in m.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (f.FieldType == typeof(GameObject) && f.GetValue(m) == null && byName.TryGetValue(Key(f.Name), out GameObject g)) f.SetValue(m, g);
        }

        static string Key(string name) { return (name.EndsWith("_Go") ? name.Substring(0, name.Length - 3) : name).Replace("_", "").ToLowerInvariant(); }

        /// <summary>Opens the scene and waits for the menu.</summary>
        void Launch(bool lite = false, bool oneLanguage = false)
        {
            Build(lite, oneLanguage);
            root.SetActive(true);
            Assert.True(Until(() => On(Menu), 30), Log());
        }

        /// <summary>A game saved at a step (as an earlier session leaves it), resumed with Continue.</summary>
        void Resume(int level, int action, bool lite = false)
        {
            PlayerPrefs.SetInt("Level", level);
            PlayerPrefs.SetInt("Action", action);
            PlayerPrefs.SetInt("Difficulty", 0);
            Launch(lite);
            Tap(Menu + "/btnContinue");
            Assert.Equal(action, Action);
        }

        void Home()
        {
            Tap(Hud + "/Options");
            Tap(Opt + "btnHome");
        }

        [Fact]
        public void SplashGivesWayToTheMenuInTheSystemOrSavedLanguageAndThePortalIsAsked()
        {
            Application.systemLanguage = SystemLanguage.French;
            Build();
            root.SetActive(true);
            Step(2);
            Assert.True(On(U + "ZenmefenSplash"));
            Assert.False(On(Menu));
            Assert.True(Until(() => On(Menu), 5));
            Assert.False(On(U + "ZenmefenSplash") || On(Menu + "/btnContinue"));
            Assert.True(On(U + "Title") && On(U + "Menu_BG"));
            Assert.Equal("Français", Localization.language);
            Assert.Equal("device0001", Pref("Token"));
            Func<int> asked = () => Server.Requests.Count(r => r.Host == "portal.example" && r.Path == "/app/XHM/device0001/FR/start.json");
            Assert.True(Until(() => asked() == 1));

            Restart();
            Application.systemLanguage = SystemLanguage.German;
            Build();
            Input.Press(KeyCode.Space);
            root.SetActive(true);
            Step(2);
            Assert.True(On(Menu));
            Assert.Equal("Français", Localization.language);
            Step(10);
            Assert.Equal(1, asked());
        }

        [Fact]
        public void MenuStartsANewGamePausesTogglesSoundContinuesAndIndexesUnlockedLevels()
        {
            Launch();
            Tap(Menu + "/Index");
            Assert.True(On(Idx + "Level1/Lock"));
            Tap(Idx + "Level1");
            Assert.True(On(U + "Panel_Index"));
            Tap(Idx + "Close");
            Tap(Menu + "/New");
            Assert.False(On(Menu));
            Tap(U + "Panel_Difficulty/Normal");
            Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
            Assert.True(On(Hud) && On(L0) && On(U + "Panel_Narrator"));
            Assert.False(On(U + "Menu_BG") || On(Hud + "/prevButton"));

            Tap(Hud + "/Options");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(On(Opt + "btnHome"));
            Tap(Opt + "Sound");
            Assert.Equal((0f, "sound_off"), (AudioListener.volume, C<UISprite>(Opt + "Sound").spriteName));
            Tap(Opt + "Sound");
            Assert.Equal((1f, "sound_on"), (AudioListener.volume, C<UISprite>(Opt + "Sound").spriteName));
            Tap(Opt + "Close");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(On(U + "Panel_Options"));

            Tap(Next);
            Home();
            Assert.Equal(1f, Time.timeScale);
            Assert.True(On(Menu) && On(U + "Title"));
            Assert.False(On(L0) || On(Hud));
            Tap(Menu + "/btnContinue");
            Assert.True(On(U + "Panel_Dial/Dial1") && On(L0));
            Assert.Equal(1, Action);

            Home();
            Tap(Menu + "/Index");
            Assert.False(On(Idx + "Level1/Lock"));
            Assert.True(On(Idx + "Level2/Lock"));
            Tap(Idx + "Level2");
            Assert.True(On(U + "Panel_Index"));
            Tap(Idx + "Level1");
            Assert.False(On(U + "Panel_Index") || On(Menu));
            Assert.True(On(U + "Panel_Narrator"));
            Assert.Equal(0, Action);
        }

        [Fact]
        public void StepsGoForwardAndBackAndAnObjectActionMovesOnWhenItsAnimationEnds()
        {
            Launch();
            Tap(Menu + "/New");
            Tap(U + "Panel_Difficulty/Facile");
            Assert.Equal("L0_NARRATOR", C<UILabel>(U + "Panel_Narrator/Box/Label").text);
            Assert.Equal(Resources.Load<AudioClip>("Audio/Voice"), C<UIPlaySound>(U + "Panel_Narrator/Box").audioClip);
            Assert.False(On(L0 + "/Wolf"));

            Tap(Next);
            Assert.False(On(U + "Panel_Narrator"));
            Assert.True(On(U + "Panel_Dial/Dial1") && On(Hud + "/prevButton"));
            Assert.Equal("L0_DIAL", C<UILocalize>(U + "Panel_Dial/Dial1/Label").key);
            Assert.Equal(1, Action);
            Tap(Hud + "/prevButton");
            Assert.True(On(U + "Panel_Narrator"));
            Assert.False(On(U + "Panel_Dial"));
            Assert.Equal(0, Action);

            Tap(Next);
            Tap(Next);
            Assert.Equal(2, Action);
            Assert.False(On(L0 + "/Door") || On(Next));
            Assert.True(On(L0 + "/Wolf"));
            Assert.True(C<Animation>(L0 + "/Bird").IsPlaying("Fly"));
            Assert.True(Until(() => Action == 3, 60));
            Assert.True(On(U + "Panel_HO"));
        }

        [Fact]
        public void LastStepsChangeLevelAndTheEndReturnsToTheMenuTheLiteBuildStopsEarlier()
        {
            Resume(0, 8, lite: true);
            Assert.True(Until(() => On("Levels/Level1") && !On(L0) && On(Next), 60));
            Assert.False(On("Levels/Transition"));
            Assert.Equal("L1_NARRATOR", C<UILabel>(U + "Panel_Narrator/Box/Label").text);
            Assert.Equal(1, PlayerPrefs.GetInt("Level"));
            Assert.Equal(1, PlayerPrefs.GetInt("Level_Max"));
            Tap(Next);
            Assert.True(On(Menu) && On(U + "Menu_BG"));
            Assert.False(On(Hud) || PlayerPrefs.HasKey("Story_Finish"));

            Restart();
            Resume(1, 0);
            Tap(Next);
            Assert.Equal("True", Pref("Story_Finish"));
            Assert.True(On(Menu) && On(U + "Title"));
            Assert.False(On(Hud) || On("Levels/Level1") || On(Menu + "/btnContinue"));
        }

        [Fact]
        public void HiddenObjectsAreFoundHintedResumedAndReplayed()
        {
            Resume(0, 3);
            Assert.True(On(U + "Panel_HO/EasyBar") && On(Hud + "/nextButtonDisable"));
            Assert.False(On(U + "Panel_HO/NormalBar") || On(Next));
            Assert.Equal(new[] { "HO_Apple", "HO_Key" }, new[] { 0, 1 }.Select(i => C<UILocalize>(Bar + "Item" + i + "/Label").key));
            Assert.Equal("Show", Pref("Ho_0_Easy_0"));

            TapScene(L0 + "/HO/Easy/Apple");
            Assert.Equal("Hide", Pref("Ho_0_Easy_0"));
            Assert.Equal("found", C<UISprite>(Bar + "Item0/BG").spriteName);
            Assert.False(C<BoxCollider>(Bar + "Item0/BG").enabled);
            Assert.Equal(Color.red, C<UILabel>(Bar + "Item0/Label").color);
            Assert.Null(C<BoxCollider2D>(L0 + "/HO/Easy/Apple"));
            Tap(U + "Panel_HO/HintBtn");
            Assert.Equal(5, C<UISprite>(Bar + "Item1/BG").depth);

            Home();
            Tap(Menu + "/btnContinue");
            Assert.Equal("found", C<UISprite>(Bar + "Item0/BG").spriteName);
            Assert.Equal("to_find", C<UISprite>(Bar + "Item1/BG").spriteName);
            TapScene(L0 + "/HO/Easy/Key");
            Assert.Equal("True", Pref("Ho_0"));
            Assert.False(On(U + "Panel_HO"));
            Assert.Equal(4, Action);

            Tap(Hud + "/prevButton");
            Assert.True(On(U + "Panel_HO/ReplayBtn"));
            Assert.False(On(U + "Panel_HO/HintBtn") || On(L0 + "/HO/Easy"));
            Tap(U + "Panel_HO/ReplayBtn");
            Assert.True(On(U + "Panel_HO/HintBtn") && On(L0 + "/HO/Easy"));
            Assert.Equal("to_find", C<UISprite>(Bar + "Item0/BG").spriteName);
            Assert.Equal("Show", Pref("Ho_0_Easy_0"));
            TapScene(L0 + "/HO/Easy/Apple");
            Assert.Equal("Hide", Pref("Ho_0_Easy_0"));
        }

        /// <summary>Drags with the mouse from the piece to a point and lets go.</summary>
        static void Drag(GameObject piece, Vector3 to)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(piece.transform.position);
            Input.Press(KeyCode.Mouse0);
            Step();
            Input.mousePosition = Camera.main.WorldToScreenPoint(to);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step(2);
        }

        [Fact]
        public void PuzzlePiecesSnapWithinRangeOneAfterAnotherAndTheHintPlacesTheLast()
        {
            Resume(0, 4);
            GameObject p0 = F(L0 + "/Puzzle/Easy/P0"), p1 = F(L0 + "/Puzzle/Easy/P1");
            var target0 = new Vector3(-3.5f, 1, 0);
            Assert.True(p0.activeInHierarchy && On(U + "Panel_Game/HintGame"));
            Assert.False(p1.activeSelf || On(Next));
            Assert.Equal("Start", Pref("Puzzle_0"));

            Drag(p0, target0 + new Vector3(1, 0, 0));
            Assert.True((target0 + new Vector3(1, 0, 0) - p0.transform.position).magnitude < 0.01f);
            Assert.Equal("Show", Pref("Puzzle_Easy_0_Piece_0"));
            Assert.False(p1.activeSelf);
            Drag(p0, target0 + new Vector3(0.3f, 0.2f, 0));
            Assert.Equal(target0, p0.transform.position);
            Assert.Equal("Placed", Pref("Puzzle_Easy_0_Piece_0"));
            Assert.True(p1.activeSelf);

            Home();
            Tap(Menu + "/btnContinue");
            Assert.True(p0.activeInHierarchy && p1.activeInHierarchy);
            Assert.Equal(target0, p0.transform.position);
            Tap(U + "Panel_Game/HintGame");
            Assert.Equal("True", Pref("Puzzle_0"));
            Assert.True(On(L0 + "/Puzzle/PuzzleFinish"));
            Assert.False(p1.activeSelf || On(L0 + "/Puzzle/PuzzleSolution"));
            Assert.Equal(5, Action);
        }

        static float[] Recording(float loudSeconds)
        {
            return Enumerable.Range(0, 441000).Select(i => i < loudSeconds * 44100 ? 0.8f : 0f).ToArray();
        }

        [Fact]
        public void BlowCountsATapOrALongBlowButNotAPuff()
        {
            Microphone.Recording = Recording(0.1f);
            Resume(0, 5);
            Assert.True(On(L0 + "/Blow") && On(Hud + "/nextButtonDisable"));
            Assert.False(On(Next));
            Step(60);
            Assert.True(On(L0 + "/Flame1"));
            TapScene(L0 + "/Blow/Candle");
            Assert.False(On(L0 + "/Flame1"));
            Assert.True(On(L0 + "/Flame2"));
            Assert.Equal(5, Action);

            Microphone.Recording = Recording(10);
            Assert.True(Until(() => !On(L0 + "/Flame2"), 400));
            Assert.Equal(6, Action);
            Step(30);
            Assert.Equal(6, Action);
        }

        static void Tilt(float x, float y)
        {
            Input.acceleration = new Vector3(x, y, 0);
            Step();
        }

        [Fact]
        public void ShakeCountsASidewaysJerkOrATapNotWhileTheNextDisabledHintShows()
        {
            Resume(0, 6);
            Tap(Hud + "/nextButtonDisable");
            Assert.True(On(U + "Panel_Popup"));
            Assert.Equal("SHAKE_IT", C<UILocalize>(U + "Panel_Popup/BG/Label").key);
            Assert.False(On(Next) || On(Hud + "/prevButton"));
            Tilt(0.9f, -0.3f);
            Tilt(0, -1);
            Assert.False(On(L0 + "/Fruit1"));
            Tap(U + "Panel_Popup/BG/Close");
            Assert.False(On(U + "Panel_Popup"));
            Assert.True(On(Hud + "/nextButtonDisable"));

            Tilt(0.3f, -1);
            Tilt(0, -1);
            Tilt(0.9f, -0.3f);
            Assert.False(On(L0 + "/Fruit1"));
            Tilt(0, -1);
            Assert.True(On(L0 + "/Fruit1"));
            Assert.False(On(L0 + "/Fruit2"));
            TapScene(L0 + "/Shake/Tree");
            Assert.True(On(L0 + "/Fruit2"));
            Assert.Equal(7, Action);
        }

        [Fact]
        public void ClickCountsTapsOnItsTargetsThenTheStoryMovesOn()
        {
            Resume(0, 7);
            Assert.False(On(L0 + "/Chick1") || On(Next));
            TapScene(L0 + "/Door");
            Assert.False(On(L0 + "/Chick1"));
            TapScene(L0 + "/Click/Egg1");
            Assert.True(On(L0 + "/Chick1"));
            Assert.False(On(L0 + "/Chick2"));
            TapScene(L0 + "/Click/Egg2");
            Assert.True(On(L0 + "/Chick2"));
            Assert.Equal(8, Action);
            Assert.True(Until(() => On("Levels/Level1"), 60));
        }

        [Fact]
        public void LanguagesOfTheBuildAreLaidOutAndOneIsPicked()
        {
            Launch();
            Tap(Menu + "/Langues");
            string panel = U + "Panel_Langues/";
            Assert.True(On(U + "Panel_Langues"));
            Assert.False(On(panel + "ItlalianButton") || On(panel + "SpanishButton"));
            Assert.Equal(new[] { -167f, -42f, 83f, 208f }, "English French German Chinese".Split(' ').Select(b => F(panel + b + "Button").transform.localPosition.x));
            Assert.Equal(555, C<UISprite>(U + "Panel_Langues").width);
            Tap(panel + "GermanButton");
            Assert.Equal("Deutsch", Localization.language);
            Assert.Equal("Deutsch", Pref("Language"));
            Assert.False(On(U + "Panel_Langues"));
            Tap(Menu + "/Parents");
            Assert.StartsWith("Wische mit ]", C<UILabel>(Gate + "/Popup_ParentControl").text);

            Restart();
            Launch(oneLanguage: true);
            Assert.False(C<BoxCollider>(Menu + "/Langues").enabled);
            Tap(Menu + "/Langues");
            Assert.False(On(U + "Panel_Langues"));
        }

        /// <summary>A swipe of several fingers from the middle of the screen.</summary>
        static void Swipe(int fingers, Vector2 move)
        {
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
            {
                Vector2 at = new Vector2(960, 540) + (phase == TouchPhase.Began ? Vector2.zero : move);
                Input.SetTouches(Enumerable.Range(0, fingers).Select(i => new Touch { fingerId = i, position = at, phase = phase }).ToArray());
                Step();
            }
            Input.SetTouches();
            Step();
        }

        /// <summary>The gate's ask, read as a parent would: "Swipe &lt;direction&gt; with ]N[ fingers".</summary>
        (int fingers, Vector2 move) Asked()
        {
            string text = C<UILabel>(Gate + "/Popup_ParentControl").text;
            int direction = Array.IndexOf(new[] { "up", "down", "left", "right" }, text.Split(' ')[1]);
            return (text[text.IndexOf(']') + 1] - '0', new[] { Vector2.up, -Vector2.up, -Vector2.right, Vector2.right }[direction] * 400);
        }

        [Fact]
        public void MoreAppsOpensWithoutTheGateParentsPageAndLinksNeedTheAskedSwipe()
        {
            PlayerPrefs.SetString("Language", "English");
            Launch();
            var web = C<UniWebView>(U + "UniWebViewObj");
            Tap(Menu + "/MoreGame");
            Assert.Equal("http://portal.example/app/XHM/device0001/EN/moreapps.html", web.loadedUrl);
            Assert.True(On(Web) && On(U + "UniWebViewObj"));
            Assert.False(On(Gate));
            web.TapLink("https://store.example/app/1");
            Assert.False(On(Web));
            Assert.True(On(Gate));
            var (fingers, move) = Asked();
            Swipe(fingers, move);
            Assert.Equal("https://store.example/app/1", web.loadedUrl);
            Assert.True(On(Web));
            Tap(Web + "/Return");
            Assert.False(On(Web) || On(U + "UniWebViewObj"));

            Tap(Menu + "/Parents");
            Assert.True(On(Gate));
            (fingers, move) = Asked();
            Swipe(fingers, -move);
            Swipe(fingers == 2 ? 3 : 2, move);
            Swipe(fingers, move * 0.4f);
            Assert.True(On(Gate));
            Assert.False(On(Web));
            Swipe(fingers, move);
            Assert.False(On(Gate));
            Assert.Equal("http://portal.example/app/XHM/device0001/EN/parent.html", web.loadedUrl);
        }
    }
}
