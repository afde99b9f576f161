/*
 * Static front end over a single PoolBoss component that does the actual pooling. Init must run
 * first: it reuses a PoolBoss already in the scene or builds one from the given prefab, keeps it
 * across scene loads and initializes it once. LoadedFinished reports readiness, and the spawn and
 * despawn calls forward to PoolBoss statics.
 */
using UnityEngine;

namespace PelviRio
{
    public class Pool
    {
        public Pool() { }

        /// <summary>
        /// Static, so initialization happens once for the process even if the boss object is later
        /// destroyed.
        /// </summary>
        private static bool mInited = false;

        public static void Init(GameObject prefeb)
        {
            PoolBoss boss = Object.FindObjectOfType(typeof(PoolBoss)) as PoolBoss;

            if (!mInited)
            {
                if (boss == null)
                {
                    // instance the boss
                    GameObject g = (GameObject)Object.Instantiate(prefeb);
                    boss = g.GetComponent<PoolBoss>();

                    // DontDestroyOnLoad on the component keeps its whole GameObject alive across
                    // scene loads.
                    if (boss != null) Object.DontDestroyOnLoad(boss);
                    else Debug.LogError("Init Pool Boss Error !");
                }
                boss.InitOnAwake();
                mInited = true;
            }
        }
        public static bool LoadedFinished(GameObject prefeb)
        {
            PoolBoss boss = Object.FindObjectOfType(typeof(PoolBoss)) as PoolBoss;
            // Returns false until Init has run; if the boss has vanished since, a new one is built
            // from the prefab before asking InitReady.
            if (mInited == true)
            {
                if (boss == null)
                {
                    GameObject g = (GameObject)Object.Instantiate(prefeb);
                    boss = g.GetComponent<PoolBoss>();
                }
                if (boss != null)
                {
                    return boss.InitReady();
                }
            }
            return false;
        }
        /// <summary>
        /// With a parent, spawning goes through PoolBoss.Spawn; the overload without one uses
        /// SpawnInPool, and SpawnOutside uses SpawnOutsidePool.
        /// </summary>
        public static Transform Spawn(string path, Vector3 pos, Quaternion rot, Transform parentTrans)
        {
            return PoolBoss.Spawn(path, pos, rot, parentTrans);
        }

        public static Transform Spawn(string path, Vector3 pos, Quaternion rot)
        {
            return PoolBoss.SpawnInPool(path, pos, rot);
        }

        public static Transform SpawnOutside(string path, Vector3 pos, Quaternion rot)
        {
            return PoolBoss.SpawnOutsidePool(path, pos, rot);
        }

        public static bool Despawn(Transform transform)
        {
            // Transforms PoolBoss does not recognize as pooled are left alone and reported with
            // false.
            if (PoolBoss.PrefabIsInPool(transform))
            {
                PoolBoss.Despawn(transform);
                return true;
            }
            else
            {
                return false;
            }
        }

        public static void DespwanAll()
        {
            PoolBoss.DespawnAllPrefabs();
        }
    }
}
