/*
 * Tests the UI root on its own, without a scene. StartUI instantiates the GameUIManager prefab,
 * initialises the game data and runs ten frames, and PlotTests reuses it. The tests open every
 * panel through its opener and compare one text child with the data it should show. They also
 * check the panel stack on exit, the new-mask badges for free call, slot and char store, the
 * reward queue, the screen lock timeout, and tutorial start and forced close. Every test calls
 * StartUI first, since it resets the engine and wipes the saved data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using PelviRio;
using Garvibex;
using Garvibex.Battle;
using Garvibex.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Garvibex.Tests.TestScreen;

namespace Garvibex.Tests
{
    public class UITests
    {
        // The UI root (GameUIManager with its canvases) as its prefab gives it, then the game's own
        // start-up: tables, user data, audio, and GameManager's managers over the next frames.
        internal static GameUIManager StartUI()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", "http://127.0.0.1:9/");
            // The directory name depends only on the process id, so it is wiped and recreated on
            // every call, and each test starts from empty saved data.
            string dir = Path.Combine(Path.GetTempPath(), "GarvibexUITests" + Environment.ProcessId);
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            Engine.PersistentDataPath = dir;
            // The prefab is instantiated directly; GameUIManager.Instance is returned after the
            // ten frames rather than the instantiated object.
            Object.Instantiate(Resources.Load<GameObject>("GameUIManager"));
            GameDataManager.Instance.Init();
            Engine.RunFrames(10);
            return GameUIManager.Instance;
        }

        /// <summary>
        /// One row of the panel table. It holds the type used in failure messages, the component
        /// type searched for, the action that opens the panel, and an optional child path whose
        /// Text is compared. Expected is a function, so the value is read after opening. For
        /// example, the AddFriendPanel row reads the UDID as it is then.
        /// </summary>
        private class PanelCase
        {
            public UIPanelType Type;
            public Type Script;
            public Action Open;
            public string Child;
            public Func<string> Expected;
        }

        private static PanelCase Case(UIPanelType type, Type script, Action open, string child, Func<string> expected)
        {
            return new PanelCase { Type = type, Script = script, Open = open, Child = child, Expected = expected };
        }

        [Fact]
        public void EveryPanelOpensThroughItsOpenerAndShowsItsData()
        {
            GameUIManager ui = StartUI();
            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp());
            UserDataManager user = UserDataManager.Instance;
            // Item 95101 with count 1, reused by several rows as the item to show.
            UserItemData coat = new UserItemData(95101, 1);
            // Cases run in list order on one UI, so state changed by a row stays for the rows
            // after it. For example, the WantedPanel row passes all levels, and every later row
            // sees them passed.
            List<PanelCase> cases = new List<PanelCase>
            {
                Case(UIPanelType.UnLockPanel, typeof(UnLockPanel), () => AssetManager.Instance.LoadInstance("UnLockCloud").GetComponent<UnLockCloud>().OnCloudClick(), null, null),
                Case(UIPanelType.TipMessagePanel, typeof(TipMessagePanel), () => ui.OpenTipMessagePanel("title", "content"), "Content", () => "content"),
                Case(UIPanelType.MessagePanel, typeof(MessagePanel), () => ui.ShowMessage(StringType.NeedNetWork), "Text", () => GameUtility.GetString(StringType.NeedNetWork)),
                Case(UIPanelType.ConfBoxPanel, typeof(ConfBoxPanel), () => ui.OpenConBox(StringType.CoinNotEnough, null), "Message", () => GameUtility.GetString(StringType.CoinNotEnough)),
                Case(UIPanelType.ItemInfoPanel, typeof(ItemInfoPanel), () => ui.OpenItemInfo(95101), "ItemName", () => coat.Data.ItemName),
                Case(UIPanelType.CharInfoPanel, typeof(CharInfoPanel), () => ui.OpenItemInfo(99003), "CharName", () => ItemDataManager.Instance.GetData(99003).ItemName),
                Case(UIPanelType.GetRewardPanel, typeof(GetRewardPanel), () => ui.OpenGetRewardPanel(new UserItemData(90016, 2)), "ItemName", () => ItemDataManager.Instance.GetData(90016).ItemName),
                Case(UIPanelType.RandomRewardPanel, typeof(RandomRewardPanel), () => ui.OpenRandomRewardPanel(coat, "lucky", false), "Text", () => "lucky"),
                Case(UIPanelType.NewCharPanel, typeof(NewCharPanel), () => ui.OpenNewChar(coat.Data, null), "ItemName", () => coat.Data.ItemName),
                Case(UIPanelType.BuySuccessPanel, typeof(BuySuccessPanel), () => ui.OpenBuySuccessPanel("icon_coin60", 60, false), "Count", () => "60"),
                Case(UIPanelType.BuyTimePanel, typeof(BuyTimePanel), () => ui.OpenBuyTimePanel(1, 3, UIPanelType.WantedPanel, null), "LeftBuyTime", () => "2/3"),
                Case(UIPanelType.BuyItemPanel, typeof(BuyItemPanel), () => ui.OpenBuyItemPanel(StoreItemDataManager.Instance.GetData(2)), "Price", () => StoreItemDataManager.Instance.GetData(2).DisCountPrice.ToString()),
                Case(UIPanelType.PayPanel, typeof(PayPanel), () => ui.OpenPayPanel("order", "product"), null, null),
                Case(UIPanelType.WFTSDKPayPanel, typeof(WFTSDKPayPanel), () => ui.OpenWFTSDKPayPanel(), null, null),
                Case(UIPanelType.EnergyPanel, typeof(EnergyPanel), () => ui.OnOpenEnergyPanel(null), "Energy", () => user.UserCurrencyData.Energy.ToString()),
                Case(UIPanelType.AddFriendPanel, typeof(AddFriendPanel), () => ui.OpenAddFriendPanel(), "MyUDID", () => user.UserInfoData.UDID),
                Case(UIPanelType.FriendRequestPanel, typeof(FriendRequestPanel), () => ui.OpenFriendRequestPanel(NoticeType.RequestEnergyNotice), "FriendCount", () => "0"),
                Case(UIPanelType.FriendPanel, typeof(FriendPanel), () => ui.OpenFriendPanel(), "FriendCount", () => "0"),
                Case(UIPanelType.SettingPanel, typeof(SettingPanel), () => ui.OpenSettingPanel(), "Name", () => user.UserInfoData.Name),
                Case(UIPanelType.GameNoticePanel, typeof(GameNoticePanel), () => ui.OpenGameNoticePanel(new UserNoticeData(12, NoticeType.BonusNotice)), "NoticeArg", () => "12"),
                Case(UIPanelType.SyncSocialPanel, typeof(SyncSocialPanel), () => ui.OpenSyncSocialPanel(3, 100, 50), "WebCoin", () => "100"),
                Case(UIPanelType.QuickGainPanel, typeof(QuickGainPanel), () => ui.OpenQuickGainPanel(95101, UIPanelType.None), "ItemInfo/ItemDes", () => coat.Data.ItemDes),
                Case(UIPanelType.SeedLvUpPanel, typeof(SeedLvUpPanel), () => ui.OpenSeedLvUpPanel(new EquipItemData(new UserItemData(96001, 3), EquipState.None, -1), null), "BeforeInfo/Name", () => ItemDataManager.Instance.GetData(96001).ItemName),
                Case(UIPanelType.CallPreViewPanel, typeof(CallPreViewPanel), () => ui.OpenCallPreViewPanel(CallStoreType.CallStore), "Title", () => GameUtility.GetString(StringType.CallPreView_PanelTitle_CallStore)),
                Case(UIPanelType.LevelPanel, typeof(UILevelPanel), () => ui.StartLevel(150001), "LevelTitle", () => string.Format(GameUtility.GetString(StringType.LevelPanel_Title), 1)),
                Case(UIPanelType.GameEndPanel, typeof(UIGameEndPanel), () => ui.OpenGameEndPanel(new ShowGameEndArg { data = LevelDataManager.Instance.GetData(150002), type = GameEndType.Fail }), "EndType", () => "Fail"),
                Case(UIPanelType.StorePanel, typeof(StorePanel), () => ui.OpenStorePanel(StoreType.Coin), "CoinText", () => user.UserCurrencyData.Coin.ToString()),
                Case(UIPanelType.CallHallPanel, typeof(CallHallPanel), () => ui.OpenCallHallPanel(), "CoinText", () => user.UserCurrencyData.Coin.ToString()),
                Case(UIPanelType.CallStorePanel, typeof(CallStorePanel), () => ui.OpenCallStorePanel(), "CallOneCost", () => GameConfigDataManager.Instance.CallOneStoreCost.ToString()),
                Case(UIPanelType.DivinationPanel, typeof(DivinationPanel), () => ui.OpenDivinationPanel(), "DivCashText", () => user.UserCurrencyData.DivCash.ToString()),
                Case(UIPanelType.CharacterSystemPanel, typeof(CharacterSystemManager), () => ui.OpenCharacterSystemManager(), "OnBattleNames", () => user.UserCharacterData.GetAllOnBattleCharacter(true)[0].Data.Name),
                Case(UIPanelType.BattleSystemPanel, typeof(BattleSystemPanel), () => ui.OpenBattleSystemPanel(null), "OnBattleNames", () => user.UserCharacterData.GetAllOnBattleCharacter(true)[0].Data.Name),
                Case(UIPanelType.EquipmentSystemPanel, typeof(EquipmentSystemPanel), () => ui.OpenEquipPanel(user.UserCharacterData.GetAllOnBattleCharacter(true)[0], null), "CharName", () => user.UserCharacterData.GetAllOnBattleCharacter(true)[0].Data.Name),
                Case(UIPanelType.LvUpSystemPanel, typeof(LvUpSystemPanel), () => ui.OpenLvUpSystemPanel(), "LearnBlock", () => user.UserCharacterData.HeroData.InProgressLearnBlock.ToString()),
                Case(UIPanelType.PackagePanel, typeof(PackagePanel), () => ui.OpenPackagePanel(), "ItemCount", () => user.UserPackageData.GetAllItem().Count.ToString()),
                Case(UIPanelType.SystemNoticePanel, typeof(SystemNoticePanel), () => ui.OpenNoticePanel(), null, null),
                Case(UIPanelType.CharStorePanel, typeof(CharStorePanel), () => ui.OpenCharStorePanel(), "CharName", () => CharacterDataManager.Instance.GetData(CharacterDataManager.Instance.GetAllCanUseCharacter()[0]).Name),
                Case(UIPanelType.CharRewardPanel, typeof(CharRewardPanel), () => ui.OpenCharRewardPanel(), null, null),
                Case(UIPanelType.StarQuestPanel, typeof(StarQuestPanel), () => ui.OpenStarQuestPanel(), "QuestCount", () => StarQuestDataManager.Instance.GetNowQuestData().Count.ToString()),
                Case(UIPanelType.WorldTreePanel, typeof(WorldTreePanel), () => ui.OpenWorldTreePanel(), "PlantCount", () => "0"),
                Case(UIPanelType.ActivePanel, typeof(ActivePanel), () => ui.OpenActivePanel(), null, null),
                Case(UIPanelType.SlotPanel, typeof(SlotPanel), () => ui.OpenSlotPanel(), "ActiveName", () => ActiveDataManager.Instance.GetActiveDataByType(ActiveType.Slot).ActiveName),
                Case(UIPanelType.HighLevelPanel, typeof(HighLevelPanel), () => ui.StartLevel(LevelDataManager.Instance.GetAllHighLevelByPool(1)), null, null),
                Case(UIPanelType.WantedPanel, typeof(WantedPanel), () => { user.UserLevelData.PassAllLevel(); ui.OpenWantedPanel(); }, null, null),
                Case(UIPanelType.WantedEndPanel, typeof(WantedEndPanel), () => ui.OpenWantedEndPanel(-1, 0, 1234, null), "Score", () => "1234"),
                Case(UIPanelType.WeekBattlePanel, typeof(WeekBattlePanel), () => ui.OpenWeekBattlePanel(), null, null),
                Case(UIPanelType.WeekBattleEndPanel, typeof(WeekBattleEndPanel), () => ui.OpenWeekBattleEndPanel(new List<BlockLimitData> { new BlockLimitData(CollectType.Bear_TwoFour, 3) }, 50, null), "Score", () => "X3"),
                Case(UIPanelType.SignDesPanel, typeof(SignDesPanel), () => { ui.OpenActivePanel(); Object.FindObjectOfType<ActivePanel>().OnSignDesButtonClick(); }, null, null),
                Case(UIPanelType.PackageInfoPanel, typeof(PackageInfo), () => { ui.OpenPackagePanel(); Object.FindObjectOfType<PackageInfo>().InitInfo(new EquipItemData(coat, EquipState.None, -1), null); }, "ItemName", () => coat.Data.ItemName),
            };
            // Failures are collected instead of asserted one by one, so a single run reports every
            // broken panel.
            List<string> failed = new List<string>();
            foreach (PanelCase c in cases)
            {
                try
                {
                    // Each opener gets 30 frames; the panel is then found by component type
                    // anywhere in the scene, not by path.
                    c.Open();
                    Engine.RunFrames(30);
                    Component panel = Object.FindObjectOfType(c.Script) as Component;
                    // A panel that is missing or sits in an inactive hierarchy counts as not
                    // shown.
                    if (panel == null || !panel.gameObject.activeInHierarchy)
                    {
                        failed.Add(c.Type + ": not shown");
                    }
                    else if (c.Child != null && TextOf(panel, c.Child) != c.Expected())
                    {
                        // The text and the expected value are read again for the message, e.g.
                        // "BuyTimePanel: LeftBuyTime is '3/3', not '2/3'".
                        failed.Add(c.Type + ": " + c.Child + " is '" + TextOf(panel, c.Child) + "', not '" + c.Expected() + "'");
                    }
                }
                catch (Exception e)
                {
                    // An exception from an opener, a null Expected or a missing child becomes one
                    // failure line with its type, message and the first stack line. The loop then
                    // goes on with the next case.
                    failed.Add(c.Type + ": " + e.GetType().Name + " " + e.Message + " " + e.StackTrace.Split('\n')[0]);
                }
            }
            // Passes only with no failures; otherwise all failures are joined one per line into
            // the assert message.
            Assert.True(failed.Count == 0, string.Join("\n", failed));
        }
        [Fact]
        public void ExitButtonClosesThePanelAndTheFullScreenPanelBelowComesBack()
        {
            GameUIManager ui = StartUI();
            ui.OpenPackagePanel();
            // With the package panel open first, the star quest panel is the full-screen panel
            // below once the world tree panel opens on top.
            ui.OpenStarQuestPanel();
            Engine.RunFrames(30);
            StarQuestPanel below = Object.FindObjectOfType<StarQuestPanel>();
            ui.OpenWorldTreePanel();
            Engine.RunFrames(30);
            WorldTreePanel top = Object.FindObjectOfType<WorldTreePanel>();
            // While covered, the star quest panel is moved off the zero local position.
            Assert.NotEqual(Vector3.zero, below.transform.localPosition);

            top.OnExitButtonClick();
            Engine.RunFrames(30);

            // Exiting deactivates the top panel and brings the one below back, active and at the
            // zero position.
            Assert.False(top.gameObject.activeSelf);
            Assert.True(below.gameObject.activeInHierarchy);
            Assert.Equal(Vector3.zero, below.transform.localPosition);
        }

        [Fact]
        public void FreeCallBadgeShowsWhileTheFreeDrawIsReady()
        {
            GameUIManager ui = StartUI();
            GameObject button = new GameObject("CallButton");
            // A bare object with a NewMaskItem of type Single for the FreeCall badge. One frame
            // later its NewMask child is active, since the free draw counts as ready in fresh user
            // data.
            NewMaskItem item = button.AddComponent<NewMaskItem>();
            item.m_Type = NewMaskItemType.Single;
            item.m_SignType = NewMaskType.FreeCall;
            Engine.RunFrames(1);
            Assert.True(button.transform.Find("NewMask").gameObject.activeSelf);

            // After recording the free call time and refreshing, both the manager's flag and the
            // button's badge are off.
            UserDataManager.Instance.UserCurrencyData.SetFreeCallTime();
            ui.RefreshNewMask(NewMaskType.FreeCall);

            Assert.False(ui.GetIsNewMask(NewMaskType.FreeCall));
            Assert.False(button.transform.Find("NewMask").gameObject.activeSelf);
        }

        // The slot badge shows in the 14-17 h and 19-22 h windows only, while that window's play
        // is still open.
        [Theory]
        [InlineData(15, true)]
        [InlineData(12, false)]
        [InlineData(20, true)]
        [InlineData(22, false)]
        public void SlotBadgeShowsOnlyInItsTimeWindows(int hour, bool badge)
        {
            GameUIManager ui = StartUI();
            // The local time is set to hour:30. For example, 15 gives 15:30, inside 14-17, while
            // 22 gives 22:30, past the end of 19-22, and 12 gives 12:30, before 14.
            DateTime local = new DateTime(2026, 12, 14, hour, 30, 0, DateTimeKind.Local);
            // The local time is converted to UTC and then to whole seconds since the Unix epoch,
            // the form SetServerTime takes here.
            TimeManager.Instance.SetServerTime((long)(local.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);

            ui.RefreshNewMask(NewMaskType.Slot);

            Assert.Equal(badge, ui.GetIsNewMask(NewMaskType.Slot));
        }

        [Fact]
        public void CharStoreBadgeShowsOnceItIsUnlockedAndThePiecesMakeACharacter()
        {
            GameUIManager ui = StartUI();
            // 30 pieces of item 99103 while the levels are not passed: no badge.
            UserDataManager.Instance.AddItem(99103, 30);
            ui.RefreshNewMask(NewMaskType.CharStore);
            Assert.False(ui.GetIsNewMask(NewMaskType.CharStore));

            // With all levels passed, one piece is used to leave 29, and still no badge shows.
            UserDataManager.Instance.UserLevelData.PassAllLevel();
            UserDataManager.Instance.UserPackageData.UseItem(99103, 1);
            ui.RefreshNewMask(NewMaskType.CharStore);
            Assert.False(ui.GetIsNewMask(NewMaskType.CharStore));

            // Back at 30 pieces with the store unlocked, the badge turns on.
            UserDataManager.Instance.AddItem(99103, 1);
            ui.RefreshNewMask(NewMaskType.CharStore);
            Assert.True(ui.GetIsNewMask(NewMaskType.CharStore));
        }
        [Fact]
        public void RewardsShowOneAtATimeInTheOrderTheyCame()
        {
            GameUIManager ui = StartUI();
            // Two rewards in one call; the panel shows the first, 90016, and keeps the second
            // queued.
            ui.OpenGetRewardPanel(new List<UserItemData> { new UserItemData(90016, 2), new UserItemData(90015, 1) });
            Engine.RunFrames(30);
            GetRewardPanel panel = Object.FindObjectOfType<GetRewardPanel>();
            Assert.Equal(ItemDataManager.Instance.GetData(90016).ItemName, TextOf(panel, "ItemName"));

            panel.OnExitButtonClick();
            Engine.RunFrames(30);
            // The first exit keeps the same panel active and switches it to the second reward,
            // 90015.
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(ItemDataManager.Instance.GetData(90015).ItemName, TextOf(panel, "ItemName"));

            panel.OnExitButtonClick();
            Engine.RunFrames(30);
            // Only the exit on the last reward closes the panel.
            Assert.False(panel.gameObject.activeSelf);
        }

        // A lock released by nobody clears itself after 10 s, unless it was taken as unsafe.
        [Fact]
        public void ScreenLockClearsItselfAfterTenSecondsUnlessTakenUnsafe()
        {
            GameUIManager ui = StartUI();
            // The lock is still on after 290 frames and off after 310, bracketing the ten seconds.
            ui.LockScreen(true);
            Engine.RunFrames(290);
            Assert.True(ui.m_ScreenLock.activeSelf);
            Engine.RunFrames(20);
            Assert.False(ui.m_ScreenLock.activeSelf);

            // With false as the second argument the lock is still on after 400 frames.
            ui.LockScreen(true, false);
            Engine.RunFrames(400);
            Assert.True(ui.m_ScreenLock.activeSelf);
        }
        [Fact]
        public void TutorialWithoutStepsEndsAtOnceAndReportsItsEnd()
        {
            GameUIManager ui = StartUI();
            int ended = 0;
            int endId = 0;
            EventSystem.Instance.TutorialEndHandler += (sender, arg) => endId = arg.ID;
            // Tutorial data built by hand with id 179099 and plot name "CharStorePlot", not taken
            // from the tutorial table.
            TutorialData data = new TutorialData();
            data.SetTutorialData(179099, "CharStorePlot");

            // Within five frames the callback runs once, the end event carries 179099, the
            // tutorial is off and 179099 is saved as complete.
            ui.StartTutorial(data, () => ended++);
            Engine.RunFrames(5);

            Assert.Equal(1, ended);
            Assert.Equal(179099, endId);
            Assert.False(ui.InTutorial);
            Assert.True(UserDataManager.Instance.UserInfoData.IsTutorialComplete(179099));
        }

        // The hammer tutorial hands out its two hammers at the start; a forced close ends it
        // without its end callback.
        [Fact]
        public void TutorialGivesItsItemsAndAForcedCloseSkipsTheEndCallback()
        {
            GameUIManager ui = StartUI();
            int ended = 0;
            int before = UserDataManager.Instance.UserPackageData.GetItemCount(90015);

            // The hammer tutorial is taken from the tutorial table by its enum value.
            ui.StartTutorial(TutorialDataManager.Instance.GetData((int)TutorialType.Hummer), () => ended++);
            Engine.RunFrames(5);
            Assert.True(ui.InTutorial);
            Assert.Equal(TutorialType.Hummer, ui.InTutorialType);
            // Starting it adds two of item 90015 to the count read before.
            Assert.Equal(before + 2, UserDataManager.Instance.UserPackageData.GetItemCount(90015));

            // The forced close leaves the end callback's count at 0 and removes both the plot
            // manager and the dialogue within 60 frames.
            ui.ForceCloseTutorial();
            Engine.RunFrames(60);
            Assert.False(ui.InTutorial);
            Assert.Equal(0, ended);
            Assert.Null(Object.FindObjectOfType<PlotManager>());
            Assert.Null(Object.FindObjectOfType<UIDialogueUnit>());
        }
    }
}
