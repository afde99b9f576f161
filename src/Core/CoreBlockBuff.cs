namespace Garvibex.Core
{
    /// <summary>
    /// A buff taken off a block, counted as a cleared element of its own.
    /// </summary>
    public class CoreBlockBuff : ICollectable
    {
        private BlockBuffData m_data;
        private Coordinate m_coord;

        public CoreBlockBuff(int id, Coordinate coord)
        {
            m_data = BlockBuffDataManager.Instance.GetSafeData(id);
            m_coord = coord;
        }

        public int ID
        {
            get { return m_data.Id; }
        }

        public Coordinate Coord
        {
            get { return m_coord; }
        }

        public BlockBuffData Data
        {
            get { return m_data; }
        }
    }
}
