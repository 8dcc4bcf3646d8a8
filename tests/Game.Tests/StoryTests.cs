using System;
using System.Collections.Generic;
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
        const string Menu = "UI Root/Panel_Menu", Hud = "UI Root/Panel_HUD", Lvl0 = "Levels/Level0";
        static readonly string[] Langs = { "English", "Français", "Deutsch", "中文" };
        GameObject root;
        Camera uiCam;

        GameObject F(string path) { return root.transform.Find(path).gameObject; }
        bool On(string path) { return F(path).activeInHierarchy; }
        T C<T>(string path) { return F(path).GetComponent<T>(); }
        static string Label(GameObject g, string path) { return g.transform.Find(path).GetComponent<UILocalize>().key; }

        /// <summary>An NGUI tap on a widget: press and release over it, seen by the UI camera.</summary>
        void Tap(string path) { Touch(uiCam.WorldToScreenPoint(F(path).transform.position)); }
        /// <summary>A tap on something of the story's world, seen by Camera.main.</summary>
        void TapScene(string path) { Touch(Camera.main.WorldToScreenPoint(F(path).transform.position)); }
        static void Touch(Vector3 screen)
        {
            Input.mousePosition = screen;
            Input.Press(KeyCode.Mouse0);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step();
        }

        /// <summary>The scene's roots, made inactive and wired as the scene file holds them; Launch activates them.</summary>
        void Build(bool lite = false, bool oneLanguage = false)
        {
            Microphone.End(null);
            root = new GameObject("Story");
            root.SetActive(false);
            GameObject cam = Obj(root, "Main Camera", typeof(Camera), typeof(XiaohongmaoBuildSettings), typeof(ZoomScreen), typeof(HudInit));
            cam.tag = "MainCamera";
            cam.GetComponent<Camera>().orthographic = true;
            var settings = cam.GetComponent<XiaohongmaoBuildSettings>();
            settings.Anglais = settings.Allemand = settings.Chinese = !oneLanguage;
            settings.freemiumVersion = lite;
            settings.ASE_Code = "XHM";
            Obj(root, "Microphone", typeof(AudioSource), typeof(MicrophoneInput));
            Obj(root, "ParticleEffect").SetActive(false);

            GameObject ui = Obj(root, "UI Root");
            ui.transform.position = new Vector3(1000, 0, 0);
            uiCam = Obj(ui, "Camera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
            uiCam.transform.localPosition = new Vector3(0, 0, -10);
            uiCam.orthographic = true;
            uiCam.orthographicSize = 540;
            foreach (string name in new[] { "Panel_Help", "Panel_Info", "Menu_BG", "Title", "ZenmefenSplash", "Panel_ASE", "Panel_Dial" }) Obj(ui, name);
            Obj(ui, "UniWebViewObj", typeof(UniWebView)).SetActive(false);
            GameObject gate = Obj(ui, "Panel_ParentControl", typeof(ParentalControl));
            Obj(gate, "Popup_ParentControl", typeof(UILabel));
            gate.SetActive(false);
            Btn(Obj(ui, "Panel_WEB"), "Return", typeof(ReturnBtn));

            GameObject menu = Obj(ui, "Panel_Menu", typeof(MenuPanel));
            Btn(menu, "New", typeof(BtnNewGame));
            Btn(menu, "btnContinue", typeof(BtnContinue));
            Btn(menu, "Index", typeof(BtnIndex));
            Btn(menu, "Langues", typeof(BtnShowLangues), typeof(LangueManager));
            Btn(menu, "MoreGame", typeof(MoreGameBtn));
            Btn(menu, "Parents", typeof(ParentsBtn));
            Obj(menu, "btnQuit");
            GameObject diff = Obj(ui, "Panel_Difficulty");
            foreach (BtnDifficulty.DifficultyEnum d in Enum.GetValues(typeof(BtnDifficulty.DifficultyEnum)))
                Btn(diff, d.ToString(), typeof(BtnDifficulty)).GetComponent<BtnDifficulty>().Difficulty = d;
            GameObject restart = Obj(ui, "Panel_Restart");
            Btn(restart, "Yes", typeof(BtnYesRestart));
            Btn(restart, "No", typeof(BtnNoRestart));
            GameObject options = Obj(ui, "Panel_Options", typeof(OptionPanel));
            Btn(options, "Close", typeof(BtnCloseOption));
            Btn(options, "btnHome", typeof(BtnRetourMenu));
            var sound = Btn(options, "Sound", typeof(UISprite), typeof(BtnSound)).GetComponent<BtnSound>();
            sound.SpriteSound = sound.gameObject;
            sound.SpriteSoundOn = "sound_on";
            sound.SpriteSoundOff = "sound_off";
            GameObject langues = Obj(ui, "Panel_Langues", typeof(UISprite));
            string[] buttons = { "English", "French", "Itlalian", "German", "Spanish", "Chinese" }, names = { "English", "Français", "Italiano", "Deutsch", "Español", "中文" };
            for (int i = 0; i < buttons.Length; i++) Btn(langues, buttons[i] + "Button", typeof(ChangeLangue)).GetComponent<ChangeLangue>().langueName = names[i];
            GameObject index = Obj(ui, "Panel_Index");
            Btn(index, "Close", typeof(BtnCloseIndex));
            for (int i = 1; i <= 2; i++)
            {
                GameObject level = Btn(index, "Level" + i, typeof(BtnScreenIndex));
                level.GetComponent<BtnScreenIndex>().Level_index = i;
                Obj(level, "Label");
                Obj(level, "Lock");
            }

            GameObject hud = Obj(ui, "Panel_HUD");
            Btn(hud, "nextButton", typeof(UIPlaySound), typeof(BtnNext));
            Btn(hud, "prevButton", typeof(BtnPrevious));
            var nextDisable = Btn(hud, "nextButtonDisable", typeof(BtnNextDisable)).GetComponent<BtnNextDisable>();
            Btn(hud, "Options", typeof(BtnOptions));
            Obj(Obj(Obj(ui, "Panel_Narrator"), "Box", typeof(UIPlaySound)), "Label", typeof(UILabel), typeof(UILocalize));
            GameObject popup = Obj(ui, "Panel_Popup");
            nextDisable.Black_Popup_Go = Btn(popup, "BG_Noir", typeof(UIButton), typeof(BtnClosePopup));
            GameObject bg = Obj(popup, "BG", typeof(UIPlaySound));
            nextDisable.Close_Popup_Go = Btn(bg, "Close", typeof(UIButton), typeof(BtnClosePopup));
            Obj(bg, "Label", typeof(UILabel), typeof(UILocalize));
            GameObject dial = Obj(F("UI Root/Panel_Dial"), "Dial1", typeof(UIPlaySound));
            Obj(dial, "Label", typeof(UILabel), typeof(UILocalize));

            GameObject ho = Obj(ui, "Panel_HO", typeof(HoPanel), typeof(UIPlayTween));
            var tween = ho.GetComponent<UIPlayTween>();
            tween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            tween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
            var hoPanel = ho.GetComponent<HoPanel>();
            hoPanel.TxtHoToFind = Color.black;
            hoPanel.TxtHoFind = hoPanel.SpriteHoFind = Color.red;
            hoPanel.SpriteBtnHoToFind = "to_find";
            hoPanel.SpriteBtnHoFind = "found";
            int[] bar = { 2, 1, 0 };
            for (int b = 0; b < 3; b++)
            {
                GameObject items = Obj(ho, new[] { "EasyBar", "NormalBar", "HardBar" }[b]);
                for (int i = 0; i < bar[b]; i++)
                {
                    GameObject item = Obj(items, "Item" + i);
                    Obj(Btn(item, "BG", typeof(UISprite), typeof(UIPlayTween), typeof(UIPlaySound), typeof(HoBtnDepth)), "Icon", typeof(UI2DSprite));
                    Obj(item, "Label", typeof(UILabel), typeof(UILocalize));
                }
            }
            Obj(ho, "HoBarBG");
            Btn(ho, "HintBtn", typeof(BtnHintHo));
            Btn(ho, "ReplayBtn", typeof(BtnReplayHo));
            Obj(ho, "ProgressBar", typeof(Animator), typeof(SpriteRenderer));
            GameObject game = Obj(ui, "Panel_Game", typeof(GamePanel));
            var gamePanel = game.GetComponent<GamePanel>();
            gamePanel.HintBtn = Btn(game, "HintGame", typeof(BtnHintGame));
            gamePanel.ReplayBtn = Btn(game, "ReplayGame", typeof(BtnReplayGame));
            gamePanel.HintBtn.GetComponent<BtnHintGame>().ProgressBar = Obj(game, "Progress", typeof(Animator), typeof(SpriteRenderer));

            GameObject levels = Obj(root, "Levels", typeof(Levels));
            Obj(levels, "Transition", typeof(SpriteRenderer));
            levels.GetComponent<Levels>().levels = new[] { Level0(levels, dial), Level1(levels) };
            Wire();
            int k = 0;
            foreach (BoxCollider c in ui.GetComponentsInChildren<BoxCollider>(true)) c.transform.position = new Vector3(1000, -500 + 4 * k++, 0);
        }

        GameObject Level0(GameObject levels, GameObject dial)
        {
            GameObject level = Obj(levels, "Level0", typeof(GamePlay));
            GameObject[] things = new[] { "Door", "Wolf", "Bird", "Flame1", "Flame2", "Fruit1", "Fruit2", "Chick1", "Chick2" }.Select(n => Obj(level, n)).ToArray();
            var fly = things[2].AddComponent<Animation>();
            fly.playAutomatically = false;
            fly.AddClip(new AnimationClip { name = "Fly", length = 0.5f }, "Fly");
            things[5].SetActive(false);
            things[6].SetActive(false);

            GameObject hos = Obj(level, "HO", typeof(HoList));
            var list = hos.GetComponent<HoList>();
            list.SoundPopupList = Sounds<HoList.SoundLoc>(3);
            list.SoundEasyList = Sounds<HoList.SoundLoc>(2);
            list.SoundNormalList = Sounds<HoList.SoundLoc>(1);
            list.SoundHardList = Sounds<HoList.SoundLoc>(0);
            Sprite sprite = Sprite.Create(new Texture2D(50, 50), new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f));
            GameObject easy = Obj(hos, "Easy");
            Place(Obj(easy, "Apple", typeof(SpriteRenderer)), -7, 2).GetComponent<SpriteRenderer>().sprite = sprite;
            Place(Obj(easy, "Key", typeof(SpriteRenderer)), -7, -2).GetComponent<SpriteRenderer>().sprite = sprite;
            Place(Obj(Obj(hos, "Normal"), "Shoe", typeof(SpriteRenderer)), -7, 0).GetComponent<SpriteRenderer>().sprite = sprite;
            Obj(hos, "Hard");

            GameObject puzzle = Place(Obj(level, "Puzzle", typeof(GamePuzzle)), -5, 0);
            puzzle.GetComponent<GamePuzzle>().SoundPopupList = Sounds<GamePuzzle.SoundLoc>(3);
            GameObject pieces = Obj(puzzle, "Easy");
            Place(Obj(pieces, "P0", typeof(BoxCollider2D)), 1.5f, 1);
            Place(Obj(pieces, "P1", typeof(BoxCollider2D)), -1.5f, -1);
            Place(Obj(Obj(puzzle, "Normal"), "N0", typeof(BoxCollider2D)), 1, 0);
            Obj(puzzle, "Hard");
            Obj(puzzle, "PuzzleFinish");
            Obj(puzzle, "PuzzleSolution", typeof(SpriteRenderer));
            puzzle.SetActive(false);

            dynamic blow = Game<GameBlow, GameBlow.SoundLoc, GameBlow.ObjectsAction>(level, "Blow", Hide, things[3], things[4]);
            blow.nbBlowMax = 2;
            Place(Obj(blow.gameObject, "Candle", typeof(BoxCollider2D)), -4, -3.5f);
            dynamic shake = Game<GameShake, GameShake.SoundLoc, GameShake.ObjectsAction>(level, "Shake", Show, things[5], things[6]);
            shake.nbShakeMax = 2;
            shake.popupNextDisableStr = "SHAKE_IT";
            Place(Obj(shake.gameObject, "Tree", typeof(BoxCollider2D)), -4, 3.5f);
            dynamic click = Game<GameClick, GameClick.SoundLoc, GameClick.ObjectsAction>(level, "Click", Show, things[7], things[8]);
            click.nbClickMax = 2;
            click.ObjectsStartAction = new List<int> { (int)Hide, (int)Hide };
            Place(Obj(click.gameObject, "Egg1", typeof(BoxCollider2D)), -9, -4);
            Place(Obj(click.gameObject, "Egg2", typeof(BoxCollider2D)), -9, 4);

            var play = level.GetComponent<GamePlay>();
            play.ScreenObject = things.Take(3).ToList();
            play.ObjectsStartAction = new List<int> { (int)Show, (int)Hide, (int)Show };
            play.ObjectsStartActionAnimName = new List<string> { "", "", "" };
            play.ObjectActionList = new List<GamePlay.ObjectsAction> { Act<GamePlay.ObjectsAction>(), Act<GamePlay.ObjectsAction>((0, Hide, ""), (1, Show, ""), (2, Anim, "Fly")) };
            Steps(play, new[] { ActionName.Narrator, ActionName.Dial, ActionName.ObjectAction, ActionName.HO, ActionName.Game, ActionName.Game, ActionName.Game, ActionName.Game, ActionName.Next_Level });
            play.actionNarrator[0] = "L0_NARRATOR";
            play.actionNarrator[1] = "L0_DIAL";
            play.actionPopup[1] = dial;
            play.actionPopup[7] = click.gameObject;
            play.actionGameType = new List<int> { 0, 0, 0, 0, (int)GameType.Puzzle, (int)GameType.Blow, (int)GameType.Shake, (int)GameType.Click, 0 };
            play.actionGameObject[2] = 1;
            play.jumpNextAction[2] = true;
            return level;
        }

        GameObject Level1(GameObject levels)
        {
            GameObject level = Place(Obj(levels, "Level1", typeof(GamePlay)), 19.2f, 0);
            GameObject hos = Obj(level, "HO", typeof(HoList));
            foreach (string d in new[] { "Easy", "Normal", "Hard" }) Obj(hos, d);
            var play = level.GetComponent<GamePlay>();
            play.ObjectActionList = new List<GamePlay.ObjectsAction> { Act<GamePlay.ObjectsAction>() };
            Steps(play, new[] { ActionName.Narrator, ActionName.FreemiumEnd, ActionName.TheEnd });
            play.actionNarrator[0] = "L1_NARRATOR";
            return level;
        }

        /// <summary>A level's parallel step lists, as the editor fills them: no text, popup, game or object change unless set after.</summary>
        static void Steps(GamePlay play, ActionName[] steps)
        {
            play.actionList = steps.Select(s => (int)s).ToList();
            play.actionNarrator = steps.Select(s => "").ToList();
            play.actionPopup = steps.Select(s => (GameObject)null).ToList();
            play.actionGameType = steps.Select(s => 0).ToList();
            play.actionGameObject = steps.Select(s => 0).ToList();
            play.jumpNextAction = steps.Select(s => false).ToList();
            play.SoundLocList = Sounds<GamePlay.SoundLoc>(steps.Length, Resources.Load<AudioClip>("Audio/Voice"));
        }

        /// <summary>A blow, shake or click game: each count plays one change on its object (count 1: object 0, count 2: object 1).</summary>
        static TGame Game<TGame, TSound, TAct>(GameObject level, string name, ObjectActionType change, params GameObject[] objects) where TGame : Component where TAct : new()
        {
            GameObject go = Obj(level, name, typeof(TGame));
            go.SetActive(false);
            dynamic game = go.GetComponent<TGame>();
            game.SoundPopupList = Sounds<TSound>(3);
            game.ScreenObject = objects.ToList();
            game.ObjectActionList = Enumerable.Range(0, objects.Length).Select(i => Act<TAct>((i, change, ""))).ToList();
            game.startIndex = new List<int> { 0, 1 };
            game.endIndex = new List<int> { 0, 1 };
            return game;
        }

        static List<T> Sounds<T>(int clips, AudioClip first = null)
        {
            return Langs.Select(l =>
            {
                dynamic s = Activator.CreateInstance(typeof(T), l, clips);
                if (first != null) s.AudioClipList[0] = first;
                return (T)s;
            }).ToList();
        }

        static T Act<T>(params (int obj, ObjectActionType change, string anim)[] changes) where T : new()
        {
            dynamic a = new T();
            a.ObjectToAction.Clear();
            a.ActionOfObject.Clear();
            a.ActionAnimName.Clear();
            foreach (var c in changes)
            {
                a.ObjectToAction.Add(c.obj);
                a.ActionOfObject.Add((int)c.change);
                a.ActionAnimName.Add(c.anim);
            }
            return (T)a;
        }

        static GameObject Obj(GameObject parent, string name, params Type[] types)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (Type t in types) go.AddComponent(t);
            return go;
        }

        static GameObject Btn(GameObject parent, string name, params Type[] types) { return Obj(parent, name, new[] { typeof(BoxCollider) }.Concat(types).ToArray()); }
        static GameObject Place(GameObject go, float x, float y) { go.transform.localPosition = new Vector3(x, y, 0); return go; }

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
            Assert.Equal(action, PlayerPrefs.GetInt("Action"));
        }

        [Fact]
        public void SplashGivesWayToTheMenuInTheSystemOrSavedLanguageAndThePortalIsAsked()
        {
            Application.systemLanguage = SystemLanguage.French;
            Build();
            root.SetActive(true);
            Step(2);
            Assert.True(On("UI Root/ZenmefenSplash"));
            Assert.False(On(Menu));
            Assert.True(Until(() => On(Menu), 5));
            Assert.False(On("UI Root/ZenmefenSplash"));
            Assert.True(On("UI Root/Title") && On("UI Root/Menu_BG"));
            Assert.False(On(Menu + "/btnContinue"));
            Assert.Equal("Français", Localization.language);
            Assert.Equal("device0001", PlayerPrefs.GetString("Token"));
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
            Assert.True(On("UI Root/Panel_Index/Level1/Lock"));
            Tap("UI Root/Panel_Index/Level1");
            Assert.True(On("UI Root/Panel_Index"));
            Tap("UI Root/Panel_Index/Close");
            Tap(Menu + "/New");
            Assert.False(On(Menu));
            Tap("UI Root/Panel_Difficulty/Normal");
            Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
            Assert.True(On(Hud) && On(Lvl0) && On("UI Root/Panel_Narrator"));
            Assert.False(On("UI Root/Menu_BG") || On(Hud + "/prevButton"));
            Assert.Equal(0, PlayerPrefs.GetInt("Level_Max"));

            Tap(Hud + "/Options");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(On("UI Root/Panel_Options/btnHome"));
            Tap("UI Root/Panel_Options/Sound");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("sound_off", C<UISprite>("UI Root/Panel_Options/Sound").spriteName);
            Tap("UI Root/Panel_Options/Sound");
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal("sound_on", C<UISprite>("UI Root/Panel_Options/Sound").spriteName);
            Tap("UI Root/Panel_Options/Close");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(On("UI Root/Panel_Options"));

            Tap(Hud + "/nextButton");
            Tap(Hud + "/Options");
            Tap("UI Root/Panel_Options/btnHome");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(On(Menu) && On("UI Root/Title"));
            Assert.False(On(Lvl0) || On(Hud));
            Tap(Menu + "/btnContinue");
            Assert.True(On("UI Root/Panel_Dial/Dial1") && On(Lvl0));
            Assert.Equal(1, PlayerPrefs.GetInt("Action"));

            Tap(Hud + "/Options");
            Tap("UI Root/Panel_Options/btnHome");
            Tap(Menu + "/Index");
            Assert.False(On("UI Root/Panel_Index/Level1/Lock"));
            Assert.True(On("UI Root/Panel_Index/Level2/Lock"));
            Tap("UI Root/Panel_Index/Level2");
            Assert.True(On("UI Root/Panel_Index"));
            Tap("UI Root/Panel_Index/Level1");
            Assert.False(On("UI Root/Panel_Index") || On(Menu));
            Assert.True(On("UI Root/Panel_Narrator"));
            Assert.Equal(0, PlayerPrefs.GetInt("Action"));
        }

        [Fact]
        public void StepsGoForwardAndBackAndAnObjectActionMovesOnWhenItsAnimationEnds()
        {
            Launch();
            Tap(Menu + "/New");
            Tap("UI Root/Panel_Difficulty/Facile");
            Assert.Equal("L0_NARRATOR", C<UILocalize>("UI Root/Panel_Narrator/Box/Label").key);
            Assert.Equal("L0_NARRATOR", C<UILabel>("UI Root/Panel_Narrator/Box/Label").text);
            Assert.Equal(Resources.Load<AudioClip>("Audio/Voice"), C<UIPlaySound>("UI Root/Panel_Narrator/Box").audioClip);
            Assert.True(On(Lvl0 + "/Door"));
            Assert.False(On(Lvl0 + "/Wolf"));

            Tap(Hud + "/nextButton");
            Assert.False(On("UI Root/Panel_Narrator"));
            Assert.True(On("UI Root/Panel_Dial/Dial1") && On(Hud + "/prevButton"));
            Assert.Equal("L0_DIAL", Label(F("UI Root/Panel_Dial/Dial1"), "Label"));
            Assert.Equal(1, PlayerPrefs.GetInt("Action"));
            Tap(Hud + "/prevButton");
            Assert.True(On("UI Root/Panel_Narrator"));
            Assert.False(On("UI Root/Panel_Dial"));
            Assert.Equal(0, PlayerPrefs.GetInt("Action"));

            Tap(Hud + "/nextButton");
            Tap(Hud + "/nextButton");
            Assert.Equal(2, PlayerPrefs.GetInt("Action"));
            Assert.False(On(Lvl0 + "/Door") || On(Hud + "/nextButton"));
            Assert.True(On(Lvl0 + "/Wolf"));
            Assert.True(C<Animation>(Lvl0 + "/Bird").IsPlaying("Fly"));
            Assert.True(Until(() => PlayerPrefs.GetInt("Action") == 3, 60));
            Assert.True(On("UI Root/Panel_HO"));
        }

        [Fact]
        public void LastStepsChangeLevelAndTheEndReturnsToTheMenuTheLiteBuildStopsEarlier()
        {
            Resume(0, 8, lite: true);
            Assert.True(Until(() => On("Levels/Level1") && !On(Lvl0) && On(Hud + "/nextButton"), 60));
            Assert.False(On("Levels/Transition"));
            Assert.Equal("L1_NARRATOR", C<UILabel>("UI Root/Panel_Narrator/Box/Label").text);
            Assert.Equal(1, PlayerPrefs.GetInt("Level"));
            Assert.Equal(1, PlayerPrefs.GetInt("Level_Max"));
            Tap(Hud + "/nextButton");
            Assert.True(On(Menu) && On("UI Root/Menu_BG"));
            Assert.False(On(Hud));
            Assert.False(PlayerPrefs.HasKey("Story_Finish"));

            Restart();
            Resume(1, 0);
            Tap(Hud + "/nextButton");
            Assert.Equal("True", PlayerPrefs.GetString("Story_Finish"));
            Assert.True(On(Menu) && On("UI Root/Title"));
            Assert.False(On(Hud) || On("Levels/Level1") || On(Menu + "/btnContinue"));
        }

        [Fact]
        public void HiddenObjectsAreFoundHintedResumedAndReplayed()
        {
            Resume(0, 3);
            string bar = "UI Root/Panel_HO/EasyBar/";
            Assert.True(On("UI Root/Panel_HO/EasyBar") && On(Hud + "/nextButtonDisable"));
            Assert.False(On("UI Root/Panel_HO/NormalBar") || On(Hud + "/nextButton"));
            Assert.Equal(new[] { "HO_Apple", "HO_Key" }, new[] { 0, 1 }.Select(i => Label(F(bar + "Item" + i), "Label")));
            Assert.Equal("Show", PlayerPrefs.GetString("Ho_0_Easy_0"));

            TapScene(Lvl0 + "/HO/Easy/Apple");
            Assert.Equal("Hide", PlayerPrefs.GetString("Ho_0_Easy_0"));
            Assert.Equal("found", C<UISprite>(bar + "Item0/BG").spriteName);
            Assert.False(C<BoxCollider>(bar + "Item0/BG").enabled);
            Assert.Equal(Color.red, C<UILabel>(bar + "Item0/Label").color);
            Assert.Null(C<BoxCollider2D>(Lvl0 + "/HO/Easy/Apple"));
            Assert.NotNull(C<HoDisparitionFx>(Lvl0 + "/HO/Easy/Apple"));
            Tap("UI Root/Panel_HO/HintBtn");
            Assert.Equal(5, C<UISprite>(bar + "Item1/BG").depth);
            Assert.Equal(0, C<UISprite>(bar + "Item0/BG").depth);

            Tap(Hud + "/Options");
            Tap("UI Root/Panel_Options/btnHome");
            Tap(Menu + "/btnContinue");
            Assert.Equal("found", C<UISprite>(bar + "Item0/BG").spriteName);
            Assert.Equal("to_find", C<UISprite>(bar + "Item1/BG").spriteName);
            TapScene(Lvl0 + "/HO/Easy/Key");
            Assert.Equal("True", PlayerPrefs.GetString("Ho_0"));
            Assert.False(On("UI Root/Panel_HO"));
            Assert.Equal(4, PlayerPrefs.GetInt("Action"));

            Tap(Hud + "/prevButton");
            Assert.True(On("UI Root/Panel_HO/ReplayBtn"));
            Assert.False(On("UI Root/Panel_HO/HintBtn") || On(Lvl0 + "/HO/Easy"));
            Tap("UI Root/Panel_HO/ReplayBtn");
            Assert.True(On("UI Root/Panel_HO/HintBtn") && On(Lvl0 + "/HO/Easy"));
            Assert.Equal("to_find", C<UISprite>(bar + "Item0/BG").spriteName);
            Assert.Equal("Show", PlayerPrefs.GetString("Ho_0_Easy_0"));
            TapScene(Lvl0 + "/HO/Easy/Apple");
            Assert.Equal("Hide", PlayerPrefs.GetString("Ho_0_Easy_0"));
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
            GameObject p0 = F(Lvl0 + "/Puzzle/Easy/P0"), p1 = F(Lvl0 + "/Puzzle/Easy/P1");
            Vector3 target0 = F(Lvl0 + "/Puzzle").transform.TransformPoint(new Vector3(1.5f, 1, 0));
            Assert.True(p0.activeInHierarchy && On("UI Root/Panel_Game/HintGame"));
            Assert.False(p1.activeSelf || On(Hud + "/nextButton"));
            Assert.Equal("Start", PlayerPrefs.GetString("Puzzle_0"));

            Drag(p0, target0 + new Vector3(1, 0, 0));
            Assert.True((target0 + new Vector3(1, 0, 0) - p0.transform.position).magnitude < 0.01f);
            Assert.Equal("Show", PlayerPrefs.GetString("Puzzle_Easy_0_Piece_0"));
            Assert.False(p1.activeSelf);
            Drag(p0, target0 + new Vector3(0.3f, 0.2f, 0));
            Assert.Equal(new Vector3(1.5f, 1, 0), p0.transform.localPosition);
            Assert.Equal("Placed", PlayerPrefs.GetString("Puzzle_Easy_0_Piece_0"));
            Assert.True(p1.activeSelf);

            Tap(Hud + "/Options");
            Tap("UI Root/Panel_Options/btnHome");
            Tap(Menu + "/btnContinue");
            Assert.True(p0.activeInHierarchy && p1.activeInHierarchy);
            Assert.Equal(new Vector3(1.5f, 1, 0), p0.transform.localPosition);
            Tap("UI Root/Panel_Game/HintGame");
            Assert.Equal("True", PlayerPrefs.GetString("Puzzle_0"));
            Assert.True(On(Lvl0 + "/Puzzle/PuzzleFinish"));
            Assert.False(p1.activeSelf || On(Lvl0 + "/Puzzle/PuzzleSolution"));
            Assert.Equal(5, PlayerPrefs.GetInt("Action"));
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
            Assert.True(On(Lvl0 + "/Blow") && On(Hud + "/nextButtonDisable"));
            Assert.False(On(Hud + "/nextButton"));
            Step(60);
            Assert.True(On(Lvl0 + "/Flame1"));
            TapScene(Lvl0 + "/Blow/Candle");
            Assert.False(On(Lvl0 + "/Flame1"));
            Assert.True(On(Lvl0 + "/Flame2"));
            Assert.Equal(5, PlayerPrefs.GetInt("Action"));

            Microphone.Recording = Recording(10);
            Assert.True(Until(() => !On(Lvl0 + "/Flame2"), 400));
            Assert.Equal(6, PlayerPrefs.GetInt("Action"));
            Step(30);
            Assert.Equal(6, PlayerPrefs.GetInt("Action"));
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
            Assert.True(On("UI Root/Panel_Popup"));
            Assert.Equal("SHAKE_IT", C<UILocalize>("UI Root/Panel_Popup/BG/Label").key);
            Assert.False(On(Hud + "/nextButton") || On(Hud + "/prevButton"));
            Tilt(0.9f, -0.3f);
            Tilt(0, -1);
            Assert.False(On(Lvl0 + "/Fruit1"));
            Tap("UI Root/Panel_Popup/BG/Close");
            Assert.False(On("UI Root/Panel_Popup"));
            Assert.True(On(Hud + "/nextButtonDisable"));

            Tilt(0.3f, -1);
            Tilt(0, -1);
            Assert.False(On(Lvl0 + "/Fruit1"));
            Tilt(0.9f, -0.3f);
            Assert.False(On(Lvl0 + "/Fruit1"));
            Tilt(0, -1);
            Assert.True(On(Lvl0 + "/Fruit1"));
            Assert.False(On(Lvl0 + "/Fruit2"));
            TapScene(Lvl0 + "/Shake/Tree");
            Assert.True(On(Lvl0 + "/Fruit2"));
            Assert.Equal(7, PlayerPrefs.GetInt("Action"));
        }

        [Fact]
        public void ClickCountsTapsOnItsTargetsThenTheStoryMovesOn()
        {
            Resume(0, 7);
            Assert.False(On(Lvl0 + "/Chick1") || On(Hud + "/nextButton"));
            TapScene(Lvl0 + "/Door");
            Assert.False(On(Lvl0 + "/Chick1"));
            TapScene(Lvl0 + "/Click/Egg1");
            Assert.True(On(Lvl0 + "/Chick1"));
            Assert.False(On(Lvl0 + "/Chick2"));
            TapScene(Lvl0 + "/Click/Egg2");
            Assert.True(On(Lvl0 + "/Chick2"));
            Assert.Equal(8, PlayerPrefs.GetInt("Action"));
            Assert.True(Until(() => On("Levels/Level1"), 60));
        }

        [Fact]
        public void LanguagesOfTheBuildAreLaidOutAndOneIsPicked()
        {
            Launch();
            Tap(Menu + "/Langues");
            string panel = "UI Root/Panel_Langues/";
            Assert.True(On("UI Root/Panel_Langues"));
            Assert.False(On(panel + "ItlalianButton") || On(panel + "SpanishButton"));
            Assert.Equal(new[] { -167f, -42f, 83f, 208f }, new[] { "English", "French", "German", "Chinese" }.Select(b => F(panel + b + "Button").transform.localPosition.x));
            Assert.Equal(555, C<UISprite>("UI Root/Panel_Langues").width);
            Tap(panel + "GermanButton");
            Assert.Equal("Deutsch", Localization.language);
            Assert.Equal("Deutsch", PlayerPrefs.GetString("Language"));
            Assert.False(On("UI Root/Panel_Langues"));
            Tap(Menu + "/Parents");
            Assert.StartsWith("Wische mit ]", C<UILabel>("UI Root/Panel_ParentControl/Popup_ParentControl").text);

            Restart();
            Launch(oneLanguage: true);
            Assert.False(C<BoxCollider>(Menu + "/Langues").enabled);
            Tap(Menu + "/Langues");
            Assert.False(On("UI Root/Panel_Langues"));
        }

        /// <summary>A swipe of several fingers from the middle of the screen.</summary>
        static void Swipe(int fingers, Vector2 move)
        {
            var start = new Vector2(960, 540);
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
            {
                Vector2 at = phase == TouchPhase.Began ? start : start + move;
                Input.SetTouches(Enumerable.Range(0, fingers).Select(i => new Touch { fingerId = i, position = at, phase = phase }).ToArray());
                Step();
            }
            Input.SetTouches();
            Step();
        }

        /// <summary>The gate's ask, read as a parent would: the number of fingers and the direction.</summary>
        (int fingers, Vector2 move) Asked()
        {
            string text = C<UILabel>("UI Root/Panel_ParentControl/Popup_ParentControl").text;
            int direction = Array.IndexOf(new[] { "up", "down", "left", "right" }, text.Split(' ')[1]);
            return (text[text.IndexOf(']') + 1] - '0', new[] { Vector2.up, -Vector2.up, -Vector2.right, Vector2.right }[direction] * 400);
        }

        [Fact]
        public void MoreAppsOpensWithoutTheGateParentsPageAndLinksNeedTheAskedSwipe()
        {
            PlayerPrefs.SetString("Language", "English");
            Launch();
            var web = C<UniWebView>("UI Root/UniWebViewObj");
            Tap(Menu + "/MoreGame");
            Assert.Equal("http://portal.example/app/XHM/device0001/EN/moreapps.html", web.loadedUrl);
            Assert.True(On("UI Root/Panel_WEB") && On("UI Root/UniWebViewObj"));
            Assert.False(On("UI Root/Panel_ParentControl"));
            web.TapLink("https://store.example/app/1");
            Assert.False(On("UI Root/Panel_WEB"));
            Assert.True(On("UI Root/Panel_ParentControl"));
            var (fingers, move) = Asked();
            Swipe(fingers, move);
            Assert.Equal("https://store.example/app/1", web.loadedUrl);
            Assert.True(On("UI Root/Panel_WEB"));
            Tap("UI Root/Panel_WEB/Return");
            Assert.False(On("UI Root/Panel_WEB") || On("UI Root/UniWebViewObj"));

            Tap(Menu + "/Parents");
            Assert.True(On("UI Root/Panel_ParentControl"));
            (fingers, move) = Asked();
            Swipe(fingers, -move);
            Swipe(fingers == 2 ? 3 : 2, move);
            Swipe(fingers, move * 0.4f);
            Assert.True(On("UI Root/Panel_ParentControl"));
            Assert.False(On("UI Root/Panel_WEB"));
            Swipe(fingers, move);
            Assert.False(On("UI Root/Panel_ParentControl"));
            Assert.Equal("http://portal.example/app/XHM/device0001/EN/parent.html", web.loadedUrl);
        }
    }
}
