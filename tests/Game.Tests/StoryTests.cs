/*
 * Drives the story scene end to end with simulated input: taps seen by the NGUI camera or
 * Camera.main, mouse drags, microphone samples, accelerometer tilts and multi-finger swipes. It
 * checks the scene through object paths and the PlayerPrefs the game saves. The saved step sits in
 * the Action pref and the level in Level; Resume writes both before Launch so a fact can begin
 * mid-story through Continue. F, On and C turn a root-relative path into an object, its hierarchy
 * state or a component. Several facts Restart to check what the next session sees, with prefs and
 * server requests carrying over.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The story game: splash and menu, step engine, hidden objects, puzzle, blow, shake, click, language, web pages.</summary>
    public class StoryTests : World
    {
        /// <summary>
        /// Every path begins with a scene root, UI Root or Levels, because F splits only at the
        /// first '/'.
        /// </summary>
        const string U = "UI Root/", Menu = U + "Panel_Menu", Hud = U + "Panel_HUD", Next = Hud + "/nextButton", L0 = "Levels/Level0";
        const string Opt = U + "Panel_Options/", Idx = U + "Panel_Index/", Bar = U + "Panel_HO/EasyBar/", Gate = U + "Panel_ParentControl", Web = U + "Panel_WEB";
        /// <summary>
        /// Looked up on each use, so it follows scene loads and restarts.
        /// </summary>
        Camera UiCam { get { return C<Camera>(U + "Camera"); } }

        /// <summary>An object of the scene by its path from one of the scene's roots.</summary>
        static GameObject F(string path)
        {
            // A path with no '/' is a root name for GameObject.Find, which sees only active
            // objects. Otherwise the root is found that way and the rest of the path goes to
            // Transform.Find, which also reaches inactive descendants. Example: 'UI
            // Root/Panel_HUD/nextButton' finds UI Root, then Panel_HUD/nextButton under it. A
            // missing or inactive root, or a missing child, makes F throw rather than return null.
            int i = path.IndexOf('/');
            return i < 0 ? GameObject.Find(path) : GameObject.Find(path.Substring(0, i)).transform.Find(path.Substring(i + 1)).gameObject;
        }
        /// <summary>
        /// activeInHierarchy, so an object counts as off while any ancestor is off, even when its
        /// own activeSelf is true.
        /// </summary>
        bool On(string path) { return F(path).activeInHierarchy; }
        T C<T>(string path) { return F(path).GetComponent<T>(); }
        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for an unsaved key, so Action reads 0 before any save.
        /// </summary>
        int Action { get { return PlayerPrefs.GetInt("Action"); } }
        static string Pref(string key) { return PlayerPrefs.GetString(key); }

        /// <summary>An NGUI tap on a widget: press and release over it, seen by the UI camera.</summary>
        void Tap(string path) { Touch(UiCam.WorldToScreenPoint(F(path).transform.position)); }
        /// <summary>A tap on something of the story's world, seen by Camera.main.</summary>
        void TapScene(string path) { Touch(Camera.main.WorldToScreenPoint(F(path).transform.position)); }
        /// <summary>
        /// The press and the release each get their own Step, so the game sees the button down in
        /// one frame and up in the next; internal so SmallComponentTests can reuse it.
        /// </summary>
        internal static void Touch(Vector3 screen)
        {
            Input.mousePosition = screen;
            Input.Press(KeyCode.Mouse0);
            Step();
            Input.Release(KeyCode.Mouse0);
            Step();
        }

        /// <summary>Loads the scene from a started game (its way in, UIYizhitiandi, is behind the main window's "敬请期待").</summary>
        void Enter()
        {
            StartGame();
            // LoadScene takes effect on the next frame, which the Step supplies.
            SceneManager.LoadScene("Xiaohongmao");
            Step();
        }

        /// <summary>Enters the scene, as a lite or one-language build if asked, and waits for the menu.</summary>
        void Launch(bool lite = false, bool oneLanguage = false)
        {
            Enter();
            // The build flags sit on the main camera's XiaohongmaoBuildSettings and are changed
            // after the load but before the menu appears.
            var settings = Camera.main.GetComponent<XiaohongmaoBuildSettings>();
            settings.freemiumVersion = lite;
            // Turning off these three leaves one language; the languages fact then finds the
            // Langues button's collider disabled.
            if (oneLanguage) settings.Anglais = settings.Allemand = settings.Chinese = false;
            Assert.True(Until(() => On(Menu), 30), Log());
        }

        /// <summary>A game saved at a step (as an earlier session leaves it), resumed with Continue.</summary>
        void Resume(int level, int action, bool lite = false)
        {
            // Difficulty 0 is the path that uses the Easy hidden objects and puzzle, as the facts
            // resuming through here assert.
            PlayerPrefs.SetInt("Level", level);
            PlayerPrefs.SetInt("Action", action);
            PlayerPrefs.SetInt("Difficulty", 0);
            Launch(lite);
            Tap(Menu + "/btnContinue");
            Assert.Equal(action, Action);
        }

        void Home()
        {
            // Options pauses the game with timeScale 0; btnHome returns to the menu with timeScale
            // back at 1.
            Tap(Hud + "/Options");
            Tap(Opt + "btnHome");
        }

        [Fact]
        public void SplashGivesWayToTheMenuInTheSystemOrSavedLanguageAndThePortalIsAsked()
        {
            // The system language sets the first run's language; the second session keeps the
            // saved Français even though the system then reports German.
            Application.systemLanguage = SystemLanguage.French;
            Enter();
            Step(2);
            Assert.True(On(U + "ZenmefenSplash"));
            Assert.False(On(Menu));
            Assert.True(Until(() => On(Menu), 5));
            // A first run has nothing saved, so the menu shows no Continue button.
            Assert.False(On(U + "ZenmefenSplash") || On(Menu + "/btnContinue"));
            Assert.True(On(U + "Title") && On(U + "Menu_BG"));
            Assert.Equal("Français", Localization.language);
            // The device token is stored in the Token pref, and the portal's start page is
            // requested with it and the FR language code.
            Assert.Equal("device0001", Pref("Token"));
            Func<int> asked = () => Server.Requests.Count(r => r.Host == "portal.example" && r.Path == "/app/XHM/device0001/FR/start.json");
            Assert.True(Until(() => asked() == 1));

            Restart();
            Application.systemLanguage = SystemLanguage.German;
            // Space is held while the scene loads, and the menu is up two steps in, at the point
            // where the first run still showed the splash.
            Input.Press(KeyCode.Space);
            Enter();
            Step(2);
            Assert.True(On(Menu));
            Assert.Equal("Français", Localization.language);
            Step(10);
            // The count is still 1, so the second session asked the portal nothing more.
            Assert.Equal(1, asked());
        }

        [Fact]
        public void MenuStartsANewGamePausesTogglesSoundContinuesIndexesUnlockedLevelsAndQuits()
        {
            Launch();
            Tap(Menu + "/Index");
            // Level1 starts locked, and tapping it keeps the index open.
            Assert.True(On(Idx + "Level1/Lock"));
            Tap(Idx + "Level1");
            Assert.True(On(U + "Panel_Index"));
            Tap(Idx + "Close");
            Tap(Menu + "/New");
            Assert.False(On(Menu));
            Tap(U + "Panel_Difficulty/Normal");
            Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
            Assert.True(On(Hud) && On(L0) && On(U + "Panel_Narrator"));
            // Step 0 has no previous step, so prevButton is hidden; Menu_BG goes away with the
            // menu.
            Assert.False(On(U + "Menu_BG") || On(Hud + "/prevButton"));

            Tap(Hud + "/Options");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(On(Opt + "btnHome"));
            Tap(Opt + "Sound");
            // Sound mutes through AudioListener.volume and swaps the button's sprite; a second tap
            // restores both.
            Assert.Equal((0f, "sound_off"), (AudioListener.volume, C<UISprite>(Opt + "Sound").spriteName));
            Tap(Opt + "Sound");
            Assert.Equal((1f, "sound_on"), (AudioListener.volume, C<UISprite>(Opt + "Sound").spriteName));
            Tap(Opt + "Close");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(On(U + "Panel_Options"));

            Tap(Next);
            Home();
            // Going Home from the paused options leaves time running again.
            Assert.Equal(1f, Time.timeScale);
            Assert.True(On(Menu) && On(U + "Title"));
            Assert.False(On(L0) || On(Hud));
            Tap(Menu + "/btnContinue");
            Assert.True(On(U + "Panel_Dial/Dial1") && On(L0));
            // Continue returns to the saved step 1 and its dialogue.
            Assert.Equal(1, Action);

            Home();
            Tap(Menu + "/Index");
            // Level1 is now unlocked and Level2 still locked; a locked entry keeps the index open,
            // while an unlocked one starts its level at step 0.
            Assert.False(On(Idx + "Level1/Lock"));
            Assert.True(On(Idx + "Level2/Lock"));
            Tap(Idx + "Level2");
            Assert.True(On(U + "Panel_Index"));
            Tap(Idx + "Level1");
            Assert.False(On(U + "Panel_Index") || On(Menu));
            Assert.True(On(U + "Panel_Narrator"));
            Assert.Equal(0, Action);

            Home();
            Tap(Menu + "/btnQuit");
            Assert.True(Until(() => Window("UIYizhitiandi") != null && SceneManager.GetActiveScene().name == "1_main"), Log());
        }

        [Fact]
        public void TheStoryAtFacileGoesForwardAndBackThroughEveryStepToTheEnd()
        {
            Launch();
            Tap(Menu + "/New");
            Tap(U + "Panel_Difficulty/Facile");
            // The narrator box shows L0_NARRATOR and holds the Voice clip for its UIPlaySound.
            Assert.Equal("L0_NARRATOR", C<UILabel>(U + "Panel_Narrator/Box/Label").text);
            Assert.Equal(Resources.Load<AudioClip>("Audio/Voice"), C<UIPlaySound>(U + "Panel_Narrator/Box").audioClip);
            Assert.False(On(L0 + "/Wolf"));

            Tap(Next);
            Assert.False(On(U + "Panel_Narrator"));
            Assert.True(On(U + "Panel_Dial/Dial1") && On(Hud + "/prevButton"));
            Assert.Equal("L0_DIAL", C<UILocalize>(U + "Panel_Dial/Dial1/Label").key);
            Assert.Equal(1, Action);
            // prevButton undoes step 1: the narrator returns and Action goes back to 0.
            Tap(Hud + "/prevButton");
            Assert.True(On(U + "Panel_Narrator"));
            Assert.False(On(U + "Panel_Dial"));
            Assert.Equal(0, Action);

            Tap(Next);
            Tap(Next);
            Assert.Equal(2, Action);
            // At step 2 the door and Next hide and the wolf appears; the story then reaches step 3
            // on its own.
            Assert.False(On(L0 + "/Door") || On(Next));
            Assert.True(On(L0 + "/Wolf"));
            Assert.True(C<Animation>(L0 + "/Bird").IsPlaying("Fly"));
            Assert.True(Until(() => Action == 3, 60));
            Assert.True(On(U + "Panel_HO"));

            // The two Easy hidden objects bring step 4, the two puzzle pieces step 5, two candle
            // taps step 6 and two tree taps step 7, and the two eggs lead into Level1.
            TapScene(L0 + "/HO/Easy/Apple");
            TapScene(L0 + "/HO/Easy/Key");
            Assert.Equal(4, Action);
            Drag(F(L0 + "/Puzzle/Easy/P0"), new Vector3(-3.5f, 1, 0));
            Drag(F(L0 + "/Puzzle/Easy/P1"), new Vector3(-6.5f, -1, 0));
            Assert.Equal(5, Action);
            Assert.DoesNotContain("Exception", Log());
            Assert.True(On(L0 + "/Blow") && On(L0 + "/Flame1"));
            TapScene(L0 + "/Blow/Candle");
            TapScene(L0 + "/Blow/Candle");
            Assert.Equal(6, Action);
            TapScene(L0 + "/Shake/Tree");
            TapScene(L0 + "/Shake/Tree");
            Assert.True(On(L0 + "/Fruit2"));
            Assert.Equal(7, Action);
            TapScene(L0 + "/Click/Egg1");
            TapScene(L0 + "/Click/Egg2");
            Assert.True(Until(() => On("Levels/Level1") && On(Next), 60));

            Tap(Next);
            Assert.True(On(U + "Panel_Popup"));
            Assert.Equal("L1_POPUP", C<UILocalize>(U + "Panel_Popup/BG/Label").key);
            Tap(U + "Panel_Popup/BG/Close");
            // Closing the final popup sets Story_Finish, leaves Action at 4 and returns to the
            // menu without Continue.
            Assert.Equal("True", Pref("Story_Finish"));
            Assert.Equal(4, Action);
            Assert.True(On(Menu) && On(U + "Title"));
            Assert.False(On(Hud) || On("Levels/Level1") || On(Menu + "/btnContinue"));
            Assert.DoesNotContain("Exception", Log());
        }

        [Fact]
        public void LastStepsChangeLevelAndTheLiteBuildStopsBeforeTheEnd()
        {
            Resume(0, 8, lite: true);
            // From step 8 the story moves to Level1, with Level and Level_Max both at 1.
            Assert.True(Until(() => On("Levels/Level1") && !On(L0) && On(Next), 60));
            Assert.False(On("Levels/Transition"));
            Assert.Equal("L1_NARRATOR", C<UILabel>(U + "Panel_Narrator/Box/Label").text);
            Assert.Equal(1, PlayerPrefs.GetInt("Level"));
            Assert.Equal(1, PlayerPrefs.GetInt("Level_Max"));
            Tap(Next);
            // In the lite build, the Level1 popup closes through BG_Noir back to the menu, and
            // Story_Finish is never written.
            Tap(U + "Panel_Popup/BG_Noir");
            Assert.True(On(Menu) && On(U + "Menu_BG"));
            Assert.False(On(Hud) || PlayerPrefs.HasKey("Story_Finish"));
        }

        [Fact]
        public void HiddenObjectsAreFoundHintedResumedAndReplayed()
        {
            Resume(0, 3);
            Assert.True(On(U + "Panel_HO/EasyBar") && On(Hud + "/nextButtonDisable"));
            Assert.False(On(U + "Panel_HO/NormalBar") || On(Next));
            Assert.Equal(new[] { "HO_Apple", "HO_Key" }, new[] { 0, 1 }.Select(i => C<UILocalize>(Bar + "Item" + i + "/Label").key));
            // Ho_0_Easy_0 tracks the apple: Show until it is found, Hide after.
            Assert.Equal("Show", Pref("Ho_0_Easy_0"));

            TapScene(L0 + "/HO/Easy/Apple");
            Assert.Equal("Hide", Pref("Ho_0_Easy_0"));
            Assert.Equal("found", C<UISprite>(Bar + "Item0/BG").spriteName);
            // A found item shows the found sprite, loses its bar collider and turns its label red,
            // and the scene object loses its BoxCollider2D, so it cannot be tapped again.
            Assert.False(C<BoxCollider>(Bar + "Item0/BG").enabled);
            Assert.Equal(Color.red, C<UILabel>(Bar + "Item0/Label").color);
            Assert.Null(C<BoxCollider2D>(L0 + "/HO/Easy/Apple"));
            Tap(U + "Panel_HO/HintBtn");
            // The hint raises the remaining item's BG to depth 5.
            Assert.Equal(5, C<UISprite>(Bar + "Item1/BG").depth);

            Home();
            Tap(Menu + "/btnContinue");
            // Found state survives Home and Continue.
            Assert.Equal("found", C<UISprite>(Bar + "Item0/BG").spriteName);
            Assert.Equal("to_find", C<UISprite>(Bar + "Item1/BG").spriteName);
            TapScene(L0 + "/HO/Easy/Key");
            // The last find sets Ho_0 to True, closes the panel and advances to step 4.
            Assert.Equal("True", Pref("Ho_0"));
            Assert.False(On(U + "Panel_HO"));
            Assert.Equal(4, Action);

            Tap(Hud + "/prevButton");
            // Stepping back to a finished hunt offers ReplayBtn instead of the hint and objects;
            // replay resets the items and their prefs so they can be found again.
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
            // Presses on the piece, moves on the next frame and releases, then steps twice so the
            // drop is handled before the caller checks.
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
            // Only P0 is out at first; P1 appears after P0 is placed.
            Assert.False(p1.activeSelf || On(Next));
            Assert.Equal("Start", Pref("Puzzle_0"));

            // Dropped 1 unit right of its target, the piece stays where it lands and is saved as
            // Show, so 1 unit lies outside the snap range.
            Drag(p0, target0 + new Vector3(1, 0, 0));
            Assert.True((target0 + new Vector3(1, 0, 0) - p0.transform.position).magnitude < 0.01f);
            Assert.Equal("Show", Pref("Puzzle_Easy_0_Piece_0"));
            Assert.False(p1.activeSelf);
            // Dropped (0.3, 0.2) off, about 0.36 units away, the piece snaps exactly onto the
            // target, saves Placed and brings out P1.
            Drag(p0, target0 + new Vector3(0.3f, 0.2f, 0));
            Assert.Equal(target0, p0.transform.position);
            Assert.Equal("Placed", Pref("Puzzle_Easy_0_Piece_0"));
            Assert.True(p1.activeSelf);

            Home();
            Tap(Menu + "/btnContinue");
            Assert.True(p0.activeInHierarchy && p1.activeInHierarchy);
            Assert.Equal(target0, p0.transform.position);
            // The hint finishes the puzzle: Puzzle_0 becomes True, PuzzleFinish shows and the
            // story reaches step 5.
            Tap(U + "Panel_Game/HintGame");
            Assert.Equal("True", Pref("Puzzle_0"));
            Assert.True(On(L0 + "/Puzzle/PuzzleFinish"));
            Assert.False(p1.activeSelf || On(L0 + "/Puzzle/PuzzleSolution"));
            Assert.Equal(5, Action);
        }

        [Fact]
        public void TheStoryAtNormalHasItsOwnHiddenObjectsAndPuzzlePieces()
        {
            Launch();
            Tap(Menu + "/New");
            Tap(U + "Panel_Difficulty/Normal");
            Tap(Next);
            Tap(Next);
            Assert.True(Until(() => Action == 3, 60));
            string bar = U + "Panel_HO/NormalBar/";
            Assert.True(On(bar + "Item2") && On(L0 + "/HO/Normal"));
            Assert.False(On(U + "Panel_HO/EasyBar") || On(L0 + "/HO/Easy"));
            Assert.Equal(new[] { "HO_Basket", "HO_Cake", "HO_Flower" }, new[] { 0, 1, 2 }.Select(i => C<UILocalize>(bar + "Item" + i + "/Label").key));
            TapScene(L0 + "/HO/Normal/Basket");
            TapScene(L0 + "/HO/Normal/Cake");
            Assert.Equal("found", C<UISprite>(bar + "Item1/BG").spriteName);
            // Normal has three items; finding two still leaves the story at step 3, and the third
            // brings step 4.
            Assert.Equal(3, Action);
            TapScene(L0 + "/HO/Normal/Flower");
            Assert.Equal(4, Action);

            Drag(F(L0 + "/Puzzle/Normal/P0"), new Vector3(-3.5f, 1.5f, 0));
            Drag(F(L0 + "/Puzzle/Normal/P1"), new Vector3(-6.5f, -1.5f, 0));
            Assert.Equal("Placed", Pref("Puzzle_Normal_0_Piece_1"));
            // Normal pieces have their own targets and prefs; the Easy piece stays hidden.
            Assert.False(On(L0 + "/Puzzle/Easy/P0"));
            Drag(F(L0 + "/Puzzle/Normal/P2"), new Vector3(-3.5f, -1.5f, 0));
            Assert.Equal(5, Action);
            Assert.True(On(L0 + "/Blow") && On(L0 + "/Puzzle/PuzzleFinish"));
            Assert.DoesNotContain("Exception", Log());
        }

        static float[] Recording(float loudSeconds)
        {
            // 441000 samples at 44100 Hz make ten seconds; the first loudSeconds × 44100 samples
            // are 0.8 and the rest are silence. Recording(0.1f) gives 4410 loud samples, and
            // Recording(10) makes all of them loud.
            return Enumerable.Range(0, 441000).Select(i => i < loudSeconds * 44100 ? 0.8f : 0f).ToArray();
        }

        [Fact]
        public void BlowCountsATapOrALongBlowButNotAPuff()
        {
            Microphone.Recording = Recording(0.1f);
            Resume(0, 5);
            Assert.True(On(L0 + "/Blow") && On(Hud + "/nextButtonDisable"));
            Assert.False(On(Next));
            // Sixty steps with only a 0.1 s puff leave Flame1 burning.
            Step(60);
            Assert.True(On(L0 + "/Flame1"));
            // A tap puts out Flame1 only; with Flame2 still burning, the step stays at 5.
            TapScene(L0 + "/Blow/Candle");
            Assert.False(On(L0 + "/Flame1"));
            Assert.True(On(L0 + "/Flame2"));
            Assert.Equal(5, Action);

            // A blow while the disabled-next hint shows does not count, and the microphone still listens after it.
            Tap(Hud + "/nextButtonDisable");
            Microphone.Recording = Recording(10);
            Step(150);
            Assert.True(On(L0 + "/Flame2"));
            Tap(U + "Panel_Popup/BG/Close");
            // Once the popup closes, the same long blow puts out Flame2 and brings step 6; further
            // frames do not count it again.
            Assert.True(Until(() => !On(L0 + "/Flame2"), 400));
            Assert.Equal(6, Action);
            Step(30);
            Assert.Equal(6, Action);
        }

        static void Tilt(float x, float y)
        {
            // One Step per call, so each tilt is one accelerometer sample.
            Input.acceleration = new Vector3(x, y, 0);
            Step();
        }

        [Fact]
        public void ShakeCountsASidewaysJerkOrATapNotWhileTheNextDisabledHintShows()
        {
            Resume(0, 6);
            // Tapping the disabled Next pops up the SHAKE_IT hint; a jerk while that hint shows
            // drops no fruit.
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

            // x 0.3 is too small a sideways jerk. 0.9 counts, and the fruit drops on the next
            // sample, once the device is back upright.
            Tilt(0.3f, -1);
            Tilt(0, -1);
            Tilt(0.9f, -0.3f);
            Assert.False(On(L0 + "/Fruit1"));
            Tilt(0, -1);
            Assert.True(On(L0 + "/Fruit1"));
            Assert.False(On(L0 + "/Fruit2"));
            // A tap on the tree counts as well: it drops Fruit2 and advances to step 7.
            TapScene(L0 + "/Shake/Tree");
            Assert.True(On(L0 + "/Fruit2"));
            Assert.Equal(7, Action);
        }

        [Fact]
        public void ClickCountsTapsOnItsTargetsThenTheStoryMovesOn()
        {
            Resume(0, 7);
            Assert.False(On(L0 + "/Chick1") || On(Next));
            // The door is not a click target, so nothing hatches.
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
        public void LanguagesOfTheBuildAreLaidOutAndOneIsPickedTheGateCloses()
        {
            Launch();
            Tap(Menu + "/Langues");
            string panel = U + "Panel_Langues/";
            Assert.True(On(U + "Panel_Langues"));
            // Only the build's languages are laid out: the Italian and Spanish buttons stay
            // hidden.
            Assert.False(On(panel + "ItlalianButton") || On(panel + "SpanishButton"));
            // The four buttons sit 125 units apart, from -167 to 208, in a panel 555 wide.
            Assert.Equal(new[] { -167f, -42f, 83f, 208f }, "English French German Chinese".Split(' ').Select(b => F(panel + b + "Button").transform.localPosition.x));
            Assert.Equal(555, C<UISprite>(U + "Panel_Langues").width);
            Tap(panel + "GermanButton");
            Assert.Equal("Deutsch", Localization.language);
            Assert.Equal("Deutsch", Pref("Language"));
            Assert.False(On(U + "Panel_Langues"));
            Tap(Menu + "/Parents");
            Assert.StartsWith("Wische mit ]", C<UILabel>(Gate + "/Popup_ParentControl").text);
            Tap(Gate + "/Close");
            Assert.False(On(Gate));

            Restart();
            Launch(oneLanguage: true);
            // With one language, the Langues collider is off and tapping it does nothing.
            Assert.False(C<BoxCollider>(Menu + "/Langues").enabled);
            Tap(Menu + "/Langues");
            Assert.False(On(U + "Panel_Langues"));
        }

        /// <summary>A swipe of several fingers from the middle of the screen.</summary>
        static void Swipe(int fingers, Vector2 move)
        {
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
            {
                // Each swipe begins at (960, 540), then moves and ends at that point plus move,
                // with all fingers together and one frame per phase.
                Vector2 at = new Vector2(960, 540) + (phase == TouchPhase.Began ? Vector2.zero : move);
                Input.SetTouches(Enumerable.Range(0, fingers).Select(i => new Touch { fingerId = i, position = at, phase = phase }).ToArray());
                Step();
            }
            // Clearing the touches and stepping once leaves no finger down for the next swipe.
            Input.SetTouches();
            Step();
        }

        /// <summary>The gate's ask, read as a parent would: "Swipe &lt;direction&gt; with ]N[ fingers".</summary>
        (int fingers, Vector2 move) Asked()
        {
            string text = C<UILabel>(Gate + "/Popup_ParentControl").text;
            // Reads the English wording: word 1 is the direction and the character after ']' is
            // the finger count. Example: 'Swipe left with ]3[ fingers' gives index 2, a move of
            // (-400, 0), and '3' - '0' = 3 fingers. Only a single digit is read, and text in
            // another language yields index -1, which makes the lookup throw.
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
            // More apps opens straight into the web view, with the device token and the EN code in
            // its address, and no gate.
            Assert.Equal("http://portal.example/app/XHM/device0001/EN/moreapps.html", web.loadedUrl);
            Assert.True(On(Web) && On(U + "UniWebViewObj"));
            Assert.False(On(Gate));
            // A link tapped in the web view is held behind the gate and loads only after the asked
            // swipe.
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
            // The wrong direction, another finger count, or 0.4 of the distance (160 instead of
            // 400) each leave the gate shut.
            Swipe(fingers, -move);
            Swipe(fingers == 2 ? 3 : 2, move);
            Swipe(fingers, move * 0.4f);
            Assert.True(On(Gate));
            Assert.False(On(Web));
            // Only the asked swipe opens the parent page.
            Swipe(fingers, move);
            Assert.False(On(Gate));
            Assert.Equal("http://portal.example/app/XHM/device0001/EN/parent.html", web.loadedUrl);
        }
    }
}
