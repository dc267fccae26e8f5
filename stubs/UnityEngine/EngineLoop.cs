// Stand-in for the Unity engine's player loop: lifecycle calls in Unity's order, coroutines, Invoke, and
// destruction at the end of the frame. The player (stubs/Player) and the tests drive it with Frame().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<(float at, Action act)> timers = new List<(float, Action)>();
        static readonly List<(MonoBehaviour mb, string name, float at)> invokes = new List<(MonoBehaviour, string, float)>();

        // Work in flight outside the frame (HTTP requests, downloads); the player's "wait" runs until it is 0.
        public static int Pending;
        // Requests started so far: one that starts and ends within a frame is never seen pending, yet its answer comes
        // in the next frame.
        public static int Started;

        internal static void Call(Behaviour b, string method)
        {
            if (b is MonoBehaviour) Messages.Invoke(b, method, null, false);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || SceneManagement.SceneManager.IsBuilding) return;
            foreach (Component c in go.components.ToList()) ActivateComponent(c);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf && !child.gameObject.destroyed) Activate(child.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed || !b.gameObject.activeInHierarchy || SceneManagement.SceneManager.IsBuilding) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
                if (!b.started && !toStart.Contains(b)) toStart.Add(b);
            }
        }

        internal static void DisableComponent(Component c)
        {
            if (!(c is Behaviour b) || !b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void Deactivate(GameObject go) { Deactivate(go, true); }
        internal static void Deactivate(GameObject go, bool recurse)
        {
            foreach (Component c in go.components.ToList())
            {
                DisableComponent(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            if (recurse)
                foreach (Transform child in go.transform.children.ToList())
                    if (child.gameObject.activeSelf) Deactivate(child.gameObject, true);
        }

        internal static void DestroyComponent(Component c, bool detach)
        {
            if (c.destroyed) return;
            if (c is Transform && detach) { c.gameObject.DestroyNow(); return; }
            DisableComponent(c);
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                CancelInvoke(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (detach) c.gameObject.components.Remove(c);
        }

        internal static void QueueDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
        internal static void Later(float seconds, Action act) { timers.Add((Time.time + seconds, act)); }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time) { invokes.Add((mb, name, Time.time + time)); }
        internal static void CancelInvoke(MonoBehaviour mb) { invokes.RemoveAll(i => i.mb == (object)mb); }

        static IEnumerable<MonoBehaviour> Running()
        {
            return GameObject.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => !b.destroyed && b.enabled && b.started).ToList();
        }

        // As in Unity, the callbacks of asynchronous .NET work begun during a frame (WebClient's events) run on the
        // main thread in a later frame; the work counts in Pending meanwhile.
        sealed class MainThreadContext : SynchronizationContext
        {
            readonly System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)> posted = new System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { posted.Enqueue((d, state)); }
            public override void OperationStarted() { Interlocked.Increment(ref Pending); Interlocked.Increment(ref Started); }
            public override void OperationCompleted() { Interlocked.Decrement(ref Pending); }
            internal void Run()
            {
                while (posted.TryDequeue(out var p))
                {
                    try { p.Item1(p.Item2); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
        static readonly MainThreadContext mainThread = new MainThreadContext();

        // One frame: posted callbacks, Start, Update, timers and Invoke, coroutines, LateUpdate, end-of-frame
        // coroutines, destruction, then scene loads; then time moves on by one step.
        public static void Frame() { OnMainThread(RunFrame); }

        // Runs game code as the main thread does, so that the callbacks of the work it begins come back into a frame.
        public static void OnMainThread(Action action)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(mainThread);
            try { action(); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        static void RunFrame()
        {
            Time.BeginFrame();
            mainThread.Run();
            while (toStart.Count > 0)
            {
                Behaviour b = toStart[0];
                toStart.RemoveAt(0);
                if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Running()) if (b.isActiveAndEnabled && !b.destroyed) Call(b, "Update");
            foreach (var t in timers.Where(t => t.at <= Time.time).ToList())
            {
                timers.Remove(t);
                t.act();
            }
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.mb == null) continue;
                Messages.Invoke(i.mb, i.name, null, false);
            }
            StepCoroutines(false);
            foreach (MonoBehaviour b in Running()) if (b.isActiveAndEnabled && !b.destroyed) Call(b, "LateUpdate");
            StepCoroutines(true);
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o) o.DestroyNow();
            }
            SceneManagement.SceneManager.ProcessLoads();
            Input.EndFrame();
            Time.EndFrame();
        }

        static void StepCoroutines(bool endOfFrameOnes)
        {
            var all = GameObject.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .SelectMany(b => b.routines).ToList();
            foreach (Coroutine c in all)
                if (!c.done && c.AtEndOfFrame == endOfFrameOnes && c.Ready && (endOfFrameOnes || c.lastFrame != Time.frameCount)) c.Step();
        }

        // Ends everything: every object is destroyed, pending calls and scene loads are dropped and PlayerPrefs are
        // read again from APP_DATA (used between tests).
        public static void Reset()
        {
            foreach (GameObject go in GameObject.Live()) if (go.transform.parent == null) go.DestroyNow();
            toStart.Clear();
            toDestroy.Clear();
            timers.Clear();
            invokes.Clear();
            Input.EndFrame();
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
        }
    }
}
