/*
 * A BI-server command keyed "registerbi" that is sent as Json with CanSendMulti set. It carries
 * only UDID, CID and SCID, the three string fields that LoginBICmd and PurchaseBICmd also carry,
 * and has no Level.
 */
using PelviRio;

namespace Garvibex.Proto.Common
{
    public class RegisterBICmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "registerbi";
        }

        public override ServerType Server
        {
            get { return ServerType.BI; }
        }

        public override CmdSendType SendType
        {
            get { return CmdSendType.Json; }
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

        public string CID
        {
            get { return GetString("CID"); }
            set { this["CID"] = value; }
        }

        public string SCID
        {
            get { return GetString("SCID"); }
            set { this["SCID"] = value; }
        }
        #endregion
    }
}
