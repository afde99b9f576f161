/*
 * Drives the character, equipment, learning, package, world tree and draw panels by calling the
 * handlers their buttons call. It then checks the texts the panels show and the user's items,
 * currency and character data. World(), Shown<T>(), Text() and User come from the WorldJobTest
 * base, and each test opens its panel through World() first. Costs are set up by zeroing the
 * balance and then adding exactly the needed cash or coins, so a first press shows the not-enough
 * message and a second press leaves the balance at 0. Some results are checked again after
 * User.Init().
 */
using System;
using System.IO;
using System.Threading;
using Garvibex.Battle;
using Garvibex.UI;
using PelviRio;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Garvibex.Tests
{
    // The jobs of the characters and items panels, each from the button a player presses in the World.
    public class CharacterJobTests : WorldJobTest
    {
        [Fact]
        public void DrawnCharacterGoesIntoTheTeamTheBattleTakesAndOutAgain()
        {
            World().OnCharButtonClick();
            // Item 99003 is added before the team panel opens, and BaiYu then shows among the
            // characters not on the battle team.
            User.AddItem(99003);
            Shown<CharacterSystemManager>().OnBattleButtonClick();
            BattleSystemPanel team = Shown<BattleSystemPanel>();
            Assert.Equal("BaiYu", Text(team, "OffBattleNames"));
            Assert.False(User.UserCharacterData.IsOnBattleHadNewMask());

            // Clicking character 60002 moves it onto the team: the on-battle names gain BaiYu
            // after MoLi, and the off-battle list becomes empty.
            team.OnCharacterClick(60002);
            Assert.Equal("MoLi BaiYu", Text(team, "OnBattleNames"));
            Assert.Equal("", Text(team, "OffBattleNames"));
            User.Init();
            Assert.True(User.UserCharacterData.IsOnBattle(60002));

            GameUIManager.Instance.StartLevel(150001);
            Shown<UILevelPanel>().OnStartButtonClick();
            // Waits up to 600 frames for the battle scene to exist, then 30 more. The drawn
            // character must appear as a child named BaiYu of BattleMain.
            for (int i = 0; i < 600 && Object.FindObjectOfType<BattleMain>() == null; i++)
            {
                Engine.RunFrames(1);
            }
            Engine.RunFrames(30);
            Assert.NotNull(Object.FindObjectOfType<BattleMain>().transform.Find("BaiYu"));

            // A second click on the same character takes it off the team again.
            team.OnCharacterClick(60002);
            Assert.False(User.UserCharacterData.IsOnBattle(60002));
        }

        [Fact]
        public void WeaponIsPutOnTheHeroAndTakenOffButOnlyOneThePackageHolds()
        {
            World().OnCharButtonClick();
            User.AddItem(90201);
            Shown<CharacterSystemManager>().OnEquipButtonClick(0);
            EquipmentSystemPanel equip = Shown<EquipmentSystemPanel>();
            Assert.Equal("90201 Moon sword", Text(equip, "PackageEquips"));

            // Item 90108 is clicked first although the package does not list it. Only Moon sword
            // ends up equipped, so that click changes nothing shown.
            equip.OnEquipClick(90108);
            equip.OnEquipClick(90201);
            Assert.Equal("Moon sword", Text(equip, "EquipNames"));
            Assert.Equal("", Text(equip, "PackageEquips"));
            User.Init();
            // Equipping 90201 gives the hero weapon skill 10001 and makes Warrior its first block
            // type.
            Assert.Equal(10001, User.UserCharacterData.HeroData.GetWeaponSkillId());
            Assert.Equal(BlockType.Warrior, User.UserCharacterData.HeroData.AllBlockType[0]);

            // The panel is rebuilt from the hero data before clicking 90201 again. That second
            // click unequips it, leaving no name and no owner.
            equip.InitPanel(User.UserCharacterData.HeroData);
            equip.OnEquipClick(90201);
            Assert.Equal("", Text(equip, "EquipNames"));
            Assert.Null(User.UserCharacterData.GetEquipOwner(90201));
        }

        [Fact]
        public void HeroLearnsABlockStepByRunsPaidInCashAndFinishedEarlyForCoins()
        {
            World().OnCharButtonClick();
            Shown<CharacterSystemManager>().OnLvUpButtonClick();
            LvUpSystemPanel learn = Shown<LvUpSystemPanel>();
            HeroData hero = User.UserCharacterData.HeroData;
            Assert.Equal("Sniper 0 1", Text(learn, "NextBlock"));

            // The first block opens at level index 1; its first step needs 15 minutes, at 1200 cash an hour.
            learn.OnLearnButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.NeedPassLevel), Text(Shown<MessagePanel>(), "Text"));
            User.UserLevelData.PassLevel(150001, 1, 100);
            learn.OnLearnButtonClick();
            Assert.Equal("Sniper", Text(learn, "LearnBlock"));
            Assert.Equal("0/15", Text(learn, "LearnTime"));
            learn.OnLearnSixHourClick();
            Assert.Equal(GameUtility.GetString(StringType.CashNotEnough), Text(Shown<ConfBoxPanel>(), "Message"));
            User.AddCash(300);
            learn.OnLearnSixHourClick();
            Assert.Equal(0, User.UserCurrencyData.Cash);
            // Paying for the step counts one HeroLearn daily task.
            Assert.Equal(1, User.UserInfoData.GetDailyTaskCount(DailyTaskType.HeroLearn));

            // Five minutes on, ten are left: one hour's finish cost in coins.
            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp() + 310);
            learn.ShowPanelDirect(UIPanelType.LvUpSystemPanel);
            Assert.Equal("5/15", Text(learn, "LearnTime"));
            learn.OnFinishButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.CoinNotEnough), Text(Shown<ConfBoxPanel>(), "Message"));
            // Exactly FinishLearnCost coins are given, so the coin check at 329 reads 0 after
            // finishing.
            User.AddCoin(GameConfigDataManager.Instance.FinishLearnCost);
            hero.LearnProgress = 9;
            hero.NowMin = 105;
            learn.OnFinishButtonClick();
            Assert.Equal(0, User.UserCurrencyData.Coin);
            // Finishing gives one LearnRandomItemSix item. After User.Init(), Sniper is among the
            // learned blocks and nothing is in progress.
            Assert.Equal(1, User.UserPackageData.GetItemCount(GameConfigDataManager.Instance.LearnRandomItemSix));
            User.Init();
            Assert.Contains(LearnBlockType.Sniper, User.UserCharacterData.HeroData.AddBlockType);
            Assert.Equal(LearnBlockType.None, User.UserCharacterData.HeroData.InProgressLearnBlock);
        }

        // The package's one item, its info's button pressed.
        private static PackageInfo PressOnlyPackageItem()
        {
            GameUIManager.Instance.OpenPackagePanel();
            // Clicks the first PackageItem found under the package panel. The tests keep the
            // package at one item so that this is the item they mean.
            Shown<PackagePanel>().GetComponentInChildren<PackageItem>().OnClick();
            PackageInfo info = Shown<PackageInfo>();
            info.OnClick();
            return info;
        }

        [Fact]
        public void PackageUsesTheEnergyDrinkAndTheRandomBagAndCompoundsTenEquipmentPieces()
        {
            World().OnPackageButtonClick();
            int energy = User.UserCurrencyData.Energy;
            User.AddItem(GameUtility.SmEnergyItem);
            PressOnlyPackageItem();
            // The small energy item adds 5 energy and is used up.
            Assert.Equal(energy + 5, User.UserCurrencyData.Energy);
            Assert.Equal(0, User.UserPackageData.GetItemCount(GameUtility.SmEnergyItem));

            User.AddItem(90010);
            PressOnlyPackageItem();
            Assert.Equal(0, User.UserPackageData.GetItemCount(90010));
            Assert.True(Shown<RandomRewardPanel>().gameObject.activeInHierarchy);
            Shown<RandomRewardPanel>().OnExitButtonClick();

            // Every item is used up and cash is brought to 0, so the compound piece is the only
            // item left and its cost cannot be met at first.
            foreach (UserItemData had in User.UserPackageData.GetAllItem())
            {
                User.UserPackageData.UseItem(had.ItemId, had.Count);
            }
            User.AddCash(-User.UserCurrencyData.Cash);
            // Ten pieces of 98889 mark compounding as available. With 500 cash, one press turns
            // all ten into one 95101 and spends all the cash.
            User.AddItem(98889, 10);
            Assert.True(GameUIManager.Instance.GetIsNewMask(NewMaskType.CompoundItem));
            PackageInfo info = PressOnlyPackageItem();
            Assert.Equal(GameUtility.GetString(StringType.ItemInfo_Compound), Text(info, "ButtonText"));
            Assert.Equal(GameUtility.GetString(StringType.CashNotEnough), Text(Shown<ConfBoxPanel>(), "Message"));
            User.AddCash(500);
            PressOnlyPackageItem();
            Assert.Equal(0, User.UserCurrencyData.Cash);
            Assert.Equal(0, User.UserPackageData.GetItemCount(98889));
            Assert.Equal(1, User.UserPackageData.GetItemCount(95101));
        }

        [Fact]
        public void LevelledUpFruitRipensForCoinsAndPaysItsNewReward()
        {
            World().OnWorldTreeButtonClick();
            WorldTreePanel tree = Shown<WorldTreePanel>();
            // Four seeds are given and two are planted. Fruit1 is levelled up, and one frame later
            // its item id has changed from 96001 to 96002.
            User.AddItem(96001, 4);
            tree.OnPlantSeedClick(96001);
            tree.OnPlantSeedClick(96001);
            WorldTreeFruit fruit = tree.transform.Find("Fruit1").GetComponent<WorldTreeFruit>();
            fruit.OnFruitClick();
            Shown<SeedLvUpPanel>().LvUpButtonClick();
            Engine.RunFrames(1);
            Assert.Equal(96002, fruit.FruitItemData.Id);

            // The big seed grows 120 minutes: 6 coins at 0.05 a minute.
            int cash = User.UserCurrencyData.Cash;
            User.AddCoin(-User.UserCurrencyData.Coin);
            tree.OnQuickGrowClick(1);
            Assert.Equal(GameUtility.GetString(StringType.CoinNotEnough), Text(Shown<ConfBoxPanel>(), "Message"));
            Assert.False(fruit.CanGet);
            User.AddCoin(6);
            tree.OnQuickGrowClick(1);
            Assert.Equal(0, User.UserCurrencyData.Coin);
            fruit.OnFruitClick();
            Assert.Equal(cash + 300, User.UserCurrencyData.Cash);
        }

        [Fact]
        public void TenDrawShowsItsTenItemsAfterTheNewCharacterReveal()
        {
            World().OnCallStoreButtonClick();
            Shown<CallHallPanel>().OnCallStoreButtonClick();
            // Exactly CallTenStoreCost coins are given, so the ten-draw press can pay for it.
            User.AddCoin(GameConfigDataManager.Instance.CallTenStoreCost);
            Shown<CallStorePanel>().OnCallTenButtonClick();
            CallTenPanel ten = Shown<CallTenPanel>();
            Assert.Equal(10, ten.m_Item.Count);
            int reveals = 0;
            // Runs up to 600 frames until the exit button shows. Each time a new-character reveal
            // is active, it runs 30 frames and closes it, counting the closes.
            for (int i = 0; i < 600 && !ten.m_ExitButton.activeSelf; i++)
            {
                Engine.RunFrames(1);
                NewCharPanel reveal = Object.FindObjectOfType<NewCharPanel>();
                if (reveal != null && reveal.gameObject.activeInHierarchy)
                {
                    Engine.RunFrames(30);
                    reveal.OnExitButtonClick();
                    reveals++;
                }
            }
            Assert.True(reveals >= 1);
            // Every one of the ten item slots must be active and hold a nonzero item id.
            Assert.All(ten.m_Item, item => Assert.True(item.gameObject.activeSelf && item.Data.Data.ItemData.Id != 0));
        }
    }
}
