// Stand-in for the Unity engine, written for this project: LayerMask, the named layers of the scene.
namespace UnityEngine
{
    public struct LayerMask
    {
    }
}
