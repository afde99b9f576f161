/*
 * A Pay-server command keyed "uploadiap" with CanSendMulti set. It carries an order's OrderId,
 * ChannelId, ExtraStr, UDID and ProductId as strings, and Price and IsVerified as ints. It does
 * not override SendType, so it keeps the base class's send type, unlike the Json BI commands.
 */
using PelviRio;

namespace Garvibex.Proto.Common
{
    public class UpLoadIAPCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "uploadiap";
        }

        public override ServerType Server
        {
            get { return ServerType.Pay; }
        }

        public override bool CanSendMulti
        {
            get { return true; }
        }

        #region Fields
        public string OrderId
        {
            get { return GetString("OrderId"); }
            set { this["OrderId"] = value; }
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

        public string UDID
        {
            get { return GetString("UDID"); }
            set { this["UDID"] = value; }
        }

        public string ProductId
        {
            get { return GetString("ProductId"); }
            set { this["ProductId"] = value; }
        }

        public int Price
        {
            get { return GetInt("Price"); }
            set { this["Price"] = value; }
        }

        /// <summary>
        /// IsVerified is stored and read as an int through GetInt, not as a bool, so callers set a
        /// number.
        /// </summary>
        public int IsVerified
        {
            get { return GetInt("IsVerified"); }
            set { this["IsVerified"] = value; }
        }
        #endregion
    }
}
