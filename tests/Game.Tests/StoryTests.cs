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
        const string U = "UI Root/", Menu = U + "Panel_Menu", Hud = U + "Panel_HUD", Next = Hud + "/nextButton", L0 = "Levels/Level0";
        const string Bar = U + "Panel_HO/EasyBar/", Gate = U + "Panel_ParentControl", Web = U + "Panel_WEB";
        GameObject root;
        Camera uiCam;

        GameObject F(string path) { return root.transform.Find(path).gameObject; }
        bool On(string path) { return F(path).activeInHierarchy; }
        T C<T>(string path) { return F(path).GetComponent<T>(); }
        int Action { get { return PlayerPrefs.GetInt("Action"); } }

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

        GameObject Btn(string path, params Type[] types) { return Add(path, types.Prepend(typeof(BoxCollider)).ToArray()); }
        GameObject Put(string path, float x, float y, params Type[] types)
        {
            GameObject go = Add(path, types);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>The story scene's roots, inactive and wired as the scene file holds them.</summary>
        void Build(bool lite = false, bool oneLanguage = false)
        {
            Microphone.End(null);
            root = new GameObject("Story");
            root.SetActive(false);
            GameObject cam = Add("Main Camera", typeof(Camera), typeof(XiaohongmaoBuildSettings), typeof(ZoomScreen), typeof(HudInit));
            cam.tag = "MainCamera";
            cam.GetComponent<Camera>().orthographic = true;
            var settings = cam.GetComponent<XiaohongmaoBuildSettings>();
            settings.Anglais = settings.Allemand = settings.Chinese = !oneLanguage;
            settings.freemiumVersion = lite;
            settings.ASE_Code = "XHM";
            Add("Microphone", typeof(AudioSource), typeof(MicrophoneInput));
            Add("ParticleEffect").SetActive(false);
            Add("UI Root").transform.position = new Vector3(1000, 0, 0);
            uiCam = Put(U + "Camera", 0, 0, typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
            uiCam.transform.localPosition = new Vector3(0, 0, -10);
            uiCam.orthographic = true;
            uiCam.orthographicSize = 540;
            foreach (string name in "Panel_Help Panel_Info Menu_BG Title ZenmefenSplash Panel_ASE Panel_Restart Panel_Dial".Split(' ')) Add(U + name);
            Add(U + "UniWebViewObj", typeof(UniWebView)).SetActive(false);
            Add(Gate + "/Popup_ParentControl", typeof(UILabel));
            Add(Gate, typeof(ParentalControl)).SetActive(false);
            Btn(Web + "/Return", typeof(ReturnBtn));
            Add(Menu, typeof(MenuPanel));
            Add(Menu + "/btnQuit");
            Add(U + "Panel_Options", typeof(OptionPanel));
            Add(U + "Panel_Langues", typeof(UISprite));
            foreach (var (path, type) in new[] { ("New", typeof(BtnNewGame)), ("btnContinue", typeof(BtnContinue)), ("Index", typeof(BtnIndex)),
                ("Langues", typeof(BtnShowLangues)), ("MoreGame", typeof(MoreGameBtn)), ("Parents", typeof(ParentsBtn)),
                ("Panel_Options/Close", typeof(BtnCloseOption)), ("Panel_Options/btnHome", typeof(BtnRetourMenu)), ("Panel_Index/Close", typeof(BtnCloseIndex)),
                ("Panel_HUD/nextButton", typeof(BtnNext)), ("Panel_HUD/prevButton", typeof(BtnPrevious)), ("Panel_HUD/Options", typeof(BtnOptions)) })
                Btn(path.Contains('/') ? U + path : Menu + "/" + path, type);
            F(Menu + "/Langues").AddComponent<LangueManager>();
            var sound = Btn(U + "Panel_Options/Sound", typeof(UISprite), typeof(BtnSound)).GetComponent<BtnSound>();
            sound.SpriteSound = sound.gameObject;
            sound.SpriteSoundOn = "sound_on";
            sound.SpriteSoundOff = "sound_off";
            foreach (BtnDifficulty.DifficultyEnum d in Enum.GetValues(typeof(BtnDifficulty.DifficultyEnum)))
                Btn(U + "Panel_Difficulty/" + d, typeof(BtnDifficulty)).GetComponent<BtnDifficulty>().Difficulty = d;
            string[] buttons = { "English", "French", "Itlalian", "German", "Spanish", "Chinese" }, names = { "English", "Français", "Italiano", "Deutsch", "Español", "中文" };
            for (int i = 0; i < buttons.Length; i++) Btn(U + "Panel_Langues/" + buttons[i] + "Button", typeof(ChangeLangue)).GetComponent<ChangeLangue>().langueName = names[i];
            for (int i = 1; i <= 2; i++)
            {
                Btn(U + "Panel_Index/Level" + i, typeof(BtnScreenIndex)).GetComponent<BtnScreenIndex>().Level_index = i;
                Add(U + "Panel_Index/Level" + i + "/Label");
                Add(U + "Panel_Index/Level" + i + "/Lock");
            }

            var nextDisable = Btn(Hud + "/nextButtonDisable", typeof(BtnNextDisable)).GetComponent<BtnNextDisable>();
            Add(U + "Panel_Narrator/Box/Label", typeof(UILabel), typeof(UILocalize));
            Add(U + "Panel_Narrator/Box", typeof(UIPlaySound));
            nextDisable.Black_Popup_Go = Btn(U + "Panel_Popup/BG_Noir", typeof(UIButton), typeof(BtnClosePopup));
            nextDisable.Close_Popup_Go = Btn(U + "Panel_Popup/BG/Close", typeof(UIButton), typeof(BtnClosePopup));
            Add(U + "Panel_Popup/BG/Label", typeof(UILabel), typeof(UILocalize));
            Add(U + "Panel_Popup/BG", typeof(UIPlaySound));
            Add(U + "Panel_Dial/Dial1/Label", typeof(UILabel), typeof(UILocalize));
            Add(U + "Panel_Dial/Dial1", typeof(UIPlaySound));

            var tween = Add(U + "Panel_HO", typeof(UIPlayTween)).GetComponent<UIPlayTween>();
            tween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            tween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
            var ho = Add(U + "Panel_HO", typeof(HoPanel)).GetComponent<HoPanel>();
            ho.TxtHoToFind = Color.black;
            ho.TxtHoFind = ho.SpriteHoFind = Color.red;
            ho.SpriteBtnHoToFind = "to_find";
            ho.SpriteBtnHoFind = "found";
            for (int i = 0; i < 2; i++)
            {
                Add(Bar + "Item" + i + "/BG/Icon", typeof(UI2DSprite));
                Btn(Bar + "Item" + i + "/BG", typeof(UISprite), typeof(UIPlayTween), typeof(UIPlaySound), typeof(HoBtnDepth));
                Add(Bar + "Item" + i + "/Label", typeof(UILabel), typeof(UILocalize));
            }
            foreach (string name in new[] { "NormalBar", "HardBar", "HoBarBG" }) Add(U + "Panel_HO/" + name);
            Add(U + "Panel_HO/ProgressBar", typeof(Animator), typeof(SpriteRenderer));
            Btn(U + "Panel_HO/HintBtn", typeof(BtnHintHo));
            Btn(U + "Panel_HO/ReplayBtn", typeof(BtnReplayHo));
            var game = Add(U + "Panel_Game", typeof(GamePanel)).GetComponent<GamePanel>();
            game.ReplayBtn = Btn(U + "Panel_Game/ReplayGame", typeof(BtnReplayGame));
            Add(U + "Panel_Game/Progress", typeof(Animator), typeof(SpriteRenderer));
            game.HintBtn = Btn(U + "Panel_Game/HintGame", typeof(BtnHintGame));
            game.HintBtn.GetComponent<BtnHintGame>().ProgressBar = F(U + "Panel_Game/Progress");

            Add("Levels/Transition", typeof(SpriteRenderer));
            Add("Levels", typeof(Levels)).GetComponent<Levels>().levels = new[] { Level0(), Level1() };
            Wire();
            int k = 0;
            foreach (BoxCollider c in F("UI Root").GetComponentsInChildren<BoxCollider>(true)) c.transform.position = new Vector3(1000, -500 + 4 * k++, 0);
        }

        GameObject Level0()
        {
            GameObject[] things = "Door Wolf Bird Flame1 Flame2 Fruit1 Fruit2 Chick1 Chick2".Split(' ').Select(n => Add(L0 + "/" + n)).ToArray();
            var fly = things[2].AddComponent<Animation>();
            fly.playAutomatically = false;
            fly.AddClip(new AnimationClip { name = "Fly", length = 0.5f }, "Fly");
            things[5].SetActive(false);
            things[6].SetActive(false);

            Sprite sprite = Sprite.Create(new Texture2D(50, 50), new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f));
            Put(L0 + "/HO/Easy/Apple", -7, 2, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = sprite;
            Put(L0 + "/HO/Easy/Key", -7, -2, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = sprite;
            var list = Add(L0 + "/HO", typeof(HoList)).GetComponent<HoList>();
            list.SoundPopupList = Sounds<HoList.SoundLoc>(3);
            list.SoundEasyList = Sounds<HoList.SoundLoc>(2);

            Put(L0 + "/Puzzle/Easy/P0", 1.5f, 1, typeof(BoxCollider2D));
            Put(L0 + "/Puzzle/Easy/P1", -1.5f, -1, typeof(BoxCollider2D));
            Add(L0 + "/Puzzle/PuzzleSolution", typeof(SpriteRenderer));
            GameObject puzzle = Put(L0 + "/Puzzle", -5, 0, typeof(GamePuzzle));
            puzzle.GetComponent<GamePuzzle>().SoundPopupList = Sounds<GamePuzzle.SoundLoc>(3);
            foreach (string name in new[] { "HO/Normal", "HO/Hard", "Puzzle/Normal", "Puzzle/Hard", "Puzzle/PuzzleFinish" }) Add(L0 + "/" + name);
            puzzle.SetActive(false);

            Put(L0 + "/Blow/Candle", -4, -3.5f, typeof(BoxCollider2D));
            Game<GameBlow, GameBlow.SoundLoc, GameBlow.ObjectsAction>("Blow", Hide, things[3], things[4]).nbBlowMax = 2;
            Put(L0 + "/Shake/Tree", -4, 3.5f, typeof(BoxCollider2D));
            var shake = Game<GameShake, GameShake.SoundLoc, GameShake.ObjectsAction>("Shake", Show, things[5], things[6]);
            shake.nbShakeMax = 2;
            shake.popupNextDisableStr = "SHAKE_IT";
            Put(L0 + "/Click/Egg1", -9, -4, typeof(BoxCollider2D));
            Put(L0 + "/Click/Egg2", -9, 4, typeof(BoxCollider2D));
            var click = Game<GameClick, GameClick.SoundLoc, GameClick.ObjectsAction>("Click", Show, things[7], things[8]);
            click.nbClickMax = 2;
            click.ObjectsStartAction = new List<int> { (int)Hide, (int)Hide };

            var play = Add(L0, typeof(GamePlay)).GetComponent<GamePlay>();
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
            foreach (string d in new[] { "Easy", "Normal", "Hard" }) Add("Levels/Level1/HO/" + d);
            Add("Levels/Level1/HO", typeof(HoList));
            var play = Put("Levels/Level1", 19.2f, 0, typeof(GamePlay)).GetComponent<GamePlay>();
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

        /// <summary>A blow, shake or click game of level 0: count 1 changes object 0, count 2 object 1.</summary>
        dynamic Game<TGame, TSound, TAct>(string name, ObjectActionType change, params GameObject[] objects) where TAct : new()
        {
            GameObject go = Add(L0 + "/" + name, typeof(TGame));
            go.SetActive(false);
            dynamic game = go.GetComponent(typeof(TGame));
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
            Tap(U + "Panel_Options/btnHome");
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
            Assert.True(On(U + "Panel_Index/Level1/Lock"));
            Tap(U + "Panel_Index/Level1");
            Assert.True(On(U + "Panel_Index"));
            Tap(U + "Panel_Index/Close");
            Tap(Menu + "/New");
            Assert.False(On(Menu));
            Tap(U + "Panel_Difficulty/Normal");
            Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
            Assert.True(On(Hud) && On(L0) && On(U + "Panel_Narrator"));
            Assert.False(On(U + "Menu_BG") || On(Hud + "/prevButton"));
            Assert.Equal(0, PlayerPrefs.GetInt("Level_Max"));

            Tap(Hud + "/Options");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(On(U + "Panel_Options/btnHome"));
            Tap(U + "Panel_Options/Sound");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("sound_off", C<UISprite>(U + "Panel_Options/Sound").spriteName);
            Tap(U + "Panel_Options/Sound");
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal("sound_on", C<UISprite>(U + "Panel_Options/Sound").spriteName);
            Tap(U + "Panel_Options/Close");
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
            Assert.False(On(U + "Panel_Index/Level1/Lock"));
            Assert.True(On(U + "Panel_Index/Level2/Lock"));
            Tap(U + "Panel_Index/Level2");
            Assert.True(On(U + "Panel_Index"));
            Tap(U + "Panel_Index/Level1");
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
            Assert.True(On(L0 + "/Door"));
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
            Assert.Equal("True", PlayerPrefs.GetString("Story_Finish"));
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
            Assert.Equal("Show", PlayerPrefs.GetString("Ho_0_Easy_0"));

            TapScene(L0 + "/HO/Easy/Apple");
            Assert.Equal("Hide", PlayerPrefs.GetString("Ho_0_Easy_0"));
            Assert.Equal("found", C<UISprite>(Bar + "Item0/BG").spriteName);
            Assert.False(C<BoxCollider>(Bar + "Item0/BG").enabled);
            Assert.Equal(Color.red, C<UILabel>(Bar + "Item0/Label").color);
            Assert.Null(C<BoxCollider2D>(L0 + "/HO/Easy/Apple"));
            Assert.NotNull(C<HoDisparitionFx>(L0 + "/HO/Easy/Apple"));
            Tap(U + "Panel_HO/HintBtn");
            Assert.Equal(5, C<UISprite>(Bar + "Item1/BG").depth);
            Assert.Equal(0, C<UISprite>(Bar + "Item0/BG").depth);

            Home();
            Tap(Menu + "/btnContinue");
            Assert.Equal("found", C<UISprite>(Bar + "Item0/BG").spriteName);
            Assert.Equal("to_find", C<UISprite>(Bar + "Item1/BG").spriteName);
            TapScene(L0 + "/HO/Easy/Key");
            Assert.Equal("True", PlayerPrefs.GetString("Ho_0"));
            Assert.False(On(U + "Panel_HO"));
            Assert.Equal(4, Action);

            Tap(Hud + "/prevButton");
            Assert.True(On(U + "Panel_HO/ReplayBtn"));
            Assert.False(On(U + "Panel_HO/HintBtn") || On(L0 + "/HO/Easy"));
            Tap(U + "Panel_HO/ReplayBtn");
            Assert.True(On(U + "Panel_HO/HintBtn") && On(L0 + "/HO/Easy"));
            Assert.Equal("to_find", C<UISprite>(Bar + "Item0/BG").spriteName);
            Assert.Equal("Show", PlayerPrefs.GetString("Ho_0_Easy_0"));
            TapScene(L0 + "/HO/Easy/Apple");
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
            GameObject p0 = F(L0 + "/Puzzle/Easy/P0"), p1 = F(L0 + "/Puzzle/Easy/P1");
            var target0 = new Vector3(-3.5f, 1, 0);
            Assert.True(p0.activeInHierarchy && On(U + "Panel_Game/HintGame"));
            Assert.False(p1.activeSelf || On(Next));
            Assert.Equal("Start", PlayerPrefs.GetString("Puzzle_0"));

            Drag(p0, target0 + new Vector3(1, 0, 0));
            Assert.True((target0 + new Vector3(1, 0, 0) - p0.transform.position).magnitude < 0.01f);
            Assert.Equal("Show", PlayerPrefs.GetString("Puzzle_Easy_0_Piece_0"));
            Assert.False(p1.activeSelf);
            Drag(p0, target0 + new Vector3(0.3f, 0.2f, 0));
            Assert.Equal(target0, p0.transform.position);
            Assert.Equal("Placed", PlayerPrefs.GetString("Puzzle_Easy_0_Piece_0"));
            Assert.True(p1.activeSelf);

            Home();
            Tap(Menu + "/btnContinue");
            Assert.True(p0.activeInHierarchy && p1.activeInHierarchy);
            Assert.Equal(target0, p0.transform.position);
            Tap(U + "Panel_Game/HintGame");
            Assert.Equal("True", PlayerPrefs.GetString("Puzzle_0"));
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
            Assert.Equal("Deutsch", PlayerPrefs.GetString("Language"));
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
