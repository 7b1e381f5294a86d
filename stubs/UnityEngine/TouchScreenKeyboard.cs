// Stand-in for the Unity engine, written for this project: TouchScreenKeyboard, a device's
// on-screen keyboard. None is shown: Open gives a keyboard object whose text the host types
// (Engine.Keyboard gives the one open) and that the host closes by setting active to false.
namespace UnityEngine
{
    public sealed class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard s_open;

        private TouchScreenKeyboard(string text)
        {
            this.text = text ?? string.Empty;
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection,
            bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            if (s_open != null) s_open.active = false;
            s_open = new TouchScreenKeyboard(text);
            return s_open;
        }

        public static bool hideInput { get; set; }

        public static bool visible { get { return s_open != null && s_open.active; } }

        public string text { get; set; }

        public bool active { get; set; } = true;
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0,
        EmailAddress = 7
    }
}
