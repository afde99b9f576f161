/*
 * Runs the reshuffle as state 5. Entering it readies the relocate check, each frame's Act performs
 * that check, and Reason waits for it to end. Then the board goes to eliminate or idles.
 */
using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// Plays the reshuffle of a board with no move left, then eliminates what it lined up or
    /// idles.
    /// </summary>
    public class PSRelocate : PSState
    {
        public PSRelocate(CoreBlockPan pan) : base(pan, 5)
        {
        }

        public override void DoBeforeEntering(PuzzlePanScene scene)
        {
            scene.CheckNodes[CheckTag.RelocateCheck].SetReady(scene.BlockSwitched);
        }

        public override void Reason(PuzzlePanScene scene)
        {
            if (scene.CheckNodes[CheckTag.RelocateCheck].Status != CheckNodeStatus.End)
            {
                return;
            }
            CheckNode eliminate = scene.CheckNodes[CheckTag.EliminateCheck];
            // CheckEliminate is only called when the eliminate check is still ready, because the
            // && short-circuits.
            if (eliminate.Status == CheckNodeStatus.Ready && scene.CheckEliminate())
            {
                scene.Fsm.PerformTransition(new PSToEliminateTransition(), scene);
                return;
            }
            // The eliminate check is marked ended before idling on both paths that reach here:
            // when it was not ready, and when nothing lined up.
            eliminate.SetEnd();
            scene.PerformBeforeIdle();
        }

        public override void Act(PuzzlePanScene scene)
        {
            scene.CheckTagPerform(CheckTag.RelocateCheck);
        }
    }
}
