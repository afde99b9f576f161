using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// For the commands whose reply the game does not read: the reply is logged.
    /// </summary>
    public class RespondLogHandler<T> : NetworkHandler<T> where T : ProtocolMessage, new()
    {
        protected override void Handle(T cmd)
        {
            GameDebug.Log(string.Empty, "Network", "Respond " + cmd.GetId() + " code:" + cmd.code);
        }
    }
}
