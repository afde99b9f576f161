namespace Garvibex.Core
{
    /// <summary>
    /// The cell under a block: its pan kind (normal, jam, juice, wall ...) and the transporter on
    /// it. It keeps its own copy of its table row.
    /// </summary>
    public class CorePanBlock : ICollectable
    {
        private int m_id;
        private int m_transporter;
        private Coordinate m_coord;
        private PanBlockData m_panData = new PanBlockData();
        private int m_life;
        private bool m_isJuicePrepared;

        public CorePanBlock(int id, int transporter, Coordinate coord)
        {
            m_transporter = transporter;
            m_coord = coord;
            ChangeToType((PanBlockType)id);
        }

        public int ID
        {
            get { return m_id; }
        }

        public PanBlockType Type
        {
            get { return (PanBlockType)m_id; }
        }

        public Coordinate Coord
        {
            get { return m_coord; }
        }

        public PanBlockData PanData
        {
            get { return m_panData; }
        }

        public TransporterType TransporterType
        {
            get { return (TransporterType)m_transporter; }
        }

        public PanBlockData TransporterData
        {
            get { return TransporterDataManager.Instance.GetData(m_transporter); }
        }

        /// <summary>
        /// Set when a clear that touches juice passes over this cell: the cell turns to juice.
        /// </summary>
        public bool IsJuicePrepared
        {
            get { return m_isJuicePrepared; }
            set { m_isJuicePrepared = value; }
        }

        public void PlacePanBlock(Coordinate coord)
        {
            m_coord = coord;
        }

        public void ChangeToType(PanBlockType type)
        {
            m_id = (int)type;
            m_panData.CopyDataFrom(PanBlockDataManager.Instance.GetData(m_id));
            m_life = m_panData.EliminateData.EliminateArg1;
            m_isJuicePrepared = false;
        }

        /// <summary>
        /// Takes one hit and tells whether the cell's cover is gone. A jam steps down one layer per
        /// hit; a fan clears it at once.
        /// </summary>
        public bool Eliminate(bool useFan)
        {
            m_life--;
            if (useFan || m_life <= 0)
            {
                return true;
            }
            PanBlockType lower = Type;
            switch (Type)
            {
                case PanBlockType.Jamx3: lower = PanBlockType.Jamx2; break;
                case PanBlockType.Jamx2: lower = PanBlockType.Jamx1; break;
                case PanBlockType.Spacex2: lower = PanBlockType.Spacex1; break;
            }
            if (lower != Type)
            {
                ChangeToType(lower);
            }
            return false;
        }

        public bool IsObstacle()
        {
            return CoreDefine.IsObstacle(m_id);
        }
    }
}
