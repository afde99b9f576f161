namespace Garvibex.Core
{
    /// <summary>
    /// One between-turn check of the board: its test, what it does when the test holds, and
    /// whether it runs again after a swap.
    /// </summary>
    public class CheckFunc
    {
        private CheckDelegate m_CheckFunc;
        private PerformDelegate m_PerformFunc;
        private bool m_ShouldCheckAfterSwitch;

        public CheckFunc(CheckDelegate checkFunc, PerformDelegate performFunc, bool shouldCheckAfterSwitch)
        {
            m_CheckFunc = checkFunc;
            m_PerformFunc = performFunc;
            m_ShouldCheckAfterSwitch = shouldCheckAfterSwitch;
        }

        public CheckDelegate checkFunc
        {
            get
            {
                return m_CheckFunc;
            }
        }

        public PerformDelegate performFunc
        {
            get
            {
                return m_PerformFunc;
            }
        }

        public bool shouldCheckAfterSwitch
        {
            get
            {
                return m_ShouldCheckAfterSwitch;
            }
        }
    }
}
