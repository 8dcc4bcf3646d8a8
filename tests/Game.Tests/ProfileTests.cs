using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The profile window UIgerenxinxi (VIP days, avatar choice) and the request layer's failure paths.</summary>
    public class ProfileTests : World
    {
        const string G = "Background/";

        [Fact]
        public void UserButtonShowsNameIdHeadSexAndTheVipDaysLeft()
        {
            Account a = SignedIn();
            a.KidNickname = "豆豆";
            a.KidGender = 1;
            long expire = Server.Now + 3 * 86400 + 36000;
            Server.GrantPackage(a.Mobile, "VIP_YEAR", "VIP", expire);
            StartGame();
            GameObject g = OpenProfile();
            Assert.True(Until(() => g.transform.Find(G + "VIP").gameObject.activeSelf), Log());

            Assert.Equal("豆豆", g.transform.Find(G + "TxtName").GetComponent<Text>().text);
            Assert.Equal("ID: " + a.UserId, g.transform.Find(G + "TxtID").GetComponent<Text>().text);
            Assert.Equal("1", g.transform.Find(G + "BtnHead").GetComponent<RawImage>().texture.name);
            Assert.Equal("1", g.transform.Find(G + "ImgSex").GetComponent<Image>().sprite.name);
            Assert.Equal("剩余3天", g.transform.Find(G + "VIP/TxtTime").GetComponent<Text>().text);
            Assert.Equal(expire, PlayerPrefs.GetInt("PayingPoint_VIP"));
        }

        [Fact]
        public void VipIsRefusedWhenTheDeviceClockIsOffTheServersByMoreThanADay()
        {
            Account a = SignedIn();
            Server.GrantPackage(a.Mobile, "VIP_YEAR", "VIP", Server.Now + 30 * 86400);
            Server.ClockOffsetSeconds = 2 * 86400;
            StartGame();
            GameObject g = OpenProfile();
            Assert.True(Until(() => Server.Requests.Count(r => r.Path.EndsWith("/api/package")) == 2 && Window("UIReminder") != null), Log());
            Step();

            Assert.Equal("系统时间异常！", Window("UIReminder").transform.Find("BG/Texts/Message").GetComponent<Text>().text);
            Assert.False(g.transform.Find(G + "VIP").gameObject.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("PayingPoint_VIP"));
            Assert.Equal("没有名字的宝宝", g.transform.Find(G + "TxtName").GetComponent<Text>().text);
        }

        [Fact]
        public void ChoosingAHeadSendsItSavesItAndChangesTheMainWindowHead()
        {
            SignedIn();
            StartGame();
            GameObject g = OpenProfile();
            Click(g, G + "BtnHead");
            Step();
            Assert.True(g.transform.Find("HeadIconSelect").gameObject.activeSelf);
            Click(g, "HeadIconSelect/Heads/2");
            Assert.Equal("2", g.transform.Find("HeadIconSelect/Xianshi").GetComponent<RawImage>().texture.name);
            Click(g, "HeadIconSelect/BtnSure");
            Assert.True(Until(() => Server.Requests.Any(r => r.Path.EndsWith("/api/account/setAvatar"))), Log());

            Assert.Equal("2", Server.Requests.Last(r => r.Path.EndsWith("/api/account/setAvatar")).Form["avatar"]);
            Assert.Equal("2", PlayerPrefs.GetString("SetHeadId"));
            Assert.Equal("2", Window("UIMainScene").transform.Find("BtnUser/HeadIcon").GetComponent<RawImage>().texture.name);
            Assert.Equal("2", g.transform.Find(G + "BtnHead").GetComponent<RawImage>().texture.name);
            Assert.False(g.transform.Find("HeadIconSelect").gameObject.activeSelf);
        }

        [Fact]
        public void AnExpiredTokenOpensTheLoginPromptAndATransportFailureFiresNetWorkError()
        {
            int errors = 0;
            RMetaEventHandler count = e => errors++;
            EventCore.addRMetaEventListener("NetWorkError", count);
            try
            {
                PlayerPrefs.SetString("Token", "expired");
                StartGame();
                Assert.True(Until(() => Window("UItishidenglu") != null), Log());
                Assert.Equal(1, errors);
                Assert.Null(Window("UIReminder"));

                Server.Dispose();
                Step(16);
                Click(Window("UIMainScene"), "BtnUser");
                Assert.True(Until(() => Window("UIReminder") != null), Log());
                Step();
                Assert.Equal("网络错误！", Window("UIReminder").transform.Find("BG/Texts/Message").GetComponent<Text>().text);
                Assert.Equal(2, errors);
                Assert.Null(Window("UIgerenxinxi"));
            }
            finally
            {
                EventCore.removeRMetaEventListener("NetWorkError", count);
            }
        }

        Account SignedIn()
        {
            Account a = Server.AddAccount("13700000003", "secret1");
            PlayerPrefs.SetString("Token", Server.TokenFor(a.Mobile));
            return a;
        }

        static GameObject OpenProfile()
        {
            Step(16);
            Click(Window("UIMainScene"), "BtnUser");
            Assert.True(Until(() => Window("UIgerenxinxi") != null), Log());
            Step();
            return Window("UIgerenxinxi");
        }
    }
}
