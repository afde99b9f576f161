namespace Garvibex.Core
{
    /// <summary>
    /// A between-turn check: its test, its perform, and whether it runs only after a swap.
    /// </summary>
    public class CheckFunc
    {
        public CheckDelegate checkFunc;
        public PerformDelegate performFunc;
        public bool shouldCheckAfterSwitch;

        public CheckFunc(CheckDelegate check, PerformDelegate perform, bool checkAfterSwitch)
        {
            checkFunc = check;
            performFunc = perform;
            shouldCheckAfterSwitch = checkAfterSwitch;
        }
    }
}
