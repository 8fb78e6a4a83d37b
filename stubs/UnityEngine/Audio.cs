// Stand-in for the Unity engine's audio (UnityEngine): a source plays its clip for the clip's length
// in real time; no sound is made.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        private float playingUntil = -1f;

        public bool isPlaying { get { return clip != null && Time.realtimeSinceStartup < playingUntil; } }

        public void Play()
        {
            if (clip != null) playingUntil = Time.realtimeSinceStartup + clip.length;
        }
    }
}
