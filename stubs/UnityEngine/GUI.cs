// Stand-in for the Unity engine, written for this project: GUI, the immediate-mode debug interface
// that some scripts draw in OnGUI. Nothing is drawn and nothing can be clicked on it: buttons
// answer false and fields give back the value they were given. GUIStyle, GUIStyleState, GUISkin
// and TextAnchor hold the style values set.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; set; } = new GUISkin();

        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }

        public static void Box(Rect position, string text) { }

        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, int maxLength) { return text; }

        public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return password; }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }

        public static bool Toggle(Rect position, bool value, string text) { return value; }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
    }

    public sealed class GUISkin
    {
        public GUIStyle button { get; set; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal.background = other.normal.background;
            normal.textColor = other.normal.textColor;
            wordWrap = other.wordWrap;
            alignment = other.alignment;
        }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public bool wordWrap { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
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
