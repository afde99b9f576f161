using System;

namespace PelviRio.UI
{
    /// <summary>
    /// A rank list of this level and tab has arrived.
    /// </summary>
    public class RefreshRankArg : EventArgs
    {
        public int Levelid;
        public RankType type;

        public RefreshRankArg(int levelid, RankType type)
        {
            Levelid = levelid;
            this.type = type;
        }
    }
}
