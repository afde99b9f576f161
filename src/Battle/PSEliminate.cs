using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// Clears the matched units on the board and plays it; when the longest explosion is over,
    /// the board falls.
    /// </summary>
    public class PSEliminate : PSState
    {
        public PSEliminate(CoreBlockPan pan) : base(pan, 3)
        {
        }

        public override void DoBeforeEntering(PuzzlePanScene scene)
        {
            m_pan.PreEliminate();
            m_pan.MatchedUnit.Clear();
            m_pan.Eliminate();
            CheckNode node = scene.CheckNodes[CheckTag.EliminateCheck];
            node.SetInProgress();
            scene.PerformEliminate(node);
        }

        public override void Reason(PuzzlePanScene scene)
        {
            if (scene.CheckNodes[CheckTag.EliminateCheck].Status == CheckNodeStatus.End)
            {
                m_pan.EliminateUnits.Clear();
                scene.CheckNodes[CheckTag.FallCheck].SetReady(scene.BlockSwitched);
                scene.Fsm.PerformTransition(new PSToFallingTransition(), scene);
            }
        }
    }
}
