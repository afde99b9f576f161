/*
 * Reapplies stored lightmap indices and scale-offsets to the renderers and terrains listed for a
 * prefab instance. Awake applies them with an offset of zero unless both lists are null or empty.
 * ApplyRendererInfo can be called again with another offset to point them at different lightmap
 * slots.
 */
using UnityEngine;

namespace Garvibex
{
    public class PrefabLightmapData : MonoBehaviour
    {
        [SerializeField]
        public RendererInfo[] m_RendererInfo;   // Renderers referenced by this prefab
        [SerializeField]
        public TerrainInfo[] m_TerrainInfo;   // Terrains referenced by this prefab


        void Awake()
        {
            if ((m_RendererInfo == null || m_RendererInfo.Length == 0) &&
                (m_TerrainInfo == null || m_TerrainInfo.Length == 0))
                return;
            ApplyRendererInfo(0);//初始化，改成自己想要的偏移),改成初始化起点
        }
        // Apply renderer info from m_RendererInfo to the related 应用缓存列表到渲染器的属性
        public void ApplyRendererInfo(int lightmapOffsetIndex)
        {
			if (m_RendererInfo != null)
			{
				for (int i = 0; i < m_RendererInfo.Length; i++)
				{
					RendererInfo info = m_RendererInfo[i];
					if (info.renderer != null)
					{
						// Example: a stored index of 2 with an offset of 3 selects lightmap 5;
						// entries whose renderer is missing are skipped.
						info.renderer.lightmapIndex = info.lightmapIndex + lightmapOffsetIndex;               
						info.renderer.lightmapScaleOffset = info.lightmapOffsetScale;
					}
				}
			}
			if (m_TerrainInfo != null)
			{
	            for (int i = 0; i < m_TerrainInfo.Length; i++)
	            {
	                TerrainInfo info = m_TerrainInfo[i];
	                if (info.terrain != null)
	                {
	                    info.terrain.lightmapIndex = info.lightmapIndex + lightmapOffsetIndex;
	                    info.terrain.lightmapScaleOffset = info.lightmapOffsetScale;
	                }
	            }
			}
        }
    }
}
