using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// A swap is being played; the scene moves on when its tween ends (CheckAfterSwitch).
    /// </summary>
    public class PSSwitching : PSState
    {
        public PSSwitching(CoreBlockPan pan) : base(pan, 2)
        {
        }
    }
}
