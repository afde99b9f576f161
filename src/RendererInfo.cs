using System;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// A renderer of a prefab and the lightmap slot and scale/offset baked for it.
    /// </summary>
    [Serializable]
    public class RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }
}
