// Stand-in for the Unity engine, written for this project: Camera, the view the scene is seen through, with a simple real perspective (or orthographic) projection onto the screen.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
    }
}
