/*
 * Animator state behaviour: entering its state makes the PuzzleBlockWrapper on the animator's
 * parent object hide its animation. PuzzleEmotionState adds no behaviour.
 */
using Garvibex.Core;
using UnityEngine;

public class PuzzleEmotionNoneState : StateMachineBehaviour
{
    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var go = animator.gameObject;
        var bw = go.transform.parent.GetComponent<PuzzleBlockWrapper> ();

        if (bw)
        {
            bw.HideAnim ();
        }
    }
}

public class PuzzleEmotionState : StateMachineBehaviour
{
}
