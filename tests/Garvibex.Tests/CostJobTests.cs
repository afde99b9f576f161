/*
 * Integration tests that drive the game through its scenes and UI panels under UnityEngine.Host.
 * They check that buying tries, buying energy, shares, fruit picks and paid packs move currency
 * and counters by the amounts in GameConfigDataManager. Each test starts from World, which boots
 * the start scene, marks the player as past the start tutorial with every level passed, and logs
 * in as a guest to reach WorldMainPanel. Shown waits out panel animations before finding a panel,
 * and Text reads a child label, so assertions compare what is displayed with config values. The
 * test server behind s_Url is started by the first World(true) call and reused by later ones in
 * the process.
 */
using System;
using System.IO;
using Garvibex.UI;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Garvibex.Tests.TestScreen;

namespace Garvibex.Tests
{
    // What things cost and give, as the game's config sets it.
    public class CostJobTests : IDisposable
    {
        /// <summary>
        /// Path prefix for panels that Engine.Find locates under the game UI canvas; it ends with a
        /// slash so a panel name can be appended directly.
        /// </summary>
        private const string Canvas = "GameManager/GameUIManager/Canvas/";
        /// <summary>
        /// Static because xUnit builds a new instance for each test, so the server address has to
        /// outlive the instance that started it.
        /// </summary>
        private static string s_Url;
        /// <summary>
        /// The Guid keeps each test instance's saved-data path apart from every other test's.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "garvibex-cost-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs after each test, so no engine state or saved user data carries over into the next
        /// test.
        /// </summary>
        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Nothing is cached in the test class; each read goes through Instance at that moment,
        /// including after a reset and a new scene load.
        /// </summary>
        private static UserDataManager User
        {
            get { return UserDataManager.Instance; }
        }

        private static GameConfigDataManager Config
        {
            get { return GameConfigDataManager.Instance; }
        }

        // What is on screen once open and close animations are over.
        private static T Shown<T>() where T : Object
        {
            // Twenty frames let open and close animations finish first; FindObjectOfType gives an
            // active object of that type, or null if there is none.
            Engine.RunFrames(20);
            return Object.FindObjectOfType<T>();
        }

        private static string Text(Component panel, string child)
        {
            // The child is looked up by its path relative to the panel; if it is missing, Find
            // returns null and the call throws, which fails the test.
            return panel.transform.Find(child).GetComponent<Text>().text;
        }

        // A returning guest in the World; with the stand-in server, back from the background the
        // game has its UDID and the server's time.
        private WorldMainPanel World(bool server)
        {
            Engine.Reset(1);
            // Only the first server-backed call starts the server; later calls reuse the stored
            // address.
            if (server && s_Url == null)
            {
                s_Url = TestServer.Start();
            }
            // Set before the start scene loads; without a server both this and the NetworkManager
            // URL below point at a fixed local address.
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", server ? s_Url : "http://127.0.0.1:9/");
            Engine.PersistentDataPath = m_Dir;
            Engine.LoadScene(Engine.StartScene);
            // RunUntil comes from TestScreen through the static using; the test fails if game
            // initialization never reports InitOk.
            Assert.True(RunUntil(() => GameManager.Instance.InitOk));
            PelviRio.NetworkManager.Instance.SetServerURL(PelviRio.ServerType.Game, server ? s_Url : "http://127.0.0.1:9/");
            Engine.RunFrames(60);
            // Tests therefore run against a player who has finished the start tutorial and every
            // level before the guest login.
            User.UserInfoData.CompleteTutorial((int)TutorialType.StartGame);
            User.UserLevelData.PassAllLevel();
            Engine.Find("Scene0Manager").GetComponent<Scene0Manager>().GuestLoginButtonClick();
            Assert.True(RunUntil(() => Engine.Find("WorldMain/WorldMainPanel") != null));
            if (server)
            {
                Engine.Pause(true);
                Engine.Pause(false);
                // Both the UDID and the server time have to be present before the wait ends.
                Assert.True(RunUntil(() => User.UserInfoData.HadUDID() && TimeManager.Instance.HadServerTime()));
            }
            else
            {
                // Without a server, the local current time is stored as the server time so
                // time-based checks have a value.
                TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp());
            }
            Engine.RunFrames(30);
            return Engine.Find("WorldMain/WorldMainPanel").GetComponent<WorldMainPanel>();
        }

