// Stand-in for the Unity engine, written for this project: ParticleSystem, an effect emitter
// (nothing is emitted or drawn; whether it plays is kept).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float startDelay { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
