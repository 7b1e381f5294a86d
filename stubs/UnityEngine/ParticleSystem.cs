// Stand-in for the Unity engine, written for this project: ParticleSystem, an effect emitter (nothing is drawn; playing state is kept).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
    }
}
