/*
 * A protocol message with the id "sendfriendsmessage" carrying a sender's UDID, name and icon
 * index, a notice type with an integer argument, and a list of friend strings. Each property keeps
 * its value in the message under a key equal to its own name, writing through the base indexer and
 * reading through GetString, GetInt or GetList.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class SendFriendsMessageCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "sendfriendsmessage";
        }

        public override bool CanSendMulti
        {
            get { return true; }
        }

        #region Fields
        /// <summary>
        /// Each key string appears twice, in the getter and the setter; changing one without the
        /// other makes the property read a different entry than it wrote.
        /// </summary>
        public string UDID
        {
            get { return GetString("UDID"); }
            set { this["UDID"] = value; }
        }

        public string Name
        {
            get { return GetString("Name"); }
            set { this["Name"] = value; }
        }

        public int IconIndex
        {
            get { return GetInt("IconIndex"); }
            set { this["IconIndex"] = value; }
        }

        public int NoticeArg
        {
            get { return GetInt("NoticeArg"); }
            set { this["NoticeArg"] = value; }
        }

        public string NoticeType
        {
            get { return GetString("NoticeType"); }
            set { this["NoticeType"] = value; }
        }

        public List<string> SendFriends
        {
            get { return GetList("SendFriends"); }
            set { this["SendFriends"] = value; }
        }
        #endregion
    }
}
