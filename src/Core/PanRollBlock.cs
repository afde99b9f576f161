namespace Garvibex.Core
{
    /// <summary>
    /// A rolling cell: the side now up, and the block kept on the side now down.
    /// </summary>
    public class PanRollBlock
    {
        private CorePanBlock m_panBlock;

        public PanRollState State = PanRollState.Block;
        public CoreBlock HiddenBlock;

        public PanRollBlock(CorePanBlock panBlock)
        {
            m_panBlock = panBlock;
        }

        public CorePanBlock PanBlock
        {
            get { return m_panBlock; }
        }
    }
}
