using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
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
    /// <summary>
    /// Activity features opened from the World map: sign-in, login reward, star quest, slot and
    /// store, each claimed at most once.
    /// </summary>
    public class ActivityJobTests : WorldJobTest
    {
        [Fact]
        public void SignIsTakenOnceADayWithItsRewardBadgeAndDailyTask()
        {
            WorldMainPanel map = World();
            map.OnActiveButtonClick();
            ActivePanel hub = Shown<ActivePanel>();
            SignPanel sign = Shown<SignPanel>();
            Assert.True(UI.GetIsNewMask(NewMaskType.Sign));
            int cash = User.UserCurrencyData.Cash;
            sign.OnSignClick();
            // The second click shows sign-in is taken once a day: cash rises by 500 only once.
            sign.OnSignClick();
            Assert.Equal(cash + 500, User.UserCurrencyData.Cash);
            Assert.False(UI.GetIsNewMask(NewMaskType.Sign));
            Assert.False(sign.transform.Find("CanSign").gameObject.activeSelf);
            Assert.Equal(1, User.UserInfoData.GetDailyTaskCount(DailyTaskType.Sign));
            // Signing lights the seven-day reward mask, and the total sign panel then counts 1.
            Assert.True(UI.GetIsNewMask(NewMaskType.SevenDayReward));
            hub.OnSignMoreButtonClick();
            Assert.Equal("1", Text(Shown<TotalSignInfoPanel>(), "HadGetCount"));
        }

        [Fact]
        public void LoginRewardPageIsOneAndClaimedOnceADay()
        {
            WorldMainPanel map = World();
            map.OnActiveButtonClick();
            ActivePanel hub = Shown<ActivePanel>();
            Assert.True(UI.GetIsNewMask(NewMaskType.SpeLoginReward));
            // Leaving the login page and coming back must reuse its page; Assert.Single fails if a
            // second one was built.
            Content(hub, ActiveType.SpeLoginReward).OnClick();
            Content(hub, ActiveType.SevenDayReward).OnClick();
            Content(hub, ActiveType.SpeLoginReward).OnClick();
            Assert.Single(hub.GetComponentsInChildren<SpeLoginRewardPanel>());
            SpeLoginRewardPanel page = Shown<SpeLoginRewardPanel>();
            int coin = User.UserCurrencyData.Coin;
            page.OnRewardClick();
            // A second claim pays nothing, so coins rise by 5 once.
            page.OnRewardClick();
            Assert.Equal(coin + 5, User.UserCurrencyData.Coin);
            Assert.False(UI.GetIsNewMask(NewMaskType.SpeLoginReward));
            Assert.False(page.m_Button.activeSelf);
        }

        [Fact]
        public void StarQuestIsClaimedOnceWithTheSceneStarsAndRefusedWithout()
        {
            WorldMainPanel map = World();
            foreach (int id in new[] { 150001, 150002, 150003 })
            {
                // One star on each of the scene's three levels gives "3/9", too few to claim, so
                // coins stay unchanged.
                User.UserLevelData.PassLevel(id, 1, 100);
            }
            int coin = User.UserCurrencyData.Coin;
            map.OnStarQuestButtonClick();
            StarQuestPanel panel = Shown<StarQuestPanel>();
            StarQuestItem scene1 = Quest(panel, "Scene 1");
            Assert.Equal("3/9", Text(scene1, "StarText"));
            scene1.OnClick();
            Assert.Equal(coin, User.UserCurrencyData.Coin);

            foreach (int id in new[] { 150001, 150002, 150003 })
            {
                // Three stars on each level give 9 of 9. The mask is refreshed before it is
                // asserted.
                User.UserLevelData.PassLevel(id, 3, 100);
            }
            UI.RefreshNewMask(NewMaskType.StarQuest);
            Assert.True(UI.GetIsNewMask(NewMaskType.StarQuest));
            Assert.True(map.m_StarQuestButton.transform.Find("NewMask").gameObject.activeSelf);
            // The panel is closed and reopened so its items are built from the new stars.
            panel.OnExitButtonClick();
            map.OnStarQuestButtonClick();
            scene1 = Quest(Shown<StarQuestPanel>(), "Scene 1");
            Assert.Equal("1", Text(panel, "CanRewardCount"));
            scene1.OnClick();
            // Clicking the claimed quest again pays nothing; coins rise by 10 once.
            Quest(panel, "Scene 1").OnClick();
            Assert.Equal(coin + 10, User.UserCurrencyData.Coin);
            Assert.False(UI.GetIsNewMask(NewMaskType.StarQuest));
            Assert.False(map.m_StarQuestButton.transform.Find("NewMask").gameObject.activeSelf);
            Assert.True(Quest(panel, "Scene 1").m_CompleteObj.activeSelf);
        }

        [Fact]
        public void SlotPlaysOncePerTimeWindowAndNotOutsideThem()
        {
            WorldMainPanel map = World();
            // Noon lies outside every slot window, so play is refused with the UnOpen message and
            // the slot value stays 0.
            At(12);
            map.OnSlotButtonClick();
            SlotPanel slot = Shown<SlotPanel>();
            Assert.False(UI.GetIsNewMask(NewMaskType.Slot));
            slot.OnPlayClick();
            Assert.Equal(GameUtility.GetString(StringType.UnOpen), Shown<MessagePanel>().m_Text.text);
            Assert.Equal(0, User.UserInfoData.GetSlotType());

            At(15);
            UI.RefreshNewMask(NewMaskType.Slot);
            Assert.True(UI.GetIsNewMask(NewMaskType.Slot));
            slot.OnPlayClick();
            Assert.NotNull(Shown<GetRewardPanel>());
            Assert.False(UI.GetIsNewMask(NewMaskType.Slot));
            // A second play in the same 15:00 window changes nothing; the value stays 1.
            slot.OnPlayClick();
            Assert.Equal(1, User.UserInfoData.GetSlotType());

            At(20);
            UI.RefreshNewMask(NewMaskType.Slot);
            Assert.True(UI.GetIsNewMask(NewMaskType.Slot));
            slot.OnPlayClick();
            // The 20:00 window's play moves the value from 1 to 10.
            Assert.Equal(10, User.UserInfoData.GetSlotType());
            Assert.False(UI.GetIsNewMask(NewMaskType.Slot));
        }

        [Fact]
        public void CashPageSellsCashForCoinsAndTooFewCoinsSwitchTheOpenStoreToCoins()
        {
            WorldMainPanel map = World();
            // Adding minus the balance leaves exactly 0 coins.
            User.AddCoin(-User.UserCurrencyData.Coin);
            int cash = User.UserCurrencyData.Cash;
            map.OnStoreButtonClick();
            StorePanel store = Shown<StorePanel>();
            Assert.True(store.transform.Find("CashPage").gameObject.activeSelf);
            // The cash page's first product costs coins. With none it is refused, and OK on the
            // box switches the open store to the coin page without touching cash.
            store.OnProductClick(0);
            Shown<BuyItemPanel>().OnBuyButtonClick();
            Assert.Equal(GameUtility.GetString(StringType.CoinNotEnough), Text(Shown<ConfBoxPanel>(), "Message"));
            Shown<ConfBoxPanel>().OnOkButtonClick();
            Assert.True(store.transform.Find("CoinPage").gameObject.activeSelf);
            Assert.False(store.transform.Find("CashPage").gameObject.activeSelf);
            Assert.Equal(cash, User.UserCurrencyData.Cash);

            User.AddCoin(15);
            // Reopened on the cash page, since the refusal left the coin page shown.
            UI.OpenStorePanel(StoreType.Cash);
            store.OnProductClick(0);
            Shown<BuyItemPanel>().OnBuyButtonClick();
            // 15 coins minus the product's price leave 5, so it costs 10 coins and gives 1000
            // cash.
            Assert.Equal(5, User.UserCurrencyData.Coin);
            Assert.Equal(cash + 1000, User.UserCurrencyData.Cash);
            Assert.Equal((cash + 1000).ToString(), Text(store, "CashText"));
            Assert.Equal(1, User.UserInfoData.GetDailyTaskCount(DailyTaskType.BuyCashItem));
        }

        [Fact]
        public void StoreTogglesShowOnePageAtATimeAndTooFewCoinsForAnItemShowTheCoinPage()
        {
            WorldMainPanel map = World();
            User.AddCoin(-User.UserCurrencyData.Coin);
            map.OnStoreButtonClick();
            StorePanel store = Shown<StorePanel>();
            List<Toggle> toggles = store.m_ToggleManager.m_Toggles;
            Engine.Pointer("click", toggles[1].gameObject, Vector2.zero);
            Engine.Pointer("click", toggles[2].gameObject, Vector2.zero);
            Assert.Equal(new[] { false, false, true }, toggles.ConvertAll(t => t.isOn));
            // The toggles act as a group: lighting one turns the others off, and clicking the lit
            // one keeps it on.
            Engine.Pointer("click", toggles[2].gameObject, Vector2.zero);
            Assert.True(toggles[2].isOn);
            Assert.True(store.transform.Find("ItemPage").gameObject.activeSelf);
            Assert.False(store.transform.Find("CoinPage").gameObject.activeSelf);

            // An item the empty purse can't buy switches the toggles to the coin page, index 1.
            store.OnProductClick(0);
            Shown<BuyItemPanel>().OnBuyButtonClick();
            Shown<ConfBoxPanel>().OnOkButtonClick();
            Assert.Equal(new[] { false, true, false }, toggles.ConvertAll(t => t.isOn));
            Assert.True(store.transform.Find("CoinPage").gameObject.activeSelf);
            Assert.False(store.transform.Find("ItemPage").gameObject.activeSelf);
        }

        // The server's clock at the hour of today (local time).
        private static void At(int hour)
        {
            // DateTime.Today is local, so the DateTimeOffset takes the local offset and the Unix
            // seconds fall on that local hour.
            TimeManager.Instance.SetServerTime(new DateTimeOffset(DateTime.Today.AddHours(hour)).ToUnixTimeSeconds());
        }

        /// <summary>
        /// First item whose SceneName text matches; null when none does, and callers then fail on
        /// the null.
        /// </summary>
        private static StarQuestItem Quest(StarQuestPanel panel, string scene)
        {
            foreach (StarQuestItem item in panel.GetComponentsInChildren<StarQuestItem>())
            {
                if (Text(item, "SceneName") == scene)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// First item whose data type matches; null when none does.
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
    }
}
