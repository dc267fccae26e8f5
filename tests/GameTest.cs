using System;
using System.IO;
using UnityEngine;

namespace Tests
{
    // Each test starts with a fresh engine and a fresh APP_DATA folder; tests run one at a time (xunit.runner.json).
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "showroom-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("APP_DATA", DataDir);
            EngineLoop.Reset();
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
