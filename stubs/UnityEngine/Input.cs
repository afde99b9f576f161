// Stands in for UnityEngine.Input, Touch, TouchPhase and KeyCode: no keys or touches reach the game this way (the player sends pointer events).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new System.IndexOutOfRangeException("Index out of bounds.");
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
