using System;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// A reply (or timeout) of the user-data commands, for UserDataManager.HandleHttpCB.
    /// </summary>
    public class HttpCallBackArg : EventArgs
    {
        public ProtocolMessage message;

        public HttpCallBackArg(ProtocolMessage message)
        {
            this.message = message;
        }
    }
}
