// Stands in for the Bugly crash-report agent: each call is logged, nothing is sent anywhere.
using UnityEngine;

public static class BuglyAgent
{
    public delegate void LogCallbackDelegate(string condition, string stackTrace, LogType type);

    public static void InitWithAppId(string appId)
    {
        Debug.Log("BuglyAgent.InitWithAppId " + appId);
    }

    public static void ConfigDebugMode(bool enable)
    {
        Debug.Log("BuglyAgent.ConfigDebugMode " + enable);
    }

    public static void EnableExceptionHandler()
    {
        Debug.Log("BuglyAgent.EnableExceptionHandler");
    }

    public static void RegisterLogCallback(LogCallbackDelegate handler)
    {
        Debug.Log("BuglyAgent.RegisterLogCallback " + handler.Method.Name);
    }
}
