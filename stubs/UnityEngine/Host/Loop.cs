// Stand-in engine: the one static frame driver (Awake/OnEnable, Start, FixedUpdate once a frame, Update, Invoke, coroutines, LateUpdate, scene loads, destroys) and the scene's root list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Host
{
    internal static class Loop
    {
        private class Invocation
        {
            internal MonoBehaviour m_Owner;
            internal string m_Method;
            internal int m_Frame;
            internal float m_Rate;
        }

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Invocation> s_Invokes = new List<Invocation>();
        private static readonly List<(Object, int)> s_Destroys = new List<(Object, int)>();
        internal static readonly List<Action> s_NextFrame = new List<Action>();
        internal static string s_PendingScene;
        internal static string s_Scene = string.Empty;

        #region scene tree
        internal static void AddRoot(GameObject go)
        {
            if (!s_Roots.Contains(go))
            {
                s_Roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        internal static List<Transform> RootTransforms(GameObject go)
        {
            return s_Roots.Select(g => g.transform).ToList();
        }

        internal static void SyncRoots(List<Transform> siblings, GameObject go)
        {
            if (go.transform.parent == null)
            {
                s_Roots.Clear();
                s_Roots.AddRange(siblings.Select(t => t.gameObject));
            }
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return s_Roots.ToArray().SelectMany(Subtree);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                foreach (GameObject g in Subtree(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/');
            IEnumerable<Transform> level = s_Roots.Select(g => g.transform);
            Transform found = null;
            foreach (string part in parts)
            {
                string n = part;
                int index = 0;
                int open = part.LastIndexOf('[');
                if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
                {
                    n = part.Substring(0, open);
                }
                found = level.Where(t => t.name == n).Skip(index).FirstOrDefault();
                if (found == null)
                {
                    return null;
                }
                level = found.m_Children;
            }
            return found?.gameObject;
        }
        #endregion

        #region lifecycle
        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !c.gameObject.IsAsset)
            {
                s_Behaviours.Add(mb);
                if (c.gameObject.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        internal static void Register(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabled && !mb.m_OnEnableSent && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnableSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour mb)
        {
            if (mb.m_OnEnableSent)
            {
                mb.m_OnEnableSent = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now != was)
            {
                Walk(go, now, true);
            }
        }

        private static void Walk(GameObject go, bool now, bool first)
        {
            if (!first && !go.m_ActiveSelf)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.m_Destroyed)
                {
                    continue;
                }
                if (now)
                {
                    Wake(mb);
                }
                else
                {
                    Sleep(mb);
                    StopCoroutines(mb, c => true);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Walk(child.gameObject, now, false);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && mb.gameObject.activeInHierarchy && !mb.gameObject.IsAsset)
            {
                if (mb.enabled)
                {
                    Wake(mb);
                }
                else
                {
                    Sleep(mb);
                }
            }
        }

        private static bool Ready(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }
        #endregion

        #region frame
        /// <summary>
        /// Time here is counted in frames at a fixed 30 per second, where Unity uses elapsed game
        /// time; for example, 0.5 seconds gives ceil(15 - 0.001) = 15 frames, 0.01 gives 1, and
        /// zero or a negative time gives 0, and Invoke, WaitForSeconds and delayed Destroy all go
        /// through this.
        /// </summary>
        internal static int FramesOf(float seconds)
        {
            return Math.Max(0, (int)Math.Ceiling(seconds * 30f - 1e-3f));
        }

        internal static void Step()
        {
            Time.s_Frame++;
            Action[] actions = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (Action a in actions)
            {
                a();
            }
            MonoBehaviour[] all = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.m_Started && Ready(mb))
                {
                    mb.m_Started = true;
                    if (Messages.Send(mb, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
            // FixedUpdate runs exactly once per frame, just before Update, whereas Unity runs it
            // zero or more times per frame according to the fixed timestep.
            Call(all, "FixedUpdate");
            Call(all, "Update");
            RunInvokes();
            RunCoroutines(false);
            Call(all, "LateUpdate");
            RunCoroutines(true);
            if (s_PendingScene != null)
            {
                ApplyScene();
            }
            foreach ((Object, int) d in s_Destroys.ToArray())
            {
                if (d.Item2 <= Time.s_Frame)
                {
                    s_Destroys.Remove(d);
                    DestroyNow(d.Item1);
                }
            }
        }

        private static void Call(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour mb in all)
            {
                if (mb.m_Started && Ready(mb) && Messages.Find(mb.GetType(), message, 0) != null)
                {
                    Messages.Send(mb, message);
                }
            }
        }
        #endregion

        #region invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_Invokes.Add(new Invocation { m_Owner = owner, m_Method = method, m_Frame = Time.s_Frame + FramesOf(time), m_Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => i.m_Owner == owner && (method == null || i.m_Method == method));
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.m_Owner == null)
                {
                    s_Invokes.Remove(inv);
                }
                else if (inv.m_Frame <= Time.s_Frame && s_Invokes.Contains(inv))
                {
                    if (inv.m_Rate < 0f)
                    {
                        s_Invokes.Remove(inv);
                    }
                    else
                    {
                        inv.m_Frame += Math.Max(1, FramesOf(inv.m_Rate));
                    }
                    Messages.Send(inv.m_Owner, inv.m_Method);
                }
            }
        }
        #endregion

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Root = routine };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => c.m_Owner == owner && match(c)).ToArray())
            {
                Finish(co);
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other && !other.m_Done)
                {
                    co.m_WaitFor = other;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.m_WaitEndOfFrame = true;
                }
                co.m_WaitFrame = Time.s_Frame + Math.Max(1, y is WaitForSeconds w ? FramesOf(w.m_Seconds) : 1);
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner == null)
                {
                    Finish(co);
                    continue;
                }
                if (co.m_WaitEndOfFrame != endOfFrame || (!endOfFrame && Time.s_Frame < co.m_WaitFrame)
                    || (co.m_WaitFor != null && !co.m_WaitFor.m_Done))
                {
                    continue;
                }
                co.m_WaitFor = null;
                co.m_WaitEndOfFrame = false;
                Advance(co);
            }
        }
        #endregion

        #region destroy
        internal static void QueueDestroy(Object obj, float t)
        {
            s_Destroys.Add((obj, Time.s_Frame + FramesOf(t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                GameObject[] tree = Subtree(go).ToArray();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        Retire(c);
                    }
                }
                Transform parent = go.transform.m_Parent;
                if (parent != null)
                {
                    parent.m_Children.Remove(go.transform);
                }
                s_Roots.Remove(go);
                foreach (GameObject g in tree)
                {
                    g.m_Destroyed = true;
                    g.m_Components.ForEach(c => c.m_Destroyed = true);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here, whereas Unity logs an error
                // saying the Transform cannot be destroyed and the GameObject should be destroyed
                // instead.
                if (!(c is Transform))
                {
                    Retire(c);
                    c.m_Destroyed = true;
                    c.gameObject.m_Components.Remove(c);
                }
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void Retire(Component c)
        {
            if (c is MonoBehaviour mb && !mb.m_Destroyed)
            {
                Sleep(mb);
                if (mb.m_Awoken)
                {
                    Messages.Send(mb, "OnDestroy");
                }
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
                s_Behaviours.Remove(mb);
            }
        }
        #endregion

        #region scenes
        private static void ApplyScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            foreach (GameObject root in s_Roots.ToArray())
            {
                if (!root.m_DontDestroy)
                {
                    DestroyNow(root);
                }
            }
            s_Scene = name;
            Placeholders.BuildScene(name);
        }

        internal static void LoadScene(string name)
        {
            s_PendingScene = name;
        }

        internal static void LoadSceneNow(string name)
        {
            s_PendingScene = name;
            ApplyScene();
        }

        internal static void Clear()
        {
            // OnDestroy may make new objects (a singleton asked for again): destroy those too.
            for (int i = 0; i < 10 && s_Roots.Count > 0; i++)
            {
                foreach (GameObject root in s_Roots.ToArray())
                {
                    DestroyNow(root);
                }
            }
            foreach (GameObject g in AllGameObjects().ToArray())
            {
                g.m_Destroyed = true;
                g.m_Components.ForEach(c => c.m_Destroyed = true);
            }
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_NextFrame.Clear();
            s_PendingScene = null;
            s_Scene = string.Empty;
            Time.s_Frame = 0;
        }
        #endregion
    }
}
