// Stand-in for the uniSWF renderer, written for this project: SwfClock, what moves playing clips
// and running tweens on with the engine's frames. It is not a uniSWF member: a hidden GameObject
// ("uniSWF clock", kept across scene loads) is made when a clip first plays or a tween is first
// added, and its Update advances them by Time.deltaTime.
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.tweener;
using UnityEngine;

namespace pumpkin.swf
{
    internal sealed class SwfClock : MonoBehaviour
    {
        private const string ClockName = "uniSWF clock";

        private static readonly List<MovieClip> s_playing = new List<MovieClip>();
        private static SwfClock s_clock;

        internal static void Add(MovieClip clip)
        {
            if (!s_playing.Contains(clip)) s_playing.Add(clip);
            Ensure();
        }

        /// <summary>Makes the clock's GameObject if there is no live one (none is kept if made while the
        /// host builds a prefab asset: the next call tries again).</summary>
        internal static void Ensure()
        {
            if (s_clock != null) return;
            GameObject go = new GameObject(ClockName);
            Object.DontDestroyOnLoad(go);
            SwfClock clock = go.AddComponent<SwfClock>();
            if (GameObject.Find(ClockName) == go) s_clock = clock;
        }

        /// <summary>Advances playing clips and running tweens by the time passed.</summary>
        internal static void Tick(float deltaTime)
        {
            foreach (MovieClip clip in s_playing.ToArray())
                if (!clip.Advance(deltaTime)) s_playing.Remove(clip);
            Tweener.Tick(deltaTime);
        }

        private void Update()
        {
            Tick(Time.deltaTime);
        }
    }
}
