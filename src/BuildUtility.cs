namespace Garvibex
{
    /// <summary>
    /// The version shown on screen: major version, resource version and the build's version code.
    /// </summary>
    public static class BuildUtility
    {
        public const int MAJOR_VERSION = 1;
        public const int RES_VERSION = 0;
        public const int VERSION_CODE = 1;

        public static int GetMajorVersion()
        {
            return MAJOR_VERSION;
        }

        public static int GetResVersion()
        {
            return RES_VERSION;
        }

        public static int GetVersionCode()
        {
            return VERSION_CODE;
        }
    }
}
