namespace Garvibex.Core
{
    /// <summary>
    /// A block queued to explode later with the given explode rule.
    /// </summary>
    public class WaitForExplodeBlock
    {
        private CoreBlock m_block;
        private CoreExplodeData m_explodeData;

        public WaitForExplodeBlock(CoreBlock block, CoreExplodeData explodeData)
        {
            m_block = block;
            m_explodeData = explodeData;
        }

        public CoreBlock Block
        {
            get { return m_block; }
        }

        public CoreExplodeData ExplodeData
        {
            get { return m_explodeData; }
        }
    }
}
