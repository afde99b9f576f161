/*
 * Defines the fetchuserinfo message: the caller fills UDID, ChannelId, ExtraStr and ChannelInt,
 * and ServerTime and Friends are read back. FetchUserInfoHandler uses the returned UDID, Friends
 * and ServerTime. It also reads the notices straight from the message by the key "Notices", which
 * has no property here.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class FetchUserInfoCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "fetchuserinfo";
        }

        #region Fields
        public string UDID
        {
            get { return GetString("UDID"); }
            set { this["UDID"] = value; }
        }

        public string ChannelId
        {
            get { return GetString("ChannelId"); }
            set { this["ChannelId"] = value; }
        }

        public string ExtraStr
        {
            get { return GetString("ExtraStr"); }
            set { this["ExtraStr"] = value; }
        }

        public int ChannelInt
        {
            get { return GetInt("ChannelInt"); }
            set { this["ChannelInt"] = value; }
        }

        public int ServerTime
        {
            get { return GetInt("ServerTime"); }
        }

        public List<string> Friends
        {
            get { return GetList("Friends"); }
        }
        #endregion
    }
}
