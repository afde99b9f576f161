/*
 * Message "updatewantedscore" pairing a UDID with a Score; the score is kept as a string, so a
 * number must be turned into text before it is set.
 */
using PelviRio;

namespace Garvibex
{
    public class UpdateWantedScoreCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "updatewantedscore";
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
        #endregion
    }
}
