/*
 * A BI-server command keyed "purchasebi" that is sent as Json and allows CanSendMulti. It carries
 * the same UDID, CID, SCID and Level fields as LoginBICmd, plus the purchase: OrderId,
 * PurchaseType and PurchaseNum. Each getter and setter pair must use the same key string, or a
 * value that is set would not be read back.
 */
using PelviRio;

namespace Garvibex.Proto.Common
{
    public class PurchaseBICmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "purchasebi";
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

        public int Level
        {
            get { return GetInt("Level"); }
            set { this["Level"] = value; }
        }

        /// <summary>
        /// Uses the same "OrderId" key as the Pay commands CheckOrderIdCmd, UpLoadIAPCmd and
        /// UseOrderCmd.
        /// </summary>
        public string OrderId
        {
            get { return GetString("OrderId"); }
            set { this["OrderId"] = value; }
        }

        public string PurchaseType
        {
            get { return GetString("PurchaseType"); }
            set { this["PurchaseType"] = value; }
        }

        /// <summary>
        /// Like Level, PurchaseNum is held as an int through GetInt, while PurchaseType is a
        /// string.
        /// </summary>
        public int PurchaseNum
        {
            get { return GetInt("PurchaseNum"); }
            set { this["PurchaseNum"] = value; }
        }
        #endregion
    }
}
