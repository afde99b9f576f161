// Stands in for DG.Tweening.Tweener: one value of one target tweened from where it is at start to an end value.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> m_Startup;
        private Action<float> m_Setter;
        internal bool m_LookAt;

        // startup reads the start value and returns the setter of an eased 0..1 progress.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup) : base(Ease.OutQuad)
        {
            m_Target = target;
            m_Duration = duration;
            m_Startup = startup;
        }

        internal override void Startup()
        {
            m_Setter = m_Startup();
        }

        internal override void Apply(bool sequenceCallbacks)
        {
            m_Setter(Progress());
        }
    }
}
