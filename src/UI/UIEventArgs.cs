/*
 * Red-dot refresh event data: kind, display style and whether new.
 */
using System;

namespace Garvibex.UI
{
    public class RefreshNewMaskArg : EventArgs
    {
        public NewMaskType type;
        public NewMaskShowType showType;
        public bool HadNew;
    }
}
