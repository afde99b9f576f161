using System;

namespace Garvibex.Proto.Common
{
    public class CheckOrderBackArg : EventArgs
    {
        public CheckOrderIdCmd cmd;

        public CheckOrderBackArg(CheckOrderIdCmd cmd)
        {
            this.cmd = cmd;
        }
    }
}
