// Stand-in for the Unity engine, written for this project: Collider, a shape rays can hit: a box (centre and size in the object's own space).
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
