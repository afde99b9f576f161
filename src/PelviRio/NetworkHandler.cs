using System;
using System.Collections.Generic;

namespace PelviRio
{
    /// <summary>
    /// Turns a reply into the command's own message class and hands it to the callback.
    /// </summary>
    public class NetworkHandler<T> : INetworkHandlerBase where T : ProtocolMessage, new()
    {
        private Action<T> m_Callback;

        public NetworkHandler(Action<T> callback)
        {
            m_Callback = callback;
        }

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
            m_Callback(cmd);
        }
    }
}
