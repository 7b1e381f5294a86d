// Stand-in for the Unity engine, written for this project: Animation (a player of animation clips whose play state is kept; nothing moves), AnimationClip and WrapMode.
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
    }

    public sealed class AnimationClip : Object
    {
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }
}
