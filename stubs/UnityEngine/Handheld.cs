// Stand-in for the Unity engine, written for this project: Handheld, the device (a full-screen movie plays as nothing).
namespace UnityEngine
{
    public static class Handheld
    {
    }
}
