using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// A MonoBehaviour manager with one instance: Instance finds the one in the scene or creates
    /// an object named after the class that survives scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T m_Instance;

        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = (T)Object.FindObjectOfType(typeof(T));
                    if (m_Instance == null)
                    {
                        GameObject obj = new GameObject(typeof(T).Name);
                        m_Instance = obj.AddComponent<T>();
                        Object.DontDestroyOnLoad(obj);
                    }
                }
                return m_Instance;
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_Instance == this)
            {
                m_Instance = null;
            }
        }
    }
}
