// Stand-in for the Unity engine, written for this project: ParticleSystem, an effect emitter
// (nothing is emitted or drawn).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float startDelay { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
