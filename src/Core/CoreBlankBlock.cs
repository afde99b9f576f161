namespace Garvibex.Core
{
    /// <summary>
    /// Fills a cell covered by a big block; a hit on it is a hit on the big block.
    /// </summary>
    public class CoreBlankBlock : CoreBlock
    {
        private CoreBigBlock m_bigBlock;

        public CoreBlankBlock(BlockInitArg arg) : base(arg)
        {
        }

        public CoreBigBlock BigBlock
        {
            get { return m_bigBlock; }
            set { m_bigBlock = value; }
        }

        /// <summary>
        /// The big block loses a life; at none left it is taken off with all its blank cells.
        /// </summary>
        public override bool Eliminate(bool useFan)
        {
            if (m_bigBlock == null)
            {
                return base.Eliminate(useFan);
            }
            m_bigBlock.Life--;
            if (m_bigBlock.Life > 0 && !useFan)
            {
                return false;
            }
            m_pan.BigBlockManager.RemoveBigBlock(m_bigBlock.Coord);
            return true;
        }
    }
}
