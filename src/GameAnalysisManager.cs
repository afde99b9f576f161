/*
 * Turns game events into log lines. Send starts each line with "Analysis" and the event name, then
 * adds key=value pairs taken two at a time from its arguments. Items flattens item lists for those
 * values. SetUserId caches the UDID from the user data, and the Login and BeginEnterMap events log
 * that cached value. Until SetUserId has run, those two events log an empty udid.
 */
using System.Collections.Generic;
using System.Linq;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// The game's analytics events. No analytics service is joined: each event is written to the
    /// log as "Analysis event key=value ...".
    /// </summary>
    public class GameAnalysisManager : Singleton<GameAnalysisManager>
    {
        #region private
        /// <summary>
        /// This field stays empty until SetUserId is called, and it does not follow later UDID
        /// changes.
        /// </summary>
        private string m_UserId = string.Empty;

        private void Send(string eventname, params object[] keyvalues)
        {
            string line = "Analysis " + eventname;
            // Arguments are read in pairs, and an odd trailing argument is dropped. For example,
            // Send("X", "a", 1, "b") gives "Analysis X a=1".
            for (int i = 0; i + 1 < keyvalues.Length; i += 2)
            {
                // Values are joined by string concatenation, so a null value prints as nothing.
                // For example, "price" and 30 give " price=30".
                line += " " + keyvalues[i] + "=" + keyvalues[i + 1];
            }
            GameDebug.Log(line);
        }

        private static string Items(IEnumerable<UserItemData> items)
        {
            // Each item becomes "id x count" with no spaces, and the items are joined by "|". For
            // example, items 101 (count 2) and 205 (count 1) give "101x2|205x1"; an empty list
            // gives an empty string.
            return string.Join("|", items.Select(item => item.ItemId + "x" + item.Count));
        }
        #endregion

        #region public
        public void InitAnalysis()
        {
            Send("Init", "device", UnityEngine.SystemInfo.deviceUniqueIdentifier);
        }

        public void OnGamePause()
        {
            Send("Pause");
        }

        public void OnGameResmue()
        {
            Send("Resume");
        }

        public void SetUserId()
        {
            // The UDID is read at the moment of the call, so if this runs before a UDID is stored,
            // the empty or old value is cached.
            m_UserId = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            Send("UserId", "udid", m_UserId);
        }

        public void SendBeginMainLoading()
        {
            Send("BeginMainLoading");
        }

        public void SendFinishMainLoading(float loadingtime)
        {
            Send("FinishMainLoading", "seconds", loadingtime);
        }

        public void SendLoginEvent()
        {
            Send("Login", "udid", m_UserId);
        }

        public void SendBeginEnterMap()
        {
            Send("BeginEnterMap", "udid", m_UserId);
        }

        public void SendChargeRequestEvent(string orderid, string productname)
        {
            Send("ChargeRequest", "order", orderid, "product", productname);
        }

        public void SendChargeSuccessEvent(string productname, int price)
        {
            Send("ChargeSuccess", "product", productname, "price", price);
        }

        public void SendBuyItemInBattleEvent(RefreshLimitArg arg, int price)
        {
            // The level comes from GameManager.CurrentLevel at the time of the call; only the
            // count comes from arg.
            Send("BuyItemInBattle", "level", Singleton<GameManager>.Instance.CurrentLevel, "count", arg.count, "price", price);
        }

        public void SendCallStoreCallOneEvent(UserItemData item, int coin)
        {
            Send("CallOne", "item", Items(new[] { item }), "coin", coin);
        }

        public void SendCallStoreCallTenEvent(List<CallStoreItemData> items, int coin)
        {
            // Only each entry's m_ItemData is logged. The result is formatted by Items in the same
            // way as the single draw.
            Send("CallTen", "items", Items(items.Select(it => it.m_ItemData)), "coin", coin);
        }

        public void SendCompoundItemEvent(int itemid, int cash)
        {
            Send("CompoundItem", "item", itemid, "cash", cash);
        }

        public void SendLevelSweepEvent(int levelid)
        {
            Send("LevelSweep", "level", levelid);
        }

        public void SendGetActiveReward(ActiveType type, UserItemData reward)
        {
            // A single reward is wrapped in a list so that it logs exactly like the list overload.
            SendGetActiveReward(type, new List<UserItemData>() { reward });
        }

        public void SendGetActiveReward(ActiveType type, List<UserItemData> reward)
        {
            Send("ActiveReward", "active", type, "items", Items(reward));
        }

        public void SendGetActiveRewardEvent(ActiveType type, int id)
        {
            Send("ActiveRewardEvent", "active", type, "id", id);
        }

        public void SendWantedStart()
        {
            Send("WantedStart");
        }

        public void SendWantedComplete(int beatindex, int score, int isshared, List<UserItemData> reward)
        {
            Send("WantedComplete", "beat", beatindex, "score", score, "shared", isshared, "items", Items(reward));
        }

        public void SendWeeklyStarEvent()
        {
            Send("WeeklyStart");
        }

        public void SendWeeklyCompleteEvent(int collect, int score, int isshared)
        {
            Send("WeeklyComplete", "collect", collect, "score", score, "shared", isshared);
        }

        public void SendWeeklyGetRewardEvent(int itemid)
        {
            Send("WeeklyReward", "item", itemid);
        }

        public void SendWorldTreeGetFruitEvent(int fruitid, UserItemData reward)
        {
            Send("WorldTreeFruit", "fruit", fruitid, "items", Items(new[] { reward }));
        }

        public void SendWorldTreeLevelUpEvent(int itemid, int fromtype)
        {
            Send("WorldTreeLevelUp", "item", itemid, "from", fromtype);
        }
        #endregion
    }
}
