// Stand-in for the Unity engine, written for this project: Animation (a player of named clips:
// nothing moves, but a playing clip's time runs with the frames and a clip that does not loop stops
// at its length), AnimationState (a clip's play state), AnimationClip (a clip, of a length the host
// sets when building a prefab) and WrapMode.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEngineTicked
    {
        private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip { get; set; }

        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get { return m_states.TryGetValue(name, out AnimationState s) ? s : null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_states[newName] = new AnimationState(clip, newName);
            if (this.clip == null) this.clip = clip;
        }

        internal override void CopyEngineState(Component source)
        {
            foreach (AnimationState s in ((Animation)source).m_states.Values)
                m_states[s.name] = new AnimationState(s.clip, s.name) { speed = s.speed };
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_states.Values)
                    if (s.m_playing) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.m_playing;
        }

        public bool Play()
        {
            if (clip == null) return false;
            foreach (AnimationState s in m_states.Values)
                if (s.clip == clip) return Play(s.name);
            AddClip(clip, clip.name);
            return Play(clip.name);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in m_states.Values)
                if (s != state) s.m_playing = false;
            if (!state.m_playing) state.time = 0f;
            state.m_playing = true;
            state.m_wrapMode = wrapMode;
            return true;
        }

        /// <summary>Plays the clip at once (no blend is shown, so none is waited for).</summary>
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        /// <summary>Stops every clip and rewinds it.</summary>
        public void Stop()
        {
            foreach (AnimationState s in m_states.Values)
            {
                s.m_playing = false;
                s.time = 0f;
            }
        }

        public void Rewind(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.time = 0f;
        }

        void IEngineTicked.Tick(float deltaTime)
        {
            foreach (AnimationState s in m_states.Values)
            {
                if (!s.m_playing) continue;
                s.time += deltaTime * s.speed;
                if (s.m_wrapMode != WrapMode.Loop && s.time >= s.length)
                {
                    s.time = s.length;
                    s.m_playing = false;
                }
            }
        }
    }

    public sealed class AnimationState
    {
        internal bool m_playing;
        internal WrapMode m_wrapMode;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; }
        internal string name { get; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
    }

    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds (set by the host, since no clip file is read).</summary>
        public float length { get; set; } = 1f;
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }
}
