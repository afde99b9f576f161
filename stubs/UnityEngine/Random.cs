// Stands in for UnityEngine.Random: one generator, seeded by the player or a test so a run repeats.
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random s_Random = new System.Random(0);

        public static int Range(int min, int max)
        {
            return max <= min ? min : s_Random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)s_Random.NextDouble() * (max - min);
        }
    }
}