        [Fact]
        public void BoughtTriesCostEachModesConfiguredPriceInCash()
        {
            // Exactly the sum of both buy costs is added, so cash equals the Week Battle cost
            // after the Wanted purchase and zero after both; with costs 20 and 30, cash goes 50,
            // 30, 0.
            WorldMainPanel world = World(true);
            UserInfoData info = User.UserInfoData;
            User.AddCash(Config.WantedBuyTimeCost + Config.WeekBattleBuyTimeCost);

            // Sets the Wanted start count to the configured allowed count before opening the
            // panel.
            info.WantedStartTime = Config.WantedCanPlayTime;
            world.OnWantedButtonClick();
            Engine.RunFrames(30);
            Engine.Find(Canvas + "WantedPanel").GetComponent<WantedPanel>().OnBuyTimeButtonClick();
            Assert.Equal(Config.WantedBuyTimeCost.ToString(), Text(Shown<BuyTimePanel>(), "CashCost"));
            Shown<BuyTimePanel>().OnBuyButtonClick();
            Assert.Equal(Config.WeekBattleBuyTimeCost, User.UserCurrencyData.Cash);

            info.WeekBattleStartTime = Config.WeekBattleCanPlayTime;
            world.OnWeekBattleButtonClick();
            Engine.RunFrames(30);
            Engine.Find(Canvas + "WeekBattlePanel").GetComponent<WeekBattlePanel>().OnBuyTimeButtonClick();
            Shown<BuyTimePanel>().OnBuyButtonClick();
            Assert.Equal(0, User.UserCurrencyData.Cash);
            // Each mode records exactly one bought try.
            Assert.Equal(new[] { 1, 1 }, new[] { info.WantedBuyTime, info.WeekBattleBuyTime });

            // A boss level's try without the cash for it is refused.
            for (int i = 0; i < Config.HighLevelCanPlayTime; i++)
            {
                // Called HighLevelCanPlayTime times for pool 1, which holds levels 150010 and
                // 150011 according to DataTests.
                info.StartHighLevel(1);
            }
            GameUIManager.Instance.StartLevel(new System.Collections.Generic.List<int> { 150010, 150011 });
            HighLevelPanel boss = Shown<HighLevelPanel>();
            boss.OnBuyTimeButtonClick();
            Assert.Equal(Config.HighLevelBuyTimeCost.ToString(), Text(Shown<BuyTimePanel>(), "CashCost"));
            Shown<BuyTimePanel>().OnBuyButtonClick();
            // All cash was spent above, so the purchase is refused with the CashNotEnough message
            // and pool 1 records no bought try.
            Assert.Equal(GameUtility.GetString(StringType.CashNotEnough), Text(Shown<ConfBoxPanel>(), "Message"));
            Assert.Equal(0, info.GetHighLevelBuyTime(1));
        }

