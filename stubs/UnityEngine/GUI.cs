// Stand-in for the Unity engine, written for this project: GUI, the immediate-mode debug interface. Nothing is drawn and nothing is clicked: buttons answer false, fields give back their values.
namespace UnityEngine
{
    public static class GUI
    {
    }

    public class GUIStyle
    {
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}
