// Stands in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour: Play records the state; no clips run.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal string m_State = string.Empty;

        public void Play(string stateName)
        {
            m_State = stateName;
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
