using System;
using System.Collections.Generic;

namespace PelviRio
{
    /// <summary>
    /// Makes a fresh message of the registered class for a command id; null for an unknown id.
    /// </summary>
    public class ProtocolFactoryBase
    {
        private Dictionary<string, Type> m_Messages = new Dictionary<string, Type>();

        public void RegisterMessage(IProtocolMessageBase message)
        {
            m_Messages[message.GetId()] = message.GetType();
        }

        public IProtocolMessageBase CreateProtocolMessage(string id)
        {
            Type type;
            if (id != null && m_Messages.TryGetValue(id, out type))
            {
                return (IProtocolMessageBase)Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
