/*
 * A static wrapper that routes logs, warnings, errors and failed assertions to Unity's Debug
 * console.
 */
using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// The game's logging: everything goes to Unity's console.
    /// </summary>
    public static class GameDebug
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void Log(string tag, string channel, object message)
        {
            // Prefixes the tag and channel in brackets: an empty tag with channel Network gives
            // "[][Network] message".
            Debug.Log("[" + tag + "][" + channel + "] " + message);
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }

        public static void Assert(bool condition, object message)
        {
            // Only logs an error when the condition fails; execution goes on.
            if (!condition)
            {
                Debug.LogError(message);
            }
        }
    }
}
