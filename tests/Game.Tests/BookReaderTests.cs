/*
 * Exercises the picture-book reader after entering a book as a child would, through Read. The
 * tests cover the cover's voices and panels, page turns by swipe, arrows and Escape, the manual
 * and auto modes, and the TV cursor. Page is the shared check of where the reader stands: exactly
 * the matching entry of GameManage's uis must be active, and the play bar must agree. Narration,
 * TheBook, Tap and Swipe wrap the lookups and inputs the tests repeat, and every test starts the
 * game itself, either directly or through Read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The picture-book reader, read as a child comes to it from the hall: cover, pages in manual and auto mode, Escape, the TV cursor.</summary>
    public class BookReaderTests : World
    {
        [Fact]
        public void CoverPlaysNarrationThenSeriesVoiceAndOpensExpertAndInfoPanels()
        {
            Read("Book", "kami1");
            StartUIControl cover = GameManage.instance.startUIControl;
            // On entry, the cover narration and the background music play together while the
            // series voice waits. Once the narration ends, the series voice takes over.
            Assert.True(cover.kamiAudio.isPlaying && cover.backgroundMusic.isPlaying);
            Assert.False(cover.xilieAudio.isPlaying);
            Assert.True(Until(() => cover.xilieAudio.isPlaying), Log());
            Assert.False(cover.kamiAudio.isPlaying);

            // Opening the expert panel stops both voices and lowers the music to 0.2; closing the
            // panel restores it to 0.6.
            Tap("Cover/ZhuanjiaBoutton");
            Assert.NotNull(GameObject.Find("Zhuanjia"));
            Assert.False(cover.kamiAudio.isPlaying || cover.xilieAudio.isPlaying);
            Assert.Equal(0.2f, cover.backgroundMusic.volume);
            // Right slides the expert strip to x -480 and disables Right at that end. Two frames
            // later, Left slides the strip back to 0.
            Tap("Cover/Zhuanjia/Right");
            Assert.True(Until(() => cover.zhuanjiaAll.transform.localPosition.x == -480f));
            Assert.False(cover.rightButton.interactable);
            Step(2);
            Tap("Cover/Zhuanjia/Left");
            Assert.True(Until(() => cover.zhuanjiaAll.transform.localPosition.x == 0f));
            Tap("Cover/Zhuanjia/Close");
            Assert.Null(GameObject.Find("Zhuanjia"));
            Assert.Equal(0.6f, cover.backgroundMusic.volume);

            Tap("Cover/InfoBoutton");
            Assert.NotNull(GameObject.Find("Info"));
            Tap("Cover/Info/Close");
            Assert.Null(GameObject.Find("Info"));
        }

        [Fact]
        public void ManualReadingTurnsBySwipeAndArrowsAndTheLastPageEndsTheBook()
        {
            Read("Book", "kami1");
            // Play opens page 1 with its narration. The camera stands at x 30 on page 1, at 60 on
            // page 2 and at 0 on the cover, so pages sit 30 units apart.
            Tap("Cover/PlayBoutton");
            Assert.True(Until(() => Page(1) && Narration(1).isPlaying));
            Assert.Equal(new Vector3(30, 0, -10), Camera.main.transform.position);
            PlayUIControl ui = GameManage.instance.playUIControl;
            // The slider reads 1/3 and text2 holds "3", the page count of kami1. On the first page
            // only the right arrow shows.
            Assert.Equal(1f / 3, ui.slider.value);
            Assert.Equal("3", ui.text2.text);
            Assert.False(ui.leftPageButton.gameObject.activeSelf);
            Assert.True(ui.rightPageButton.gameObject.activeSelf);

            // A left swipe (negative Mouse X) switches to page 2 at once. While the curl Book
            // object is shown and booking is set, page 2's narration waits; it starts after the
            // Book hides with currentPage at 2.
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

            // Left, tapped in the same frame as Right, does not undo the turn: the reader stays on
            // page 3. Since page 3 is the last, the right arrow then hides.
            Tap("PlayUI/Right");
            Tap("PlayUI/Left");
            Assert.True(Page(3));
            Assert.True(Until(() => !GameManage.instance.booking));
            Assert.True(Page(3));
            Assert.False(ui.rightPageButton.gameObject.activeSelf);

            // A right swipe goes back to page 2. The curl starts at currentPage 4 and runs back to
            // 2 before it hides.
            Swipe(15);
            Assert.True(Page(2));
            Assert.Equal(4, book.currentPage);
            Assert.True(Until(() => book.currentPage == 2 && !book.gameObject.activeSelf));
            // From page 2, Right reaches page 3. A further left swipe past the last page returns
            // to the cover, hides the play bar and brings the camera back to x 0.
            Tap("PlayUI/Right");
            Assert.True(Until(() => Narration(3).isPlaying));
            Swipe(-15);
            Assert.True(Until(() => Page(0)));
            Assert.False(GameManage.instance.playUI.activeSelf);
            Assert.Equal(0f, Camera.main.transform.position.x);
        }

        [Fact]
        public void AutoModeTurnsEachPageOfTheSecondBookWhenItsNarrationEndsUntilTheCover()
        {
            Read("Book2", "kami2");
            Tap("Cover/PlayBoutton");
            Assert.True(Until(() => Narration(1).isPlaying));
            // Tapping Shoudonging clears shoudong, which is auto mode: the mode button shows and
            // both arrows hide.
            Tap("PlayUI/Shoudonging");
            PlayUIControl ui = GameManage.instance.playUIControl;
            Assert.False(GameManage.instance.shoudong);
            Assert.True(ui.shoudongButton.gameObject.activeSelf);
            Assert.False(ui.leftPageButton.gameObject.activeSelf || ui.rightPageButton.gameObject.activeSelf);

            // In auto mode, the end of a page's narration turns the page. Reaching page 4 spans
            // several narrations, so it gets the larger bound of 400; after page 4, the reader
            // returns to the cover.
            Assert.True(Until(() => !Narration(1).isPlaying));
            Assert.True(Page(2));
            Assert.True(Until(() => Narration(2).isPlaying));
            Assert.True(Until(() => Page(4) && Narration(4).isPlaying, 400));
            Assert.Equal("4", ui.text2.text);
            Assert.True(Until(() => Page(0), 200));
            Assert.Equal(0, TheBook().currentPage);
        }

        [Fact]
        public void HumenVoicePlaysAndSwitchesTheReaderToManual()
        {
            Read("Book", "kami1");
            Tap("Cover/PlayBoutton");
            Assert.True(Until(() => Narration(1).isPlaying));
            // With auto mode on, tapping the page's Voice plays the first PlayHumenVoice clip on
            // HumenSpeak. It stops the narration and switches the reader back to manual, showing
            // the right arrow.
            Tap("PlayUI/Shoudonging");
            Step(10);
            Tap("Page1/Voice");
            AudioSource voice = GameObject.Find("HumenSpeak").GetComponent<AudioSource>();
            Assert.True(voice.isPlaying);
            Assert.Same(voice.GetComponent<PlayHumenVoice>().audios[0], voice.clip);
            Assert.False(Narration(1).isPlaying);
            Assert.True(GameManage.instance.shoudong);
            Assert.True(GameManage.instance.playUIControl.rightPageButton.gameObject.activeSelf);
            // After 120 frames the reader is still on page 1: no automatic turn followed.
            Step(120);
            Assert.True(Page(1));
        }

        [Fact]
        public void ThePlayBarsReturnLeavesAPageForTheHall()
        {
            Read("Book", "kami1");
            Tap("Cover/PlayBoutton");
            // Return is tapped only once the opening turn has finished (booking false). It loads
            // 1_main and reopens the hall.
            Assert.True(Until(() => Page(1) && !GameManage.instance.booking));
            Tap("PlayUI/Return");
            Assert.True(Until(() => Window("UIHuibenguan") != null), Log());
            Assert.Equal("1_main", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void EscapeTurnsBackClosesThePanelOrLeavesForTheHall()
        {
            Read("Book", "kami1");
            Tap("Cover/PlayBoutton");
            // In auto mode the reader reaches page 2 on its own. The bound of 200 covers page 1's
            // narration.
            Tap("PlayUI/Shoudonging");
            Assert.True(Until(() => Page(2) && !GameManage.instance.booking, 200));
            // Escape on a page turns back one page and switches to manual. Once that turn ends, a
            // second Escape goes from page 1 to the cover.
            Key(KeyCode.Escape);
            Assert.True(Page(1));
            Assert.True(GameManage.instance.shoudong);
            Assert.True(Until(() => !GameManage.instance.booking));
            Key(KeyCode.Escape);
            Assert.True(Page(0));

            // On the cover, Escape closes an open expert or info panel without leaving the scene,
            // and closing the expert panel restores the music to 0.6.
            Tap("Cover/ZhuanjiaBoutton");
            Key(KeyCode.Escape);
            Assert.Null(GameObject.Find("Zhuanjia"));
            Assert.Equal(0.6f, GameManage.instance.startUIControl.backgroundMusic.volume);
            Tap("Cover/InfoBoutton");
            Key(KeyCode.Escape);
            Assert.Null(GameObject.Find("Info"));
            Assert.Equal("kami1", SceneManager.GetActiveScene().name);

            // Only with no panel open does Escape leave for the hall in 1_main.
            Key(KeyCode.Escape);
            Assert.True(Until(() => Window("UIHuibenguan") != null), Log());
            Assert.Equal("1_main", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TvCursorMovesWithTheArrowKeysAndReturnPressesTheButtonUnderIt()
        {
            Read("Book", "kami1");
            Transform cursor = GameObject.Find("TVCursor").transform;
            // Holding the right arrow moves TVCursor until its x passes 2. Once the key is
            // released and the reader is still on the cover, Return presses the button under the
            // cursor, which opens page 1.
            Input.Press(KeyCode.RightArrow);
            Assert.True(Until(() => cursor.position.x > 2f, 100));
            Input.Release(KeyCode.RightArrow);
            Step(2);
            Assert.True(Page(0));
            Key(KeyCode.Return);
            Assert.True(Page(1));
        }

        [Fact]
        public void TvClickWindowPlaysItsClickAnimationAndReturnsToMain()
        {
            StartGame();
            // Opens UITVClick through the UIManager singleton; the main window goes away while
            // UITVClick is up.
            CSingleton<UIManager>.Instance.OpenWindow(UIPath.UITVClick);
            GameObject tv = null;
            Assert.True(Until(() => (tv = Window("UITVClick")) != null && Window("UIMainScene") == null), Log());
            Animation anim = tv.GetComponent<Animation>();
            Assert.True(Until(() => anim.IsPlaying("TVKeep")));
            // Return plays TVClick, after which TVKeep plays again. The window's BtnReturn then
            // brings back the main window.
            Key(KeyCode.Return);
            Assert.True(anim.IsPlaying("TVClick"));
            Assert.True(Until(() => anim.IsPlaying("TVKeep")));
            Click(tv, "BtnReturn");
            Assert.True(Until(() => Window("UIMainScene") != null && Window("UITVClick") == null), Log());
        }

        /// <summary>The way a child comes in: the main window's hall button, the book downloaded with a tap, entered with another.</summary>
        void Read(string book, string scene)
        {
            StartGame();
            Click(Window("UIMainScene"), "BtnHuibenguan");
            Assert.True(Until(() => Window("UIHuibenguan") != null && Window("UIInterim") == null), Log());
            Step();
            GameObject hall = Window("UIHuibenguan");
            // The first tap on the book starts its download, and the Loading overlay hides once it
            // is done; the second tap enters the scene. Two more frames let the reader settle on
            // the cover.
            book = "BookList/ScrollRect/Panel/" + book;
            Click(hall, book);
            Assert.True(Until(() => !hall.transform.Find(book + "/Loading").gameObject.activeSelf), Log());
            Click(hall, book);
            Assert.True(Until(() => SceneManager.GetActiveScene().name == scene), Log());
            Step(2);
            Assert.True(Page(0), Log());
        }

        /// <summary>
        /// Whether the reader shows the given page, where 0 is the cover.
        /// </summary>
        static bool Page(int level)
        {
            GameObject[] uis = GameManage.instance.uis;
            // Only the uis entry at index level may be active.
            for (int i = 0; i < uis.Length; i++) if (uis[i].activeSelf != (i == level)) return false;
            // The play bar shows on every page except the cover, and on a page its text1 must read
            // the page number. For example, Page(2) needs uis[2] alone active, playUI active and
            // text1 equal to "2".
            return (level == 0) != GameManage.instance.playUI.activeSelf && (level == 0 || GameManage.instance.playUIControl.text1.text == level.ToString());
        }

        /// <summary>
        /// Page numbers start at 1 while levels starts at 0, so page n's narration is levels[n-1].
        /// </summary>
        static AudioSource Narration(int level) { return KamiLevels.instance.levels[level - 1].sound; }
        static Book TheBook() { return GameManage.instance.book.GetComponent<Book>(); }

        /// <summary>A tap on an active button of the reader's canvas.</summary>
        static void Tap(string path)
        {
            // GameObject.Find returns only active objects, so a hidden or missing button fails
            // here with its path.
            Assert.True(GameObject.Find("Canvas/" + path) != null, "no active " + path);
            Click(GameObject.Find("Canvas"), path);
            Step();
        }

        /// <summary>One finger dragged sideways until the page turns (negative: to the left, the next page).</summary>
        static void Swipe(float mouseX)
        {
            // Remembers objLevel and fakes one moving touch with the given Mouse X delta, held
            // until objLevel changes (bounded by 30). Clearing the touch and axis afterwards
            // leaves the next frame with no drag.
            var page = GameManage.instance.objLevel;
            Input.SetTouches(new Touch { phase = TouchPhase.Moved });
            Input.SetAxis("Mouse X", mouseX);
            Assert.True(Until(() => GameManage.instance.objLevel != page, 30));
            Input.SetTouches();
            Input.SetAxis("Mouse X", 0);
            Step();
        }
    }
}
