/*
 * Defines the fetchsocialprogress message: the caller sets SocialUserID, and ServerProgress,
 * ServerCoin and ServerCash are read back as ints. Each value is stored in the message under a key
 * that matches its property name.
 */
using PelviRio;

namespace Garvibex
{
    public class FetchSocialProgressCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "fetchsocialprogress";
        }

        #region Fields
        public string SocialUserID
        {
            get { return GetString("SocialUserID"); }
            set { this["SocialUserID"] = value; }
        }

        public int ServerProgress
        {
            get { return GetInt("ServerProgress"); }
        }

        public int ServerCoin
        {
            get { return GetInt("ServerCoin"); }
        }

        public int ServerCash
        {
            get { return GetInt("ServerCash"); }
        }
        #endregion
    }
}
