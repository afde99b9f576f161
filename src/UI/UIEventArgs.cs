using System;
using Garvibex.Battle;
using PelviRio.UI;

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

    /// <summary>
    /// A rank list of a level and tab has come from the server.
    /// </summary>
    public class RefreshRankArg : EventArgs
    {
        public int Levelid;
        public RankType type;
    }
}
