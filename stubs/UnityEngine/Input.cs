// Stands in for UnityEngine.Input, Touch, TouchPhase and KeyCode: no touches reach the game this way (the player sends pointer events); a key the player presses is down for one frame.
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

        internal static KeyCode s_KeyDown;
        internal static int s_KeyFrame = -1;

        public static bool GetKeyDown(KeyCode key)
        {
            return key == s_KeyDown && Time.s_Frame == s_KeyFrame;
        }
    }
}
