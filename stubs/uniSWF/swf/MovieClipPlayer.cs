// Stand-in for the uniSWF renderer, written for this project: MovieClipPlayer, the player's
// services (no swf is ever loaded, so unloading one does nothing).
namespace pumpkin.swf
{
    public static class MovieClipPlayer
    {
        public static void unloadSwf(string swf)
        {
        }
    }
}
