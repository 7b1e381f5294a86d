// Stand-in for the Unity engine, written for this project: TouchScreenKeyboard, the on-screen keyboard of a device (none here: it opens as an object that is never shown).
namespace UnityEngine
{
    public sealed class TouchScreenKeyboard
    {
    }
}
