using System;
using System.Collections;

namespace com.sytelor
{
    /// <summary>
    /// A coroutine, run through CoroutineManager, that can be paused, resumed and stopped.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// DownloadManager starts higher priorities first.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Raised once when the coroutine ends; the argument is true when Stop ended it.
        /// </summary>
        public event Action<bool> onFinished;

        private readonly IEnumerator _coroutine;
        private bool _running;
        private bool _paused;
        private bool _stopped;

        public Task(IEnumerator coroutine, bool autoStart)
        {
            _coroutine = coroutine;
            if (autoStart)
            {
                Start();
            }
        }

        public void Start()
        {
            if (_running)
            {
                return;
            }
            _running = true;
            CoroutineManager.Excute(_Run());
        }

        public void Stop()
        {
            _stopped = true;
            _running = false;
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Unpause()
        {
            _paused = false;
        }

        private IEnumerator _Run()
        {
            while (_running)
            {
                if (_paused)
                {
                    yield return null;
                }
                else if (_coroutine.MoveNext())
                {
                    yield return _coroutine.Current;
                }
                else
                {
                    _running = false;
                }
            }
            if (onFinished != null)
            {
                onFinished(_stopped);
            }
        }
    }
}
