// Stand-in for the Unity engine (UnityEngine.dll): audio keeps its state only; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing, paused;
        public bool isPlaying { get { return playing && !paused && clip != null; } }
        public void Play() { playing = true; paused = false; }
        public void Pause() { paused = playing; }
        public void UnPause() { paused = false; }
        public void Stop() { playing = paused = false; }
    }

    public class AudioListener : Behaviour { }
}
