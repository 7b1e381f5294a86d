// Stand-in for the Unity engine, written for this project: the namespace UnityEngine.EventSystems,
// which 001 names in a using line and takes nothing from. A namespace is only seen through the
// types in it, so it holds this one (internal) type.
namespace UnityEngine.EventSystems
{
    internal static class NamespaceMarker
    {
    }
}
