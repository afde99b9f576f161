using System;
using PelviRio;
using PelviRio.UI;
using Garvibex.Proto.Common;

namespace Garvibex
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

    public class CheckOrderBackArg : EventArgs
    {
        public CheckOrderIdCmd cmd;

        public CheckOrderBackArg(CheckOrderIdCmd cmd)
        {
            this.cmd = cmd;
        }
    }

    /// <summary>
    /// A rank list of this level and tab has arrived.
    /// </summary>
    public class RefreshRankArg : EventArgs
    {
        public int Levelid;
        public RankType type;

        public RefreshRankArg(int levelid, RankType type)
        {
            Levelid = levelid;
            this.type = type;
        }
    }
}
