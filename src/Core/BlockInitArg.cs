namespace Garvibex.Core
{
    /// <summary>
    /// What a new block is made from: its board, id, cell and buff (0 for none).
    /// </summary>
    public class BlockInitArg
    {
        private CoreBlockPan m_pan;

        public int Id;
        public Coordinate Coord;
        public int BuffID;

        public BlockInitArg(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public CoreBlockPan Pan
        {
            get { return m_pan; }
        }
    }

    /// <summary>
    /// A rule for the next block spawned into a cell.
    /// </summary>
    public class SpawnRestrictArg
    {
        private SpawnRestrictType m_type;

        public SpawnRestrictArg(SpawnRestrictType type)
        {
            m_type = type;
        }

        public SpawnRestrictType Type
        {
            get { return m_type; }
        }
    }
}
