using System;

namespace Garvibex.Proto.Common
{
    /// <summary>
    /// The pay SDK's pre-pay answer; PlatFormManager's handler takes nothing from it.
    /// </summary>
    public class WFTSDKPrePayArg : EventArgs
    {
    }
}