        [Fact]
        public void EnergyPanelBuysTheMissingEnergyWithCoinsAndItsMoneyLevelStaysUnpaid()
        {
            World(false);
            // Subtracting the current energy from itself leaves zero, so starting the level opens
            // EnergyPanel.
            User.AddEnergy(-User.UserCurrencyData.Energy);
            GameUIManager.Instance.StartLevel(150001);
            Shown<UILevelPanel>().OnStartButtonClick();
            EnergyPanel panel = Shown<EnergyPanel>();
            int max = EnergyLvDataManager.Instance.GetData(User.UserCurrencyData.EnergyLv).MaxEnergy;
            // With zero energy the missing amount is the level's full MaxEnergy; for example, a
            // max of 30 at 2 coins each gives 60.
            int cost = max * Config.BuyEnergyCoin;
            Assert.Equal(cost.ToString(), Text(panel, "BuyEnergyCost"));

            // One coin short: the purchase is refused and energy stays 0; the next coin makes it
            // exact, so afterwards coins are 0 and energy is max.
            User.AddCoin(cost - 1);
            panel.OnBuyEnergyButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.CoinNotEnough), Text(Shown<ConfBoxPanel>(), "Message"));
            Assert.Equal(0, User.UserCurrencyData.Energy);
            User.AddCoin(1);
            panel.OnBuyEnergyButtonClick();
            Assert.Equal(new[] { max, 0 }, new[] { User.UserCurrencyData.Energy, User.UserCurrencyData.Coin });
            Assert.Equal(max.ToString(), Text(panel, "Energy"));

            // The first level sold for money goes to the platform's payment, which never pays here.
            Assert.Equal("1", Text(panel, "RMBPrice"));
            panel.OnRMBLvUpButtonClick();
            Engine.RunFrames(120);
            Assert.Contains(Engine.Log, line => line.Contains("ChargeRequest") && line.Contains("product=com.peldatro.maozhiming.energyLv3"));
            // No payment result arrives, so the energy level stays at 1.
            Assert.Equal(1, User.UserCurrencyData.EnergyLv);
        }

        // Each reveal of a new item pays one share: the day's first ones their SharedReward coin.
        [Fact]
        public void SharesPayTheDaysConfiguredRewardsThenNothingUntilTheNextDay()
        {
            World(false);
            // The UDID is set directly because World(false) does not wait for one.
            User.UserInfoData.UDID = "guest-1";
            int coin = 0;
            // The loop runs one more share than there are rewards; for example, with 3 rewards the
            // shares pay SharedReward[0] to [2], then the fourth pays 0 and the total must not
            // change.
            for (int i = 0; i <= Config.SharedReward.Count; i++)
            {
                GameUIManager.Instance.OpenNewChar(ItemDataManager.Instance.GetData(96001), null);
                NewCharPanel reveal = Shown<NewCharPanel>();
                Engine.RunFrames(30);
                reveal.ShareButtonClick();
                Engine.RunFrames(30);
                coin += i < Config.SharedReward.Count ? Config.SharedReward[i] : 0;
                Assert.Equal(coin, User.UserCurrencyData.Coin);
                reveal.OnExitButtonClick();
            }
            // After a full day on the debug clock, the first reward can be taken again.
            TimeManager.Instance.DebugTime += 24 * 3600;
            Assert.Equal(Config.SharedReward[0], User.UserInfoData.CanGetSharedReward());
        }

        [Fact]
        public void MingFruitsArePickedAsManyTimesADayAsConfigured()
        {
            World(false);
            // Fixes the clock at six in the morning today, so the day's picks are counted from a
            // known time.
            TimeManager.Instance.SetServerTime(new DateTimeOffset(DateTime.Today.AddHours(6)).ToUnixTimeSeconds());
            GameUIManager.Instance.OpenWorldTreePanel();
            WorldTreePanel tree = Shown<WorldTreePanel>();
            GameObject ming = tree.transform.Find("MingFruit").gameObject;
            // Each round plants a seed, sees the ming fruit appear, moves 61 minutes on, reopens
            // the panel, picks the fruit and checks that it is hidden.
            for (int i = 0; i < Config.MingFruitCanGetTime; i++)
            {
                User.AddItem(96001, 1);
                tree.OnPlantSeedClick(96001);
                Assert.True(ming.activeSelf);
                TimeManager.Instance.DebugTime += 61 * 60;
                GameUIManager.Instance.OpenWorldTreePanel();
                Engine.RunFrames(30);
                ming.GetComponent<WordlTreeMingFruit>().OnFruitClick();
                Engine.RunFrames(1);
                Assert.False(ming.activeSelf);
            }
            // Once the configured picks are used up, planting shows Fruit1 and the ming fruit
            // stays hidden.
            User.AddItem(96001, 1);
            tree.OnPlantSeedClick(96001);
            Assert.False(ming.activeSelf);
            Assert.True(tree.transform.Find("Fruit1").gameObject.activeSelf);
        }

        // A store pack's unlimited energy (its NormalGift in minutes) lasts that long once paid.
        [Fact]
        public void UnlimitedEnergyOfAPaidPackLastsItsMinutes()
        {
            World(false);
            PlatFormManager.Instance.BuySomethingSuccessCallBack("com.peldatro.maozhiming.1280coin");
            // After the first purchase callback the player is not yet in unlimited energy; the
            // second one starts it.
            Assert.False(User.UserCurrencyData.IsInUnLimitEnergyTime());
            PlatFormManager.Instance.BuySomethingSuccessCallBack("com.peldatro.maozhiming.1280coin");
            int minutes = StoreCoinDataManager.Instance.GetDataByProductName("com.peldatro.maozhiming.1280coin").NormalGift;
            // Ten seconds short of the pack's minutes the time is still running, and ten seconds
            // past it has ended; for example, 30 minutes checks at 1790 s and then at 1810 s.
            TimeManager.Instance.DebugTime += minutes * 60 - 10;
            Assert.True(User.UserCurrencyData.IsInUnLimitEnergyTime());
            TimeManager.Instance.DebugTime += 20;
            Assert.False(User.UserCurrencyData.IsInUnLimitEnergyTime());
        }
    }
}
