// Stands in for UnityEngine.Debug and UnityEngine.LogType: log lines go to the host's log (the console by default).
using System;
using UnityEngine.Host;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Engine.Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Engine.Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Write(LogType.Exception, exception);
        }
    }
}
