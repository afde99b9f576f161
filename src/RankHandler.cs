/*
 * Reads the Rank list from a successful score reply into UserScore entries. It stores them as the
 * week-battle rank or the wanted rank, as chosen when the handler was built. It then fires one
 * refresh for the Friend tab and one for the World tab of the current level.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;
using SimpleJson;

namespace Garvibex
{
    /// <summary>
    /// The reply to a Wanted or WeekBattle score carries the world rank, the friends' scores among
    /// it; the RankPanel shows either tab for the level being played.
    /// </summary>
    public class RankHandler<T> : NetworkHandler<T> where T : ProtocolMessage, new()
    {
        /// <summary>
        /// Fixed at construction; it picks which rank list the reply replaces.
        /// </summary>
        private bool m_WeekBattle;

        public RankHandler(bool weekBattle)
        {
            m_WeekBattle = weekBattle;
        }

        protected override void Handle(T cmd)
        {
            object list;
            // A reply that failed, or that has no Rank field, changes nothing and fires no
            // refresh.
            if (cmd.code != CmdCode.RespondSuccess || !cmd.TryGetValue("Rank", out list))
            {
                return;
            }
            List<UserScore> rank = new List<UserScore>();
            // Each entry is cast to JsonObject. IconIndex is converted to an int, while Score is
            // kept as its string form.
            foreach (JsonObject item in (List<object>)list)
            {
                UserScore score = new UserScore();
                score.UDID = item["UDID"].ToString();
                score.Name = item["Name"].ToString();
                score.IconIndex = Convert.ToInt32(item["IconIndex"]);
                score.Score = item["Score"].ToString();
                rank.Add(score);
            }
            if (m_WeekBattle)
            {
                Singleton<UserDataManager>.Instance.UserInfoData.SetWeekBattleRank(rank);
            }
            else
            {
                Singleton<UserDataManager>.Instance.UserInfoData.SetWantedRank(rank);
            }
            // Both tabs are refreshed, Friend first and then World, for the same current level.
            Singleton<EventSystem>.Instance.FireRefreshRankEvent(this, new RefreshRankArg(Singleton<GameManager>.Instance.CurrentLevel, RankType.Friend));
            Singleton<EventSystem>.Instance.FireRefreshRankEvent(this, new RefreshRankArg(Singleton<GameManager>.Instance.CurrentLevel, RankType.World));
        }
    }
}
