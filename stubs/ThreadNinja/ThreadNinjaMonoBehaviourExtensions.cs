// Stands in for Thread Ninja's StartCoroutineAsync: starts a coroutine whose body first runs on a pool thread.
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            return behaviour.StartCoroutine(new NinjaTask(routine));
        }
    }
}
