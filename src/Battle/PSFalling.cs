using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// Fills the board and plays the fall. When it lands, new lines go back to eliminate (one more
    /// combo); a settled board locks and reports the end of the move.
    /// </summary>
    public class PSFalling : PSState
    {
        public PSFalling(CoreBlockPan pan) : base(pan, 4)
        {
        }

        public override void Reason(PuzzlePanScene scene)
        {
            if (scene.CheckNodes[CheckTag.FallCheck].Status != CheckNodeStatus.End)
            {
                return;
            }
            m_pan.EndFalling();
            if (scene.CheckEliminate())
            {
                scene.CurrentCombo++;
                scene.Fsm.PerformTransition(new PSToEliminateTransition(), scene);
            }
            else
            {
                scene.Fsm.PerformTransition(new PSToLockTransition(), scene);
                scene.EndFalling();
            }
        }

        public override void Act(PuzzlePanScene scene)
        {
            scene.CheckTagPerform(CheckTag.FallCheck);
        }
    }
}
