// Stands in for UnityEngine.Time: a fixed step of 1/30 s a frame, so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        internal static int s_Frame;

        public static float deltaTime
        {
            get { return 1f / 30f; }
        }

        public static float time
        {
            get { return s_Frame / 30f; }
        }
    }
}
