/*
 * Builds a picture-book reader scene in code. Kami1 and Kami2 differ only in the page count they
 * pass to Build. Build creates each root object inactive and wires the references between the
 * manager, the page levels, the narration and the canvas panels and buttons, then switches every
 * root on at the end. The page count sizes the level array, the narration clip array and the page
 * panels, where panel 0 is the cover. Buttons name their handlers as strings through
 * AddPersistentListener, so renaming a handler is not checked by the compiler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>
    /// The picture-book reader scenes, one a product of the picture-book hall: the reader's code (GameManage,
    /// KamiLevels) takes its book from what the scene holds, so each product's scene is the same reader with its own
    /// pages, entered by the scene name the hall's BtnProduct hands on.
    /// </summary>
    public static class BookReaderScene
    {
        /// <summary>kami1, the hall's first book (Book): three pages.</summary>
        public static void Kami1() { Build(3); }

        /// <summary>kami2, the hall's second book (Book2): four pages.</summary>
        public static void Kami2() { Build(4); }

        /// <summary>
        /// The cover (StartUI, expert and info panels), one Level, UI page and narration a page, the page-curl Book,
        /// the play bar (PlayUI, its Return back to the hall), the cursor of the TV build and the camera the pages are staged for, 30 units apart.
        /// </summary>
        static void Build(int pages)
        {
            // Every root is kept here so that all of them can be switched on together once wiring
            // is finished.
            var roots = new List<GameObject>();
            GameObject Root(string name)
            {
                var go = new GameObject(name);
                // Components added to an inactive object get no Awake or OnEnable until it is
                // activated, so nothing runs on half-set fields before the last step turns the
                // roots on.
                go.SetActive(false);
                roots.Add(go);
                return go;
            }
            // This one clip serves every page's sound, the narration array and two of the cover
            // sources; if the resource is absent, Resources.Load returns null and all of them are
            // left without a clip.
            AudioClip voiceClip = Resources.Load<AudioClip>("Audio/Voice");
            // playOnAwake is off, so activating the roots at the end starts no sound by itself.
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
            // The narration object's own source starts with no clip; the clips to play are held in
            // voice.audios.
            Source(humen, null);
            PlayHumenVoice voice = humen.AddComponent<PlayHumenVoice>();
            voice.audios = new AudioClip[pages];
            kami.levels = new LevelPlay[pages];
            // Pages count from 1 while both arrays are 0-based, so page i goes to slot i - 1; for
            // 3 pages, Level1..Level3 stand at x = 30, 60, 90 and fill levels[0..2].
            for (int i = 1; i <= pages; i++)
            {
                GameObject level = Root("Level" + i);
                level.transform.position = new Vector3(30 * i, 0, 0);
                LevelPlay page = kami.levels[i - 1] = level.AddComponent<LevelPlay>();
                page.levelID = i;
                page.sound = Source(level, voiceClip);
                page.levelHumenSpeak = humen;
                voice.audios[i - 1] = voiceClip;
            }
            // The Book is made and disabled here but is not added to roots, so the final
            // activation loop leaves it off.
            manage.book = new GameObject("Book", typeof(Book), typeof(AutoFlip));
            manage.book.SetActive(false);
            var cursor = Root("TVCursor");
            // Layer 2 is Unity's built-in Ignore Raycast layer.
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
            // Arguments after target come in pairs (method name, argument), added in order, so an
            // odd count makes the calls[i + 1] read fail.
            Button Btn(GameObject parent, string name, Component target, params object[] calls)
            {
                Button b = Child(parent, name).AddComponent<Button>();
                for (int i = 0; i < calls.Length; i += 2) b.onClick.AddPersistentListener(target, (string)calls[i], calls[i + 1]);
                return b;
            }
            // Only the first entry is active; with count 3, Focus0 is on and Focus1 and Focus2 are
            // off.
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
            // Slot 0 is the cover and slots 1..pages are the page panels, so 4 pages give 5
            // entries.
            manage.uis = new GameObject[pages + 1];
            GameObject cover = manage.uis[0] = Child(canvas, "Cover");
            // The play button calls PlayStarButton(false) on the manager and then
            // KamiAudioPlay(false) on the start control, in the order the listeners are added.
            Button play = Btn(cover, "PlayBoutton", manage, "PlayStarButton", false);
            play.onClick.AddPersistentListener(start, "KamiAudioPlay", false);
            play.transform.position = new Vector3(2.5f, 0, 0);
            // Among these buttons, only play gets a collider, 1 unit on each side.
            play.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
            // The four calls run in the order given: RestoreZhunjia, open the panel, stop the
            // cover audio, stop the music.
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
            // Each page panel starts hidden, and its Voice button passes the 1-based page number,
            // whereas voice.audios is indexed from 0.
            for (int i = 1; i <= pages; i++) Btn(manage.uis[i] = Child(canvas, "Page" + i, false), "Voice", voice, "AudioPlay", i);

            GameObject playUI = manage.playUI = Child(canvas, "PlayUI", false);
            PlayUIControl ui = manage.playUIControl = playUI.AddComponent<PlayUIControl>();
            ui.slider = Child(playUI, "Slider").AddComponent<Slider>();
            // Return calls the same method as the cover's play button, with true instead of false.
            Btn(playUI, "Return", manage, "PlayStarButton", true);
            // Each pair holds one button per state: Shoudong starts hidden while Shoudonging
            // shows, and further down PlayAudio shows while PlayAudioing is hidden.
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

            // Activation happens last, after every field above is set.
            foreach (GameObject root in roots) root.SetActive(true);
        }
    }
}
