// Stand-in for the Unity engine, written for this project: Screen, the size of the game's screen
// in pixels (1024x768) and its orientation.
namespace UnityEngine
{
    public static class Screen
    {
        private const int s_width = 1024;
        private const int s_height = 768;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }
}
