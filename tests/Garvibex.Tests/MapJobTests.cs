/*
 * Plays the world-map jobs end to end on top of WorldJobTest: opening the map, starting normal and
 * boss levels, winning a battle by swapping blocks, unlocking a scene gate, refilling energy,
 * activities, daily tasks, the store and the language switch. Each test opens the map with
 * World(), presses the buttons a player would press and checks currencies, level progress and
 * panel text. Pass records wins without playing any battle. SwipeAMatch finds one matching swap
 * and performs it through pointer events, so a battle is won by calling it in a loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Garvibex.Battle;
using Garvibex.Core;
using Garvibex.UI;
using Garvibex.World;
using PelviRio;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Garvibex.Tests
{
    public class MapJobTests : WorldJobTest
    {
        /// <summary>
        /// The second PassLevel argument is the star count, so Pass(150001, 150002, 150003) yields
        /// 3 stars, the 3/6 the gate shows later.
        /// </summary>
        private static void Pass(params int[] levels)
        {
            foreach (int id in levels)
            {
                User.UserLevelData.PassLevel(id, 1, 100);
            }
        }

        [Fact]
        public void WorldMapShowsTheSceneAndItsStarsAndTheMenusFoldOutAndBack()
        {
            // A fresh save starts on Scene 1 with 0 of 12 stars, and each menu button toggles its
            // background between scale one and scale zero within 20 frames.
            WorldMainPanel map = World();

            Assert.Equal("Scene 1", map.m_SceneName.text);
            Assert.Equal("0", map.m_StarCount.text);
            Assert.Equal("12", map.m_MaxStarCount.text);
            map.CharMenuButtonOnClick();
            map.InfoMenuButtonOnClick();
            Engine.RunFrames(20);
            Assert.Equal(Vector3.one, map.m_RightMenuBg.localScale);
            Assert.Equal(Vector3.one, map.m_LeftMenuBg.localScale);
            map.CharMenuButtonOnClick();
            map.InfoMenuButtonOnClick();
            Engine.RunFrames(20);
            Assert.Equal(Vector3.zero, map.m_RightMenuBg.localScale);
            Assert.Equal(Vector3.zero, map.m_LeftMenuBg.localScale);
        }

        [Fact]
        public void LevelStartCostsEnergyAndLoadsTheBattleButNotWithoutEnergy()
        {
            World();
            int energy = User.UserCurrencyData.Energy;
            // With energy drained to 0 the first start opens EnergyPanel, spends nothing and stays
            // in World.
            User.AddEnergy(-energy);

            UI.StartLevel(150001);
            UILevelPanel level = Shown<UILevelPanel>();
            Assert.Equal("Level 1", Text(level, "LevelTitle"));
            Assert.Equal("5", Text(level, "LevelCost"));
            level.OnStartButtonClick();
            Assert.NotNull(Shown<EnergyPanel>());
            Assert.Equal(0, User.UserCurrencyData.Energy);
            Assert.Equal("World", Engine.Scene);

            User.AddEnergy(energy);
            // With energy restored the start spends the level's cost of 5, and two frames later
            // the engine is in Loading on its way to Battle.
            level.OnStartButtonClick();
            Assert.Equal(energy - 5, User.UserCurrencyData.Energy);
            Engine.RunFrames(2);
            Assert.Equal("Loading", Engine.Scene);
            Assert.Equal(Level.Battle, LevelManager.Instance.LoadingLevel);
        }

        // The player's eye on the board: a swap that lines blocks up, warriors (the level's target)
        // first; swiped, then the frames until the board waits again.
        private static bool SwipeAMatch(BattleMain main, bool warriors)
        {
            CoreBlockPan pan = main.PanScene.Pan;
            foreach (Coordinate a in pan.ValidCoords)
            {
                // Only the +x and +y neighbours are tried, which still covers each adjacent pair
                // once.
                foreach (Coordinate b in new[] { a + new Coordinate(1, 0), a + new Coordinate(0, 1) })
                {
                    if (!pan.ValidCoords.Contains(b) || !pan.CanSwitch(a) || !pan.CanSwitch(b))
                    {
                        continue;
                    }
                    CoreBlock from = pan[a];
                    CoreBlock to = pan[b];
                    // The swap is made on the board model only to test for a match and is swapped
                    // straight back.
                    pan.SwitchTwoBlock(from, to);
                    bool match = pan.CanSwitchThenMatch(from, to);
                    pan.SwitchTwoBlock(from, to);
                    // Because && binds tighter than ||, this reads !match || (warriors && neither
                    // block is 140001), so in warriors mode only matches that involve a 140001
                    // block are kept.
                    if (!match || warriors && from.ID != 140001 && to.ID != 140001)
                    {
                        continue;
                    }
                    GameObject block = main.PanScene[a].gameObject;
                    Engine.Pointer("down", block, Vector2.zero);
                    // The drag is the grid step times 40, so (1,0) becomes (40,0); the 240 frames
                    // let the board settle before the next swap.
                    Engine.Pointer("drag", block, new Vector2(b.x - a.x, b.y - a.y) * 40f);
                    Engine.Pointer("up", block, Vector2.zero);
                    Engine.RunFrames(240);
                    return true;
                }
            }
            // False means no matching swap exists for the mode asked.
            return false;
        }

        [Fact]
        public void WonLevelComesBackToTheMapWithItsStarsAndTheNextLevel()
        {
            World();
            UI.StartLevel(150001);
            Shown<UILevelPanel>().OnStartButtonClick();
            Engine.RunFrames(300);
            BattleMain battle = Object.FindObjectOfType<BattleMain>();
            // Up to 25 swaps, each trying a 140001 match before any match; the assert fails as
            // soon as the board offers no match at all.
            for (int i = 0; i < 25 && Shown<UIGameEndPanel>() == null; i++)
            {
                Assert.True(SwipeAMatch(battle, true) || SwipeAMatch(battle, false));
            }
            UIGameEndPanel end = Shown<UIGameEndPanel>();
            Assert.Equal("Win", Text(end, "EndType"));
            end.OnExitButtonClick();
            // Leaving the end panel goes back to the map, whose star text must equal the stars
            // saved for 150001; the next index must then open Level 2.
            Engine.RunFrames(150);

            WorldMainPanel map = Engine.Find("WorldMain/WorldMainPanel").GetComponent<WorldMainPanel>();
            int stars = User.UserLevelData.GetLevelStar(150001);
            Assert.True(stars >= 1);
            Assert.Equal(stars.ToString(), map.m_StarCount.text);
            Assert.Equal(150001, User.UserLevelData.CurrentLevel);
            UI.StartLevel(LevelDataManager.Instance.GetLevelIdsByIndex(User.UserLevelData.CurrentLevelIndex + 1));
            Assert.Equal("Level 2", Text(Shown<UILevelPanel>(), "LevelTitle"));
        }

        [Fact]
        public void PassingASceneStopsAtItsGateWhichCoinsOpenAndTooFewCoinsOrStarsDoNot()
        {
            WorldMainPanel map = World();
            // Three one-star passes leave 150004 as the level to unlock, with 3 of the 6 stars its
            // gate needs.
            Pass(150001, 150002, 150003);
            Assert.Equal(150004, User.UserLevelData.TryUnLockLevel);
            int coin = User.UserCurrencyData.Coin;
            User.AddCoin(-coin);

            map.m_UnLockCloud.OnCloudClick();
            UnLockPanel gate = Shown<UnLockPanel>();
            Assert.Equal("30", gate.m_NeedCoin.text);
            Assert.Equal("3/6", gate.m_SilderText.text);
            // A coin unlock with 0 coins shows CoinNotEnough and spends nothing.
            gate.OnCoinUnLockClick();
            Assert.Equal(GameUtility.GetString(StringType.CoinNotEnough), Text(Shown<ConfBoxPanel>(), "Message"));
            Assert.Equal(0, User.UserCurrencyData.Coin);

            int moveTo = 0;
            EventSystem.Instance.RefreshCurrentLevelHandler += (sender, arg) => moveTo = arg.Levelid;
            map.m_UnLockCloud.OnCloudClick();
            // With 3/6 stars the star unlock raises RefreshCurrentLevel with id 150000, and the
            // friend unlock opens FriendRequestPanel.
            Shown<UnLockPanel>().OnStarUnLockClick();
            Assert.Equal(150000, moveTo);
            map.m_UnLockCloud.OnCloudClick();
            Shown<UnLockPanel>().OnFriendUnLockClick();
            Assert.NotNull(Shown<FriendRequestPanel>());

            // Fifty coins minus the gate's 30 leave 20, and the saved UnLockedLevels array then
            // holds 150004.
            User.AddCoin(50);
            map.m_UnLockCloud.OnCloudClick();
            Shown<UnLockPanel>().OnCoinUnLockClick();
            Assert.Equal(20, User.UserCurrencyData.Coin);
            SimpleJson.JsonObject saved = new SimpleJson.JsonObject();
            User.UserLevelData.WriteToFile(saved);
            Assert.Contains(150004, (SimpleJson.JsonArray)saved["UnLockedLevels"]);
        }

        [Fact]
        public void GateOpensByStarsOrByThreeHelpingFriends()
        {
            WorldMainPanel map = World();
            // The stars add up to 3 + 3 + 1 = 7, above the 6 needed, so the star unlock closes the
            // gate panel.
            User.UserLevelData.PassLevel(150001, 3, 100);
            User.UserLevelData.PassLevel(150002, 3, 100);
            User.UserLevelData.PassLevel(150003, 1, 100);
            map.m_UnLockCloud.OnCloudClick();
            UnLockPanel gate = Shown<UnLockPanel>();
            Assert.Equal("7/6", gate.m_SilderText.text);
            gate.OnStarUnLockClick();
            Assert.Null(Shown<UnLockPanel>());

            for (int i = 0; i < 3; i++)
            {
                // Three friends recorded against 150004 let the friend unlock close the gate panel
                // as well.
                User.UserLevelData.AddUnLockFriend(i, 150004);
            }
            map.m_UnLockCloud.OnCloudClick();
            Shown<UnLockPanel>().OnFriendUnLockClick();
            Assert.Null(Shown<UnLockPanel>());
        }

        [Fact]
        public void BossLevelSpendsEnergyPicksOneOfItsTwoLevelsAndUsesADailyTry()
        {
            World();
            int energy = User.UserCurrencyData.Energy;

            // A boss entry is a pair of level ids; its panel shows a cost of 6 and all 3 daily
            // tries.
            UI.StartLevel(new List<int> { 150010, 150011 });
            HighLevelPanel boss = Shown<HighLevelPanel>();
            Assert.Equal("6", boss.m_LevelCost.text);
            Assert.Equal("3/3", boss.m_HighLevelStartTime.text);
            // Starting spends 6 energy, the boss panel is gone after 150 frames and one of the two
            // ids becomes the current level.
            boss.OnStartButtonClick();
            Assert.Equal(energy - 6, User.UserCurrencyData.Energy);
            Engine.RunFrames(150);
            Assert.Null(Shown<HighLevelPanel>());
            Assert.Contains(GameManager.Instance.CurrentLevel, new[] { 150010, 150011 });

            energy = User.UserCurrencyData.Energy;
            // The level panel that follows starts without spending energy and uses one daily try
            // for index 1.
            Shown<UILevelPanel>().OnStartButtonClick();
            Assert.Equal(energy, User.UserCurrencyData.Energy);
            Engine.RunFrames(2);
            Assert.Equal(1, User.UserInfoData.GetHighLevelStartTime(1));
            Assert.Equal(Level.Battle, LevelManager.Instance.LoadingLevel);
        }

        [Fact]
        public void BossLevelTriesRunOutCanBeBoughtWithCashAndASweepNeedsAPassAndATicket()
        {
            World();
            User.UserLevelData.PassLevel(150001, 3, 100);
            // Three starts use up index 1's tries, so the boss start shows HighLevelTimeNotEnough
            // and spends no energy.
            for (int i = 0; i < 3; i++)
            {
                User.UserInfoData.StartHighLevel(1);
            }
            UI.StartLevel(new List<int> { 150010, 150011 });
            HighLevelPanel boss = Shown<HighLevelPanel>();
            int energy = User.UserCurrencyData.Energy;
            boss.OnStartButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.HighLevelTimeNotEnough), Shown<MessagePanel>().m_Text.text);
            Assert.Equal(energy, User.UserCurrencyData.Energy);

            User.AddCash(100);
            // Buying a try costs HighLevelBuyTimeCost Cash, and the counter then reads 1/3.
            boss.OnBuyTimeButtonClick();
            Shown<BuyTimePanel>().OnBuyButtonClick();
            Assert.Equal(100 - GameConfigDataManager.Instance.HighLevelBuyTimeCost, User.UserCurrencyData.Cash);
            Assert.Equal("1/3", boss.m_HighLevelStartTime.text);

            boss.OnQuickPassLevelClick();
            Assert.Equal(GameUtility.GetString(StringType.NeedPassLevel), Shown<MessagePanel>().m_Text.text);
            // A win on either of the index's two ids passes the boss for the sweep.
            User.UserLevelData.PassLevel(150011, 3, 100);
            // With a pass recorded the sweep still asks for the sweep item; with one item it uses
            // it, uses a try (back to 3 used) and shows random rewards.
            boss.OnQuickPassLevelClick();
            Assert.Equal(GameUtility.GetString(StringType.HighLevel_NeedSweepItem), Shown<MessagePanel>().m_Text.text);
            User.AddItem(GameUtility.SweepItemId, 1);
            boss.OnQuickPassLevelClick();
            Assert.Equal(0, User.UserPackageData.GetItemCount(GameUtility.SweepItemId));
            Assert.Equal(3, User.UserInfoData.GetHighLevelStartTime(1));
            Assert.NotNull(Shown<RandomRewardPanel>());
        }

        // Energy comes back one per ReplyEnergyTime while away, up to the energy level's cap, and
        // the energy panel shows it.
        [Fact]
        public void EnergyRefillsWithTimeUpToItsCap()
        {
            World();
            int reply = GameConfigDataManager.Instance.ReplyEnergyTime;
            int max = EnergyLvDataManager.Instance.GetData(User.UserCurrencyData.EnergyLv).MaxEnergy;
            User.AddEnergy(-User.UserCurrencyData.Energy);
            int counted = User.UserInfoData.OnEnergyLastReplySec;
            // Moving DebugTime forward and then pausing and resuming the engine makes the time
            // away count; the seconds already counted are added before dividing, so with a reply
            // time of 300 and 0 counted, 610 / 300 gives 2 energy.
            TimeManager.Instance.DebugTime += 2 * reply + 10;
            Engine.Pause(true);
            Engine.Pause(false);
            Assert.Equal((2 * reply + 10 + counted) / reply, User.UserCurrencyData.Energy);

            // The test relies on five more hours refilling past the cap, so energy stops at
            // MaxEnergy.
            TimeManager.Instance.DebugTime += 5 * 3600;
            Engine.Pause(true);
            Engine.Pause(false);
            Engine.RunFrames(1);
            Assert.Equal(max, User.UserCurrencyData.Energy);
            UI.OnOpenEnergyPanel(null);
            Assert.Equal(max.ToString(), Text(Shown<EnergyPanel>(), "Energy"));
        }

        [Fact]
        public void ActivitiesNeedTheServerClockAndTheirRewardsComeOnce()
        {
            WorldMainPanel map = World();
            // Clearing the private m_HadServerTime field by reflection leaves the clock unsynced,
            // so the activity button shows NeedNetWork and opens no hub.
            typeof(TimeManager).GetField("m_HadServerTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(TimeManager.Instance, false);
            map.OnActiveButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.NeedNetWork), Shown<MessagePanel>().m_Text.text);
            Assert.Null(Shown<ActivePanel>());

            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp());
            // Once the clock is synced the hub opens with sign-in ready and the seven-day reward
            // marked as new.
            map.OnActiveButtonClick();
            ActivePanel hub = Shown<ActivePanel>();
            Assert.True(Shown<SignPanel>().transform.Find("CanSign").gameObject.activeSelf);
            Assert.True(UI.GetIsNewMask(NewMaskType.SevenDayReward));

            int cash = User.UserCurrencyData.Cash;
            Content(hub, ActiveType.SevenDayReward).OnClick();
            SevenDayRewardItem day1 = Shown<SevenDayRewardPanel>().m_RewardItem[0];
            // Clicking day 1 twice pays 500 Cash only once, marks it as taken and clears the new
            // mark.
            day1.OnClick();
            day1.OnClick();
            Assert.Equal(cash + 500, User.UserCurrencyData.Cash);
            Assert.True(day1.m_HadGet.enabled);
            Assert.False(UI.GetIsNewMask(NewMaskType.SevenDayReward));
            Assert.Equal("Cash", Text(Shown<GetRewardPanel>(), "ItemName"));
        }

        /// <summary>
        /// Returns the first activity entry of the given type, or null when none is listed.
        /// </summary>
        private static ActiveItem Content(ActivePanel hub, ActiveType type)
        {
            foreach (ActiveItem item in hub.GetComponentsInChildren<ActiveItem>())
            {
                if (item.Data.Data.Type == type)
                {
                    return item;
                }
            }
            return null;
        }

        [Fact]
        public void DailyTaskRewardIsTakenOnceAndAnUnfinishedTaskLeadsToItsPlace()
        {
            WorldMainPanel map = World();
            // Three normal-level counts complete the Pass 3 levels task.
            for (int i = 0; i < 3; i++)
            {
                User.UserInfoData.AddDailyTaskCount(DailyTaskType.NormalLevel);
            }
            map.OnActiveButtonClick();
            ActivePanel hub = Shown<ActivePanel>();
            Content(hub, ActiveType.DailyTask).OnClick();
            DailyTaskItem levels = Task(hub, "Pass 3 levels");
            int cash = User.UserCurrencyData.Cash;
            levels.OnClick();
            // The second click, through a fresh lookup, pays nothing more, so 1000 Cash arrive
            // once.
            Task(hub, "Pass 3 levels").OnClick();
            Assert.Equal(cash + 1000, User.UserCurrencyData.Cash);

            // Clicking an unfinished task closes the hub and opens the panel for that task.
            Task(hub, "Get a fruit of the world tree").OnClick();
            Assert.Null(Shown<ActivePanel>());
            Assert.NotNull(Shown<WorldTreePanel>());
        }

        /// <summary>
        /// Matches on the displayed task text, so it depends on the strings of the current
        /// language; returns null when no row matches.
        /// </summary>
        private static DailyTaskItem Task(ActivePanel hub, string des)
        {
            foreach (DailyTaskItem item in hub.GetComponentsInChildren<DailyTaskItem>())
            {
                if (Text(item, "TaskDes") == des)
                {
                    return item;
                }
            }
            return null;
        }

        [Fact]
        public void OneYuanGiftPurchaseStartsAndStaysUnpaid()
        {
            WorldMainPanel map = World();
            int coin = User.UserCurrencyData.Coin;
            map.OnActiveButtonClick();
            ActivePanel hub = Shown<ActivePanel>();
            Content(hub, ActiveType.OneRMBBuy).OnClick();
            OneRMBBuyPanel gift = Shown<OneRMBBuyPanel>();
            // The purchase starts, but 30 frames later nothing is recorded as bought, the button
            // is still there and coins are unchanged.
            gift.OnBuyClick();
            Engine.RunFrames(30);
            Assert.False(User.UserCurrencyData.IsOneRMBHadBuy());
            Assert.True(gift.m_Button.activeSelf);
            Assert.Equal(coin, User.UserCurrencyData.Coin);
        }

        [Fact]
        public void StoreSellsAnItemForCoinsButNotWithTooFewAndItsCoinPacksStayUnpaid()
        {
            WorldMainPanel map = World();
            User.AddCoin(-User.UserCurrencyData.Coin);
            map.OnStoreButtonClick();
            StorePanel store = Shown<StorePanel>();
            store.ToggleClick((int)StoreType.Item);
            // On the item tab product 2 is item 90006 at 10 coins: with 0 coins the buy fails, and
            // with 25 it leaves 15, which the store's coin text then shows.
            store.OnProductClick(2);
            Shown<BuyItemPanel>().OnBuyButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.CoinNotEnough), Text(Shown<ConfBoxPanel>(), "Message"));
            Assert.Equal(0, User.UserPackageData.GetItemCount(90006));

            User.AddCoin(25);
            store.OnProductClick(2);
            Shown<BuyItemPanel>().OnBuyButtonClick();
            Assert.Equal(15, User.UserCurrencyData.Coin);
            Assert.Equal(1, User.UserPackageData.GetItemCount(90006));
            Assert.Equal("15", Text(store, "CoinText"));

            store.ToggleClick((int)StoreType.Coin);
            // A coin pack goes through the Android bridge, whose recorded calls include login; no
            // coins arrive and IsFirstCharge(1) still returns true.
            store.OnProductClick(0);
            Engine.RunFrames(30);
            Assert.Contains("login", Android.Calls);
            Assert.Equal(15, User.UserCurrencyData.Coin);
            Assert.True(User.UserCurrencyData.IsFirstCharge(1));
        }

        // An image and a text as a prefab carries them refresh when the debug panel switches the
        // language: the picture takes the language's name, the text is read again.
        [Fact]
        public void LanguageSwitchRefreshesLocalizedImagesAndTexts()
        {
            World();
            GameObject holder = new GameObject("Localized");
            // The holder stays inactive while the components are added, so m_SpriteName and
            // m_StringId are set before the localize components become active.
            holder.SetActive(false);
            Image image = holder.AddComponent<Image>();
            Text text = holder.AddComponent<Text>();
            holder.AddComponent<LocalizeImage>().m_SpriteName = "Active_Sign";
            holder.AddComponent<LocalizeText>().m_StringId = 167;
            holder.SetActive(true);
            Engine.RunFrames(2);
            Assert.Equal("Active_Sign", image.sprite.name);
            // Clearing the text shows that the switch writes the text again rather than leaving
            // the old value.
            text.text = string.Empty;

            DEBUGPanel debug = new GameObject("Debug").AddComponent<DEBUGPanel>();
            // SetEn toggles the language: the first call gives Active_Sign_EN and the second gives
            // Active_Sign_SC.
            debug.SetEn();
            Assert.Equal("Active_Sign_EN", image.sprite.name);
            Assert.Equal("Week battle", text.text);
            debug.SetEn();
            Assert.Equal("Active_Sign_SC", image.sprite.name);
        }
    }
}
