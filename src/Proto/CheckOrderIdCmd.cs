/*
 * A Pay-server command keyed "checkorderid" that carries an OrderId; ProductName and RespondCode
 * have no setters, so the game can only read them back from the message's fields.
 */
using PelviRio;

namespace Garvibex.Proto.Common
{
    public class CheckOrderIdCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "checkorderid";
        }

        public override ServerType Server
        {
            get { return ServerType.Pay; }
        }

        #region Fields
        public string OrderId
        {
            get { return GetString("OrderId"); }
            set { this["OrderId"] = value; }
        }

        public string ProductName
        {
            get { return GetString("ProductName"); }
        }

        /// <summary>
        /// Read through GetInt, so RespondCode comes back as an int.
        /// </summary>
        public int RespondCode
        {
            get { return GetInt("RespondCode"); }
        }
        #endregion
    }
}
