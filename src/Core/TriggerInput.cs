namespace Garvibex.Core
{
    /// <summary>
    /// Where and how a trigger searches: its block and cell, a count argument, a colour (-1 for a
    /// random one) and, for sized triggers, the area.
    /// </summary>
    public class TriggerInput
    {
        private CoreBlock m_block;
        private Coordinate m_coord;
        private int m_count;
        private int m_matchID = -1;
        private BlockSize m_size = BlockSize.Default;

        public TriggerInput()
        {
        }

        public TriggerInput(CoreBlock block, int count)
        {
            m_block = block;
            m_coord = block.Coord;
            m_count = count;
            if (CoreDefine.IsMatchable(block.MatchType))
            {
                m_matchID = (int)block.MatchType;
            }
        }

        public TriggerInput(CoreBlock block, int count, int matchID) : this(block, count)
        {
            m_matchID = matchID;
        }

        public CoreBlock Block
        {
            get { return m_block; }
        }

        public Coordinate Coord
        {
            get { return m_coord; }
            set { m_coord = value; }
        }

        public int Count
        {
            get { return m_count; }
        }

        public int MatchID
        {
            get { return m_matchID; }
        }

        public BlockSize Size
        {
            get { return m_size; }
        }
    }
}
