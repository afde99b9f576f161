using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// The version shown on screen: the app version is "major.res", the version code counts builds.
    /// </summary>
    public static class BuildUtility
    {
        public const int VERSION_CODE = 1;

        public static string GetMajorVersion()
        {
            return Application.version.Split('.')[0];
        }

        public static string GetResVersion()
        {
            string version = Application.version;
            int dot = version.IndexOf('.');
            return dot < 0 ? "0" : version.Substring(dot + 1);
        }

        public static int GetVersionCode()
        {
            return VERSION_CODE;
        }
    }
}
