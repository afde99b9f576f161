// Stand-in engine: Instantiate, copying a GameObject tree with its components (and their [Serializable] field objects) and remapping references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Host
{
    internal static class Cloner
    {
        private static readonly HashSet<string> s_Engine = new HashSet<string>
        {
            "m_GameObject", "m_Destroyed", "m_InstanceId", "m_Awoken", "m_Started", "m_OnEnableSent", "m_Parent", "m_Children", "m_Name", "m_Components",
        };

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Anything that is neither a GameObject nor a Component is copied shallowly here,
                // so lists and other reference fields stay shared with the original, whereas
                // Unity's Instantiate gives the copy its own serialized data.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            bool active = root.m_ActiveSelf;
            root.m_ActiveSelf = false;
            foreach (GameObject g in Loop.Subtree(root))
            {
                g.m_IsAsset = false;
                g.m_Components.OfType<MonoBehaviour>().ToList().ForEach(Loop.Register);
            }
            Loop.AddRoot(root);
            root.m_ActiveSelf = active;
            Loop.ActivationChanged(root, false);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name, true);
            g.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = g;
            map[source.transform] = g.transform;
            if (parent != null)
            {
                g.transform.m_Parent = parent.transform;
                parent.transform.m_Children.Add(g.transform);
            }
            foreach (Component c in source.m_Components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = g;
                g.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CopyTree(child.gameObject, g, map);
            }
            return g;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType ? !s_Engine.Contains(f.Name) : Placeholders.IsSerialized(f))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map, !engineType));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map, bool deep)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value != null && value.GetType().Namespace == "UnityEngine.Events")
            {
                // Listeners added at run time stay with their object: the copy starts with none.
                return Activator.CreateInstance(value.GetType());
            }
            if (deep && value != null && value.GetType().IsClass && !(value is IEnumerable) && !(value is Delegate)
                && value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value.GetType().Namespace ?? string.Empty).StartsWith("System"))
            {
                // A [Serializable] field object is the copy's own, its fields copied the same way.
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            if (deep && value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    // Array and list elements are remapped with deep set to false, so a
                    // [Serializable] class element stays shared between the original and the copy,
                    // whereas Unity gives the copy its own elements.
                    copy.SetValue(Remap(copy.GetValue(i), map, false), i);
                }
                return copy;
            }
            if (deep && value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map, false));
                }
                return copy;
            }
            return value;
        }
    }
}
