using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The picture-book reader (a downloaded product scene): cover, pages in manual and auto mode, Escape, the TV remote.</summary>
    public class BookReaderTests : World
    {
        const string Product = "kami1";
        const int Pages = 3;

        [Fact]
        public void CoverPlaysNarrationThenSeriesVoiceAndOpensExpertAndInfoPanels()
        {
            Enter();
            StartUIControl cover = GameManage.instance.startUIControl;
            Assert.True(cover.kamiAudio.isPlaying && cover.backgroundMusic.isPlaying);
            Assert.False(cover.xilieAudio.isPlaying);
            Assert.True(Until(() => cover.xilieAudio.isPlaying), Log());
            Assert.False(cover.kamiAudio.isPlaying);

            Tap("Canvas/Cover/ZhuanjiaBoutton");
            Assert.NotNull(GameObject.Find("Zhuanjia"));
            Assert.False(cover.kamiAudio.isPlaying || cover.xilieAudio.isPlaying);
            Assert.Equal(0.2f, cover.backgroundMusic.volume);
            Tap("Canvas/Cover/Zhuanjia/Right");
            Assert.True(Until(() => cover.zhuanjiaAll.transform.localPosition.x == -480f));
            Assert.False(cover.rightButton.interactable);
            Step(2);
            Tap("Canvas/Cover/Zhuanjia/Left");
            Assert.True(Until(() => cover.zhuanjiaAll.transform.localPosition.x == 0f));
            Tap("Canvas/Cover/Zhuanjia/Close");
            Assert.Null(GameObject.Find("Zhuanjia"));
            Assert.Equal(0.6f, cover.backgroundMusic.volume);

            Tap("Canvas/Cover/InfoBoutton");
            Assert.NotNull(GameObject.Find("Info"));
            Tap("Canvas/Cover/Info/Close");
            Assert.Null(GameObject.Find("Info"));
        }

        [Fact]
        public void ManualReadingTurnsBySwipeAndArrowsAndTheLastPageEndsTheBook()
        {
            EnterFromHall();
            Tap("Canvas/Cover/PlayBoutton");
            Assert.True(Until(() => Page(1) && Narration(1).isPlaying));
            Assert.Equal(new Vector3(30, 0, -10), Camera.main.transform.position);
            PlayUIControl ui = GameManage.instance.playUIControl;
            Assert.Equal(1f / Pages, ui.slider.value);
            Assert.Equal("3", ui.text2.text);
            Assert.False(ui.leftPageButton.gameObject.activeSelf);
            Assert.True(ui.rightPageButton.gameObject.activeSelf);

            Swipe(-15);
            Assert.True(Page(2));
            Book book = TheBook();
            Assert.True(book.gameObject.activeSelf && GameManage.instance.booking);
            Assert.False(Narration(2).isPlaying);
            Assert.True(Until(() => !book.gameObject.activeSelf));
            Assert.Equal(2, book.currentPage);
            Assert.True(Until(() => Narration(2).isPlaying));
            Assert.Equal(60f, Camera.main.transform.position.x);
            Assert.True(ui.leftPageButton.gameObject.activeSelf && ui.rightPageButton.gameObject.activeSelf);

            Tap("Canvas/PlayUI/Right");
            Tap("Canvas/PlayUI/Left");
            Assert.True(Page(3));
            Assert.True(Until(() => !GameManage.instance.booking));
            Assert.True(Page(3));
            Assert.False(ui.rightPageButton.gameObject.activeSelf);

            Swipe(15);
            Assert.True(Page(2));
            Assert.Equal(4, book.currentPage);
            Assert.True(Until(() => book.currentPage == 2 && !book.gameObject.activeSelf));
            Tap("Canvas/PlayUI/Right");
            Assert.True(Until(() => Narration(3).isPlaying));
            Swipe(-15);
            Assert.True(Until(() => Page(0)));
            Assert.False(GameManage.instance.playUI.activeSelf);
            Assert.Equal(0f, Camera.main.transform.position.x);
        }

        [Fact]
        public void AutoModeTurnsEachPageWhenItsNarrationEndsUntilTheCover()
        {
            Enter();
            Tap("Canvas/Cover/PlayBoutton");
            Assert.True(Until(() => Narration(1).isPlaying));
            Tap("Canvas/PlayUI/Shoudonging");
            PlayUIControl ui = GameManage.instance.playUIControl;
            Assert.False(GameManage.instance.shoudong);
            Assert.True(ui.shoudongButton.gameObject.activeSelf);
            Assert.False(ui.leftPageButton.gameObject.activeSelf || ui.rightPageButton.gameObject.activeSelf);

            Assert.True(Until(() => !Narration(1).isPlaying));
            Assert.True(Page(2));
            Assert.True(Until(() => Narration(2).isPlaying));
            Assert.True(Until(() => Page(3) && Narration(3).isPlaying, 200));
            Assert.True(Until(() => Page(0), 200));
            Assert.Equal(0, TheBook().currentPage);
        }

        [Fact]
        public void HumenVoicePlaysAndSwitchesTheReaderToManual()
        {
            Enter();
            Tap("Canvas/Cover/PlayBoutton");
            Assert.True(Until(() => Narration(1).isPlaying));
            Tap("Canvas/PlayUI/Shoudonging");
            Step(10);
            Tap("Canvas/Page1/Voice");
            AudioSource voice = GameObject.Find("HumenSpeak").GetComponent<AudioSource>();
            Assert.True(voice.isPlaying);
            Assert.Same(voice.GetComponent<PlayHumenVoice>().audios[0], voice.clip);
            Assert.False(Narration(1).isPlaying);
            Assert.True(GameManage.instance.shoudong);
            Assert.True(GameManage.instance.playUIControl.rightPageButton.gameObject.activeSelf);
            Step(120);
            Assert.True(Page(1));
        }

        [Fact]
        public void EscapeTurnsBackClosesThePanelOrLeavesForTheHall()
        {
            Enter();
            Tap("Canvas/Cover/PlayBoutton");
            Tap("Canvas/PlayUI/Shoudonging");
            Assert.True(Until(() => Page(2) && !GameManage.instance.booking, 200));
            Key(KeyCode.Escape);
            Assert.True(Page(1));
            Assert.True(GameManage.instance.shoudong);
            Assert.True(Until(() => !GameManage.instance.booking));
            Key(KeyCode.Escape);
            Assert.True(Page(0));

            Tap("Canvas/Cover/ZhuanjiaBoutton");
            Key(KeyCode.Escape);
            Assert.Null(GameObject.Find("Zhuanjia"));
            Assert.Equal(0.6f, GameManage.instance.startUIControl.backgroundMusic.volume);
            Tap("Canvas/Cover/InfoBoutton");
            Key(KeyCode.Escape);
            Assert.Null(GameObject.Find("Info"));
            Assert.Equal(Product, SceneManager.GetActiveScene().name);

            Key(KeyCode.Escape);
            Assert.True(Until(() => Window("UIHuibenguan") != null), Log());
            Assert.Equal("1_main", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TvRemoteMovesFocusAndCursorAndReturnPressesTheButtonUnderIt()
        {
            Enter();
            GameManage reader = GameManage.instance;
            Remote(KeyCode.RightArrow);
            Assert.True(reader.mainMenu[1].activeSelf && !reader.mainMenu[0].activeSelf);
            Remote(KeyCode.Return);
            Assert.NotNull(GameObject.Find("Info"));
            Remote(KeyCode.Return);
            Assert.Null(GameObject.Find("Info"));
            Remote(KeyCode.LeftArrow);
            Remote(KeyCode.LeftArrow);
            Assert.True(reader.mainMenu[2].activeSelf);

            Transform cursor = GameObject.Find("TVCursor").transform;
            Input.Press(KeyCode.RightArrow);
            Assert.True(Until(() => cursor.position.x > 2f, 100));
            Input.Release(KeyCode.RightArrow);
            Step(2);
            Assert.True(Page(0));
            Key(KeyCode.Return);
            Assert.True(Page(1));

            Remote(KeyCode.RightArrow);
            Assert.True(reader.playMenu[1].activeSelf);
            Remote(KeyCode.Return);
            Assert.False(reader.shoudong);
        }

        [Fact]
        public void TvClickWindowPlaysItsClickAnimationAndReturnsToMain()
        {
            StartGame();
            CSingleton<UIManager>.Instance.OpenWindow(UIPath.UITVClick);
            GameObject tv = null;
            Assert.True(Until(() => (tv = Window("UITVClick")) != null && Window("UIMainScene") == null), Log());
            Animation anim = tv.GetComponent<Animation>();
            Assert.True(Until(() => anim.IsPlaying("TVKeep")));
            Key(KeyCode.Return);
            Assert.True(anim.IsPlaying("TVClick"));
            Assert.True(Until(() => anim.IsPlaying("TVKeep")));
            Click(tv, "BtnReturn");
            Assert.True(Until(() => Window("UIMainScene") != null && Window("UITVClick") == null), Log());
        }

        // ---- the reader scene, as its file would make it ----

        void Enter()
        {
            SceneManager.Declare(Product, BuildReader);
            SceneManager.LoadScene(Product);
            Step(2);
            Assert.True(Page(0), Log());
        }

        /// <summary>The way a child comes in: the main window's hall button, the book downloaded with a tap, entered with another.</summary>
        void EnterFromHall()
        {
            SceneManager.Declare(Product, BuildReader);
            StartGame();
            Click(Window("UIMainScene"), "BtnHuibenguan");
            Assert.True(Until(() => Window("UIHuibenguan") != null && Window("UIInterim") == null), Log());
            Step();
            GameObject hall = Window("UIHuibenguan");
            const string book = "BookList/ScrollRect/Panel/Book";
            Click(hall, book);
            Assert.True(Until(() => !hall.transform.Find(book + "/Loading").gameObject.activeSelf), Log());
            Click(hall, book);
            Assert.True(Until(() => SceneManager.GetActiveScene().name == Product), Log());
            Step(2);
            Assert.True(Page(0), Log());
        }

        static bool Page(int level)
        {
            GameObject[] uis = GameManage.instance.uis;
            for (int i = 0; i < uis.Length; i++) if (uis[i].activeSelf != (i == level)) return false;
            return (level == 0) != GameManage.instance.playUI.activeSelf && (level == 0 || GameManage.instance.playUIControl.text1.text == level.ToString());
        }

        static AudioSource Narration(int level) { return KamiLevels.instance.levels[level - 1].sound; }
        static Book TheBook() { return GameManage.instance.book.GetComponent<Book>(); }

        static void Tap(string path)
        {
            GameObject target = GameObject.Find(path);
            Assert.True(target != null, "no active " + path);
            target.GetComponent<Button>().onClick.Invoke();
            Step();
        }

        /// <summary>A key pressed for a frame; with whileDown, as the TV build hands a remote key on to the reader's CloseGame.</summary>
        static void Key(KeyCode key, Action whileDown = null)
        {
            Input.Press(key);
            Step();
            whileDown?.Invoke();
            Input.Release(key);
            Step();
        }

        static void Remote(KeyCode key) { Key(key, () => GameManage.instance.CloseGame()); }

        /// <summary>One finger dragged sideways until the page turns (negative: to the left, the next page).</summary>
        static void Swipe(float mouseX)
        {
            var page = GameManage.instance.objLevel;
            Input.SetTouches(new Touch { phase = TouchPhase.Moved });
            Input.SetAxis("Mouse X", mouseX);
            Assert.True(Until(() => GameManage.instance.objLevel != page, 30));
            Input.SetTouches();
            Input.SetAxis("Mouse X", 0);
            Step();
        }

        static void BuildReader()
        {
            var roots = new List<GameObject>();
            GameObject Root(string name)
            {
                var go = new GameObject(name);
                go.SetActive(false);
                roots.Add(go);
                return go;
            }
            AudioClip voiceClip = Resources.Load<AudioClip>("Audio/Voice");
            AudioSource Source(GameObject go, AudioClip clip)
            {
                var s = go.AddComponent<AudioSource>();
                s.playOnAwake = false;
                s.clip = clip;
                return s;
            }

            GameObject camera = Root("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographic = true;
            camera.transform.position = new Vector3(0, 0, -10);
            GameManage manage = Root("GameManage").AddComponent<GameManage>();
            KamiLevels kami = Root("KamiLevels").AddComponent<KamiLevels>();
            GameObject humen = Root("HumenSpeak");
            Source(humen, null);
            PlayHumenVoice voice = humen.AddComponent<PlayHumenVoice>();
            voice.audios = new[] { voiceClip, voiceClip, voiceClip };
            kami.levels = new LevelPlay[Pages];
            for (int i = 1; i <= Pages; i++)
            {
                GameObject level = Root("Level" + i);
                level.transform.position = new Vector3(30 * i, 0, 0);
                LevelPlay page = kami.levels[i - 1] = level.AddComponent<LevelPlay>();
                page.levelID = i;
                page.sound = Source(level, voiceClip);
                page.levelHumenSpeak = humen;
            }
            manage.book = new GameObject("Book", typeof(Book), typeof(AutoFlip));
            manage.book.SetActive(false);
            var cursor = Root("TVCursor");
            cursor.layer = 2;
            cursor.AddComponent<Rigidbody>();
            cursor.AddComponent<TVClick>();

            GameObject canvas = Root("Canvas");
            GameObject Child(GameObject parent, string name, bool active = true)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent.transform, false);
                go.SetActive(active);
                return go;
            }
            Button Btn(GameObject parent, string name, Component target, params object[] calls)
            {
                Button b = Child(parent, name).AddComponent<Button>();
                for (int i = 0; i < calls.Length; i += 2) b.onClick.AddPersistentListener(target, (string)calls[i], calls[i + 1]);
                return b;
            }
            GameObject[] Focus(GameObject parent, int count)
            {
                var all = new GameObject[count];
                for (int i = 0; i < count; i++) all[i] = Child(parent, "Focus" + i, i == 0);
                return all;
            }

            StartUIControl start = Child(canvas, "StartUI").AddComponent<StartUIControl>();
            start.backgroundMusic = Source(start.gameObject, Resources.Load<AudioClip>("Audio/Music"));
            start.kamiAudio = Source(start.gameObject, voiceClip);
            start.xilieAudio = Source(start.gameObject, voiceClip);
            manage.startUIControl = start;
            manage.uis = new GameObject[Pages + 1];
            GameObject cover = manage.uis[0] = Child(canvas, "Cover");
            Button play = Btn(cover, "PlayBoutton", manage, "PlayStarButton", false);
            play.onClick.AddPersistentListener(start, "KamiAudioPlay", false);
            play.transform.position = new Vector3(2.5f, 0, 0);
            play.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
            Btn(cover, "ZhuanjiaBoutton", start, "RestoreZhunjia", null, "ZhuanjiaControl", true, "KamiAudioPlay", false, "BackgroundMusicControl", false);
            Btn(cover, "InfoBoutton", start, "InfoControl", true);
            manage.mainMenu = Focus(cover, 3);
            start.Zhuanjia = Child(cover, "Zhuanjia", false);
            start.zhuanjiaAll = Child(start.Zhuanjia, "All");
            start.leftButton = Btn(start.Zhuanjia, "Left", start, "InfoMove", false);
            start.rightButton = Btn(start.Zhuanjia, "Right", start, "InfoMove", true);
            Btn(start.Zhuanjia, "Close", start, "ZhuanjiaControl", false, "BackgroundMusicControl", true);
            manage.zhuanjiaMenu = Focus(start.Zhuanjia, 3);
            start.info = Child(cover, "Info", false);
            Btn(start.info, "Close", start, "InfoControl", false);
            for (int i = 1; i <= Pages; i++) Btn(manage.uis[i] = Child(canvas, "Page" + i, false), "Voice", voice, "AudioPlay", i);

            GameObject playUI = manage.playUI = Child(canvas, "PlayUI", false);
            PlayUIControl ui = manage.playUIControl = playUI.AddComponent<PlayUIControl>();
            ui.slider = Child(playUI, "Slider").AddComponent<Slider>();
            ui.shoudongButton = Btn(playUI, "Shoudong", ui, "Shoudong", true);
            ui.shoudongButton.gameObject.SetActive(false);
            ui.shoudongingButton = Btn(playUI, "Shoudonging", ui, "Shoudong", false);
            ui.playAudioButton = Btn(playUI, "PlayAudio", ui, "PlayAudio", true);
            ui.playAudioingButton = Btn(playUI, "PlayAudioing", ui, "PlayAudio", false);
            ui.playAudioingButton.gameObject.SetActive(false);
            ui.leftPageButton = Btn(playUI, "Left", ui, "PageChangeBoutton", true);
            ui.rightPageButton = Btn(playUI, "Right", ui, "PageChangeBoutton", false);
            ui.text1 = Child(playUI, "Page").AddComponent<Text>();
            ui.text2 = Child(playUI, "Count").AddComponent<Text>();
            manage.playMenu = Focus(playUI, 4);

            foreach (GameObject root in roots) root.SetActive(true);
        }
    }
}
