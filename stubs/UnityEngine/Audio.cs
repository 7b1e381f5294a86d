// Stand-in for the Unity engine, written for this project: AudioSource (a sound player; nothing is
// heard, but a sound plays for its clip's length, or on if looping, and isPlaying tells so) and
// AudioClip (a sound: a silent placeholder, one second long unless the host sets another length).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour, IEngineTicked
    {
        private float m_time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            m_time = 0f;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        void IEngineTicked.Tick(float deltaTime)
        {
            if (!isPlaying) return;
            m_time += deltaTime;
            if (!loop && (clip == null || m_time >= clip.length)) isPlaying = false;
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Seconds (settable by the host: a real clip's length comes from its file).</summary>
        public float length { get; set; } = 1f;
    }

    /// <summary>An engine component that the frame loop advances each frame (Engine.Frame).</summary>
    internal interface IEngineTicked
    {
        void Tick(float deltaTime);
    }
}
