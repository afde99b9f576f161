/*
 * Message "updateweekbattlescore" with three text fields, UDID, Score and WeekBattleRankId, each
 * kept under a key of its own name and read through GetString, so numeric values such as the score
 * are set as text.
 */
using PelviRio;

namespace Garvibex
{
    public class UpdateWeekBattleScoreCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "updateweekbattlescore";
        }

        #region Fields
        public string UDID
        {
            get { return GetString("UDID"); }
            set { this["UDID"] = value; }
        }

        public string Score
        {
            get { return GetString("Score"); }
            set { this["Score"] = value; }
        }

        public string WeekBattleRankId
        {
            get { return GetString("WeekBattleRankId"); }
            set { this["WeekBattleRankId"] = value; }
        }
        #endregion
    }
}
