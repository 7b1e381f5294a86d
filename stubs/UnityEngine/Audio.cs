// Stand-in for the Unity engine, written for this project: AudioSource (a sound player whose play state is kept; nothing is heard) and AudioClip (a sound, a blank placeholder).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
    }

    public sealed class AudioClip : Object
    {
    }
}
