// Stands in for UnityEngine.Renderer, SpriteRenderer, Terrain and Vector4: blank renderers holding one blank material and the lightmap values set on them.
namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        private Material[] m_Materials = { new Material() };

        public Material[] materials
        {
            // Hands out the same array as sharedMaterials; Unity's materials gives per-renderer
            // copies.
            get { return m_Materials; }
            set { m_Materials = value; }
        }

        public Material[] sharedMaterials
        {
            get { return m_Materials; }
            set { m_Materials = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
        }

        public int lightmapIndex { get; set; } = -1;

        public Vector4 lightmapScaleOffset { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Terrain : Behaviour
    {
        public int lightmapIndex { get; set; } = -1;

        public Vector4 lightmapScaleOffset { get; set; }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }
}
