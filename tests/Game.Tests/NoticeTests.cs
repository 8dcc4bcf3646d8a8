/*
 * Exercises the notice window UIgonggao and the service window UIkefu with a signed-in user and
 * data put on the test server. OpenNotices brings up the window from the main scene, Tab clicks a
 * tab button and waits for its list, and Rows reads the visible rows. Shown encodes which of
 * several children are active as a string of 1s and 0s. Server.Requests is checked for the
 * endpoints and parameters the game used.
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
    /// <summary>The notice window: notices, message board and activity tabs; customer service.</summary>
    public class NoticeTests : World
    {
        [Fact]
        public void NoticesComeByTypeTabsSwitchPanelsAndCloseAnimates()
        {
            SignIn();
            SignIn();
            // Notice types 1 to 3 fill the launch, update and maintenance texts, in that order.
            Server.SetNotice(1, "t1", "Launch");
            Server.SetNotice(2, "t2", "Update");
            Server.SetNotice(3, "t3", "Maintenance");
            GameObject w = OpenNotices();
            Text launch = Txt(w, "Gonggao/TxtShangxian"), update = Txt(w, "Gonggao/TxtGengxin"), repair = Txt(w, "Gonggao/TxtWeihu");
            Assert.True(Until(() => launch.text == "Launch"), Log());
            Click(w, "BtnGengxin");
            Assert.True(Until(() => update.text == "Update"), Log());
            // 010 means only the update text is visible, and only its tab button is lit.
            Assert.Equal("010", Shown(w, "Gonggao/TxtShangxian", "Gonggao/TxtGengxin", "Gonggao/TxtWeihu"));
            Assert.Equal("010", Shown(w, "BtnShangxian/on", "BtnGengxin/on", "BtnWeihu/on"));
            Click(w, "BtnWeihu");
            Assert.True(Until(() => repair.text == "Maintenance"), Log());
            Assert.Equal("001", Shown(w, "Gonggao/TxtShangxian", "Gonggao/TxtGengxin", "Gonggao/TxtWeihu"));
            // Switching tabs hides the launch text but keeps its content.
            Assert.Equal("Launch", launch.text);

            // The first three paths are panels and the last three their buttons' highlights, so
            // 010010 reads as the message board shown with its button lit.
            string[] panels = { "Gonggao", "Liuyanban", "GameActivity", "BtnGonggao/on", "BtnLiuyanban/on", "BtnGameActivity/on" };
            Click(w, "BtnLiuyanban");
            Assert.Equal("010010", Shown(w, panels));
            Click(w, "BtnGameActivity");
            Assert.Equal("001001", Shown(w, panels));
            Click(w, "BtnGonggao");
            Assert.Equal("100100", Shown(w, panels));

            Click(w, "BtnClose");
            Step();
            // Close plays GonggaoClose first, so one step later the window still exists; it is
            // gone within a wait limit of 30.
            Assert.True(w != null && w.GetComponent<Animation>().IsPlaying("GonggaoClose"));
            Assert.True(Until(() => w == null, 30));
        }

        [Fact]
        public void MessageBoardListsPageByPage()
        {
            Account a = SignIn();
            a.KidNickname = "Mimi";
            // Twelve messages is more than the first page's ten rows, so a second page is needed.
            for (int i = 1; i <= 12; i++) Server.AddFeedback(a.Mobile, "msg " + i);
            GameObject w = OpenNotices();
            Transform list = Tab(w, "Liuyanban", 10);
            Transform first = Rows(list)[0];
            Assert.Equal("Mimi", Txt(first, "TxtName").text);
            // The list is newest first: the top row is the twelfth message, carrying the kid
            // nickname set on the account.
            Assert.Equal("msg 12", Txt(first, "TxtContent").text);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", Txt(first, "TxtTime").text);
            Assert.NotNull(first.Find("Head").GetComponent<RawImage>().texture);

            // Dragging past the end asks for page 2, and the model holds all 12 once that page
            // arrives.
            DragToEnd(w, "Liuyanban/Scroll");
            Assert.True(Until(() => CSingleton<LiuyanbanModel>.Instance.m_listLiuyanban.Count == 12), Log());
            Assert.Contains(Server.Requests, r => r.Path.EndsWith("/api/feedback/lists") && r.Get("page") == "2");
            Step();
            DragToEnd(w, "Liuyanban/Scroll");
            Assert.Equal(12, Rows(list).Count);
            // After the list updates, 12 rows show, and the last is the oldest message.
            Assert.Equal("msg 1", Txt(Rows(list)[11], "TxtContent").text);
        }

        [Fact]
        public void MessageIsFilteredPostedAndListedAndAnEmptyOneOnlyReminds()
        {
            SignIn();
            GameObject w = OpenNotices();
            Click(w, "BtnLiuyanban");
            Step();
            Click(w, "Liuyanban/BtnWoyaoliuyan");
            Assert.True(w.transform.Find("liuyanobj").gameObject.activeSelf);
            // Sending an empty message only shows a reminder.
            Click(w, "liuyanobj/BtnSend");
            Step();
            GameObject reminder = Window("UIReminder");
            Assert.Equal("请输入内容！", Txt(reminder, "BG/Texts/Message").text);
            Click(reminder, "BG/BtnReturn");

            // Setting the text directly skips typing; sixteen steps pass before the send.
            w.transform.Find("liuyanobj/InputLiuyan").GetComponent<InputField>().text = "你是笨蛋吗";
            Step(16);
            Click(w, "liuyanobj/BtnSend");
            // Send hides the panel at once, and the posted row arrives later.
            Assert.False(w.transform.Find("liuyanobj").gameObject.activeSelf);
            Transform list = w.transform.Find("Liuyanban/Scroll/Content");
            Assert.True(Until(() => Rows(list).Count == 1), Log());
            // Two characters come back masked with asterisks, and the request already carries the
            // masked text, so the filter runs before sending; title goes as 1.
            Assert.Equal("你是**吗", Txt(Rows(list)[0], "TxtContent").text);
            ServerRequest sent = Server.Requests.Single(r => r.Path.EndsWith("/api/feedback/create"));
            Assert.Equal("你是**吗", sent.Get("content"));
            Assert.Equal("1", sent.Get("title"));
        }

        [Fact]
        public void ActivityShowsTheModelsActivityAndBannerAndJoinAfterAFreeDrawingLeftByReturnShowsOnlyThePhoneScreen()
        {
            SignIn();
            StartGame();
            Click(Window("UIMainScene"), "BtnCenterCity");
            Assert.True(Until(() => Window("UIyouyouhuayuan") != null && Window("UIInterim") == null), Log());
            Click(Window("UIyouyouhuayuan"), "BtnZiyouhua");
            Assert.True(Until(() => DrawGameUI.instance != null), Log());
            Assert.True(Until(() => !GameObject.Find("YindaoAudio").GetComponent<AudioSource>().isPlaying));
            // The free drawing is left through Return and its confirmation, and the test's name
            // ties the join's outcome to this exit.
            Click(DrawGameUI.instance.gameObject, "BtnReturn");
            Click(DrawGameUI.instance.gameObject, "ReturnAttention/BtnSure");
            Assert.True(Until(() => Window("UIyouyouhuayuan") != null && Window("UIInterim") == null), Log());
            Step();
            Click(Window("UIyouyouhuayuan"), "BtnBack");
            // The game is already running, so OpenNotices skips StartGame.
            GameObject w = OpenNotices(false);
            Transform item = Rows(Tab(w, "GameActivity", 1))[0];
            Assert.StartsWith("本次活动为期", Txt(item, "TxtIntroduce").text);
            // The row's head image is the same texture object the activity component holds.
            Assert.Same(w.GetComponentInChildren<UIGameActivity>(true).huodongHead, item.Find("ImgHead").GetComponent<RawImage>().texture);
            Assert.NotNull(item.Find("ImgTextbg").GetComponent<RawImage>().texture);

            RawImage banner = w.transform.Find("GameActivity/Banner/Image").GetComponent<RawImage>();
            Assert.True(Until(() => banner.gameObject.activeSelf), Log());
            // The banner shows once its image has loaded from the activity image request, and that
            // image has width 2.
            Assert.Equal(2, banner.texture.width);
            Assert.Contains(Server.Requests, r => r.Host == "www.melrovik.net" && r.Path == "/Activity/act_3.png");

            // An empty path clicks the row itself, which opens the Introduce panel.
            Click(item.gameObject, "");
            Assert.True(w.transform.Find("GameActivity/Introduce").gameObject.activeSelf);
            Click(w, "GameActivity/Introduce/BtnJoin");
            Assert.NotNull(Window("UILoading"));
            Assert.True(Until(() => DrawGameUI.instance != null), Log());
            Step();
            // After joining, only the first of the drawing scene roots exists.
            Assert.Equal(new[] { true, false, false, false }, GamePlayer.DrawingScenes.Roots.Select(n => GameObject.Find(n) != null));
        }

        [Fact]
        public void ServiceShowsContactsAndQuestionsAndClosesToReception()
        {
            SignIn();
            StartGame();
            // OpenWindow goes through UIInterim, hence the wait for both the window and the
            // transition's end.
            CSingleton<UIManager>.Instance.OpenWindow("UI/UIyishiting");
            Assert.True(Until(() => Window("UIyishiting") != null && Window("UIInterim") == null), Log());
            Step();
            Click(Window("UIyishiting"), "BtnKefu");
            Assert.True(Until(() => Window("UIkefu") != null && Window("UIInterim") == null), Log());
            Step();
            GameObject w = Window("UIkefu");
            CKefu k = KefuModel.Instance.GetData();
            // The four contact texts show KefuModel's data in this order.
            Assert.Equal(new[] { k.phoneNum, k.qqNum, k.emailAddress, k.weixin },
                new[] { "TxtPhone", "TxtQQ", "TxtEmail", "TxtWeixin" }.Select(t => Txt(w, "lianxiwomen/" + t).text));
            string[] panels = { "lianxiwomen", "changjianwenti" };
            Assert.Equal("10", Shown(w, panels));
            Click(w, "BtnChangjianwenti");
            Assert.Equal("01", Shown(w, panels));
            Assert.Equal(k.question, Txt(w, "changjianwenti/TxtQuestion").text);
            // After the switch, the contact button is white and the questions button is tinted
            // 0.8, 0.8, 1.
            Assert.Equal(Color.white, w.transform.Find("BtnLianxiwomen").GetComponent<Image>().color);
            Assert.Equal(new Color(0.8f, 0.8f, 1), w.transform.Find("BtnChangjianwenti").GetComponent<Image>().color);
            Click(w, "BtnLianxiwomen");
            Assert.Equal("10", Shown(w, panels));
            Click(w, "BtnClose");
            // The wait needs the service window destroyed and the reception window present.
            Assert.True(Until(() => w == null && Window("UIyishiting") != null), Log());
        }

        /// <summary>The main window's notice button, as a signed-in user taps it.</summary>
        GameObject OpenNotices(bool start = true)
        {
            // Pass false when the game is already running. The wait also covers a transition still
            // in progress.
            if (start) StartGame();
            Assert.True(Until(() => Window("UIMainScene") != null && Window("UIInterim") == null), Log());
            Step();
            Click(Window("UIMainScene"), "BtnGonggao");
            GameObject w = Window("UIgonggao");
            Assert.NotNull(w);
            Step();
            return w;
        }

        static Text Txt(GameObject w, string path) { return Txt(w.transform, path); }
        /// <summary>
        /// A missing path makes Find return null and GetComponent throw, which fails the test at
        /// that point.
        /// </summary>
        static Text Txt(Transform t, string path) { return t.Find(path).GetComponent<Text>(); }

        /// <summary>1 for each object shown, 0 for each hidden.</summary>
        static string Shown(GameObject w, params string[] paths)
        {
            // For three paths where only the second is active, the result is 010.
            return string.Concat(paths.Select(p => w.transform.Find(p).gameObject.activeSelf ? "1" : "0"));
        }

        /// <summary>Opens a tab and waits until its list shows the rows; returns the list.</summary>
        static Transform Tab(GameObject w, string tab, int rows)
        {
            // Tab buttons are named Btn plus the tab, and each tab's list lives at
            // tab/Scroll/Content.
            Click(w, "Btn" + tab);
            Transform list = w.transform.Find(tab + "/Scroll/Content");
            Assert.True(Until(() => Rows(list).Count == rows), Log());
            return list;
        }

        /// <summary>The rows a list shows, in order (the hidden template left out).</summary>
        static List<Transform> Rows(Transform content)
        {
            // The template named Item and inactive rows are left out.
            return content.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name != "Item").ToList();
        }

        /// <summary>A finger drags the list up past its end and lets go.</summary>
        static void DragToEnd(GameObject w, string scroll)
        {
            GameObject go = w.transform.Find(scroll).gameObject;
            // An upward delta of 3000 goes far past any list end. The three events go in the order
            // a real drag sends them, and the step lets the list react.
            PointerEventData e = new PointerEventData(null) { button = PointerEventData.InputButton.Left, delta = new Vector2(0, 3000) };
            ExecuteEvents.Execute(go, e, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.endDragHandler);
            Step();
        }
    }
}
