/*
 * A Pay-server command keyed "useorder" that carries only an OrderId and allows CanSendMulti.
 */
using PelviRio;

namespace Garvibex.Proto.Common
{
    public class UseOrderCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "useorder";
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
        /// <summary>
        /// Reads and writes the same "OrderId" key as the other Pay commands.
        /// </summary>
        public string OrderId
        {
            get { return GetString("OrderId"); }
            set { this["OrderId"] = value; }
        }
        #endregion
    }
}
