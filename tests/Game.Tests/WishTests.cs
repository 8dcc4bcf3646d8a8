/*
 * Drives the wish garden's windows through the running game against wishes and accounts held by
 * the test server. Tree signs in as Me by storing the server's token in PlayerPrefs, starts the
 * game with looping music and opens the tree window; Go moves between windows, Rows waits for
 * cloned list rows, and Shown waits for a downloaded texture and reads its first pixel. Wish audio
 * travels as text: comma-separated float samples followed by two fields, 1 and 8000 here, and 8000
 * matches the clip frequency asserted in the pool test. Most tests end by checking the engine log
 * for exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GameServer;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The wish garden: the tree, the tree hole (recording, upload, my wishes, my deeds), the wish pool, the exhibition, the guide sprite.</summary>
    public class WishTests : World
    {
        /// <summary>
        /// Me is the signed-in user; Other is the second child, whose wishes and answers are set up
        /// on the server.
        /// </summary>
        const string Me = "13800000001", Other = "13800000002";

        [Fact]
        public void TreeOpensItsPlacesAndGoesBackToMainPlayingItsGuideOnce()
        {
            GameObject tree = Tree();
            AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
            Assert.True(voice.isPlaying);
            // Going to the hole must stop the guide voice, and returning to the tree must not
            // restart it.
            Assert.Equal(11, PlayerPrefs.GetInt("MainYindaoAudio7"));
            GameObject hole = Go(tree, "CameraScences/TreeHole", "UImmzTreeHole");
            // Opening the hole is expected to report a TreeHole umengEvent to the Android side.
            Assert.Contains(AndroidDevice.Calls, c => c.method == "umengEvent" && (string)c.args[0] == "TreeHole");
            Assert.True(Until(() => !voice.isPlaying));
            tree = Go(hole, "BtnReturn", "UImmzMainTree");
            Assert.False(voice.isPlaying);
            tree = Go(Go(tree, "CameraScences/WishPool", "UImmzWishPool"), "BtnReturn", "UImmzMainTree");
            tree = Go(Go(tree, "CameraScences/ExhibitionArea", "UImmzExhibitionArea"), "BtnReturn", "UImmzMainTree");
            Go(tree, "BtnReturn", "UIMainScene");
            NoExceptions();
        }

        [Fact]
        public void HoldingRecordOverASecondStopsMusicAndUploadSendsTheSamplesAsText()
        {
            GameObject hole = Go(Tree(), "CameraScences/TreeHole", "UImmzTreeHole");
            Click(hole, "background/BtnWishing");
            Assert.True(hole.transform.Find("ScWishing").gameObject.activeSelf);
            AudioSource music = Music();
            // 12000 sine samples in ±1/3; comparing with exact equality after the round trip
            // through text checks that no precision is lost in formatting.
            float[] said = Enumerable.Range(0, 12000).Select(i => (float)Math.Sin(i / 7.0) / 3).ToArray();
            Microphone.Recording = said;
            GameObject record = hole.transform.Find("ScWishing/BtnRecord").gameObject;
            Pointer(record, ExecuteEvents.pointerDownHandler);
            // Pressing record pauses the music and shows the Off state at once, before any frame
            // passes.
            Assert.False(music.isPlaying);
            Assert.True(record.transform.Find("Off").gameObject.activeSelf);
            // 45 frames stand for a hold of over a second; release resumes the music and offers
            // the upload panel.
            Step(45);
            Pointer(record, ExecuteEvents.pointerUpHandler);
            Assert.True(music.isPlaying);
            Transform upload = hole.transform.Find("Upload");
            Assert.True(upload.gameObject.activeSelf && upload.Find("BG/Text/ImgSure").gameObject.activeSelf);

            Click(hole, "Upload/BG/Listen");
            AudioSource own = hole.GetComponent<AudioSource>();
            // Listening plays the take on the hole's own AudioSource while the music stays paused.
            Assert.True(own.isPlaying && !music.isPlaying);
            Click(hole, "Upload/BG/Uploading");
            Assert.True(Until(() => upload.Find("BG/Text/ImgSuccess").gameObject.activeSelf), Log());
            Wish wish = Assert.Single(Server.Wishes);
            Assert.Equal(Me, wish.User.Mobile);
            string[] parts = wish.Audio.Split(',');
            // The upload holds 80000 samples and then 1 and 8000; the 12000 recorded come first
            // and the other 68000 must be zeros, so the buffer is a fixed 80000 long.
            Assert.Equal(new[] { "1", "8000" }, parts.Skip(80000));
            float[] sent = parts.Take(80000).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(said, sent.Take(said.Length));
            Assert.All(sent.Skip(said.Length), v => Assert.Equal(0f, v));
            NoExceptions();
        }

        [Fact]
        public void ShortRecordingIsDroppedAndWishKindsSwitchPanels()
        {
            GameObject hole = Go(Tree(), "CameraScences/TreeHole", "UImmzTreeHole");
            Click(hole, "background/BtnWishing");
            // Only 28 frames are held, which counts as too short: no upload panel appears and no
            // create request reaches the server.
            Microphone.Recording = Enumerable.Repeat(0.5f, 8000).ToArray();
            GameObject record = hole.transform.Find("ScWishing/BtnRecord").gameObject;
            Pointer(record, ExecuteEvents.pointerDownHandler);
            Step(28);
            Pointer(record, ExecuteEvents.pointerUpHandler);
            Step(5);
            Assert.False(hole.transform.Find("Upload").gameObject.activeSelf);
            Assert.DoesNotContain(Server.Requests, r => r.Path.EndsWith("/api/wish/create"));

            string[] panels = { "background", "ScWishing", "ScMyWish", "ScHumenWish" };
            // The lambda reads the panels again on each call, so each assertion sees the state
            // after the preceding click.
            Func<string[]> shown = () => panels.Where(p => hole.transform.Find(p).gameObject.activeSelf).ToArray();
            Click(hole, "ScWishing/BtnBack");
            Assert.Equal(new[] { "background" }, shown());
            Click(hole, "background/BtnMyWish");
            Assert.Equal(new[] { "ScMyWish" }, shown());
            Click(hole, "ScMyWish/BtnBack");
            Click(hole, "background/BtnHumenWish");
            Assert.Equal(new[] { "ScHumenWish" }, shown());
            Assert.Contains(AndroidDevice.Calls, c => c.method == "umengEvent" && (string)c.args[0] == "HumenWish");
            NoExceptions();
        }

        [Fact]
        public void PoolPlaysAnotherChildsWishAndDoItReservesItAndTheDrawingPublishedInFreeDrawAnswersIt()
        {
            // 4000 sawtooth samples running from -0.25 to 0.24 in steps of 0.01, repeating every
            // 50.
            float[] voice = Enumerable.Range(0, 4000).Select(i => (i % 50) / 100f - 0.25f).ToArray();
            Accounts().KidNickname = "Lily";
            // Samples are written with the invariant culture so that they parse back the same,
            // then the two trailing fields are appended.
            Wish theirs = Server.AddWish(Other, string.Join(",", voice.Select(v => v.ToString(CultureInfo.InvariantCulture))) + ",1,8000");
            // Me's own wish is also on the server, yet the pool must show exactly one bubble,
            // Other's, labelled with Other's nickname.
            Server.AddWish(Me, "0,1,8000");
            // The audio is served as a file from a separate host, and the pool downloads it from
            // that address.
            theirs.AudioUrl = "http://files.example/wish.txt";
            Server.PutFile("files.example", "/wish.txt", Encoding.UTF8.GetBytes(theirs.Audio));
            GameObject pool = Go(Tree(), "CameraScences/WishPool", "UImmzWishPool");
            List<GameObject> bubbles = Rows(pool, "Scroll/Content", 1);
            Assert.Equal("Lily", bubbles[0].transform.Find("MoveSc/ImgIdBg/TxtId").GetComponent<Text>().text);

            // A voice that fails to download leaves the pool usable: the next tap fetches and plays it.
            WebHosts.ServerUrl = "http://127.0.0.1:1";
            Click(bubbles[0], "");
            // The failed fetch must clear the Loading overlay; the address is then restored and 31
            // frames pass before the retry.
            Assert.True(Until(() => !pool.transform.Find("Loading").gameObject.activeSelf), Log());
            WebHosts.ServerUrl = Server.BaseUrl;
            Step(31);
            Click(bubbles[0], "");
            GameObject star = pool.transform.Find("wishStar").gameObject;
            Assert.True(Until(() => star.activeSelf), Log());
            AudioClip clip = star.GetComponent<AudioSource>().clip;
            float[] heard = new float[clip.samples];
            clip.GetData(heard, 0);
            // The played clip must equal the sent samples exactly and run at 8000 Hz.
            Assert.Equal(voice, heard);
            Assert.Equal(8000, clip.frequency);
            Assert.Equal("Lily", star.transform.Find("ImgTouxiangkuang/TxtId").GetComponent<Text>().text);
            Click(pool, "wishStar/BtnPlay");
            Assert.True(star.GetComponent<AudioSource>().isPlaying && !Music().isPlaying);
            // Music stops while the wish plays and must resume after it ends.
            Assert.True(Until(() => Music().isPlaying));

            // DoIt opens FreeDraw carrying the wish id, and the server records Me as the wish's
            // helper.
            Click(pool, "wishStar/BtnDoIt");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "FreeDraw"), Log());
            Assert.Equal(theirs.Id.ToString(), HuazuoManage.Instance.ifWish.wishID);
            Assert.Equal(Me, theirs.Helper.Mobile);

            // The drawing made for it, finished and published, answers the wish.
            Assert.True(Until(() => DrawGameUI.instance != null && !GameObject.Find("YindaoAudio").GetComponent<AudioSource>().isPlaying));
            Click(DrawGameUI.instance.gameObject, "Sidebar/BtnFinish");
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "4_Huazuofabu" && DrawGameUI.instance != null), Log());
            Step(2);
            Click(DrawGameUI.instance.gameObject, "Fabujiemian/BtnPublish");
            GameObject publish = DrawGameUI.instance.fabu;
            Assert.True(Until(() => publish.activeSelf), Log());
            Step();
            Click(publish, "buttons/BtnUp");
            // Publishing sets the wish's PaintUrl and an Orbit ending in Frame,0, and adds nothing
            // to the server's ordinary paintings.
            Assert.True(Until(() => theirs.PaintUrl != ""), Log());
            Assert.EndsWith("Frame,0", theirs.Orbit);
            Assert.Empty(Server.Paintings);
        }

        [Fact]
        public void ExhibitionShowsAnsweredWishesWithTheirPaintingsAndStarsAddUp()
        {
            Accounts();
            Server.AddWish(Other, "0,1,8000");
            // Only the wish answered with a red painting has a helper, and the exhibition must
            // list only that one.
            Wish answered = Server.AddWish(Other, "0.5,-0.5,1,8000", Me, Painting(Color.red));
            GameObject wall = Go(Tree(), "CameraScences/ExhibitionArea", "UImmzExhibitionArea");
            GameObject row = Rows(wall, "Scroll/Content", 1)[0];
            Assert.Equal(Color.red, Shown(row, "MoveSc/tu"));
            Click(row, "MoveSc/tu");
            Assert.Equal(Color.red, Shown(wall, "Particulars/ImgHuazuo"));
            Click(wall, "Particulars/BtnClose");
            Click(row, "MoveSc/BtnAudio");
            Assert.True(Until(() => wall.GetComponent<AudioSource>().isPlaying));

            Click(row, "MoveSc/BtnEvaluate");
            Assert.True(wall.transform.Find("Evaluate").gameObject.activeSelf);
            Click(wall, "Evaluate/Stars/4");
            Click(wall, "Evaluate/BtnSure");
            // The count shows :4 at once, while the server's star is set later; a second evaluate
            // tap must not reopen the panel.
            Assert.Equal(":4", row.transform.Find("MoveSc/ImgStarNum/TxtNum").GetComponent<Text>().text);
            Assert.True(Until(() => answered.Star == 4), Log());
            Click(row, "MoveSc/BtnEvaluate");
            Assert.False(wall.transform.Find("Evaluate").gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void MyWishesAndDeedsListFromServerAndAnAnsweredWishShowsItsPaintingAndTakesStars()
        {
            Accounts();
            Server.AddWish(Me, "0,1,8000");
            Wish answered = Server.AddWish(Me, "0,1,8000", Other, Painting(Color.blue));
            Server.AddWish(Other, "0,1,8000", Me, Painting(Color.green));
            Server.AddWish(Other, "0,1,8000");
            GameObject hole = Go(Tree(), "CameraScences/TreeHole", "UImmzTreeHole");
            Click(hole, "background/BtnMyWish");
            // Me has two wishes; the answered one must come first with audioPlay Off and its blue
            // painting, the other shows On.
            List<GameObject> mine = Rows(hole, "ScMyWish/Scroll/Content", 2);
            Assert.True(mine[0].transform.Find("audioPlay/Off").gameObject.activeSelf);
            Assert.True(mine[1].transform.Find("audioPlay/On").gameObject.activeSelf);
            Assert.Equal(Color.blue, Shown(mine[0], ""));

            Click(mine[0], "");
            const string D = "ScMyWish/Particulars/";
            Assert.Equal(Color.blue, Shown(hole, D + "ImgHuazuo"));
            Click(hole, D + "BtnEvaluate");
            Click(hole, D + "Evaluate/Stars/5");
            Click(hole, D + "Evaluate/BtnSure");
            Assert.False(hole.transform.Find(D + "Evaluate").gameObject.activeSelf);
            // Confirming five stars closes the panel at once; the server's value is checked by
            // waiting.
            Assert.True(Until(() => answered.Star == 5), Log());

            Click(hole, D + "BtnClose");
            Click(hole, "ScMyWish/BtnBack");
            Click(hole, "background/BtnHumenWish");
            // The deeds list shows the wish Me answered, identified by its green painting.
            Assert.Equal(Color.green, Shown(Rows(hole, "ScHumenWish/Scroll/Content", 1)[0], ""));
            NoExceptions();
        }

        [Fact]
        public void TappingTheGuideSpriteTalksItsLineAndDucksTheMusic()
        {
            GameObject tree = Tree();
            AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
            // Waits for the tree's own guide voice to end so that it cannot be mixed up with the
            // sprite's line.
            Assert.True(Until(() => !voice.isPlaying));
            Step();
            GameObject sprite = tree.transform.Find("Xiaojingling").gameObject;
            AudioSource line = sprite.GetComponent<AudioSource>();
            Spine.AnimationState spine = sprite.GetComponent<SkeletonGraphic>().AnimationState;
            Click(tree, "Xiaojingling");
            Assert.True(line.isPlaying);
            Step(2);
            // Two frames after the tap, music is down to 0.1 and the TALK animation runs; once the
            // line ends, DAIJI returns and volume goes back to 1.
            Assert.Equal(0.1f, Music().volume);
            Assert.Equal("TALK", spine.GetCurrent(0).animationName);
            Assert.True(Until(() => !line.isPlaying));
            Step();
            Assert.Equal("DAIJI", spine.GetCurrent(0).animationName);
            Assert.Equal(1f, Music().volume);
            NoExceptions();
        }

        /// <summary>The user and another child; the other's account.</summary>
        Account Accounts()
        {
            // Adds both accounts and returns Other's, so callers can set its nickname before the
            // windows read it.
            Server.AddAccount(Me, "123456");
            return Server.AddAccount(Other, "123456");
        }

        /// <summary>Signs in, starts the game with its music looping as the scene's does, and opens the tree from the main window.</summary>
        GameObject Tree()
        {
            // Skips adding Me when Accounts already did, then stores Me's token so the game starts
            // signed in.
            if (Server.TokenFor(Me) == null) Server.AddAccount(Me, "123456");
            PlayerPrefs.SetString("Token", Server.TokenFor(Me));
            StartGame();
            // Music is set looping and playing here, so the tests can check that it pauses and
            // resumes.
            Music().loop = true;
            Music().Play();
            return Go(Window("UIMainScene"), "BtnMengmengCity", "UImmzMainTree");
        }

        static AudioSource Music() { return GameObject.Find("Audio").GetComponent<AudioSource>(); }

        /// <summary>The rows a list shows once the server's answer is in.</summary>
        static List<GameObject> Rows(GameObject window, string content, int count)
        {
            Transform parent = window.transform.Find(content);
            // Only active children named (Clone) count, which leaves out the template row; the
            // lambda is rerun until the count matches.
            Func<List<GameObject>> rows = () => parent.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf && g.name.EndsWith("(Clone)")).ToList();
            Assert.True(Until(() => rows().Count == count), Log());
            return rows();
        }

        /// <summary>The colour of the painting an image shows once it is downloaded.</summary>
        static Color Shown(GameObject window, string path)
        {
            // An empty path means the image sits on the given object itself.
            RawImage image = (path.Length == 0 ? window.transform : window.transform.Find(path)).GetComponent<RawImage>();
            Assert.True(Until(() => image.texture != null), Log());
            return ((Texture2D)image.texture).GetPixel(0, 0);
        }

        static void Pointer<T>(GameObject target, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
        {
            // Sends one pointer event through the current EventSystem, the way press and release
            // reach the record button.
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), handler);
        }

        static byte[] Painting(Color color)
        {
            // A 2×2 PNG of one colour, so pixel (0,0) identifies which painting an image shows.
            Texture2D tex = new Texture2D(2, 2);
            tex.SetPixels(Enumerable.Repeat(color, 4).ToArray());
            return tex.EncodeToPNG();
        }

        static void NoExceptions()
        {
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("] Exception: "));
        }
    }
}
