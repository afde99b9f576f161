using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// A view whose children report clicks by index and whose drags it follows.
    /// </summary>
    public interface IUISystemManager
    {
        void OnChildClick(int Index);
        void OnDrag(Vector2 delta);
        void OnDragEnd(Vector2 delta);
    }
}
