using UnityEngine;

namespace Garvibex
{
    public static class MathUtility
    {
        /// <summary>
        /// Animations are made at 30 frames a second.
        /// </summary>
        public const float ANIMATION_FRAME_RATE = 30f;

        /// <summary>
        /// A random int from min up to but not including max.
        /// </summary>
        public static int GetIntRandom(int max, int min = 0)
        {
            return Random.Range(min, max);
        }

        /// <summary>
        /// Seconds that frames frames of an animation take.
        /// </summary>
        public static float GetAnimationTime(int frames)
        {
            return frames / ANIMATION_FRAME_RATE;
        }
    }
}
