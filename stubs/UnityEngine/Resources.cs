// Stand-in for UnityEngine.Resources: loads what lies under the configured resources folder
// (.txt/.xml/.bytes/.json/.csv as TextAsset, .png/.jpg/.tga as Texture2D); null for what is not there.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Reads assets by path (without extension) below the resources folder that the host configured.
    /// </summary>
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };
        static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif" };
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static void ClearCache()
        {
            s_cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// The asset at path of the given type, or null when there is none.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(EngineHost.s_resourcesPath)) return null;
            string key = path.Replace('\\', '/').ToLowerInvariant() + "|" + systemTypeInstance.FullName;
            Object cached;
            if (s_cache.TryGetValue(key, out cached) && cached) return cached;
            string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            string dir = EngineHost.s_resourcesPath;
            for (int i = 0; i < parts.Length - 1 && dir != null; i++) dir = FindEntry(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i]);
            if (dir == null || !Directory.Exists(dir)) return null;
            string stem = parts[parts.Length - 1];
            List<string> candidates = new List<string>(Directory.GetFiles(dir));
            candidates.Sort(StringComparer.Ordinal);
            foreach (string file in candidates)
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase)) continue;
                string ext = Path.GetExtension(file).ToLowerInvariant();
                Object asset = null;
                if (Array.IndexOf(s_textExtensions, ext) >= 0)
                {
                    asset = new TextAsset(File.ReadAllBytes(file));
                }
                else if (Array.IndexOf(s_imageExtensions, ext) >= 0)
                {
                    asset = Texture2D.FromFile(file);
                }
                if (asset == null || !systemTypeInstance.IsInstanceOfType(asset)) continue;
                asset.rawName = stem;
                EngineHost.RegisterAsset(asset);
                s_cache[key] = asset;
                return asset;
            }
            return null;
        }

        /// <summary>
        /// The entry named so (names compare without case, as the engine's asset paths do).
        /// </summary>
        static string FindEntry(string[] entries, string name)
        {
            foreach (string e in entries)
            {
                if (string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase)) return e;
            }
            return null;
        }

        /// <summary>
        /// Forgets a loaded asset: the next Load reads it again.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            if (ReferenceEquals(assetToUnload, null)) return;
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, Object> kv in s_cache)
            {
                if (ReferenceEquals(kv.Value, assetToUnload)) keys.Add(kv.Key);
            }
            foreach (string k in keys) s_cache.Remove(k);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            GC.Collect();
            return new AsyncOperation();
        }

        /// <summary>
        /// Every object of the type, inactive ones and assets included; the array has the element type asked for.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = EngineHost.FindAll(type, true);
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }

    /// <summary>
    /// An operation that has already finished.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }
}
