using System;
using System.IO;
using UnityEngine;

namespace Tests
{
    // Each test starts as a fresh start of the app: a new engine, empty caches and a new APP_DATA folder; tests run one at a time (xunit.runner.json).
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "showroom-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("APP_DATA", DataDir);
            EngineLoop.Reset();
            com.sytelor.ModelInfo.Clear();
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
