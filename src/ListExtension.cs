using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public static class ListExtension
    {
        /// <summary>
        /// One item of list at random.
        /// </summary>
        public static T RandomSelectList<T>(this List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Up to count different items of list in random order; list itself is not changed.
        /// </summary>
        public static List<T> RandomSelectList<T>(List<T> list, int count)
        {
            List<T> left = new List<T>(list);
            List<T> result = new List<T>();
            while (result.Count < count && left.Count > 0)
            {
                int index = Random.Range(0, left.Count);
                result.Add(left[index]);
                left.RemoveAt(index);
            }
            return result;
        }
    }
}
