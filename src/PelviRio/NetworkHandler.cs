using System.Collections.Generic;

namespace PelviRio
{
    /// <summary>
    /// Turns a reply into the command's own message class and hands it to Handle.
    /// </summary>
    public abstract class NetworkHandler<T> : INetworkHandlerBase where T : ProtocolMessage, new()
    {
        public IProtocolMessageBase GetProtocolMessage()
        {
            return new T();
        }

        public void Execute(SimpleJson.JsonObject obj)
        {
            T cmd = obj as T;
            if (cmd == null)
            {
                cmd = new T();
                foreach (KeyValuePair<string, object> field in obj)
                {
                    cmd[field.Key] = field.Value;
                }
            }
            Handle(cmd);
        }

        protected abstract void Handle(T cmd);
    }
}
