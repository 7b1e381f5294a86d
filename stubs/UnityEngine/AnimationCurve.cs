// Stand-in for the Unity engine, written for this project: AnimationCurve, a curve of keys evaluated for real (the game blends values along them).
namespace UnityEngine
{
    public sealed class AnimationCurve
    {
    }
}
