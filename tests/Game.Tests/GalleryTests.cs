/*
 * Drives the game's gallery screens from end to end against the in-process GameServer. Each test
 * signs a viewer in, seeds authors and paintings straight into Server, starts the game and clicks
 * through windows, then checks what the UI shows and what the server recorded: requests, praise,
 * favourite and poll sets. Data is seeded before StartGame, so the first requests the screens send
 * already find it. GalleryWorld supplies shared helpers that find rows, sprites and texts by
 * transform path and poll with Until instead of waiting a fixed time.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The gallery, the painting detail, the hall of fame and the contest area.</summary>
    public class GalleryTests : GalleryWorld
    {
        /// <summary>
        /// Eight unnamed paintings plus Lily's make nine in class 1. With PageSize 6, the first
        /// page holds ids 9 down to 4, newest first because the server's Newest reverses insertion
        /// order, and the drag must fetch page 2 for the last three. Classes 2 and 3 get one and
        /// two paintings, so each tab has its own row count.
        /// </summary>
        [Fact]
        public void GalleryPagesTabsLikesFavouritesAndGoesBackToMain()
        {
            Account me = SignIn();
            // anon has an empty nickname, which the gallery is expected to show as 佚名.
            Account lily = Author("13800000009", "Lily"), anon = Author("13800000008", "");
            Server.PageSize = 6;
            for (int i = 0; i < 8; i++) Server.AddPainting(anon.Mobile, 1);
            // Only this painting gets a 4×3 thumb, so the width check below ties the first row's
            // picture to Lily's newest painting.
            Server.AddPainting(lily.Mobile, 1, thumb: Png(4, 3));
            Painting free = Server.AddPainting(lily.Mobile, 2);
            Server.AddPainting(lily.Mobile, 3);
            Server.AddPainting(lily.Mobile, 3);
            StartGame();
            GameObject w = Go(Window("UIMainScene"), "BtnZhanlanguan", "UIhuazuozhanshiqu");
            List<Transform> rows = Rows(w, "Scroll", 6);
            Assert.Equal(new[] { "Lily", "佚名" }, rows.Take(2).Select(r => Txt(r, "TxtName").text));
            RawImage picture = rows[0].Find("Huazuo").GetComponent<RawImage>();
            Assert.True(Until(() => picture.gameObject.activeSelf), Log());
            Assert.Equal(4, picture.texture.width);
            Assert.Equal("1", Art(w, "BtnJianbihua"));

            DragToEnd(w, "Scroll");
            // Six rows from page one plus three from page two.
            Assert.True(Until(() => Rows(w, "Scroll").Count == 9), Log());
            Assert.Contains(Server.Requests, r => r.Path.EndsWith("/api/exhibition/show/1") && r.Get("page") == "2");

            Click(w, "BtnZiyouhua");
            // BtnZiyouhua lists class 2 (the single painting in free) and BtnXiangsuhua lists
            // class 3 (two rows); the show/2 request and the praise on free below confirm the
            // mapping.
            Rows(w, "Scroll", 1);
            Assert.Equal("3", Art(w, "BtnZiyouhua"));
            Click(w, "BtnXiangsuhua");
            Rows(w, "Scroll", 2);
            // After a few frames the class-2 tab is opened again, yet exactly one show/2 request
            // is expected, so the second visit must reuse the rows it already loaded.
            Step(16);
            Click(w, "BtnZiyouhua");
            Transform row = Rows(w, "Scroll", 1)[0];
            Assert.Single(Server.Requests, r => r.Path.EndsWith("/api/exhibition/show/2"));

            // The server adds the viewer to free.PraisedBy and answers with the new count, 1,
            // which the row must show together with the but_zan1 sprite.
            Click(row.gameObject, "BtnDianzan");
            Assert.True(Until(() => Txt(row, "TxtZan").text == "1"), Log());
            Assert.Equal("but_zan1", Art(row.gameObject, "BtnDianzan"));
            Assert.Contains(me.UserId, free.PraisedBy);
            Click(row.gameObject, "BtnShoucang");
            Assert.True(Until(() => Art(row.gameObject, "BtnShoucang") == "but_vote_on"), Log());
            Assert.Contains(me.UserId, free.FavoritedBy);

            // The test waits for the YindaoAudio source to stop before pressing back. Leaving the
            // gallery is then expected to empty HuazuoModel's m_listZiyouhua.
            AudioSource voice = GameObject.Find("YindaoAudio").GetComponent<AudioSource>();
            Assert.True(Until(() => !voice.isPlaying));
            Go(w, "BtnBack", "UIMainScene");
            Assert.Empty(HuazuoModel.Instance.m_listZiyouhua);
        }

        /// <summary>
        /// The server refuses praise on one's own painting with error 1201005. The client must show
        /// that message in a reminder, keep the count at 0 and leave the button on but_zan2.
        /// </summary>
        [Fact]
        public void LikingOnesOwnPaintingShowsTheMappedTextAndLeavesTheItem()
        {
            Account me = SignIn();
            Server.AddPainting(me.Mobile, 1);
            StartGame();
            GameObject w = Go(Window("UIMainScene"), "BtnZhanlanguan", "UIhuazuozhanshiqu");
            Transform row = Rows(w, "Scroll", 1)[0];
            Click(row.gameObject, "BtnDianzan");
            Assert.Equal("不能给自己点赞！", Reminder());
            Assert.Equal("0", Txt(row, "TxtZan").text);
            Assert.Equal("but_zan2", Art(row.gameObject, "BtnDianzan"));
        }

        /// <summary>
        /// A class-1 painting is opened first: its detail sits under Camera1 with BtnAppreciate
        /// hidden. The class-2 painting then carries a 5×4 thumb and an orbit string, which
        /// Appreciate must hand to the free-draw scene.
        /// </summary>
        [Fact]
        public void DetailShowsThePaintingAndAppreciatingAFreeDrawingLoadsFreeDrawWithItsRecord()
        {
            SignIn();
            Account lily = Author("13800000009", "Lily");
            Server.AddPainting(lily.Mobile, 1);
            Painting p = Server.AddPainting(lily.Mobile, 2, thumb: Png(5, 4), orbit: "Line,1,2\nFrame,3");
            StartGame();
            GameObject w = Go(Window("UIMainScene"), "BtnZhanlanguan", "UIhuazuozhanshiqu");
            Click(Rows(w, "Scroll", 1)[0].gameObject, "");
            GameObject d = Window("UIhuazuoDetail");
            Assert.Equal("Camera1", d.transform.parent.name);
            Assert.False(d.transform.Find("BtnAppreciate").gameObject.activeSelf);
            Click(d, "BtnBack");
            // Unity's overloaded equality treats a destroyed object as null, so this waits until
            // the detail window has been destroyed.
            Assert.True(Until(() => d == null));

            Click(w, "BtnZiyouhua");
            Transform row = Rows(w, "Scroll", 1)[0];
            RawImage picture = row.Find("Huazuo").GetComponent<RawImage>();
            Assert.True(Until(() => picture.gameObject.activeSelf), Log());
            Step(16);
            Click(row.gameObject, "");
            d = Window("UIhuazuoDetail");
            // Same, not Equal: the detail must show the very texture the row downloaded, not a
            // second copy.
            Assert.Same(picture.texture, d.transform.Find("Picture").GetComponent<RawImage>().texture);
            Assert.Equal(5, picture.texture.width);
            Assert.Equal("Lily", Txt(d.transform, "TxtName").text);
            Assert.True(Until(() => UIhuazuoItem.canPlay), Log());
            Assert.Contains(Server.Requests, r => r.Path.EndsWith("/api/exhibition/detail") && r.Get("id") == p.Id.ToString());

            Click(d, "BtnAppreciate");
            // Appreciate copies the painting's orbit into m_strTrank and sets Appreciate mode
            // before FreeDraw loads; both cameras must still be under DontDestroyObj after the
            // scene change.
            Assert.Equal(p.Orbit, HuazuoManage.Instance.m_strTrank);
            Assert.Equal(DrawGameUI.FreeDrawKind.Appreciate, DrawGameUI.freeDrawKind);
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "FreeDraw"), Log());
            Assert.NotNull(GameObject.Find("DontDestroyObj").transform.Find("Camera0"));
            Assert.NotNull(GameObject.Find("DontDestroyObj").transform.Find("Camera1"));
        }

        /// <summary>
        /// Praise counts 0, 12 and 60 fall into GradeOf tiers 1, 2 and 3 (below 10, below 50, else
        /// 3), so each palace tier and each masters tier holds exactly one author. Cat's 4
        /// favourites check the masters' favourite column.
        /// </summary>
        [Fact]
        public void HallOfFameShowsEachTiersPaintingsAndMasters()
        {
            SignIn();
            Account ann = Author("13800000007", "Ann"), bob = Author("13800000008", "Bob"), cat = Author("13800000009", "Cat");
            Server.AddPainting(ann.Mobile, 1);
            Server.AddPainting(bob.Mobile, 2).PraisedBy.UnionWith(Enumerable.Range(100, 12));
            Painting catsPainting = Server.AddPainting(cat.Mobile, 3);
            catsPainting.PraisedBy.UnionWith(Enumerable.Range(100, 60));
            catsPainting.FavoritedBy.UnionWith(Enumerable.Range(100, 4));
            StartGame();
            GameObject hall = Go(Open("UI/UIqihuanzhanlanguan"), "BtnYouyoudiantang", "UIyouyoudiantang");
            // The hall opens on tier 1, which holds only Ann.
            Assert.Equal("Ann", Txt(Rows(hall, "Huazuo/Scroll", 1)[0], "TxtName").text);
            Click(hall, "BtnHuangjin");
            // Name and praise text are joined, so Bob's row reads Bob12.
            Assert.True(Until(() => Rows(hall, "Huazuo/Scroll").Select(r => Txt(r, "TxtName").text + Txt(r, "TxtZan").text).SequenceEqual(new[] { "Bob12" })), Log());
            Click(hall, "BtnBaijin");
            Assert.True(Until(() => Rows(hall, "Huazuo/Scroll").Select(r => Txt(r, "TxtName").text).SequenceEqual(new[] { "Cat" })), Log());
            // With the third tier chosen, the three tier buttons and BtnHuazuobang are expected to
            // show sprites 0, 2, 5 and 1.
            Assert.Equal(new[] { "0", "2", "5", "1" }, new[] { "BtnBaiyin", "BtnHuangjin", "BtnBaijin", "BtnHuazuobang" }.Select(b => Art(hall, b)));

            // Opening the masters tab keeps the chosen tier, so the first famous request asks for
            // tier 3 and shows Cat with 60 praises and 4 favourites, while the Huazuo panel is
            // hidden.
            Click(hall, "BtnMingjiangbang");
            Transform master = Rows(hall, "Mingjiang/Scroll", 1)[0];
            Assert.Equal(new[] { "Cat", "60", "4" }, new[] { "TxtName", "TxtZan", "TxtShoucang" }.Select(t => Txt(master, t).text));
            Assert.False(hall.transform.Find("Huazuo").gameObject.activeSelf);
            Click(hall, "BtnBaiyin");
            Assert.True(Until(() => Rows(hall, "Mingjiang/Scroll").Select(r => Txt(r, "TxtName").text).SequenceEqual(new[] { "Ann" })), Log());
            Step(16);
            Click(hall, "BtnHuangjin");
            Assert.True(Until(() => Rows(hall, "Mingjiang/Scroll").Select(r => Txt(r, "TxtName").text).SequenceEqual(new[] { "Bob" })), Log());
            // Tier switches on the masters tab must not fetch paintings again: the palace requests
            // stay at grades 1, 2, 3. The famous requests send the tier as "garde", which the
            // server reads before grade, and go 3, 1, 2.
            Assert.Equal(new[] { "1", "2", "3" }, Server.Requests.Where(r => r.Path.EndsWith("/palace")).Select(r => r.Get("grade")));
            Assert.Equal(new[] { "3", "1", "2" }, Server.Requests.Where(r => r.Path.EndsWith("/famous")).Select(r => r.Get("garde")));

            // Masters chosen in the frame after the hall's Start, before its paintings reply comes.
            Click(Go(hall, "BtnBack", "UIqihuanzhanlanguan"), "BtnYouyoudiantang");
            // An inactive template row marks the reopened hall as set up, so the masters click
            // below goes out before its grade-1 palace reply is handled.
            Assert.True(Until(() => Window("UIyouyoudiantang") != null && !Window("UIyouyoudiantang").transform.Find("Huazuo/Scroll/Content/Item").gameObject.activeSelf), Log());
            hall = Window("UIyouyoudiantang");
            Click(hall, "BtnMingjiangbang");
            // Once the fourth palace request is in and a few frames pass, the late reply must not
            // bring the paintings panel back, and the masters list shows tier 1.
            Assert.True(Until(() => Server.Requests.Count(r => r.Path.EndsWith("/palace")) == 4), Log());
            Step(4);
            Assert.Equal(new[] { "Ann" }, Rows(hall, "Mingjiang/Scroll", 1).Select(r => Txt(r, "TxtName").text));
            Assert.False(hall.transform.Find("Huazuo").gameObject.activeSelf);
            Assert.DoesNotContain("Exception", Log());
        }

        /// <summary>
        /// The topic's paintings are listed newest first. p carries one earlier poll, from user
        /// 100, so the vote count, the poll set and the favourite set can all be checked on the
        /// first row.
        /// </summary>
        [Fact]
        public void ContestShowsTheLatestTopicsPaintingsTakesVotesAndFavouritesAndOpensAProfile()
        {
            Account me = SignIn();
            Account ann = Author("13800000007", "Ann");
            Topic spring = Server.AddTopic("Spring");
            Server.AddPainting(ann.Mobile, 2, topicId: 1);
            Server.AddPainting(ann.Mobile, 2, topicId: spring.Id);
            Painting p = Server.AddPainting(ann.Mobile, 2, topicId: spring.Id);
            p.PolledBy.Add(100);
            StartGame();
            GameObject w = Go(Open("UI/UIqihuanzhanlanguan"), "BtnActiveshow", "UIactivezhanqu");
            List<Transform> rows = Rows(w, "Scroll", 2);
            // Newest first: p, with its one vote, comes before the earlier Spring painting, which
            // has none.
            Assert.Equal(new[] { "得票：1", "得票：0" }, rows.Select(r => Txt(r, "TxtPiao").text));
            // The client is expected to ask for Spring's paintings, page 1.
            Assert.Contains(Server.Requests, r => r.Path.EndsWith("/topic-paints") && r.Get("id") == spring.Id.ToString() && r.Get("page") == "1");

            // Voting adds the viewer next to user 100, and the button turns to but_vote_03.
            Click(rows[0].gameObject, "BtnToupiao");
            Assert.True(Until(() => Art(rows[0].gameObject, "BtnToupiao") == "but_vote_03"), Log());
            Assert.Equal(new[] { 100, me.UserId }, p.PolledBy);
            Click(rows[0].gameObject, "BtnShoucang");
            Assert.True(Until(() => Art(rows[0].gameObject, "BtnShoucang") == "but_vote_on"), Log());
            Assert.Contains(me.UserId, p.FavoritedBy);

            Click(w, "BtnZhanchulishi");
            Assert.True(w.transform.Find("Lishi").gameObject.activeSelf);
            Rows(w, "Lishi/Scroll", 2);
            Click(w, "Lishi/BtnClose");
            Assert.False(w.transform.Find("Lishi").gameObject.activeSelf);

            // Tapping the author's head on the second row opens the profile window UIgerenxinxi.
            Click(rows[1].gameObject, "BtnHead");
            Assert.True(Until(() => Window("UIgerenxinxi") != null), Log());
        }
    }

    /// <summary>A signed-in viewer, authors and their paintings on the server, and the lists as the user sees them.</summary>
    public abstract class GalleryWorld : World
    {
        /// <summary>
        /// Registers an account with the password 123456 and sets its child nickname; an empty name
        /// is allowed and tests the 佚名 fallback.
        /// </summary>
        protected Account Author(string mobile, string name)
        {
            Account a = Server.AddAccount(mobile, "123456");
            a.KidNickname = name;
            return a;
        }

        /// <summary>
        /// Only the size of the encoded image matters here, since the tests check texture widths.
        /// </summary>
        protected static byte[] Png(int width, int height) { return new Texture2D(width, height).EncodeToPNG(); }

        protected static Text Txt(Transform t, string path) { return t.Find(path).GetComponent<Text>(); }

        /// <summary>The name of the sprite a button or image shows.</summary>
        protected static string Art(GameObject w, string path) { return w.transform.Find(path).GetComponent<Image>().sprite.name; }

        /// <summary>The rows a list shows (the hidden template left out); with a count, waits until it shows that many.</summary>
        protected static List<Transform> Rows(GameObject w, string scroll, int count = -1)
        {
            Transform content = w.transform.Find(scroll + "/Content");
            // Recomputed on every call, so each Until poll sees the current children. Inactive
            // rows and the template named Item are left out.
            List<Transform> Shown() => content.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name != "Item").ToList();
            // On timeout the message holds the row count seen and the log.
            if (count >= 0) Assert.True(Until(() => Shown().Count == count), scroll + " rows " + Shown().Count + "\n" + Log());
            return Shown();
        }

        /// <summary>A finger drags the list far up and lets go.</summary>
        protected static void DragToEnd(GameObject w, string scroll)
        {
            GameObject go = w.transform.Find(scroll).gameObject;
            // A single pointer event carrying a 3000-pixel upward delta goes straight to the
            // scroll's begin-drag, drag and end-drag handlers, with no EventSystem or raycast. The
            // gallery test expects this release past the end to load the next page.
            var e = new PointerEventData(null) { button = PointerEventData.InputButton.Left, delta = new Vector2(0, 3000) };
            ExecuteEvents.Execute(go, e, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.endDragHandler);
        }

        /// <summary>The text of the reminder that pops next; the reminder is then closed.</summary>
        protected static string Reminder()
        {
            Assert.True(Until(() => Window("UIReminder") != null), Log());
            // Gives the reminder a frame before its message is read.
            Step();
            GameObject r = Window("UIReminder");
            string s = Txt(r.transform, "BG/Texts/Message").text;
            Click(r, "BG/BtnReturn");
            // A frame after Return lets the reminder close, so a later call waits for a new one.
            Step();
            return s;
        }
    }
}
