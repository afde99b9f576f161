/*
 * Plays two players against one test server. The game under test logs in as a returning guest,
 * while the other player is driven by raw JSON posts to the same server URL. The server is started
 * on the first GuestStart and kept in the static s_Url for the rest of the class. Each test
 * instance gets a fresh engine and its own data directory. GuestStart must run first in every
 * test, because Other, Message and FetchUserInfo all post to, or wait on, the URL it sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using Garvibex.UI;
using PelviRio.UI;
using SimpleJson;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using static Garvibex.Tests.TestScreen;

namespace Garvibex.Tests
{
    // Two players on one server: the game is player A, the other player's side is plain HTTP.
    public class SocialJobTests : IDisposable
    {
        /// <summary>
        /// Path prefix of the GameUIManager canvas, under which the notice, wanted and week battle
        /// panels are looked up.
        /// </summary>
        private const string Canvas = "GameManager/GameUIManager/Canvas/";
        /// <summary>
        /// Shared by every test of this class and never cleared here, so both tests talk to one
        /// server and see the players the other test left on it.
        /// </summary>
        private static string s_Url;
        /// <summary>
        /// A new GUID per test instance keeps each test's saved player files apart.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "garvibex-social-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Engine.Reset();
            // Removes this test's data directory with everything the game saved into it.
            Directory.Delete(m_Dir, true);
        }

        private static UserInfoData Info
        {
            get { return UserDataManager.Instance.UserInfoData; }
        }

        // A returning guest in the World, with its UDID from the stand-in server.
        private WorldMainPanel GuestStart()
        {
            Engine.Reset(1);
            // The server is started only on the first call; later calls reuse it together with its
            // stored players, friends and scores.
            if (s_Url == null)
            {
                s_Url = TestServer.Start();
            }
            // The URL is set as an environment variable before the scene loads, and again on
            // NetworkManager for the game server type once init is done.
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", s_Url);
            Engine.PersistentDataPath = m_Dir;
            Engine.LoadScene(Engine.StartScene);
            Assert.True(RunUntil(() => GameManager.Instance.InitOk));
            PelviRio.NetworkManager.Instance.SetServerURL(PelviRio.ServerType.Game, s_Url);
            Engine.RunFrames(60);
            // The start tutorial is complete and all levels are passed before the login, so the
            // guest lands in the World rather than in the demo battle
            // (StartTests.FirstTimeGuestGoesToTheDemoLevel shows the other path).
            Info.CompleteTutorial((int)TutorialType.StartGame);
            UserDataManager.Instance.UserLevelData.PassAllLevel();
            Find<Scene0Manager>("Scene0Manager").GuestLoginButtonClick();
            Assert.True(RunUntil(() => Engine.Find("WorldMain/WorldMainPanel") != null));
            // The UDID arrives with the fetched user info; the tests address this player by
            // Info.UDID, so they must not go on before it and the server time are present.
            FetchUserInfo();
            Assert.True(RunUntil(() => Info.HadUDID() && TimeManager.Instance.HadServerTime()));
            Engine.RunFrames(30);
            return Find<WorldMainPanel>("WorldMain/WorldMainPanel");
        }

        // Back from the background the game fetches its user info.
        private static void FetchUserInfo()
        {
            // Pausing and resuming triggers the fetch, and the 60 frames give its reply time to be
            // applied.
            Engine.Pause(true);
            Engine.Pause(false);
            Engine.RunFrames(60);
        }

        // The other player's command, as JSON.
        private static JsonObject Other(string cmd, string json)
        {
            using (HttpClient http = new HttpClient())
            {
                // Blocks on Result so the other player's request has finished before the test goes
                // on. The reply is cast to a JSON object, so a reply that is an array or a plain
                // value throws.
                string reply = http.PostAsync(s_Url + cmd, new StringContent(json, Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result;
                return (JsonObject)SimpleJson.SimpleJson.DeserializeObject(reply);
            }
        }

        private static void Message(string from, string type, int arg, string to)
        {
            // Builds the JSON by concatenation, with the sender always named Bee and icon index 2.
            // For example, Message("bee", "SendEnergyNotice", 3, udid) posts NoticeArg 3 and
            // NoticeType "SendEnergyNotice" with SendFriends holding only udid.
            Other("sendfriendsmessage", "{\"UDID\":\"" + from + "\",\"Name\":\"Bee\",\"IconIndex\":2,\"NoticeArg\":" + arg + ",\"NoticeType\":\"" + type + "\",\"SendFriends\":[\"" + to + "\"]}");
        }

        private static void Answer(SystemNoticePanel panel, NoticeType tab, int arg)
        {
            // Switches to the tab of the given notice type and accepts its first row.
            panel.ToggleClick((int)tab);
            // The row reads type, argument and sender UDID, e.g. "RequestUnLockNotice 4 bee" for
            // the unlock request with argument 4.
            Assert.Equal(tab + " " + arg + " bee", TextOf(panel.m_Gird.Items[0], "Text"));
            ((NoticeItem)panel.m_Gird.Items[0]).OnOkButtonClick();
        }

        [Fact]
        public void FriendRequestsAndMessagesArriveOnceAndTheAnswersGoBack()
        {
            WorldMainPanel world = GuestStart();
            // The notice box is open before any message exists, so the checks below see it refresh
            // while it is shown.
            world.OnNoticeButtonClick();
            SystemNoticePanel panel = Find<SystemNoticePanel>(Canvas + "SystemNoticePanel");
            // Bee asks to be a friend and sends three messages to this player's UDID, all before
            // this side fetches again.
            Other("addfriend", "{\"UDID\":\"bee\",\"FriendUDID\":\"" + Info.UDID + "\"}");
            Message("bee", "RequestEnergyNotice", 0, Info.UDID);
            Message("bee", "RequestUnLockNotice", 4, Info.UDID);
            Message("bee", "SendEnergyNotice", 3, Info.UDID);

            // The open box refreshes as the messages come in.
            panel.ToggleClick((int)NoticeType.AddFriendNotice);
            FetchUserInfo();
            // Only the friend-request tab is selected, so a single row means Bee's request arrived
            // once.
            Assert.True(RunUntil(() => panel.m_Gird.Items.Count == 1));
            Assert.True(world.m_InfoButtons[0].transform.Find("NewMask").gameObject.activeSelf);
            // Baseline of the energy item. Accepting the SendEnergyNotice with argument 3 must
            // raise it by exactly one, not three.
            int energy = UserDataManager.Instance.UserPackageData.GetItemCount(GameUtility.SmEnergyItem);
            Answer(panel, NoticeType.AddFriendNotice, 0);
            Answer(panel, NoticeType.RequestEnergyNotice, 0);
            Answer(panel, NoticeType.RequestUnLockNotice, 4);
            Answer(panel, NoticeType.SendEnergyNotice, 3);
            panel.OnExitButtonClick();
            Assert.True(Info.IsFriend("bee"));
            Assert.Equal(energy + 1, UserDataManager.Instance.UserPackageData.GetItemCount(GameUtility.SmEnergyItem));
            // The energy gift goes once, however often the box is closed.
            world.OnNoticeButtonClick();
            panel.OnExitButtonClick();
            // Two closes of the box must still give exactly two successful sendfriendsmessage
            // replies in the log.
            Assert.True(RunUntil(() => Engine.Log.FindAll(line => line.Contains("Respond sendfriendsmessage code:RespondSuccess")).Count == 2));
            // The 300-frame RunUntil must time out without a third reply, so the gift is not sent
            // again on the second close.
            Assert.False(RunUntil(() => Engine.Log.FindAll(line => line.Contains("Respond sendfriendsmessage code:RespondSuccess")).Count == 3, 300));

            // The other side gets the answers once; this side's box stays empty on the next fetch.
            JsonArray answers = (JsonArray)Other("fetchuserinfo", "{\"UDID\":\"bee\"}")["Notices"];
            // Bee's side holds exactly these two notices, in this order. The friend request and
            // the energy request itself get no notice of their own back.
            Assert.Equal(new[] { "RespondUnLockNotice 4", "SendEnergyNotice 3" }, answers.ConvertAll(n => ((JsonObject)n)["NoticeType"] + " " + ((JsonObject)n)["NoticeArg"]));
            // A second fetch on Bee's side returns no notices, so each fetch drains what it
            // returned.
            Assert.Empty((JsonArray)Other("fetchuserinfo", "{\"UDID\":\"bee\"}")["Notices"]);
            FetchUserInfo();
            // After a fresh fetch this side has no new friend notice left, so the info button's
            // badge is off as well.
            Assert.False(UserDataManager.Instance.UserNoticeBoxData.HadNewFriendNotice());
            Assert.False(world.m_InfoButtons[0].transform.Find("NewMask").gameObject.activeSelf);
        }

        [Fact]
        public void RankPanelsAskForTheFriendsAndTheWorldScoresWithNames()
        {
            WorldMainPanel world = GuestStart();
            // The add link makes wasp a friend of this player.
            PlatFormManager.Instance.OnOpenAppWithUrl("garvibex://add?udid=wasp");
            // The recipient does not matter here; the friend row later reads "Bee", the Name sent
            // in this message for wasp.
            Message("wasp", "RequestEnergyNotice", 0, "nobody");
            Other("updatewantedscore", "{\"UDID\":\"wasp\",\"Score\":\"700\"}");
            Info.CheckWeekBattleReward(new List<int>(), new List<int>()); // this week's board, as the panel sets it
            // Posted under this player's current board id, which CheckWeekBattleReward has just
            // set, so the score lands on the board the week battle panel reads.
            Other("updateweekbattlescore", "{\"UDID\":\"wasp\",\"Score\":\"300\",\"WeekBattleRankId\":\"" + Info.WeekBattleRankId + "\"}");

            world.OnWantedButtonClick();
            RankPanel rank = Find<RankPanel>(Canvas + "WantedPanel/RankPanel");
            // The loading image is up right after opening, and the wait ends once the reply has
            // filled the list.
            Assert.True(rank.m_LoadingImage.activeSelf);
            Assert.True(RunUntil(() => !rank.m_LoadingImage.activeSelf));
            // Friends tab: wasp as Bee with 700 first, then a row with an empty name and score 0.
            Assert.Equal(new[] { "Bee 700", " 0" }, rank.m_Gird.Items.ConvertAll(i => TextOf(i, "FriendName") + " " + TextOf(i, "FriendScore")));
            // The world tab lists wasp first as well, from the same server scores.
            rank.ToggleClick((int)RankType.World);
            Assert.Equal("Bee 700", TextOf(rank.m_Gird.Items[0], "FriendName") + " " + TextOf(rank.m_Gird.Items[0], "FriendScore"));
            Find<WantedPanel>(Canvas + "WantedPanel").OnExitButtonClick();
            Engine.RunFrames(30);

            world.OnWeekBattleButtonClick();
            // One frame, so the week battle panel and its RankPanel exist before Find runs.
            Engine.RunFrames(1);
            rank = Find<RankPanel>(Canvas + "WeekBattlePanel/RankPanel");
            // Two rows once loading is done, with wasp's 300 on top.
            Assert.True(RunUntil(() => !rank.m_LoadingImage.activeSelf && rank.m_Gird.Items.Count == 2));
            Assert.Equal("Bee 300", TextOf(rank.m_Gird.Items[0], "FriendName") + " " + TextOf(rank.m_Gird.Items[0], "FriendScore"));
        }
    }
}
