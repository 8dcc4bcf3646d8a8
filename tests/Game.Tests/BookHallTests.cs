/*
 * Drives the game through the picture-book hall and the UIYizhitiandi window. A product's first
 * tap shows its loading state and downloads a file that must match the served copy byte for byte.
 * The download is then marked in PlayerPrefs under "ScenesDownLoad:" plus the product's name, and
 * a second tap enters the product's scene. Download and Enter split those two taps so a test can
 * assert between them, and OpenHall is the shared way in from the main window. The last test
 * covers the scene-bundle download at start: a broken file is replaced, a good one is kept without
 * a new request, and an empty answer writes nothing.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The picture-book hall and UIYizhitiandi: downloading a product and entering its scene; the scene-bundle download.</summary>
    public class BookHallTests : World
    {
        /// <summary>
        /// A product's overlay is its child "Loading". Its ImgIng child shows while a download
        /// runs, and its ImgBaffle child shows while the product is not yet downloaded.
        /// </summary>
        static GameObject Loading(GameObject window, string product) { return window.transform.Find(product + "/Loading").gameObject; }

        /// <summary>
        /// Reads the bytes the test server serves for a scene path under the cdn host's Android
        /// scenes folder, with ".c" appended; for example, "huiben/kami1" becomes
        /// cdn.example/Scenes/Android/huiben/kami1.c.
        /// </summary>
        static byte[] Served(string path) { return File.ReadAllBytes(Path.Combine(GameServer.Server.DataFolder, "cdn.example/Scenes/Android/" + path + ".c")); }

        /// <summary>Taps a product that is not there yet and waits until its file is down and marked.</summary>
        static void Download(GameObject window, string product, string name)
        {
            Click(window, product);
            // Right after the tap, the download indicator is on and the not-downloaded mark is
            // off.
            Assert.True(Loading(window, product).transform.Find("ImgIng").gameObject.activeSelf);
            Assert.False(Loading(window, product).transform.Find("ImgBaffle").gameObject.activeSelf);
            // The PlayerPrefs flag reaching 1 is the sign the file is complete, and only then is
            // the overlay expected to be hidden.
            Assert.True(Until(() => PlayerPrefs.GetInt("ScenesDownLoad:" + name) == 1), Log());
            Assert.False(Loading(window, product).activeSelf);
        }

        /// <summary>Taps a downloaded product: the loading window takes the game to its scene.</summary>
        static void Enter(GameObject window, string product, string scene)
        {
            // The music source is fetched before the tap so its state can be checked right after
            // it. Entering stops the music and opens UILoading, which then brings up the scene
            // named for the product.
            AudioSource music = GameObject.Find("Audio").GetComponent<AudioSource>();
            Click(window, product);
            Assert.False(music.isPlaying);
            Assert.NotNull(GameObject.Find("UILoading(Clone)"));
            Assert.True(Until(() => SceneManager.GetActiveScene().name == scene), Log());
            // An exception in the engine log fails the test even when the scene did arrive.
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("] Exception: "));
        }

        /// <summary>Opens the hall from the main window's editor-wired button and waits until it stands alone.</summary>
        static GameObject OpenHall()
        {
            Click(Window("UIMainScene"), "BtnHuibenguan");
            // Both conditions must hold: the hall is present and the UIInterim transition window
            // is gone. One more frame is stepped before the hall is returned.
            Assert.True(Until(() => Window("UIHuibenguan") != null && Window("UIInterim") == null), Log());
            Step();
            return Window("UIHuibenguan");
        }

        [Fact]
        public void BookHallShowsEachStateDownloadsWarnsOnBackAndEntersTheBook()
        {
            // Marking kami2 as downloaded before start makes the hall show two states at once:
            // Book (kami1) carries the not-downloaded mark, and Book2 has no overlay.
            PlayerPrefs.SetInt("ScenesDownLoad:kami2", 1);
            StartGame();
            GameObject hall = OpenHall();
            const string panel = "BookList/ScrollRect/Panel/";
            Assert.True(Loading(hall, panel + "Book").transform.Find("ImgBaffle").gameObject.activeSelf);
            Assert.False(Loading(hall, panel + "Book2").activeSelf);

            // Starting the kami1 download and pressing back straight away makes the hall warn
            // through UIReminder instead of leaving.
            Click(hall, panel + "Book");
            Click(hall, "BtnReturn");
            Step();
            GameObject reminder = Window("UIReminder");
            Assert.Equal("退出将中断下载！", reminder.transform.Find("BG/Texts/Message").GetComponent<Text>().text);
            Assert.True(reminder.transform.Find("BG/ReturnAttention").gameObject.activeSelf);
            // The reminder's return button keeps the player in the hall. The download runs on to
            // completion, the stored file matches the served huiben/kami1, and the reminder
            // closes.
            Click(reminder, "BG/ReturnAttention/BtnReturn");
            Assert.True(Until(() => PlayerPrefs.GetInt("ScenesDownLoad:kami1") == 1), Log());
            Assert.Equal(Served("huiben/kami1"), File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "kami1")));
            Assert.Null(Window("UIReminder"));
            Enter(hall, panel + "Book", "kami1");
        }

        [Fact]
        public void BookHallSlidesItsShelfDimsItsLightAndSoundsTheTrumpetOnce()
        {
            StartGame();
            GameObject hall = OpenHall();
            Transform shelf = hall.transform.Find("BookList/ScrollRect/Panel");
            // Two left taps and 20 frames of sliding should bring the shelf panel to an x between
            // 395 and 400.
            Click(hall, "BtnLeft");
            Click(hall, "BtnLeft");
            Step(20);
            Assert.InRange(shelf.localPosition.x, 395f, 400f);
            Image light = hall.transform.Find("background/ImgBackground").GetComponent<Image>();
            Click(hall, "BtnLight");
            // BtnLight toggles the background image's red channel between 0.3 and 1.
            Assert.Equal(0.3f, light.color.r);
            Click(hall, "BtnLight");
            Assert.Equal(1f, light.color.r);
            AudioSource horn = hall.transform.Find("Car/BtnTrumpet").GetComponent<AudioSource>();
            // The horn plays for three frames before the second tap. That tap must not restart the
            // clip, so its playback time stays the same.
            Click(hall, "Car/BtnTrumpet");
            Step(3);
            float played = horn.time;
            Click(hall, "Car/BtnTrumpet");
            Assert.Equal(played, horn.time);
        }

        [Fact]
        public void LeavingTheStoryGameOpensYizhitiandiWhoseProductDownloadsAndEnters()
        {
            StartGame();
            // The story scene is loaded directly. Its quit button sits under the separate "UI
            // Root/Camera", so the button's position is projected through that camera to get the
            // screen point to touch.
            SceneManager.LoadScene("Xiaohongmao");
            Assert.True(Until(() => GameObject.Find("UI Root/Panel_Menu") != null), Log());
            Transform quit = GameObject.Find("UI Root/Panel_Menu/btnQuit").transform;
            StoryTests.Touch(GameObject.Find("UI Root/Camera").GetComponent<Camera>().WorldToScreenPoint(quit.position));
            Assert.True(Until(() => Window("UIYizhitiandi") != null), Log());
            Step();
            GameObject hall = Window("UIYizhitiandi");
            // Leaving the story opens UIYizhitiandi, where Xiaohongmao starts out not downloaded;
            // its file must match the served yizhi/Xiaohongmao.
            Assert.True(Loading(hall, "Panel/Xiaohongmao").transform.Find("ImgBaffle").gameObject.activeSelf);
            Download(hall, "Panel/Xiaohongmao", "Xiaohongmao");
            Assert.Equal(Served("yizhi/Xiaohongmao"), File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "Xiaohongmao")));
            Enter(hall, "Panel/Xiaohongmao", "Xiaohongmao");
        }

        [Fact]
        public void SceneBundleIsFetchedWhenMissingOrBrokenKeptWhenGoodAndYibuLoadsItsScene()
        {
            // A file with the bundle's name is planted holding HTML text, so the start-up download
            // finds a broken bundle.
            string bundle = Path.Combine(Application.persistentDataPath, "MEADOW#NOSOURCE");
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(bundle, "<html>broken</html>");
            StartGame();
            Assert.True(Until(() => DownLoad.downLoadFinish), Log());
            // The broken file has been overwritten with the downloads host's jianbihua/mn3.c
            // bytes, and a new Yibu object then loads the scene from the bundle.
            Assert.Equal(File.ReadAllBytes(Path.Combine(GameServer.Server.DataFolder, "downloads.example/Scenes/Android/jianbihua/mn3.c")), File.ReadAllBytes(bundle));
            new GameObject("Yibu", typeof(Yibu));
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "MEADOW#NOSOURCE"), Log());

            // Counts requests to the downloads host. After a restart with the good bundle kept,
            // the finish flag is already set and the count has not grown.
            Func<int> fetches = () => Server.Requests.Count(r => r.Host == "downloads.example");
            int fetched = fetches();
            Restart();
            StartGame();
            Assert.True(DownLoad.downLoadFinish);
            Assert.Equal(fetched, fetches());

            // An empty answer writes nothing and the scene stays out of reach.
            File.Delete(bundle);
            // The server now answers the bundle path with zero bytes, and the local file has just
            // been removed.
            Server.PutFile("downloads.example", "/Scenes/Android/jianbihua/mn3.c", new byte[0]);
            Restart();
            StartGame();
            // The missing bundle is asked for exactly once more.
            Assert.Equal(fetched + 1, fetches());
            Assert.False(DownLoad.downLoadFinish);
            Assert.False(File.Exists(bundle));
            // The test expects LoadSceneAsync to return null, since no bundle provides the scene.
            Assert.Null(SceneManager.LoadSceneAsync("MEADOW#NOSOURCE"));
        }
    }
}
