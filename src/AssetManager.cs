/*
 * Finds assets and instances by name through two caches: m_Assets holds what Resources.Load
 * returned, and m_Pool holds idle instances per name. LoadInstance takes from the pool and only on
 * a miss instantiates through Load. DeSpawn and CacheGameObject feed the pool through PutInPool,
 * directly or from a coroutine. Pool keys are GameObject names, so an instance must keep the name
 * CreateInstance gives it. Init, ClearAsset and ClearNotNeedAsset empty the caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Loads prefabs and sprites from Resources by name and pools the instances it makes: a
    /// despawned instance waits inactive under the manager until the next load of its name.
    /// </summary>
    public class AssetManager : Singleton<AssetManager>
    {
        public enum AssetCacheType
        {
            Normal,
            AllBattleCache,
        }

        #region private
        private bool m_HadInitGameManager = false;
        /// <summary>
        /// Starts as Normal and nothing in this class changes it; CacheType only reads it.
        /// </summary>
        private AssetCacheType m_CacheType = AssetCacheType.Normal;
        /// <summary>
        /// A cached entry whose asset was destroyed compares equal to null under Unity's overloaded
        /// ==, so Load fetches it again instead of returning it.
        /// </summary>
        private Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
        private Dictionary<string, Stack<GameObject>> m_Pool = new Dictionary<string, Stack<GameObject>>();

        private GameObject TakeFromPool(string name)
        {
            Stack<GameObject> free;
            if (m_Pool.TryGetValue(name, out free))
            {
                // Entries destroyed while idle are popped and dropped, so the loop returns the
                // newest live instance or falls through to null.
                while (free.Count > 0)
                {
                    GameObject go = free.Pop();
                    if (go != null)
                    {
                        return go;
                    }
                }
            }
            return null;
        }

        private GameObject CreateInstance(string name)
        {
            GameObject prefab = Load<GameObject>(name);
            if (prefab == null)
            {
                GameDebug.LogError("AssetManager can't load " + name);
                return null;
            }
            GameObject go = (GameObject)Object.Instantiate(prefab);
            // Replacing the "(Clone)" name with the load name files the instance under the key
            // TakeFromPool searches; renaming it would pool it under another key.
            go.name = name;
            return go;
        }

        private void PutInPool(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            if (!m_Pool.ContainsKey(go.name))
            {
                m_Pool[go.name] = new Stack<GameObject>();
            }
            // Without this check a second DeSpawn of the same object would push it twice, and two
            // later loads could get the one instance. Contains scans the whole stack.
            if (!m_Pool[go.name].Contains(go))
            {
                go.SetActive(false);
                go.transform.SetParent(transform, false);
                m_Pool[go.name].Push(go);
            }
        }

        private IEnumerator DeSpawnLater(GameObject go, float delay)
        {
            yield return new WaitForSeconds(delay);
            PutInPool(go);
        }

        private IEnumerator CacheLater(string name, int count, Callback callback)
        {
            // Only the shortfall is made: with 2 idle and count 5, three are created, all before
            // the yield, and the callback waits one frame. A failed load gives null, which
            // PutInPool ignores.
            int idle = m_Pool.ContainsKey(name) ? m_Pool[name].Count : 0;
            for (int i = idle; i < count; i++)
            {
                PutInPool(CreateInstance(name));
            }
            yield return null;
            if (callback != null)
            {
                callback();
            }
        }

        private void DestroyPool()
        {
            foreach (Stack<GameObject> free in m_Pool.Values)
            {
                foreach (GameObject go in free)
                {
                    // Instances handed out and not despawned are not in the pool, so they survive
                    // this.
                    if (go != null)
                    {
                        Object.Destroy(go);
                    }
                }
            }
            m_Pool.Clear();
        }
        #endregion

        #region public
        public bool HadInitGameManager
        {
            get
            {
                return m_HadInitGameManager;
            }
            set
            {
                m_HadInitGameManager = value;
            }
        }

        public AssetCacheType CacheType
        {
            get
            {
                return m_CacheType;
            }
        }

        public string PersistentDataPath
        {
            get
            {
                return Application.persistentDataPath;
            }
        }

        public void Init()
        {
            ClearAsset();
        }

        public T Load<T>(string name) where T : Object
        {
            Object asset;
            // Failed loads are not stored, so each call for a missing name retries Resources.Load.
            if (!m_Assets.TryGetValue(name, out asset) || asset == null)
            {
                asset = Resources.Load<T>(name);
                if (asset != null)
                {
                    m_Assets[name] = asset;
                }
            }
            // The cache is keyed by name alone: a name first loaded as a GameObject and then asked
            // for as a Sprite returns null from the cast.
            return asset as T;
        }

        public GameObject LoadInstance(string name)
        {
            GameObject go = TakeFromPool(name);
            if (go == null)
            {
                go = CreateInstance(name);
            }
            else
            {
                // A reused instance comes back at the scene root, active, with the local position,
                // rotation and scale it had when pooled; the overloads below set some of these.
                go.transform.SetParent(null, false);
                go.SetActive(true);
            }
            return go;
        }

        public GameObject LoadInstance(string name, Transform parent)
        {
            GameObject go = LoadInstance(name);
            if (go != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public GameObject LoadInstance(string name, Transform parent, Vector3 localPos)
        {
            GameObject go = LoadInstance(name, parent);
            if (go != null)
            {
                go.transform.localPosition = localPos;
            }
            return go;
        }

        public GameObject LoadInstance(string name, Transform parent, Vector3 localPos, Vector3 localEuler, Vector3 localScale)
        {
            GameObject go = LoadInstance(name, parent, localPos);
            if (go != null)
            {
                go.transform.localEulerAngles = localEuler;
                go.transform.localScale = localScale;
            }
            return go;
        }

        /// <summary>
        /// Loads a UI prefab under parent and returns its script, or null when it has none.
        /// </summary>
        public T LoadUIScript<T>(string name, Transform parent) where T : Component
        {
            GameObject go = LoadInstance(name, parent);
            return go != null ? go.GetComponent<T>() : null;
        }

        /// <summary>
        /// Returns the object to the pool after delay seconds plus a random share of spread, so
        /// many objects released together don't all go back in one frame.
        /// </summary>
        public void DeSpawn(GameObject go, float delay = 0, float spread = 0)
        {
            // With delay 1 and spread 0.5 the object returns after 1 to 1.5 seconds; until then it
            // stays active where it is.
            float wait = delay + (spread > 0 ? Random.Range(0, spread) : 0);
            if (wait > 0)
            {
                StartCoroutine(DeSpawnLater(go, wait));
            }
            else
            {
                PutInPool(go);
            }
        }

        /// <summary>
        /// Makes sure count idle instances of name are pooled; the callback runs the next frame.
        /// </summary>
        public void CacheGameObject(string name, int count, Callback callback = null)
        {
            StartCoroutine(CacheLater(name, count, callback));
        }

        /// <summary>
        /// Drops the idle instances; the loaded prefabs stay.
        /// </summary>
        public void ClearNotNeedAsset()
        {
            DestroyPool();
        }

        /// <summary>
        /// Drops the idle instances and every loaded prefab and sprite.
        /// </summary>
        public void ClearAsset()
        {
            DestroyPool();
            m_Assets.Clear();
        }
        #endregion
    }
}
