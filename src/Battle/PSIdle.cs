using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// The board waits for the player; the swap, an item or a reshuffle moves it on.
    /// </summary>
    public class PSIdle : PSState
    {
        public PSIdle(CoreBlockPan pan) : base(pan, 1)
        {
        }

        public override void DoBeforeEntering(PuzzlePanScene scene)
        {
            scene.PerformIdle();
        }
    }
}
