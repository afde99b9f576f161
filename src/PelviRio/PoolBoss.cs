/*
 * Pools Resources prefabs across scenes through static tables: m_Spawned maps each instance the
 * pool made to its path, and m_Free holds, per path, the despawned instances waiting for reuse. A
 * spawn reuses a free instance or instantiates a new one, then places and activates it; Despawn
 * deactivates an instance and pushes it back. InitOnAwake must run for despawned objects to be
 * parked under the boss; before that they go to the scene root.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// Keeps the objects it spawned from Resources paths: a despawned one goes inactive under the
    /// boss and is handed out again by the next spawn of the same path.
    /// </summary>
    public class PoolBoss : MonoBehaviour
    {
        #region private
        private static PoolBoss m_Boss;
        private static Dictionary<string, Stack<Transform>> m_Free = new Dictionary<string, Stack<Transform>>();
        private static Dictionary<Transform, string> m_Spawned = new Dictionary<Transform, string>();
        private bool m_Ready = false;

        private static Transform SpawnFromPool(string path, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform trans = null;
            Stack<Transform> free;
            if (m_Free.TryGetValue(path, out free))
            {
                // Pops past entries that Unity reports as destroyed, which compare equal to null.
                while (free.Count > 0 && trans == null)
                {
                    trans = free.Pop();
                }
            }
            if (trans == null)
            {
                GameObject prefab = Resources.Load(path) as GameObject;
                if (prefab == null)
                {
                    GameDebug.LogError("PoolBoss can't load " + path);
                    return null;
                }
                trans = ((GameObject)Object.Instantiate(prefab)).transform;
                // Drops Unity's "(Clone)" suffix so the instance carries the prefab's name.
                trans.name = prefab.name;
                m_Spawned[trans] = path;
            }
            // Parents with worldPositionStays false, then sets world position and rotation
            // directly, so the parent's placement does not offset them.
            trans.SetParent(parent, false);
            trans.position = pos;
            trans.rotation = rot;
            trans.gameObject.SetActive(true);
            return trans;
        }
        #endregion

        #region public
        public void InitOnAwake()
        {
            m_Boss = this;
            m_Ready = true;
        }

        public bool InitReady()
        {
            return m_Ready;
        }

        public static Transform Spawn(string path, Vector3 pos, Quaternion rot, Transform parent)
        {
            return SpawnFromPool(path, pos, rot, parent);
        }

        public static Transform SpawnInPool(string path, Vector3 pos, Quaternion rot)
        {
            return SpawnFromPool(path, pos, rot, m_Boss != null ? m_Boss.transform : null);
        }

        public static Transform SpawnOutsidePool(string path, Vector3 pos, Quaternion rot)
        {
            return SpawnFromPool(path, pos, rot, null);
        }

        public static bool PrefabIsInPool(Transform trans)
        {
            return trans != null && m_Spawned.ContainsKey(trans);
        }

        public static void Despawn(Transform trans)
        {
            // Throws KeyNotFoundException for a transform the pool did not make; PrefabIsInPool
            // tells which ones it made.
            string path = m_Spawned[trans];
            if (!m_Free.ContainsKey(path))
            {
                m_Free[path] = new Stack<Transform>();
            }
            // Guards against a double despawn, which would put the same instance on the stack
            // twice and hand it out to two spawns.
            if (m_Free[path].Contains(trans))
            {
                return;
            }
            trans.gameObject.SetActive(false);
            trans.SetParent(m_Boss != null ? m_Boss.transform : null, false);
            m_Free[path].Push(trans);
        }

        public static void DespawnAllPrefabs()
        {
            // Iterates over a copy because removing destroyed entries from m_Spawned during
            // enumeration would throw; inactive instances are already free and are left as they
            // are.
            foreach (Transform trans in new List<Transform>(m_Spawned.Keys))
            {
                if (trans == null)
                {
                    m_Spawned.Remove(trans);
                }
                else if (trans.gameObject.activeSelf)
                {
                    Despawn(trans);
                }
            }
        }
        #endregion
    }
}
