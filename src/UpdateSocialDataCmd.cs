/*
 * Message "updatesocialdata" carrying two text fields, SocialUserID and UDID, each stored under a
 * key equal to its property name and read back through GetString.
 */
using PelviRio;

namespace Garvibex
{
    public class UpdateSocialDataCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "updatesocialdata";
        }

        #region Fields
        public string SocialUserID
        {
            get { return GetString("SocialUserID"); }
            set { this["SocialUserID"] = value; }
        }

        public string UDID
        {
            get { return GetString("UDID"); }
            set { this["UDID"] = value; }
        }
        #endregion
    }
}
