using System;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// A terrain of a prefab and the lightmap slot and scale/offset baked for it.
    /// </summary>
    [Serializable]
    public class TerrainInfo
    {
        public Terrain terrain;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }
}
