// Stand-in for the Unity engine, written for this project: Material, the look of a renderer (a placeholder keeping what the game sets).
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
