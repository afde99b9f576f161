// Stands in for UnityEngine.Camera, Canvas and CanvasGroup: components keeping the values the code sets.
using System.Linq;
using UnityEngine.Host;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // Takes the first enabled camera on an active object with no tag check, and makes
                // one if there is none, where Unity gives null.
                Camera cam = Loop.AllGameObjects().Where(g => g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
                return cam ?? new GameObject("Main Camera").AddComponent<Camera>();
            }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;

        public int sortingOrder { get; set; }

        public float scaleFactor { get; set; } = 1f;

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
