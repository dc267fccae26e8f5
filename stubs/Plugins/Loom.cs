// Stand-in for the community Loom script: runs work on a thread-pool thread. While it runs it counts in
// EngineLoop.Pending; an exception is logged, as Unity logs one from a worker thread.
using System;
using System.Threading;
using UnityEngine;

public static class Loom
{
    public static void RunAsync(Action action)
    {
        Interlocked.Increment(ref EngineLoop.Pending);
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Interlocked.Decrement(ref EngineLoop.Pending); }
        });
    }
}
