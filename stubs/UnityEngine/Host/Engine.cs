// Stand-in engine: the public API the player and the tests drive it with (frames, reset, scenes, lookup, pointer events, log).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Host
{
    public static class Engine
    {
        private static GameObject s_Pressed;
        private static PointerEventData s_Pointer;

        /// <summary>Where log lines are written; the console unless set.</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>Every line logged since the last Reset.</summary>
        public static List<string> Log { get; } = new List<string>();

        public static string Scene
        {
            get { return Loop.s_Scene; }
        }

        public static string StartScene
        {
            get { return Placeholders.StartScene; }
        }

        public static bool QuitRequested
        {
            get { return Application.s_QuitRequested; }
        }

        public static IList<GameObject> Roots
        {
            get { return Loop.s_Roots.ToArray(); }
        }

        public static NetworkReachability Reachability
        {
            get { return Application.s_Reachability; }
            set { Application.s_Reachability = value; }
        }

        /// <summary>Application.persistentDataPath: PersistentData beside the program unless set (a test sets its own).</summary>
        public static string PersistentDataPath
        {
            get { return Application.s_PersistentDataPath; }
            set { Application.s_PersistentDataPath = value; }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Loop.Step();
            }
        }

        /// <summary>Destroys every object, clears the engine's statics and seeds Random.</summary>
        public static void Reset(int seed = 0)
        {
            Loop.Clear();
            Placeholders.Clear();
            Android.Clear();
            Log.Clear();
            Random.s_Random = new System.Random(seed);
            Application.s_QuitRequested = false;
            Application.s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Input.s_KeyFrame = -1;
            s_Pressed = null;
        }

        /// <summary>Loads a scene at once (SceneManager.LoadScene waits for the frame end).</summary>
        public static void LoadScene(string name)
        {
            Loop.LoadSceneNow(name);
        }

        /// <summary>An object by its path from a scene root, e.g. "Scene0Manager/UI/Start"; "Name[1]" picks the second of that name.</summary>
        public static GameObject Find(string path)
        {
            return Loop.FindPath(path.Trim('/'));
        }

        /// <summary>The key is down during the next frame (the Android back key is Escape).</summary>
        public static void Key(KeyCode key)
        {
            Input.s_KeyDown = key;
            Input.s_KeyFrame = Time.s_Frame + 1;
        }

        /// <summary>The app goes to the background (true) or comes back: OnApplicationPause and OnApplicationFocus to every active script.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Loop.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray())
            {
                Messages.Send(mb, "OnApplicationPause", paused);
                Messages.Send(mb, "OnApplicationFocus", !paused);
            }
        }

        /// <summary>Sends a pointer event (down, drag, up, click) to the handlers on the object or its nearest ancestor that has them.</summary>
        public static bool Pointer(string kind, GameObject target, Vector2 delta)
        {
            Vector2 at = target.transform.position;
            switch (kind)
            {
                case "down":
                    s_Pointer = new PointerEventData { position = at, pressPosition = at };
                    s_Pressed = Handler<IPointerDownHandler>(target);
                    return Send<IPointerDownHandler>(s_Pressed, h => h.OnPointerDown(s_Pointer));
                case "drag":
                    s_Pointer = s_Pointer ?? new PointerEventData { position = at, pressPosition = at };
                    s_Pointer.delta = delta;
                    s_Pointer.position = s_Pointer.pressPosition + delta;
                    return Send<IDragHandler>(Handler<IDragHandler>(s_Pressed ?? target), h => h.OnDrag(s_Pointer));
                case "up":
                    s_Pointer = s_Pointer ?? new PointerEventData { position = at, pressPosition = at };
                    bool sent = Send<IPointerUpHandler>(Handler<IPointerUpHandler>(s_Pressed ?? target), h => h.OnPointerUp(s_Pointer));
                    s_Pressed = null;
                    return sent;
                case "click":
                    PointerEventData click = new PointerEventData { position = at, pressPosition = at };
                    return Send<IPointerClickHandler>(Handler<IPointerClickHandler>(target), h => h.OnPointerClick(click));
            }
            return false;
        }

        private static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy && t.gameObject.m_Components.Any(c => c is T && (!(c is Behaviour b) || b.enabled)))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static bool Send<T>(GameObject go, Action<T> send)
        {
            if (go == null)
            {
                return false;
            }
            foreach (T handler in go.GetComponents<T>())
            {
                try
                {
                    send(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return true;
        }

        internal static void Write(LogType type, object message)
        {
            string line = (type == LogType.Log ? string.Empty : type + ": ") + (message == null ? "Null" : message.ToString());
            lock (Log)
            {
                Log.Add(line);
                Output.WriteLine(line);
            }
        }
    }
}
