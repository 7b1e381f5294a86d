// Stand-in for the Unity engine, written for this project: Mesh (geometry; a blank placeholder) and MeshFilter (the component holding a renderer's mesh).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }

    public sealed class MeshFilter : Component
    {
    }
}
