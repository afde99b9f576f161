namespace PelviRio
{
    /// <summary>
    /// Execute takes the decoded reply, or on a timeout the fresh message carrying CmdCode.TimeOut.
    /// </summary>
    public interface INetworkHandlerBase
    {
        IProtocolMessageBase GetProtocolMessage();
        void Execute(SimpleJson.JsonObject obj);
    }
}
