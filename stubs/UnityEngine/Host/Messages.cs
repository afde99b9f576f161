// Stand-in engine: finds and calls a script's messages (Awake, Start, Update...) by name, as Unity does, logging what they throw.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Host
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            if (!s_Cache.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                }
                s_Cache[key] = method;
            }
            return method;
        }

        internal static bool Has(Component c, string name)
        {
            return Find(c.GetType(), name, 0) != null;
        }

        internal static object Send(Component c, string name, params object[] args)
        {
            MethodInfo method = Find(c.GetType(), name, args.Length);
            return method == null ? null : Call(c, method, args);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
