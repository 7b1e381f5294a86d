// Stand-in for the Unity engine, written for this project: Time, the frame clock that the engine's
// frame loop (Engine.Frame) advances. realtimeSinceStartup follows the frames too, so that a
// host's "wait" moves every clock the game reads.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FixedStep = 0.02f;

        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
