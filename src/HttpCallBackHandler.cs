using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Hands the reply of a user-data command to UserDataManager through the HttpCB event.
    /// </summary>
    public class HttpCallBackHandler<T> : NetworkHandler<T> where T : ProtocolMessage, new()
    {
        protected override void Handle(T cmd)
        {
            Singleton<EventSystem>.Instance.FireHttpCBEvent(this, new HttpCallBackArg(cmd));
        }
    }
}
