using UnityEngine;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Keeps the character models shown in the UI under one root far below the scene, each at
    /// its own place so none is seen with another.
    /// </summary>
    public class AvatarRenderManager : PelviRio.Singleton<AvatarRenderManager>
    {
        private Transform m_Root;
        private int m_ItemCount;

        public void Init()
        {
            if (m_Root == null)
            {
                m_Root = new GameObject("AvatarRenderRoot").transform;
                m_Root.SetParent(transform);
                m_Root.position = new Vector3(0f, -1000f, 0f);
            }
        }

        public AvatarRenderItem CreateRenderItem()
        {
            Init();
            GameObject obj = new GameObject("AvatarRenderItem" + m_ItemCount);
            obj.transform.SetParent(m_Root);
            obj.transform.localPosition = new Vector3(m_ItemCount * 10f, 0f, 0f);
            m_ItemCount++;
            return obj.AddComponent<AvatarRenderItem>();
        }
    }
}
