/*
 * Drives the video hall through the running game as a user would, checking UI, PlayerPrefs flags
 * and files against the test server's data. OpenHall clicks the main window's button and waits for
 * the hall, Cells reads the visible list rows, and each test clicks, drags or steps frames. A
 * video's PlayerPrefs int, keyed by its id, reads 1 once it counts as downloaded and 0 after
 * deletion, and its file sits at persistentDataPath/<id>.mp4; the tests check both. Each test
 * calls StartGame itself before any hall helper.
 */
using System.IO;
using System.Linq;
using GameServer;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The video hall: lists from the server's table, downloading, playing and deleting a video.</summary>
    public class VideoTests : World
    {
        /// <summary>Opens the hall from the main window's Qiaoshou button and waits until it stands alone.</summary>
        static GameObject OpenHall()
        {
            Click(Window("UIMainScene"), "BtnQiaoshouCity");
            // The hall counts as open only once its window exists and UIInterim is gone; Step then
            // allows one more frame before the caller touches it.
            Assert.True(Until(() => Window("UIshipinguan") != null && Window("UIInterim") == null), Log());
            Step();
            return Window("UIshipinguan");
        }

        /// <summary>The list's cells made from the template (its first child), shown ones only.</summary>
        static Transform[] Cells(GameObject hall, string list)
        {
            // Skip(1) drops the template, which is the content's first child, and inactive
            // children are left out, so every count below is of visible rows only.
            return hall.transform.Find(list + "/Scroll/Content").Cast<Transform>().Skip(1).Where(t => t.gameObject.activeSelf).ToArray();
        }

        static string Title(Transform cell) { return cell.Find("TxtTitle").GetComponent<Text>().text; }

        /// <summary>A finger drags the list up past its end.</summary>
        static void DragToEnd(GameObject hall, string list)
        {
            GameObject scroll = hall.transform.Find(list + "/Scroll").gameObject;
            // One upward delta of 1000 carries the list past its end; begin, drag and end are sent
            // in that order, with no press or click.
            var data = new PointerEventData(null) { button = PointerEventData.InputButton.Left };
            ExecuteEvents.Execute(scroll, data, ExecuteEvents.beginDragHandler);
            data.delta = new Vector2(0, 1000);
            ExecuteEvents.Execute(scroll, data, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(scroll, data, ExecuteEvents.endDragHandler);
        }

        [Fact]
        public void HallFillsTheThreeListsByKindAPageAtATimeWithThumbnails()
        {
            StartGame();
            GameObject hall = OpenHall();
            Assert.True(hall.transform.Find("ScEnter").gameObject.activeSelf);
            Click(hall, "ScEnter/BtnOrigami");
            // The first page is eight titles; after the drag, ten must be there with no waiting,
            // so the next page is expected within the drag's handling.
            Assert.True(Until(() => Cells(hall, "ScOrigami").Length == 8), Log());
            Assert.Equal(Enumerable.Range(1, 8).Select(i => "Origami " + i), Cells(hall, "ScOrigami").Select(Title));
            DragToEnd(hall, "ScOrigami");
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "Origami " + i), Cells(hall, "ScOrigami").Select(Title));
            // Thumbnails arrive later, so this waits until every cell has a texture 4 pixels wide;
            // the tenth cell, from the second page, must have its own image.
            Assert.True(Until(() => Cells(hall, "ScOrigami").All(c => c.Find("ImgThumbnail").GetComponent<RawImage>().texture?.width == 4)), Log());
            Assert.Equal(200, ((Color32)((Texture2D)Cells(hall, "ScOrigami")[9].Find("ImgThumbnail").GetComponent<RawImage>().texture).GetPixel(0, 0)).r);

            Click(hall, "ScOrigami/BtnReturn");
            Click(hall, "ScEnter/BtnDraw");
            // The draw and speak lists are asserted without Until, so they must be filled by the
            // time their panel is opened.
            Assert.Equal(new[] { "Draw 1", "Draw 2" }, Cells(hall, "ScDraw").Select(Title));
            Click(hall, "ScDraw/BtnReturn");
            Click(hall, "ScEnter/BtnSpeak");
            Assert.Equal(new[] { "Speak 1", "Speak 2" }, Cells(hall, "ScSpeak").Select(Title));
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("] Exception: "));
        }

        /// <summary>Opens the origami list and returns its first cell.</summary>
        static Transform FirstOrigami(out GameObject hall)
        {
            // An out parameter cannot be captured by a lambda, so the hall is copied into the
            // local h that the Until closure uses.
            GameObject h = hall = OpenHall();
            Click(h, "ScEnter/BtnOrigami");
            Assert.True(Until(() => Cells(h, "ScOrigami").Length == 8), Log());
            return Cells(h, "ScOrigami")[0];
        }

        static string VideoFile(string id) { return Path.Combine(Application.persistentDataPath, id + ".mp4"); }

        [Fact]
        public void TapDownloadsTheVideoThenPlaysItInThePlayerWhichClosesAtItsEnd()
        {
            // Marks video 102 as downloaded though no file exists, which sets up the refused
            // playback checked further down.
            PlayerPrefs.SetInt("102", 1);
            StartGame();
            Transform cell = FirstOrigami(out GameObject hall);
            // Tapping a cell not yet downloaded starts its download: loading ring shown at fill 0,
            // play icon hidden.
            Click(cell.gameObject, "");
            Assert.True(cell.Find("LoadOrPlay/ImgLoading").gameObject.activeInHierarchy);
            Assert.False(cell.Find("LoadOrPlay/ImgPlay").gameObject.activeSelf);
            Assert.Equal(0f, cell.Find("LoadOrPlay/ImgLoading/ImgIng").GetComponent<Image>().fillAmount);
            // Leaving while a download runs raises ReturnAttention; cancelling keeps the hall open
            // and lets the download finish.
            Click(hall, "ScOrigami/BtnReturn");
            Assert.True(hall.transform.Find("ReturnAttention").gameObject.activeSelf);
            Click(hall, "ReturnAttention/BtnCancel");
            Assert.True(Until(() => PlayerPrefs.GetInt("101") == 1), Log());
            // The saved file must match the server's file byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Server.DataFolder, "www.videos.example/kidsVideo/Origami/101.mp4")), File.ReadAllBytes(VideoFile("101")));
            Assert.True(cell.Find("LoadOrPlay/ImgPlay").gameObject.activeInHierarchy);
            Assert.False(cell.Find("LoadOrPlay/ImgLoading").gameObject.activeSelf);

            AudioSource music = GameObject.Find("Audio").GetComponent<AudioSource>();
            Click(cell.gameObject, "");
            GameObject show = hall.transform.Find("AvShow").gameObject;
            MediaPlayer player = show.GetComponent<DisplayUGUI>()._mediaPlayer;
            Assert.True(show.activeSelf);
            Assert.False(music.isPlaying);
            // After 15 stepped frames the tap pauses and shows PanVideoManage; the position must
            // be 400–600 ms, and 30 more frames must leave it unchanged.
            Step(15);
            Click(hall, "AvShow");
            Assert.True(show.transform.Find("PanVideoManage").gameObject.activeSelf);
            float paused = player.Control.GetCurrentTimeMs();
            Assert.InRange(paused, 400f, 600f);
            Step(30);
            Assert.Equal(paused, player.Control.GetCurrentTimeMs());
            Click(hall, "AvShow/PanVideoManage/BtnPlay");
            // With 2100 ms total and resume near 500 ms, about 1600 ms remain, hence the expected
            // close between 1.5 and 1.8 s of game time.
            Assert.Equal(2100f, player.Info.GetDurationMs());
            float start = Time.time;
            Assert.True(Until(() => !show.activeSelf), Log());
            Assert.InRange(Time.time - start, 1.5f, 1.8f);
            Assert.True(music.isPlaying);

            // The second video is marked downloaded but its file is gone: the player refuses it.
            Click(Cells(hall, "ScOrigami")[1].gameObject, "");
            // The refusal is seen only in the log, and after 30 frames the position is still 0.
            Assert.Contains("Failed to open video!", Log());
            Step(30);
            Assert.Equal(0f, player.Control.GetCurrentTimeMs());

            // The network fails during the sixth video's download: nothing is kept, and the next tap fetches it.
            Transform sixth = Cells(hall, "ScOrigami")[5];
            // Loopback port 1 is used as an address with no server, so the download fails;
            // downloadNum back at 0 shows no download is left running.
            WebHosts.ServerUrl = "http://127.0.0.1:1";
            Click(sixth.gameObject, "");
            Assert.True(Until(() => UIshipinguan.instance.downloadNum == 0), Log());
            // After the failure, neither the play icon nor the 106 flag may be set.
            Assert.False(sixth.Find("LoadOrPlay/ImgPlay").gameObject.activeInHierarchy || PlayerPrefs.GetInt("106") == 1);
            WebHosts.ServerUrl = Server.BaseUrl;
            Click(sixth.gameObject, "");
            Assert.True(Until(() => PlayerPrefs.GetInt("106") == 1), Log());
        }

        [Fact]
        public void DeleteAsksTheParentalGateAndDeletesOnlyOnceItPasses()
        {
            StartGame();
            Transform cell = FirstOrigami(out GameObject hall);
            Click(cell.gameObject, "");
            Assert.True(Until(() => PlayerPrefs.GetInt("101") == 1), Log());

            // First delete attempt: confirming closes the affirm panel and opens
            // UIPatriarchControl; backing out of it must keep both file and flag.
            Click(cell.gameObject, "LoadOrPlay/ImgPlay/BtnDelete");
            Click(hall, "VideoDeleteAffirm/BtnSure");
            Assert.False(hall.transform.Find("VideoDeleteAffirm").gameObject.activeSelf);
            Step();
            Click(Window("UIPatriarchControl"), "Return");
            Step(5);
            Assert.Null(Window("UIPatriarchControl"));
            Assert.True(File.Exists(VideoFile("101")));
            Assert.Equal(1, PlayerPrefs.GetInt("101"));

            Click(cell.gameObject, "LoadOrPlay/ImgPlay/BtnDelete");
            Click(hall, "VideoDeleteAffirm/BtnSure");
            Step();
            // The second attempt leaves ParentType at 55 and the file in place until the gate is
            // passed.
            Assert.Equal(55, PlayerPrefs.GetInt("ParentType"));
            Assert.True(File.Exists(VideoFile("101")));
            GateTests.PassGate();
            Assert.True(Until(() => !File.Exists(VideoFile("101"))), Log());
            Assert.Equal(0, PlayerPrefs.GetInt("101"));
            // After deletion the cell returns to its initial state, and a tap downloads the video
            // again.
            Assert.False(cell.Find("LoadOrPlay").gameObject.activeSelf);
            Click(cell.gameObject, "");
            Assert.True(Until(() => PlayerPrefs.GetInt("101") == 1), Log());
        }
    }
}
