// Stand-in for the Unity engine (UnityEngine.dll): an asset bundle file holds one prefab in the text prefab form of
// stubs/UnityEngine/PrefabText.cs. Asked for a TextAsset, it gives the whole file; asked for the prefab by its
// root's name (any case), the parsed object tree.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly byte[] data;
        readonly List<Object> loaded = new List<Object>();

        AssetBundle(byte[] data) { this.data = data; }
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(binary); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            Object asset;
            if (type == typeof(TextAsset)) asset = new TextAsset(data) { name = name };
            else
            {
                GameObject prefab = PrefabText.Parse(Encoding.UTF8.GetString(data), name);
                asset = string.Equals(prefab.name, name, StringComparison.OrdinalIgnoreCase) && type.IsInstanceOfType(prefab) ? prefab : null;
            }
            if (asset != null) loaded.Add(asset);
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded) DestroyImmediate(o);
        }
    }
}
