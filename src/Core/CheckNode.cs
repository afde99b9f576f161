namespace Garvibex.Core
{
    /// <summary>
    /// The run state of one between-turn check: readied (with whether the turn had a swap), in
    /// progress while its perform runs, ended.
    /// </summary>
    public class CheckNode
    {
        private CheckNodeStatus m_status = CheckNodeStatus.End;
        private bool m_isBlockSwitched;

        public CheckNode(CheckTag tag)
        {
        }

        public CheckNodeStatus Status
        {
            get { return m_status; }
        }

        public bool IsBlockSwitched
        {
            get { return m_isBlockSwitched; }
        }

        public void SetReady(bool isBlockSwitched)
        {
            m_status = CheckNodeStatus.Ready;
            m_isBlockSwitched = isBlockSwitched;
        }

        public void SetInProgress()
        {
            m_status = CheckNodeStatus.InProgress;
        }

        public void SetEnd()
        {
            m_status = CheckNodeStatus.End;
        }
    }
}
