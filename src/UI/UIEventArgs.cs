using System;
using Garvibex.Battle;

namespace Garvibex.UI
{
    public class RefreshNewMaskArg : EventArgs
    {
        public NewMaskType type;
        public NewMaskShowType showType;
        public bool HadNew;
    }

    public class ShowGameEndArg : EventArgs
    {
        public LevelData data;
        public GameEndType type;
    }
}
