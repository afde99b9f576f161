using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// The board is shut to the player while the checks between turns run one at a time: when
    /// the battle ends the turn it readies them; a check that lines blocks up or leaves gaps sends
    /// the board to eliminate or fall. With all checks done the round ends and the board idles;
    /// after a win the last bonus runs instead, then the end.
    /// </summary>
    public class PSLock : PSState
    {
        private static readonly CheckTag[] s_checks =
        {
            CheckTag.CrystalCheck, CheckTag.SkillCheck, CheckTag.BombCheck, CheckTag.BatCheck,
            CheckTag.InjectCheck, CheckTag.MoleCheck, CheckTag.AutoRecoverCheck, CheckTag.MoleAppearCheck,
            CheckTag.BeltCheck, CheckTag.RollCheck, CheckTag.EnergyCheck, CheckTag.LastBonus, CheckTag.LastBonus_1,
        };

        public PSLock(CoreBlockPan pan) : base(pan, 6)
        {
        }

        public override void Reason(PuzzlePanScene scene)
        {
            for (int i = 0; i < s_checks.Length; i++)
            {
                if (scene.CheckNodes[s_checks[i]].Status == CheckNodeStatus.InProgress)
                {
                    return;
                }
            }
            if (scene.CheckNodes[CheckTag.FallCheck].Status == CheckNodeStatus.Ready)
            {
                scene.Fsm.PerformTransition(new PSToFallingTransition(), scene);
                return;
            }
            CheckNode eliminate = scene.CheckNodes[CheckTag.EliminateCheck];
            if (eliminate.Status == CheckNodeStatus.Ready)
            {
                eliminate.SetEnd();
                if (scene.CheckEliminate())
                {
                    scene.Fsm.PerformTransition(new PSToEliminateTransition(), scene);
                    return;
                }
            }
            for (int i = 0; i < s_checks.Length; i++)
            {
                if (scene.CheckTagPerform(s_checks[i]))
                {
                    return;
                }
            }
            if (scene.CurrentStage == PanStage.LastBonus_1)
            {
                scene.CheckNodes[CheckTag.LastBonus_1].SetReady(scene.BlockSwitched);
            }
            else if (scene.CurrentStage == PanStage.LastBonus_2)
            {
                if (scene.CheckEliminate())
                {
                    scene.Fsm.PerformTransition(new PSToEliminateTransition(), scene);
                }
                else
                {
                    scene.EnterEnd();
                }
            }
            else if (scene.CurrentStage == PanStage.Running && scene.RoundEnd)
            {
                scene.HandleRoundEnd();
                scene.PerformBeforeIdle();
            }
        }
    }
}
