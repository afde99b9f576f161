using System;

namespace Garvibex.UI
{
    public class CheckCDKEYArg : EventArgs
    {
        public int code;
    }
}
