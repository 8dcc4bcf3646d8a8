/*
 * Exercises the profile window's panels against the test server: local and cloud works,
 * favourites, honours and friends. Each test signs in and seeds its data before StartGame, either
 * as PNG files in persistentDataPath or as paintings and favourites on Server. It then opens the
 * profile with OpenProfile and finds a panel's instantiated clone with Panel. Picture reads a
 * row's thumbnail, so pictures of different widths tell rows apart. The cloud and favourites tests
 * set Server.PageSize to 6 and drag the list to its end to reach the second page.
 */
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The profile's panels: works (local and cloud), favourites, honours, friends.</summary>
    public class ProfileTests : GalleryWorld
    {
        [Fact]
        public void LocalWorksListSavedDrawingsByKindOpenOneAndDeleteOneAfterConfirmation()
        {
            SignIn();
            // The kind (jianbihua or ziyouhua) follows the LocalDrawing_ prefix in the file name,
            // and the works list files each drawing under that kind.
            string jian = Path.Combine(Application.persistentDataPath, "LocalDrawing_jianbihua2024110930.png");
            string free = Path.Combine(Application.persistentDataPath, "LocalDrawing_ziyouhua2024110931.png");
            // The two files have different widths, 4 and 3, so a row's picture width shows which
            // file it displays.
            File.WriteAllBytes(jian, Png(4, 4));
            File.WriteAllBytes(free, Png(3, 2));
            StartGame();
            GameObject works = Panel(OpenProfile(), "UIzuopin");
            // Opening the profile leaves 11 stored under MainYindaoAudio18.
            Assert.Equal(11, PlayerPrefs.GetInt("MainYindaoAudio18"));
            // The jianbihua tab is shown first, with the 4-wide drawing as its only row.
            Assert.Equal(4, Picture(Rows(works, "Local/Scroll", 1)[0]).width);

            Click(works, "Local/ziyouhua");
            Transform row = Rows(works, "Local/Scroll", 1)[0];
            Assert.Equal(3, Picture(row).width);
            Assert.True(works.transform.Find("Local/ziyouhua/on").gameObject.activeSelf);
            // Clicking a local row opens UIhuazuoDetail with the same texture object, and
            // BtnAppreciate stays hidden.
            Click(row.gameObject, "");
            GameObject d = Window("UIhuazuoDetail");
            Assert.Same(Picture(row), d.transform.Find("Picture").GetComponent<RawImage>().texture);
            Assert.False(d.transform.Find("BtnAppreciate").gameObject.activeSelf);
            Click(d, "BtnBack");

            GameObject sure = works.transform.Find("Local/DeleteSure").gameObject;
            // Delete needs confirmation: BtnDelete only opens DeleteSure, and BtnCancel closes it
            // with the file left on disk.
            Click(row.gameObject, "BtnDelete");
            Assert.True(sure.activeSelf);
            Click(works, "Local/DeleteSure/BtnCancel");
            Assert.False(sure.activeSelf);
            Assert.True(File.Exists(free));
            Step(16);
            Click(row.gameObject, "BtnDelete");
            // Confirming deletes only the ziyouhua file, closes the dialog and switches the list
            // back to the jianbihua tab.
            Click(works, "Local/DeleteSure/BtnSure");
            Assert.False(File.Exists(free) || sure.activeSelf);
            Assert.True(File.Exists(jian));
            Assert.True(works.transform.Find("Local/jianbihua/on").gameObject.activeSelf);
            Assert.Equal(4, Picture(Rows(works, "Local/Scroll", 1)[0]).width);
        }

        [Fact]
        public void CloudWorksListTheUsersPaintingsByKindAndTheShowToggleReachesTheServer()
        {
            Account me = SignIn();
            // One class-1 painting with a 4×4 thumbnail, and eight of class 2 against a page size
            // of 6, so that kind needs two pages. Ann's class-1 painting must not show up among
            // this user's works.
            Painting mine = Server.AddPainting(me.Mobile, 1, thumb: Png(4, 4));
            Server.PageSize = 6;
            for (int i = 0; i < 8; i++) Server.AddPainting(me.Mobile, 2);
            Server.AddPainting(Author("13800000007", "Ann").Mobile, 1);
            StartGame();
            GameObject works = Panel(OpenProfile(), "UIzuopin");
            // BtnSwitch swaps the Local panel for Cloud and shows the ImgCloud marker.
            Click(works, "BtnSwitch");
            Assert.True(works.transform.Find("Cloud").gameObject.activeSelf && works.transform.Find("BtnSwitch/ImgCloud").gameObject.activeSelf);
            Assert.False(works.transform.Find("Local").gameObject.activeSelf);
            Transform row = Rows(works, "Cloud/Scroll", 1)[0];
            // The thumbnail arrives after the row exists, so the check waits for it.
            Assert.True(Until(() => Picture(row) != null), Log());
            Assert.Equal(4, Picture(row).width);
            Assert.True(row.Find("BtnZhanshi/Off").gameObject.activeSelf);

            // Clicking BtnZhanshi turns the On marker on and sends setShowFlag with if_show "0"
            // and the painting's id; the server then holds IfShow 0. The second click turns Off
            // back on and IfShow back to 1.
            Click(row.gameObject, "BtnZhanshi");
            Assert.True(Until(() => row.Find("BtnZhanshi/On").gameObject.activeSelf), Log());
            Assert.Equal(0, mine.IfShow);
            ServerRequest sent = Server.Requests.Last(r => r.Path.EndsWith("/setShowFlag"));
            Assert.Equal(new[] { "0", mine.Id.ToString() }, new[] { sent.Get("if_show"), sent.Get("id") });
            Step(31);
            Click(row.gameObject, "BtnZhanshi");
            Assert.True(Until(() => row.Find("BtnZhanshi/Off").gameObject.activeSelf), Log());
            Assert.Equal(1, mine.IfShow);

            // The ziyouhua tab lists the eight class-2 paintings: six on the first page, and eight
            // after dragging to the end, which asks getPaintsByUser for class 2, page 2.
            Click(works, "Cloud/ziyouhua");
            Rows(works, "Cloud/Scroll", 6);
            Assert.True(works.transform.Find("Cloud/ziyouhua/on").gameObject.activeSelf);
            DragToEnd(works, "Cloud/Scroll");
            Rows(works, "Cloud/Scroll", 8);
            Assert.Contains(Server.Requests, r => r.Path.EndsWith("/getPaintsByUser") && r.Get("class") == "2" && r.Get("page") == "2");
        }

        [Fact]
        public void FavouritesListTheUsersFavouritesByKind()
        {
            Account me = SignIn();
            Account ann = Author("13800000007", "Ann");
            Server.PageSize = 6;
            // Seven class-1 favourites exceed the page size of 6. One class-2 painting is a
            // favourite and another is not, so the ziyouhua tab must show exactly one row.
            for (int i = 0; i < 7; i++) Server.AddPainting(ann.Mobile, 1).FavoritedBy.Add(me.UserId);
            Server.AddPainting(ann.Mobile, 2).FavoritedBy.Add(me.UserId);
            Server.AddPainting(ann.Mobile, 2);
            StartGame();
            GameObject g = OpenProfile();
            Step(16);
            // BtnShoucang shows the favourites panel and hides the works panel.
            Click(g, "Background/BtnShoucang");
            GameObject favourites = Panel(g, "UIshoucang");
            Assert.False(Panel(g, "UIzuopin").activeSelf);
            // Rows show the author's name after an "ID:" prefix.
            Assert.Equal("ID:Ann", Txt(Rows(favourites, "Scroll", 6)[0], "TxtZuozheID").text);
            // Dragging to the end requests page 2 of class 1 and brings the list to seven rows.
            DragToEnd(favourites, "Scroll");
            Rows(favourites, "Scroll", 7);
            Assert.Contains(Server.Requests, r => r.Path.EndsWith("/getFavorites") && r.Get("class") == "1" && r.Get("page") == "2");
            // Switching to ziyouhua sends a class-2 getFavorites request. Only the favourited
            // class-2 painting is listed.
            Click(favourites, "ziyouhua");
            Assert.True(Until(() => Server.Requests.Any(r => r.Path.EndsWith("/getFavorites") && r.Get("class") == "2")), Log());
            Assert.True(Until(() => favourites.transform.Find("ziyouhua/on").gameObject.activeSelf), Log());
            Rows(favourites, "Scroll", 1);
        }

        [Fact]
        public void HonoursSwitchTabsAndShowAnAchievementAndFriendsOpen()
        {
            SignIn();
            StartGame();
            GameObject g = OpenProfile();
            Step(16);
            Click(g, "Background/BtnRongyu");
            GameObject honours = Panel(g, "UIrongyu");
            Step();
            Click(honours, "BtnSaishirongyu");
            // The Saishi and Chengjiu tabs are exclusive: choosing one shows its page and hides
            // the other.
            Assert.True(honours.transform.Find("Saishi").gameObject.activeSelf && honours.transform.Find("BtnSaishirongyu/on").gameObject.activeSelf);
            Assert.False(honours.transform.Find("Chengjiu").gameObject.activeSelf);
            Click(honours, "BtnChengjiu");
            Assert.True(honours.transform.Find("Chengjiu").gameObject.activeSelf);

            // Choosing list item "2" opens chengjiujieshao with that achievement's text and a
            // sprite also named "2".
            Click(honours, "Chengjiu/List/2");
            Transform intro = honours.transform.Find("chengjiujieshao");
            Assert.True(intro.gameObject.activeSelf);
            Assert.Equal("作品入选黄金殿堂", Txt(intro, "Text").text);
            Assert.Equal("2", intro.Find("tu").GetComponent<Image>().sprite.name);
            Click(honours, "chengjiujieshao/BtnClose");
            Assert.False(intro.gameObject.activeSelf);
            // BtnRight plays chengjiu_left on the achievement list.
            Click(honours, "Chengjiu/BtnRight");
            Assert.True(honours.transform.Find("Chengjiu/List").GetComponent<Animation>().IsPlaying("chengjiu_left"));

            Step(16);
            // BtnFriends shows the friends panel in place of honours. A user with no friends on
            // the server gets an empty list.
            Click(g, "Background/BtnFriends");
            Assert.True(Panel(g, "UIfriends").activeSelf);
            Assert.False(honours.activeSelf);
            Step();
            Assert.Empty(Rows(Panel(g, "UIfriends"), "Scroll"));
        }

        /// <summary>The main window's user button; the profile opens with its works panel.</summary>
        internal static GameObject OpenProfile()
        {
            // Sixteen frames pass before the click on BtnUser, and one more after the window
            // appears before it is returned.
            Step(16);
            Click(Window("UIMainScene"), "BtnUser");
            Assert.True(Until(() => Window("UIgerenxinxi") != null), Log());
            Step();
            return Window("UIgerenxinxi");
        }

        internal static GameObject Panel(GameObject profile, string name)
        {
            // Panels are instantiated under Background/Panel, hence the "(Clone)" suffix. A
            // missing panel fails with a null reference.
            return profile.transform.Find("Background/Panel/" + name + "(Clone)").gameObject;
        }

        /// <summary>
        /// The thumbnail is the texture of the row's Huazuo RawImage, and is null until it has
        /// loaded.
        /// </summary>
        internal static Texture Picture(Transform row) { return row.Find("Huazuo").GetComponent<RawImage>().texture; }
    }
}
