// Stands in for UnityEngine.Resources and UnityEngine.TextAsset: files under Resources/ beside the program are TextAssets, other assets blank placeholders.
using System;
using System.IO;
using System.Linq;
using UnityEngine.Host;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); }
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = Path.GetFileName(path);
                return asset;
            }
            return Placeholders.Asset(path, systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance);
        }

        private static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string n = Path.GetFileName(path);
            // Also matches a name given with its extension, which Unity's Load does not.
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileName(f) == n || Path.GetFileNameWithoutExtension(f) == n);
        }

        /// <summary>
        /// Does nothing here; Unity unloads assets nothing references.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }
}
