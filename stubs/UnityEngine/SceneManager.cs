// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by code that the player registers
// in the build list; loads happen at the end of the frame, as in Unity, and a scene's objects wake once it is built.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() { return handle != 0; }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.Live().Where(g => g.transform.parent == null && g.ownScene.handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static readonly List<KeyValuePair<string, Action>> BuildList = new List<KeyValuePair<string, Action>>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<Action> queue = new List<Action>();
        static Scene active, building;
        static int lastHandle;
        internal static bool IsBuilding { get { return building.handle != 0; } }

        internal static Scene DontDestroyScene { get { return new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 }; } }
        internal static Scene SceneForNewObjects { get { return IsBuilding ? building : active; } }

        public static Scene GetSceneByName(string name) { return loaded.FirstOrDefault(s => s.name == name); }
        public static Scene GetSceneByBuildIndex(int index) { return loaded.FirstOrDefault(s => s.buildIndex == index); }

        static int IndexOf(string name)
        {
            int i = BuildList.FindIndex(p => p.Key == name);
            // An unknown name throws here; Unity logs an error and returns null instead.
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not in the build list");
            return i;
        }

        public static void LoadScene(int index) { LoadSceneAsync(index, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(index, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { return LoadSceneAsync(IndexOf(name), mode); }
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            // The whole scene is built in one queued step and the operation finishes with it;
            // Unity may spread an async load over several frames.
            queue.Add(() => { Build(index, mode); op.Finish(); });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int index) { return Unload(() => GetSceneByBuildIndex(index)); }
        public static AsyncOperation UnloadSceneAsync(string name) { return Unload(() => GetSceneByName(name)); }
        static AsyncOperation Unload(Func<Scene> which)
        {
            var op = new AsyncOperation();
            queue.Add(() =>
            {
                Scene s = which();
                if (s.IsValid())
                {
                    foreach (GameObject root in s.GetRootGameObjects()) Object.DestroyImmediate(root);
                    loaded.RemoveAll(l => l.handle == s.handle);
                    if (active == s) active = loaded.FirstOrDefault();
                }
                op.Finish();
            });
            return op;
        }

        // Builds scene `index` from its builder: its objects are made first and woken together afterwards.
        static void Build(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in GameObject.Live().Where(g => g.transform.parent == null && g.ownScene.handle != -1).ToList())
                    Object.DestroyImmediate(go);
                loaded.Clear();
            }
            var scene = new Scene { handle = ++lastHandle, name = BuildList[index].Key, buildIndex = index };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || !active.IsValid()) active = scene;
            building = scene;
            try { BuildList[index].Value(); }
            finally { building = default(Scene); }
            foreach (GameObject root in scene.GetRootGameObjects()) EngineLoop.Activate(root);
        }

        internal static void ProcessLoads()
        {
            while (queue.Count > 0)
            {
                Action next = queue[0];
                queue.RemoveAt(0);
                next();
            }
        }

        // A new run of the game starts with no scene loaded and no load waiting.
        internal static void Reset()
        {
            loaded.Clear();
            queue.Clear();
            active = building = default(Scene);
        }
    }
}
