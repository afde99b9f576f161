/*
 * Turns an incoming CheckOrderIdCmd network message into a check-order-back event that carries the
 * command.
 */
using PelviRio;
using Garvibex.Proto.Common;

namespace Garvibex
{
    public class CheckOrderIdHandler : NetworkHandler<CheckOrderIdCmd>
    {
        protected override void Handle(CheckOrderIdCmd cmd)
        {
            Singleton<EventSystem>.Instance.FireCheckOrderBackEvent(this, new CheckOrderBackArg(cmd));
        }
    }
}
