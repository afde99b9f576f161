namespace Garvibex.Core
{
    /// <summary>
    /// A belt piece on a cell; it carries its block one cell on, in its direction, each turn.
    /// </summary>
    public class CoreBlockExtra
    {
        private BlockExtraData m_extraData;
        private Coordinate m_coord;

        public CoreBlockExtra(CoreBlockPan pan, int id, Coordinate coord)
        {
            m_extraData = BlockExtraDataManager.Instance.GetData(id);
            m_coord = coord;
        }

        public BlockExtraData ExtraData
        {
            get { return m_extraData; }
        }

        public Coordinate Coord
        {
            get { return m_coord; }
        }

        public Coordinate NextCoord
        {
            get { return CoreUtility.GetCoordBaseDirection(m_coord, m_extraData.Direction); }
        }
    }
}
