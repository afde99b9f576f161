// Stands in for UnityEngine.MonoBehaviour: a script whose Awake/Start/Update... the frame driver calls by name, plus coroutines and Invoke.
using System.Collections;
using UnityEngine.Host;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Loop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Loop.StopCoroutines(this, c => c == routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Loop.StopCoroutines(this, c => c.m_Root == routine);
        }

        public void StopAllCoroutines()
        {
            Loop.StopCoroutines(this, c => true);
        }

        public void Invoke(string methodName, float time)
        {
            Loop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Loop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Loop.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Loop.CancelInvoke(this, methodName);
        }
    }
}
