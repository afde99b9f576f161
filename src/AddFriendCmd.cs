/*
 * Builds the "addfriend" protocol message, with CanSendMulti true; each of UDID and FriendUDID
 * reads through GetString and writes through the indexer under one key, which must stay the same
 * in both.
 */
using PelviRio;

namespace Garvibex
{
    public class AddFriendCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "addfriend";
        }

        public override bool CanSendMulti
        {
            get { return true; }
        }

        #region Fields
        public string UDID
        {
            get { return GetString("UDID"); }
            set { this["UDID"] = value; }
        }

        public string FriendUDID
        {
            get { return GetString("FriendUDID"); }
            set { this["FriendUDID"] = value; }
        }
        #endregion
    }
}
