// Stands in for UnityEngine.UI.BaseMeshEffect, Shadow, Outline and VertexHelper: mesh modifiers over a list of UI vertices.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        public virtual void ModifyMesh(Mesh mesh)
        {
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>
    /// Draws nothing in this stub; Unity's Shadow adds offset copies of the vertices.
    /// </summary>
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }

    public class Outline : Shadow
    {
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(m_Vertices);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            m_Vertices.AddRange(verts);
        }
    }
}
