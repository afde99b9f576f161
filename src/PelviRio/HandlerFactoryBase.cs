/*
 * Keeps a table from protocol message id to handler, and registers each handler's message with the
 * wrapped protocol factory so an id can later be turned back into a message object. Handlers must
 * be registered before replies for their ids arrive.
 */
using System.Collections.Generic;


namespace PelviRio
{
    public class HandlerFactoryBase
    {
        private ProtocolFactoryBase m_ProtocolFactory;
        private Dictionary<string, INetworkHandlerBase> m_Handlers = new Dictionary<string, INetworkHandlerBase>();

        public HandlerFactoryBase(ProtocolFactoryBase factory)
        {
            m_ProtocolFactory = factory;

        }

        public INetworkHandlerBase GetHandler(IProtocolMessageBase cmd)
        {
            INetworkHandlerBase result = null;
            try
            {
                // An unregistered id is logged and yields null, so callers must check the result.
                result = m_Handlers[cmd.GetId()];
            }
            catch (KeyNotFoundException)
            {
                GameDebug.LogError("Handler not found,please check the Handler is Register,Id = " + cmd.GetId());
            }
            return result;
        }

        public void RegisterHandler(INetworkHandlerBase Handler)
        {
            IProtocolMessageBase cmd = Handler.GetProtocolMessage();
            m_ProtocolFactory.RegisterMessage(cmd);
            // Registering a second handler with the same id replaces the first one.
            m_Handlers[cmd.GetId()] = Handler;
        }

        public Dictionary<string, INetworkHandlerBase> Handlers { get { return m_Handlers; } }
        public ProtocolFactoryBase ProtocolFactory { get { return m_ProtocolFactory; } }
    }
}
