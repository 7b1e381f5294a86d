// Stand-in for the Unity engine, written for this project: Gizmos, editor drawing aids (nothing is drawn).
namespace UnityEngine
{
    public static class Gizmos
    {
    }
}
