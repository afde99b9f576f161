// Stands in for UnityEngine's art assets: Texture, Texture2D, TextureFormat, Sprite, Material, Mesh and UIVertex; blank, keeping what the code sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        // Pixels are made when first read or written, so blank art costs nothing until used.
        private Color[] Pixels
        {
            get { return m_Pixels ?? (m_Pixels = new Color[width * height]); }
        }

        // Takes the size from a PNG header (pixels stay blank); a JPEG keeps the size; other data is not an image.
        public bool LoadImage(byte[] data)
        {
            if (data != null && data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8)
            {
                return true;
            }
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            m_Pixels = null;
            return true;
        }

        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                System.Array.Copy(Pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            }
            return block;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                System.Array.Copy(colors, j * blockWidth, Pixels, (y + j) * width + x, blockWidth);
            }
        }

        /// <summary>
        /// Does nothing here; in Unity it uploads the set pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        private Texture2D m_Texture;

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.name = texture == null ? string.Empty : texture.name;
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureOffset { get; set; }

        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public void SetMatrix(string name, Matrix4x4 matrix)
        {
            m_Matrices[name] = matrix;
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// Never filled, so vertexCount is always 0 and vertices is empty here, unlike Unity, where
        /// a mesh's vertices can be set.
        /// </summary>
        private readonly Vector3[] m_Vertices = new Vector3[0];
        private List<Color32> m_Colors = new List<Color32>();

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        public void SetColors(List<Color32> inColors)
        {
            m_Colors = new List<Color32>(inColors);
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}
