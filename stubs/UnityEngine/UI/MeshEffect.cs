// Stands in for UnityEngine.UI.BaseMeshEffect and VertexHelper: a mesh modifier over a list of UI vertices.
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

        public abstract void ModifyMesh(Mesh mesh);

        public abstract void ModifyMesh(VertexHelper vh);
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
