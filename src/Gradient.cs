/*
 * Vertical two-colour gradient effect for UI graphics. Each vertex gets a colour interpolated
 * between bottomColor and topColor by its height within the mesh. Both ModifyMesh overloads make
 * the same two passes: first they find the lowest and highest vertex y, then they write a lerped
 * colour per vertex. One overload works on a raw Mesh and the other on the canvas vertex stream,
 * and neither does anything while the component is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    [SerializeField]
    private Color32 topColor = Color.white;
    [SerializeField]
    private Color32 bottomColor = Color.black;

    public override void ModifyMesh(Mesh mesh)
    {
        if (!IsActive())
        {
            return;
        }

        Vector3[] vertexs = mesh.vertices;
        int num = mesh.vertexCount;
        if (num > 0)
        {

            //求出该mesh的高度范围
            float bottomY = vertexs[0].y;
            float topY = vertexs[0].y;
            for (int i = 1; i < num; i++)
            {
                float y = vertexs[i].y;
                if (y > topY)
                {
                    topY = y;
                }
                else if (y < bottomY)
                {
                    bottomY = y;
                }
            }

            List<Color32> colors = new List<Color32>();
            // Example: a bottomY of -50 and a topY of 50 give a height of 100, so a vertex at y 0
            // gets t = 0.5, halfway between the two colours.
            float uiHeight = topY - bottomY;

            for (int i = 0; i < num; i++)
            {
                colors.Add(Color32.Lerp(bottomColor, topColor, (vertexs[i].y - bottomY) / uiHeight));
            }

            mesh.SetColors(colors);
        }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }

        List<UIVertex> vertexs = new List<UIVertex>();
        // The stream is a flat triangle list, so a shared corner appears once per triangle; every
        // copy is recoloured the same way, and the list is written back at the end.
        vh.GetUIVertexStream(vertexs);
        int num = vertexs.Count;
        if (num > 0)
        {

            //求出该mesh的高度范围
            float bottomY = vertexs[0].position.y;
            float topY = vertexs[0].position.y;
            for (int i = 1; i < num; i++)
            {
                float y = vertexs[i].position.y;
                if (y > topY)
                {
                    topY = y;
                }
                else if (y < bottomY)
                {
                    bottomY = y;
                }
            }

            float uiHeight = topY - bottomY;

            for (int i = 0; i < num; i++)
            {
                UIVertex vertex = vertexs[i];
                vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / uiHeight);
                vertexs[i] = vertex;
            }
            vh.AddUIVertexTriangleStream(vertexs);
        }
    }
}
