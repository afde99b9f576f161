/*
 * Runs the game's mode screens end to end in the hosted engine. Each test boots the start scene
 * against the local TestServer, usually logs in as a guest who has finished the start tutorial and
 * passed every level, then calls panel handlers and checks on-screen text, saved user data and
 * server replies. Boot resets the engine and points it at a server URL that the whole test process
 * shares through a static field. GuestStart builds on Boot and waits until the game has a UDID and
 * the server time. FindSwap and Play make the board moves in battles, and each test instance keeps
 * its save under its own temp directory, which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Garvibex.Battle;
using Garvibex.Core;
using Garvibex.UI;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Garvibex.Tests.TestScreen;

namespace Garvibex.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so m_Dir differs from test to test while the
    /// static s_Url is shared by all of them.
    /// </summary>
    public class ModeJobTests : IDisposable
    {
        /// <summary>
        /// Scene paths of the three UI canvases; panel lookups append the panel's name to one of
        /// them.
        /// </summary>
        private const string Canvas = "GameManager/GameUIManager/Canvas/";
        private const string Front = "GameManager/GameUIManager/FrontCanvas/";
        private const string Higher = "GameManager/GameUIManager/HigherCanvas/";
        /// <summary>
        /// Null until the first Boot starts the server; every later Boot in the process reuses the
        /// same URL.
        /// </summary>
        private static string s_Url;
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes. Boot uses this directory as the
        /// persistent data path, and the cloud sync test makes a "second" directory inside it.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "garvibex-modes-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The engine is reset before the recursive delete, which also removes subdirectories such
        /// as the cloud sync test's "second" directory.
        /// </summary>
        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Reads the "Text" child of the message panel on the front canvas. Tests compare it with
        /// the localized string from GameUtility.GetString, so the checks do not depend on the
        /// current language.
        /// </summary>
        private static string Message()
        {
            return TextOf(Find<MessagePanel>(Front + "MessagePanel"), "Text");
        }

        /// <summary>
        /// Looked up anew on each read, so after UserDataManager.Instance.Init it returns whatever
        /// data the manager holds at that point.
        /// </summary>
        private static UserInfoData Info
        {
            get { return UserDataManager.Instance.UserInfoData; }
        }

        // The start scene, with the game pointed at the stand-in server (one for all these tests).
        private Scene0Manager Boot(Action beforeInit = null)
        {
            Engine.Reset(1);
            if (s_Url == null)
            {
                s_Url = TestServer.Start();
            }
            // The environment variable and the data path are both set before the start scene
            // loads, so the scene's initialization already sees them.
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", s_Url);
            Engine.PersistentDataPath = m_Dir;
            Engine.LoadScene(Engine.StartScene);
            // beforeInit runs after the scene loads but before the wait for InitOk, so it can act
            // while the game is still initializing. The link-friend test uses it to open a link
            // before any UDID exists.
            if (beforeInit != null)
            {
                beforeInit();
            }
            // If the wait gives up before GameManager reports InitOk, Assert.True fails the test
            // here.
            Assert.True(RunUntil(() => GameManager.Instance.InitOk));
            // The network keeps the game server's URL of its first start in this process.
            PelviRio.NetworkManager.Instance.SetServerURL(PelviRio.ServerType.Game, s_Url);
            Engine.RunFrames(60);
            return Find<Scene0Manager>("Scene0Manager");
        }

        // A returning guest goes into the World; back from the background the game fetches its
        // UDID, friends and the server's time.
        private WorldMainPanel GuestStart(Action beforeInit = null)
        {
            Scene0Manager scene0 = Boot(beforeInit);
            // Applied before the guest login button is pressed, so the login sees a player with
            // the start tutorial done and all levels passed.
            ReturningPlayer();
            scene0.GuestLoginButtonClick();
            Assert.True(RunUntil(() => Engine.Find("WorldMain/WorldMainPanel") != null));
            // The pause and resume come only after World is open. The wait below needs both the
            // UDID and the server time, because later checks match rank rows against Info.UDID and
            // shift daily counters through TimeManager.
            Engine.Pause(true);
            Engine.Pause(false);
            Assert.True(RunUntil(() => Info.HadUDID() && TimeManager.Instance.HadServerTime()));
            Engine.RunFrames(30);
            return Find<WorldMainPanel>("WorldMain/WorldMainPanel");
        }

        private static void ReturningPlayer()
        {
            Info.CompleteTutorial((int)TutorialType.StartGame);
            UserDataManager.Instance.UserLevelData.PassAllLevel();
        }

        /// <summary>
        /// Matches any log line containing the text anywhere in the line, including lines logged
        /// earlier in the same test.
        /// </summary>
        private static bool Logged(string text)
        {
            return Engine.Log.Exists(line => line.Contains(text));
        }

        private static BattleMain InBattle()
        {
            // The battle counts as started only once a BattleMain exists and its pan scene's state
            // machine is in state 1. Play uses the same state, together with PanStage.Running, to
            // decide that the board is ready for the next swipe.
            Assert.True(RunUntil(() => Object.FindObjectOfType<BattleMain>() != null && Object.FindObjectOfType<BattleMain>().PanScene.Fsm.CurrentStateID == 1));
            return Object.FindObjectOfType<BattleMain>();
        }

        // The player's eye on the board: a swap that lines blocks up, a warrior's first.
        private static Coordinate[] FindSwap(CoreBlockPan pan)
        {
            // Tries every pair of neighbouring cells on the board, then restores it. Stepping only
            // by (1,0) and (0,1) visits each pair once: for a = (2,3), b is (3,3) and then (2,4).
            Coordinate[] found = null;
            foreach (Coordinate a in pan.ValidCoords)
            {
                foreach (Coordinate step in new[] { new Coordinate(1, 0), new Coordinate(0, 1) })
                {
                    Coordinate b = a + step;
                    // Pairs where either cell lies off the board or cannot be switched are skipped
                    // before any trial swap is made.
                    if (!pan.ValidCoords.Contains(b) || !pan.CanSwitch(a) || !pan.CanSwitch(b))
                    {
                        continue;
                    }
                    // The pair is swapped, CanSwitchThenMatch is checked on the swapped blocks,
                    // and the second SwitchTwoBlock swaps them back. This leaves the board exactly
                    // as it was whatever the result.
                    pan.SwitchTwoBlock(pan[a], pan[b]);
                    bool match = pan.CanSwitchThenMatch(pan[b], pan[a]);
                    pan.SwitchTwoBlock(pan[a], pan[b]);
                    // A matching swap that involves a block with ID 140001 is returned at once.
                    // Any other matching swap is only kept as a fallback.
                    if (match && (pan[a].ID == 140001 || pan[b].ID == 140001))
                    {
                        return new[] { a, b };
                    }
                    // The found == null test keeps the first match seen, so later matches do not
                    // replace it. If no pair matches, the method returns null.
                    found = match && found == null ? new[] { a, b } : found;
                }
            }
            return found;
        }

        // Swipes until the moves run out or the end panel opens; then gives up when offered more.
        private static void Play(BattleMain main, Func<bool> ended)
        {
            // Each pass makes one swipe. The loop stops once the ended check is true or BattleTurn
            // reaches 0.
            while (!ended() && main.BattleTurn > 0)
            {
                Coordinate[] swap = FindSwap(main.PanScene.Pan);
                GameObject block = main.PanScene[swap[0]].gameObject;
                Engine.Pointer("down", block, Vector2.zero);
                // The drag is the unit step between the two cells times 40. A swap from (2,3) to
                // (3,3) drags by (40,0), and one from (2,3) to (2,4) drags by (0,40).
                Engine.Pointer("drag", block, new Vector2(swap[1].x - swap[0].x, swap[1].y - swap[0].y) * 40f);
                Engine.Pointer("up", block, Vector2.zero);
                // Waits until the battle ends or the board is back in state 1 and running, with
                // 900 as the limit. The result is not asserted, so a slow board just gets the next
                // swipe attempt.
                RunUntil(() => ended() || (main.PanScene.Fsm.CurrentStateID == 1 && main.PanScene.CurrentStage == PanStage.Running), 900);
                // The 30 extra frames run only while the battle is still going.
                Engine.RunFrames(ended() ? 0 : 30);
            }
            // Once the moves are used up, the 120 frames give the offer of extra moves time to
            // appear. If the end panel is still not shown, leaving the add-move panel declines the
            // offer.
            Engine.RunFrames(120);
            if (!ended())
            {
                main.AddMovePanel.ExitButtonClick();
            }
            Assert.True(RunUntil(ended, 300));
        }

        [Fact]
        public void WantedBattleWonSendsTheScoreAndGivesEachEnemysFirstDrop()
        {
            WorldMainPanel world = GuestStart();
            world.OnWantedButtonClick();
            Engine.RunFrames(30);
            WantedPanel wanted = Find<WantedPanel>(Canvas + "WantedPanel");
            // "2/2" means all of today's tries are still left before the first start.
            Assert.Equal("2/2", TextOf(wanted, "CanStartTimeText"));
            // Read before the battle; after the win, WantedBeatIndex is expected to be one less
            // than this count.
            int open = GameManager.Instance.CurrentLevelData.GetWantedCanPlayEnemyCount();
            int coin = UserDataManager.Instance.UserCurrencyData.Coin;

            wanted.OnStartButtonClick();
            BattleMain main = InBattle();
            WantedEndPanel end = null;
            // The ended check stores the panel it finds in end as a side effect, so the score and
            // panel can be read after Play returns.
            Play(main, () => (end = Find<WantedEndPanel>(Front + "WantedEndPanel")) != null && end.gameObject.activeSelf);

            Assert.Equal(main.Score.ToString(), TextOf(end, "Score"));
            Assert.Equal(open - 1, Info.WantedBeatIndex);
            // One try has been used.
            Assert.Equal(1, Info.WantedStartTime);
            // The coins grow by exactly 10 + 20 = 30 over the value read before the battle.
            Assert.Equal(coin + 10 + 20, UserDataManager.Instance.UserCurrencyData.Coin);
            // The rank list arrives from the server later, so the test waits for it before looking
            // for the player's own row.
            Assert.True(RunUntil(() => Info.GetWantedRank() != null));
            Assert.Contains(Info.GetWantedRank(), s => s.UDID == Info.UDID && s.Score == main.Score.ToString());

            // The best score is in the save: the data read again at a restart holds it.
            UserDataManager.Instance.Init();
            Assert.Equal(main.Score, Info.WantedScore);
        }

        [Fact]
        public void WantedTriesRunOutThenOneIsBoughtThenNoMoreUntilTheNextDay()
        {
            WorldMainPanel world = GuestStart();
            UserDataManager.Instance.AddCash(1000);
            // Setting the used tries to the daily allowance leaves none, so the counter shows a
            // red 0 before "/2".
            Info.WantedStartTime = GameConfigDataManager.Instance.WantedCanPlayTime;
            world.OnWantedButtonClick();
            Engine.RunFrames(30);
            WantedPanel wanted = Find<WantedPanel>(Canvas + "WantedPanel");
            Assert.Equal("<color=#FF3030>0</color>/2", TextOf(wanted, "CanStartTimeText"));

            wanted.OnStartButtonClick();
            Engine.RunFrames(10);
            // With no tries left, starting opens the buy panel, and buying goes straight into the
            // battle. The used-try count stays at the allowance while the purchase count becomes
            // 1.
            Find<BuyTimePanel>(Higher + "BuyTimePanel").OnBuyButtonClick();
            InBattle();
            Assert.Equal(GameConfigDataManager.Instance.WantedCanPlayTime, Info.WantedStartTime);
            Assert.Equal(1, Info.WantedBuyTime);

            LevelManager.Instance.LoadLevel(Level.World);
            Assert.True(RunUntil(() => Engine.Find("WorldMain/WorldMainPanel") != null));
            Find<WorldMainPanel>("WorldMain/WorldMainPanel").OnWantedButtonClick();
            Engine.RunFrames(30);
            // A second start the same day, after the one purchase, only shows the
            // no-more-purchases message, and the game stays in World.
            Find<WantedPanel>(Canvas + "WantedPanel").OnStartButtonClick();
            Engine.RunFrames(10);
            Assert.Equal(GameUtility.GetString(StringType.HighLevel_NoBuyTime), Message());
            Assert.Equal("World", Engine.Scene);

            // The next day brings the tries and the purchase back.
            TimeManager.Instance.DebugTime += 24 * 3600;
            Assert.Equal(new[] { 0, 0 }, new[] { Info.WantedStartTime, Info.WantedBuyTime });
        }

        [Fact]
        public void WeekBattleScoreGoesToTheServerAndTheDailyRewardIsTakenOnce()
        {
            WorldMainPanel world = GuestStart();
            world.OnWeekBattleButtonClick();
            Engine.RunFrames(30);
            WeekBattlePanel week = Find<WeekBattlePanel>(Canvas + "WeekBattlePanel");
            // Both of today's week-battle tries are available before the start.
            Assert.Equal("2/2", TextOf(week, "CanStartTimeText"));

            int before = UserDataManager.Instance.UserCurrencyData.Cash;
            week.OnStartButtonClick();
            BattleMain main = InBattle();
            WeekBattleEndPanel end = null;
            Play(main, () => (end = Find<WeekBattleEndPanel>(Front + "WeekBattleEndPanel")) != null && end.gameObject.activeSelf);
            // The battle must reach a score of at least 100; the saved week score equals the
            // battle's score.
            Assert.True(main.Score >= 100);
            Assert.Equal(main.Score, Info.WeekBattleWeekScore);
            // The cash the end panel shows is given; the score goes to this week's board.
            Assert.NotEqual("0", TextOf(end, "RewardCoin"));
            Assert.Equal(before + int.Parse(TextOf(end, "RewardCoin")), UserDataManager.Instance.UserCurrencyData.Cash);
            // Monday of the current week, found from the day of week. Wednesday gives (3 + 6) % 7
            // = 2 days back, Sunday gives (0 + 6) % 7 = 6 days back, and Monday gives 0.
            DateTime monday = TimeManager.Instance.GetTimeNow().Date.AddDays(-(((int)TimeManager.Instance.GetTimeNow().DayOfWeek + 6) % 7));
            // The rank id is that Monday written as a yyyyMMdd number, so every day of one week
            // maps to the same board.
            Assert.Equal(int.Parse(monday.ToString("yyyyMMdd")), Info.WeekBattleRankId);
            Assert.True(RunUntil(() => Info.GetWeekBattleRank() != null));
            Assert.Contains(Info.GetWeekBattleRank(), s => s.UDID == Info.UDID && s.Score == main.Score.ToString());

            end.OnExitButtonClick();
            // Leaving the end panel returns to World with the week-battle panel open again. The
            // test then looks the panel up afresh and reads its daily reward list.
            Assert.True(RunUntil(() => Engine.Find(Canvas + "WeekBattlePanel") != null && Engine.Find(Canvas + "WeekBattlePanel").activeSelf && Engine.Scene == "World"));
            Engine.RunFrames(30);
            week = Find<WeekBattlePanel>(Canvas + "WeekBattlePanel");
            WeekBattleItem daily = week.m_DailyGird.Items[0] as WeekBattleItem;
            int cash = UserDataManager.Instance.UserCurrencyData.Cash;
            // Two clicks on the first daily reward raise cash by 500 only once, which shows the
            // reward cannot be taken twice.
            daily.OnClick();
            daily.OnClick();
            Assert.Equal(cash + 500, UserDataManager.Instance.UserCurrencyData.Cash);
        }

        [Fact]
        public void WeekBattleOfflineAsksForTheNetworkAndWantedBeforeItsLevelIsLocked()
        {
            // Unlike GuestStart, this login has no pause and resume and no wait for the UDID or
            // server time. In this state the week-battle button shows the need-network message,
            // and its panel stays closed.
            Scene0Manager scene0 = Boot();
            ReturningPlayer();
            scene0.GuestLoginButtonClick();
            Assert.True(RunUntil(() => Engine.Find("WorldMain/WorldMainPanel") != null));

            Find<WorldMainPanel>("WorldMain/WorldMainPanel").OnWeekBattleButtonClick();
            Engine.RunFrames(10);

            Assert.Equal(GameUtility.GetString(StringType.NeedNetWork), Message());
            Assert.False(Engine.Find(Canvas + "WeekBattlePanel") != null && Engine.Find(Canvas + "WeekBattlePanel").activeSelf);

            // After ResetLevel(1), the wanted mode is locked. Its tip is the unlock message
            // formatted with 2.
            UserDataManager.Instance.UserLevelData.ResetLevel(1);
            Find<WorldMainPanel>("WorldMain/WorldMainPanel").OnWantedButtonClick();
            Engine.RunFrames(10);
            Assert.Equal(string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip), 2), Message());
        }

        [Fact]
        public void RankListsTheFriendsAndTheWorldFromTheServersReply()
        {
            WorldMainPanel world = GuestStart();
            PlatFormManager.Instance.OnOpenAppWithUrl("garvibex://add?udid=rank-friend");
            // The friend is in before the score goes out, so the rank reply finds it.
            Assert.True(RunUntil(() => Info.IsFriend("rank-friend")));
            // Sends a wanted score of 900 under the friend's UDID, and the friend is already in
            // the friend list at that point. The rank refresh event marks the reply.
            UpdateWantedScoreCmd other = new UpdateWantedScoreCmd();
            other.UDID = "rank-friend";
            other.Score = "900";
            bool ranked = false;
            PelviRio.Singleton<EventSystem>.Instance.RefreshRankHandler += (sender, arg) => ranked = true;
            PelviRio.NetworkManager.Instance.Send(other);
            // Its reply carries the rank (reading the rank before it would ask for one itself).
            Assert.True(RunUntil(() => ranked));
            world.OnWantedButtonClick();
            Engine.RunFrames(30);
            RankPanel rank = Find<RankPanel>(Canvas + "WantedPanel/RankPanel");

            // The friend tab lists the friend's 900 first, then the player's own 0.
            Assert.Equal(new[] { "900", "0" }, rank.m_Gird.Items.ConvertAll(i => TextOf(i, "FriendScore")));
            Assert.Equal("ID:rank-friend", TextOf(rank.m_Gird.Items[0], "ID"));
            // The world tab shows the friend and then the player, in the order of the server's
            // rank reply.
            rank.ToggleClick((int)RankType.World);
            Assert.Equal(new[] { "ID:rank-friend", "ID:" + Info.UDID }, rank.m_Gird.Items.ConvertAll(i => TextOf(i, "ID")));

            // The tab goes back to friends before the network is turned off, so the next world
            // toggle is a fresh request. That request shows the no-network rank message.
            rank.ToggleClick((int)RankType.Friend);
            Engine.Reachability = NetworkReachability.NotReachable;
            rank.ToggleClick((int)RankType.World);
            Assert.Equal(GameUtility.GetString(StringType.Rank_NoNetWork), Message());
        }

        [Fact]
        public void FriendFromALinkIsAddedOnceTheDeviceHasItsUDID()
        {
            // The link is opened during initialization, before the device has a UDID. After
            // GuestStart the friend is already in the list, and the server's add-friend success
            // reply shows up in the log.
            GuestStart(() => Find<Scene0Manager>("Scene0Manager").OnOpenAppWithUrl("garvibex://add?udid=link-friend"));

            Assert.True(Info.IsFriend("link-friend"));
            Assert.True(RunUntil(() => Logged("Respond addfriend code:RespondSuccess")));
            Assert.Equal(GameUtility.GetString(StringType.WebChat_AddFriendSuccess), Message());

            // Opening a link with the player's own UDID gives the add-self tip. Opening the
            // friend's link again gives the already-a-friend tip instead of a second add.
            PlatFormManager.Instance.OnOpenAppWithUrl("garvibex://add?udid=" + Info.UDID);
            Assert.Equal(GameUtility.GetString(StringType.AddSelfTip), Message());
            PlatFormManager.Instance.OnOpenAppWithUrl("garvibex://add?udid=link-friend");
            Assert.Equal(GameUtility.GetString(StringType.AddFriendTip), Message());
        }

        /// <summary>
        /// Builds a notice from JSON with the progress equal to arg. "invalid" holds the ticks of
        /// the current game time plus the given days, so a negative day count makes a notice that
        /// has already run out.
        /// </summary>
        private static UserNoticeData Notice(NoticeType type, int arg, string from, int days)
        {
            SimpleJson.JsonObject json = new SimpleJson.JsonObject();
            json["type"] = (int)type;
            json["arg"] = arg;
            json["from"] = from;
            json["progress"] = arg;
            json["invalid"] = TimeManager.Instance.GetTimeNow().AddDays(days).Ticks;
            return new UserNoticeData(json);
        }

        /// <summary>
        /// Switches to the tab and clicks OK on its first row, so each tab's notice under test must
        /// be that tab's first row.
        /// </summary>
        private static void ClickRow(SystemNoticePanel panel, NoticeType tab)
        {
            panel.ToggleClick((int)tab);
            ((NoticeItem)panel.m_Gird.Items[0]).OnOkButtonClick();
        }

        [Fact]
        public void NoticesAreReadOrAnsweredAndAResetReturnsToTheStart()
        {
            WorldMainPanel world = GuestStart();
            UserNoticeBoxData box = UserDataManager.Instance.UserNoticeBoxData;
            UserNoticeData system = Notice(NoticeType.SystemNotice, 1, string.Empty, 3);
            box.AddNotice(system);
            // This system notice ran out a day ago; only the other one is listed when the panel
            // opens.
            box.AddNotice(Notice(NoticeType.SystemNotice, 2, string.Empty, -1));
            box.AddNotice(Notice(NoticeType.AddFriendNotice, 0, "box-friend", 3));
            box.AddNotice(Notice(NoticeType.RequestEnergyNotice, 0, "box-friend2", 3));
            box.AddNotice(Notice(NoticeType.RequestUnLockNotice, 4, "box-friend3", 3));
            // The level is reset to 2 before the reset notice is added. After the notice is
            // accepted, the level index 5 from its arg replaces it.
            UserDataManager.Instance.UserLevelData.ResetLevel(2);
            box.AddNotice(Notice(NoticeType.ResetLevelNotice, 5, "box-friend4", 3));

            world.OnNoticeButtonClick();
            SystemNoticePanel panel = Find<SystemNoticePanel>(Canvas + "SystemNoticePanel");
            Assert.Single(panel.m_Gird.Items);
            ClickRow(panel, NoticeType.SystemNotice);
            Assert.True(system.IsRead);
            ClickRow(panel, NoticeType.AddFriendNotice);
            Assert.True(Info.IsFriend("box-friend"));
            ClickRow(panel, NoticeType.RequestEnergyNotice);
            ClickRow(panel, NoticeType.RequestUnLockNotice);
            panel.OnExitButtonClick();
            // Waits for at least two successful send-friends-message replies and one add-friend
            // reply, after which no energy request is left in the box.
            Assert.True(RunUntil(() => Engine.Log.FindAll(line => line.Contains("Respond sendfriendsmessage code:RespondSuccess")).Count >= 2));
            Assert.True(RunUntil(() => Logged("Respond addfriend code:RespondSuccess")));
            Assert.Empty(box.GetDataByType(NoticeType.RequestEnergyNotice));

            Engine.RunFrames(30);
            world.OnNoticeButtonClick();
            // The panel object found before is reused after the notice button reopens it.
            // Confirming the reset moves the player to level index 5 and the Main scene.
            ClickRow(panel, NoticeType.ResetLevelNotice);
            Find<ConfBoxPanel>(Higher + "ConfBoxPanel").OnOkButtonClick();
            Engine.RunFrames(5);
            Assert.Equal(5, UserDataManager.Instance.UserLevelData.CurrentLevelIndex);
            Assert.Equal("Main", Engine.Scene);
        }

        [Fact]
        public void CloudSyncKeepsTheUploadedSideOrTheDownloadedOne()
        {
            Scene0Manager scene0 = Boot();
            ReturningPlayer();
            // The returning player's progress here is what gets uploaded. The second boot later
            // expects to see the same value as the server's level.
            int progress = UserDataManager.Instance.UserLevelData.Progress;
            // With no network, social login fails with the login SDK message. Once the network is
            // back it opens the sync panel, and "0" as the server's level shows nothing was
            // uploaded yet.
            Engine.Reachability = NetworkReachability.NotReachable;
            scene0.SocialLoginButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.InitLoginSDKFail), Message());
            Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            scene0.SocialLoginButtonClick();
            Assert.True(RunUntil(() => Engine.Find(Front + "SyncSocialPanel") != null && Engine.Find(Front + "SyncSocialPanel").activeSelf));
            SyncSocialPanel sync = Find<SyncSocialPanel>(Front + "SyncSocialPanel");
            Assert.Equal("0", TextOf(sync, "WebLevel"));
            // Choosing the second button and confirming uploads the local save. The wait ends once
            // the upload is logged and the sync panel has closed.
            sync.Button2Click();
            Find<ConfBoxPanel>(Higher + "ConfBoxPanel").OnOkButtonClick();
            Assert.True(RunUntil(() => Logged("uploadalluserdata") && !sync.gameObject.activeSelf));

            // A second device of the same account, behind the uploaded one, takes the server's side.
            Engine.PersistentDataPath = Path.Combine(m_Dir, "second");
            Directory.CreateDirectory(Engine.PersistentDataPath);
            scene0 = Boot();
            Info.CompleteTutorial((int)TutorialType.StartGame);
            // ResetLevel(2) puts the local progress behind the uploaded one. The sync panel shows
            // the uploaded progress, and the first button plus confirm brings it down to the
            // device.
            UserDataManager.Instance.UserLevelData.ResetLevel(2);
            scene0.SocialLoginButtonClick();
            Assert.True(RunUntil(() => Engine.Find(Front + "SyncSocialPanel") != null && Engine.Find(Front + "SyncSocialPanel").activeSelf));
            sync = Find<SyncSocialPanel>(Front + "SyncSocialPanel");
            Assert.Equal(progress.ToString(), TextOf(sync, "WebLevel"));
            sync.Button1Click();
            Find<ConfBoxPanel>(Higher + "ConfBoxPanel").OnOkButtonClick();
            Assert.True(RunUntil(() => UserDataManager.Instance.UserLevelData.Progress == progress));
        }

        [Fact]
        public void StartingALevelKeepsItsPassLevelShareShot()
        {
            GuestStart();
            // Opens the level panel for level 150001. Starting the battle from it is expected to
            // leave passlevel.png in the data directory.
            GameUIManager.Instance.StartLevel(150001);
            Engine.RunFrames(10);
            Find<UILevelPanel>(Canvas + "LevelPanel").OnStartButtonClick();
            InBattle();

            Assert.True(File.Exists(Path.Combine(m_Dir, "passlevel.png")));
        }

        [Fact]
        public void DebugPanelButtonsChangeWhatTheyName()
        {
            Boot();
            DEBUGPanel debug = Find<DEBUGPanel>("Scene0Manager/DEBUGPanel");
            UserCurrencyData currency = UserDataManager.Instance.UserCurrencyData;
            int coin = currency.Coin;
            int cash = currency.Cash;
            int energy = currency.Energy;
            int time = TimeManager.Instance.DebugTime;

            // "3600" moves debug time on by 3600 seconds. "1.5" is rejected: DebugTime keeps the
            // first change, and the message panel shows the debug panel's error text.
            debug.m_TimeInput.text = "3600";
            debug.ChangeSystemTime();
            debug.m_TimeInput.text = "1.5";
            debug.ChangeSystemTime();
            Assert.Equal(time + 3600, TimeManager.Instance.DebugTime);
            Assert.Equal("输入错误!", Message());
            // The item field takes an item id and a count separated by '|', so this adds 3 of item
            // 90016.
            debug.m_ItemIdInput.text = "90016|3";
            debug.GetItem();
            Assert.Equal(3, UserDataManager.Instance.UserPackageData.GetItemCount(90016));
            debug.AddCoin();
            debug.AddCash();
            debug.AddEnergy();
            // Coins and cash each go up by 10000 and energy by 100, measured from the values read
            // before the buttons were pressed.
            Assert.Equal(new[] { coin + 10000, cash + 10000, energy + 100 }, new[] { currency.Coin, currency.Cash, currency.Energy });
            // The week-battle debug button sets the used week-battle tries back to 0.
            Info.WeekBattleStartTime = 2;
            debug.WeekBattle();
            Assert.Equal(0, Info.WeekBattleStartTime);
            LanguageType language = Info.Language;
            debug.SetEn();
            Assert.NotEqual(language, Info.Language);
            // After all levels are passed, starting index 3 opens the level panel, whose title is
            // formatted with 3.
            debug.PassAllLevel();
            debug.m_LevelIndexInput.text = "3";
            debug.StartLevel();
            Engine.RunFrames(10);
            Assert.Equal(string.Format(GameUtility.GetString(StringType.LevelPanel_Title), 3), TextOf(Find<UILevelPanel>(Canvas + "LevelPanel"), "LevelTitle"));
        }
    }
}
