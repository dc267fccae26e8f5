// Stand-in for the Unity engine (UnityEngine.dll): Resources reads the game's src/Resources folder, copied beside
// the program; a .prefab there is the text prefab form of stubs/UnityEngine/PrefabText.cs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // How each kind of file becomes an asset: extension, the asset type it makes, the loader.
        static readonly List<(string ext, Type type, Func<string, string, Object> load)> loaders = new List<(string, Type, Func<string, string, Object>)>
        {
            (".prefab", typeof(GameObject), (file, name) => PrefabText.Parse(File.ReadAllText(file), name)),
            (".txt", typeof(TextAsset), (file, name) => new TextAsset(File.ReadAllBytes(file)) { name = name }),
            (".json", typeof(TextAsset), (file, name) => new TextAsset(File.ReadAllBytes(file)) { name = name }),
            (".bytes", typeof(TextAsset), (file, name) => new TextAsset(File.ReadAllBytes(file)) { name = name }),
            (".png", typeof(Texture2D), Texture2D.FromFile),
            (".jpg", typeof(Texture2D), Texture2D.FromFile),
        };

        public static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out Object hit) && hit) return hit;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path)), name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var l in loaders)
            {
                string file = Path.Combine(dir, name + l.ext);
                if (!File.Exists(file) || !(type.IsAssignableFrom(l.type) || l.type.IsAssignableFrom(type))) continue;
                Object asset = l.load(file, name);
                if (asset != null && type.IsInstanceOfType(asset)) return cache[key] = asset;
            }
            return null;
        }
        /// <summary>
        /// Returns an operation that is already finished and frees nothing, where Unity unloads
        /// unused assets; loaded assets also stay in the cache.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
        /// <summary>
        /// Has an empty body here, where Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }
}
