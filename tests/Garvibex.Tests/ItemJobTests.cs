/*
 * Drives the item and character flows the way a player would, pressing panel buttons and then
 * checking currencies, package counts and user data. The constructor builds a fresh engine with
 * its own temporary persistent-data directory, instantiates the GameUIManager prefab, loads game
 * data, syncs the server clock to now and completes one tutorial, and Dispose resets the engine
 * and deletes that directory. Panel<T> runs 30 frames before it looks a panel up, so each button
 * press has time to open its panel. Several tests call User.Init after a change and assert that
 * the value is still there.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Garvibex.UI;
using PelviRio;
using UnityEngine;
using UnityEngine.Host;
using Xunit;
using Object = UnityEngine.Object;
using static Garvibex.Tests.TestScreen;

namespace Garvibex.Tests
{
    // The jobs with characters and items, each started from the button a player presses.
    public class ItemJobTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance keeps runs from sharing a save directory; Dispose
        /// deletes the same path.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "garvibex-items-" + Guid.NewGuid().ToString("N"));

        public ItemJobTests()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", "http://127.0.0.1:9/");
            // Pointing persistent data at m_Dir keeps every save from these tests inside the
            // temporary directory.
            Engine.PersistentDataPath = m_Dir;
            Object.Instantiate(Resources.Load<GameObject>("GameUIManager"));
            GameDataManager.Instance.Init();
            Engine.RunFrames(10);
            // Setting the server time to the current stamp makes HadServerTime true, and later
            // offsets in the tests start from now.
            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp());
            User.UserInfoData.CompleteTutorial(179004);
        }

        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(m_Dir, true);
        }

        private static UserDataManager User
        {
            get { return UserDataManager.Instance; }
        }

        /// <summary>
        /// Runs 30 frames first, then returns the first active object of type T, or null when there
        /// is none.
        /// </summary>
        private static T Panel<T>() where T : Component
        {
            Engine.RunFrames(30);
            return (T)Object.FindObjectOfType(typeof(T));
        }

        /// <summary>
        /// A missing component counts as not shown, and so does one whose parent is inactive.
        /// </summary>
        private static bool Shown(Component c)
        {
            return c != null && c.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// The store is reached through the hall's button, as a player reaches it, rather than
        /// opened directly.
        /// </summary>
        private static CallStorePanel OpenCallStore()
        {
            GameUIManager.Instance.OpenCallHallPanel();
            Panel<CallHallPanel>().OnCallStoreButtonClick();
            return Panel<CallStorePanel>();
        }

        [Fact]
        public void CallStoreFreeCallThenCoinsThenTenLandInThePackageAndTheSave()
        {
            CallStorePanel store = OpenCallStore();
            Assert.True(store.m_FreeCall.enabled);

            // The first single call is free: it sets HadFirCallOne, leaves Coin at 0 and disables
            // the free-call marker.
            store.OnCallOneButtonClick();
            CallOnePanel one = Panel<CallOnePanel>();
            Assert.True(Shown(one));
            Assert.True(User.UserInfoData.HadFirCallOne);
            Assert.Equal(0, User.UserCurrencyData.Coin);
            Assert.False(store.m_FreeCall.enabled);
            string first = TextOf(one, "ItemName");

            int cost = GameConfigDataManager.Instance.CallOneStoreCost;
            // Coins are set to one-call cost plus ten-call cost minus 1, so after a paid single
            // call exactly one coin is missing for the ten call; costs of 10 and 100 would give
            // 109, then 99 left.
            User.AddCoin(cost + GameConfigDataManager.Instance.CallTenStoreCost - 1);
            one.OnCallButtonClick();
            Assert.Equal(GameConfigDataManager.Instance.CallTenStoreCost - 1, User.UserCurrencyData.Coin);

            store.OnCallTenButtonClick();
            // Too few coins opens a confirmation box with the CoinNotEnough text and spends
            // nothing.
            Assert.Equal(GameUtility.GetString(StringType.CoinNotEnough), TextOf(Panel<ConfBoxPanel>(), "Message"));
            User.AddCoin(1);
            store.OnCallTenButtonClick();
            Assert.True(Shown(Panel<CallTenPanel>()));
            Assert.Equal(0, User.UserCurrencyData.Coin);
            // The 200 frames let the ten-draw finish handing out its items before anything is
            // counted.
            Engine.RunFrames(200);

            int energy = User.UserPackageData.GetItemCount(GameUtility.SmEnergyItem);
            // Twelve small energy items are expected after these draws, and User.Init must keep
            // both that count and the item drawn first.
            Assert.Equal(12, energy);
            User.Init();
            Assert.Equal(energy, User.UserPackageData.GetItemCount(GameUtility.SmEnergyItem));
            Assert.Contains(User.UserPackageData.GetAllItem(), i => i.Data.ItemName == first);
        }

        [Fact]
        public void FreeCallComesBackAfterItsHoursAndPityDrawsTheSpecialTableAfterFifteen()
        {
            CallStorePanel store = OpenCallStore();
            store.OnCallOneButtonClick();
            // Using the free call starts a countdown whose text must read 72:00:00 or up to ten
            // seconds less.
            Assert.False(User.UserCurrencyData.IsFreeCallReady());
            Assert.Matches("^Free draw in (72:00:00|71:59:5[0-9])$", store.m_FreeCallTime.text);

            // Less than a second before the free call is ready the countdown stops at 00:00.
            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp() + GameConfigDataManager.Instance.FreeCallTime * 3600);
            // Leaving the store and moving the clock one more second before reopening lets the
            // reopened panel show the free call enabled again.
            store.OnReturnButton();
            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp() + 1);
            GameUIManager.Instance.OpenCallStorePanel();
            Assert.True(store.m_FreeCall.enabled);

            // A count of 16 still triggers the special draw on a free call, and the count resets
            // to 0.
            User.UserCurrencyData.CallOneCount = 16;
            store.OnCallOneButtonClick();
            Assert.Equal(0, User.UserCurrencyData.CallOneCount);

            User.AddCoin(GameConfigDataManager.Instance.CallOneStoreCost * 2);
            // From 13 a paid call gives 14, and the next call, the fifteenth, resets the count to
            // 0.
            User.UserCurrencyData.CallOneCount = 13;
            store.OnCallOneButtonClick();
            Assert.Equal(14, User.UserCurrencyData.CallOneCount);
            store.OnCallOneButtonClick();
            Assert.Equal(0, User.UserCurrencyData.CallOneCount);
        }

        [Fact]
        public void PreviewListsTheDrawsByStarForTheCallStoreAndDivination()
        {
            OpenCallStore().OnCallPreViewButtonClick();
            CallPreViewPanel preview = Panel<CallPreViewPanel>();
            Engine.RunFrames(30);
            CallPreViewItem[] rows = preview.GetComponentsInChildren<CallPreViewItem>();
            // The preview has one row per entry of GetCanDrowItemList, and at least one row must
            // name item 99001.
            Assert.Equal(LotteryDrawDataManager.Instance.GetCanDrowItemList().Count, rows.Length);
            Assert.Contains(rows, r => TextOf(r, "ItemNames").Contains(ItemDataManager.Instance.GetData(99001).ItemName));

            // Reopened from the Divination panel, the same preview instance now shows the
            // Divination title.
            preview.OnExitButtonClick();
            Panel<CallHallPanel>().OnDivinationButtonClick();
            Panel<DivinationPanel>().OnPreViewButtonClick();
            Engine.RunFrames(30);
            Assert.Equal(GameUtility.GetString(StringType.CallPreView_PanelTitle_Divination), preview.m_Title.text);
        }

        [Fact]
        public void PackageItemInfoLeadsToQuickGainAndItsRowsGoWhereTheyName()
        {
            User.AddItem(99103, 3);
            GameUIManager.Instance.OpenPackagePanel();
            PackagePanel package = Panel<PackagePanel>();
            Assert.Equal("1", TextOf(package, "ItemCount"));
            package.GetComponentInChildren<PackageItem>().OnClick();
            PackageInfo info = Panel<PackageInfo>();
            Assert.Equal(ItemDataManager.Instance.GetData(99103).ItemName, TextOf(info, "ItemName"));
            Assert.Equal(GameUtility.GetString(StringType.ItemInfo_Collect), TextOf(info, "ButtonText"));

            // For this item the info button opens QuickGain, whose rows list two levels, then the
            // call store, then divination.
            info.OnClick();
            QuickGainPanel gain = Panel<QuickGainPanel>();
            QuickGainItem[] rows = gain.GetComponentsInChildren<QuickGainItem>();
            Assert.Equal(new[] { "Level 1", "Level 2", GameUtility.GetString(StringType.Common_CallStore), GameUtility.GetString(StringType.Common_Divination) }, rows.Select(r => TextOf(r, "LevelDefaultText")));
            // The third row (index 2) is the call store; following it opens the store and hides
            // the package panel.
            rows[2].OnClick();
            Assert.True(Shown(Panel<CallStorePanel>()));
            Assert.False(Shown(package));

            // A row that last showed a locked level shows the store's button when reused for it.
            GameUIManager.Instance.OpenQuickGainPanel(95101, UIPanelType.None);
            // For item 95101 the second row is a locked level with its button hidden, and it is
            // reused by the 90013 call that follows.
            Assert.False(Panel<QuickGainPanel>().GetComponentsInChildren<QuickGainItem>()[1].m_Button.gameObject.activeSelf);
            GameUIManager.Instance.OpenQuickGainPanel(90013, UIPanelType.None);
            rows = Panel<QuickGainPanel>().GetComponentsInChildren<QuickGainItem>();
            Assert.Equal(GameUtility.GetString(StringType.Common_CallStore), TextOf(rows[1], "LevelDefaultText"));
            Assert.True(rows[1].m_Button.gameObject.activeSelf);
            Assert.False(rows[1].m_LockImage.enabled);
        }

        [Fact]
        public void SeedLevelsUpFromThePackageWhenThereAreEnough()
        {
            User.AddItem(96001, 3);
            GameUIManager.Instance.OpenPackagePanel();
            Panel<PackagePanel>().GetComponentInChildren<PackageItem>().OnClick();
            Panel<PackageInfo>().OnClick();
            SeedLvUpPanel seed = Panel<SeedLvUpPanel>();
            // Three of seed 96001 make the button interactable; pressing it uses all three and
            // gives one 96002.
            Assert.True(seed.m_LvUpButton.interactable);

            seed.LvUpButtonClick();
            Assert.Equal(0, User.UserPackageData.GetItemCount(96001));
            Assert.Equal(1, User.UserPackageData.GetItemCount(96002));
        }

        [Fact]
        public void WorldTreeSeedIsPlantedGrowsWithTimeAndItsFruitIsPickedOnce()
        {
            // Two of the four seeds are planted, which leaves the two that the level-up later
            // shows as 2/2.
            User.AddItem(96001, 4);
            GameUIManager.Instance.OpenWorldTreePanel();
            WorldTreePanel tree = Panel<WorldTreePanel>();
            tree.OnPlantSeedClick(96001);
            tree.OnPlantSeedClick(96001);
            Engine.RunFrames(1);
            Assert.Equal("2", TextOf(tree, "PlantCount"));
            WorldTreeFruit ming = tree.GetComponentInChildren<WordlTreeMingFruit>();
            WorldTreeFruit fruit = tree.transform.Find("Fruit1").GetComponent<WorldTreeFruit>();
            Assert.Equal(FruitType.MingFruit, ming.FruitType);

            // Clicking a planted fruit opens the level-up for that plant, and afterwards the plant
            // at index 1 holds 96002.
            fruit.OnFruitClick();
            SeedLvUpPanel seed = Panel<SeedLvUpPanel>();
            Assert.Equal("2/2", seed.m_BeforeItemCount.text);
            seed.LvUpButtonClick();
            Assert.Equal(0, User.UserPackageData.GetItemCount(96001));
            Assert.Equal(96002, User.UserInfoData.GetWorldTreePlants().Single(p => p.Index == 1).ItemId);

            // The Ming fruit cannot be taken at first; 61 minutes later, after the tree panel is
            // reopened, it can, while the other fruit still cannot.
            ming.OnFruitClick();
            Assert.False(ming.CanGet);
            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp() + 61 * 60);
            GameUIManager.Instance.OpenWorldTreePanel();
            Engine.RunFrames(30);
            Assert.True(ming.CanGet);
            Assert.False(fruit.CanGet);
            // Taking it pays 100 Cash, hides the fruit and drops the plant count from 2 to 1.
            ming.OnFruitClick();
            Engine.RunFrames(1);
            Assert.Equal(100, User.UserCurrencyData.Cash);
            Assert.False(ming.gameObject.activeSelf);
            Assert.Equal("1", TextOf(tree, "PlantCount"));

            // A day has MingFruitCanGetTime Ming fruits: its slot takes the next seed again.
            User.AddItem(96001, 1);
            tree.OnPlantSeedClick(96001);
            Assert.True(ming.gameObject.activeSelf);
        }

        [Fact]
        public void CharacterIsBuiltFromPiecesAndCashOnceThereIsCash()
        {
            // Thirty pieces of 99103 fill the 30/30 bar for character 60002, the first one the
            // store shows.
            User.AddItem(99103, 30);
            GameUIManager.Instance.OpenCharStorePanel();
            CharStorePanel store = Panel<CharStorePanel>();
            Assert.Equal(CharacterDataManager.Instance.GetData(60002).Name, store.m_CharName.text);
            Assert.Equal("30/30", store.m_PieceSliderText.text);

            // Confirming with no Cash shows CashNotEnough and grants nothing.
            store.OnButtonClick();
            Panel<ConfBoxPanel>().OnOkButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.CashNotEnough), TextOf(Panel<ConfBoxPanel>(), "Message"));
            Assert.Null(User.UserCharacterData.GetCharacterHad(60002));

            User.AddCash(1000);
            // With 1000 Cash the same confirm builds the character and spends all 1000 Cash and
            // all 30 pieces.
            store.OnButtonClick();
            Panel<ConfBoxPanel>().OnOkButtonClick();
            Assert.NotNull(User.UserCharacterData.GetCharacterHad(60002));
            Assert.Equal(0, User.UserCurrencyData.Cash);
            Assert.Equal(0, User.UserPackageData.GetItemCount(99103));
            Assert.True(Shown(Panel<NewCharPanel>()));
            Assert.True(store.m_HadGetObj.activeSelf);
        }

        [Fact]
        public void CharacterStoreCarouselTurnsByDragAndGoesToQuickGainWhenPiecesAreShort()
        {
            GameUIManager.Instance.OpenCharStorePanel();
            CharStorePanel store = Panel<CharStorePanel>();
            string first = store.m_CharName.text;
            GameObject drag = store.m_DragPanel.gameObject;
            // Two 60-unit drags to the left between down and up turn the carousel, and 90 frames
            // let it settle on a character with no pieces.
            Engine.Pointer("down", drag, Vector2.zero);
            Engine.Pointer("drag", drag, new Vector2(-60, 0));
            Engine.Pointer("drag", drag, new Vector2(-60, 0));
            Engine.Pointer("up", drag, Vector2.zero);
            Engine.RunFrames(90);
            Assert.NotEqual(first, store.m_CharName.text);
            Assert.Equal("0/30", store.m_PieceSliderText.text);

            // With too few pieces the build button opens QuickGain, whose description states the
            // 30 pieces needed.
            store.OnButtonClick();
            Assert.Equal("30 make a character", TextOf(Panel<QuickGainPanel>(), "ItemInfo/ItemDes"));
        }

        [Fact]
        public void HonourRewardIsTakenOnceWhenReached()
        {
            // Holding 99003 and 99004 makes the first honour reward claimable, and claiming it
            // pays 20 coins.
            User.AddItem(99003, 1);
            User.AddItem(99004, 1);
            GameUIManager.Instance.OpenCharStorePanel();
            Panel<CharStorePanel>().OnHonoreButtonClick();
            CharRewardItem first = Panel<CharRewardPanel>().GetComponentInChildren<CharRewardItem>();
            Assert.Equal("CanReward", TextOf(first, "State"));

            first.OnClick();
            Assert.Equal(20, User.UserCurrencyData.Coin);
            // The claimed reward is read from the last row, where it shows Complete; a second
            // click pays nothing, and the 20 coins survive User.Init.
            first = Panel<CharRewardPanel>().GetComponentsInChildren<CharRewardItem>().Last();
            Assert.Equal("Complete", TextOf(first, "State"));
            first.OnClick();
            Assert.Equal(20, User.UserCurrencyData.Coin);
            User.Init();
            Assert.Equal(20, User.UserCurrencyData.Coin);
        }

        [Fact]
        public void NewItemShareGoesToTheShareSdkAndPaysItsRewardOncePerReveal()
        {
            User.UserInfoData.UDID = "guest-1";
            // A UDID is set before the share SDK is initialised, and the character is then built
            // as in the build test so the reveal panel opens.
            PlatFormManager.Instance.InitSharedSDK();
            User.AddItem(99103, 30);
            User.AddCash(1000);
            GameUIManager.Instance.OpenCharStorePanel();
            Panel<CharStorePanel>().OnButtonClick();
            Panel<ConfBoxPanel>().OnOkButtonClick();
            NewCharPanel reveal = Panel<NewCharPanel>();

            // SharedReward[0] is what one share pays; a second share from the same reveal pays
            // nothing and leaves SharedRewardGetCount at 1.
            int coin = GameConfigDataManager.Instance.SharedReward[0];
            reveal.ShareButtonClick();
            Engine.RunFrames(30);
            Assert.Equal(coin, User.UserCurrencyData.Coin);
            reveal.ShareButtonClick();
            Engine.RunFrames(30);
            Assert.Equal(coin, User.UserCurrencyData.Coin);
            Assert.Equal(1, User.UserInfoData.SharedRewardGetCount);
        }

        [Fact]
        public void DivinationCallSpendsDivCashAndPutsTheDrawnItemInTheSave()
        {
            int cost = GameConfigDataManager.Instance.DivinationCost;
            int again = GameConfigDataManager.Instance.CallDivCardAgainCost;
            // Being one DivCash short fails and keeps the balance.
            User.AddDivCash(cost - 1);
            GameUIManager.Instance.OpenDivinationPanel();
            DivinationPanel panel = Panel<DivinationPanel>();
            panel.OnCallCardButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.CashNotEnough), TextOf(Panel<ConfBoxPanel>(), "Message"));
            Assert.Equal(cost - 1, User.UserCurrencyData.DivCash);

            // Adding 1 plus the again cost pays the first call exactly and leaves just enough for
            // a second call at the again price; with cost 50 and again 20: 49, then 70, then 20,
            // then 0.
            User.AddDivCash(1 + again);
            panel.OnCallCardButtonClick();
            Assert.Equal(again, User.UserCurrencyData.DivCash);
            panel.OnCallCardButtonClick();
            Assert.Equal(0, User.UserCurrencyData.DivCash);
            EquipItemData drawn = Panel<DiShowItemPanel>().m_Item.Data.Data;
            User.Init();
            Assert.Equal(0, User.UserCurrencyData.DivCash);
            // The drawn item is saved either as a package item or as the character it maps to, and
            // either one must survive User.Init.
            Assert.True(User.UserPackageData.GetItemCount(drawn.EquipItemId) > 0 || User.UserCharacterData.GetCharacterHad(drawn.ItemData.GetCharacterId()) != null);
        }
    }
}
