// Stands in for UnityEngine.Application, Screen, SystemInfo and their enums (RuntimePlatform, NetworkReachability, SleepTimeout).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        internal static NetworkReachability s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static bool s_QuitRequested;

        public static NetworkReachability internetReachability
        {
            get { return s_Reachability; }
        }

        public static RuntimePlatform platform
        {
            // Always Android here, unlike Unity, which reports the platform actually running.
            get { return RuntimePlatform.Android; }
        }

        public static int targetFrameRate { get; set; } = -1;

        internal static string s_PersistentDataPath = System.IO.Path.Combine(System.AppContext.BaseDirectory, "PersistentData");

        public static string persistentDataPath
        {
            get { return System.IO.Directory.CreateDirectory(s_PersistentDataPath).FullName; }
        }

        public static void Quit()
        {
            // Only sets a flag here; Unity closes the player.
            s_QuitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 640 by 1136 here; Unity reports the real screen.
        /// </summary>
        public static int width
        {
            get { return 640; }
        }

        public static int height
        {
            get { return 1136; }
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return "standin-device-0001"; }
        }
    }
}
