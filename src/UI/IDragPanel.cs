using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// Told by its DragPanel how far the pointer moved: each step while dragging, then the whole
    /// drag when it ends.
    /// </summary>
    public interface IDragPanel
    {
        void OnDrag(Vector2 delta);
        void OnDragEnd(Vector2 delta);
    }
}
