// Stand-in for the Unity engine, written for this project: AnimationCurve (a curve through keys,
// evaluated for real: cubic Hermite between keys with their tangents, held flat beyond the ends)
// and Keyframe (a key: time, value, in and out tangents).
namespace UnityEngine
{
    public sealed class AnimationCurve
    {
        private readonly Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_keys = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0];
            System.Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            if (m_keys.Length == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            Keyframe last = m_keys[m_keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 0;
            while (time > m_keys[i + 1].time) i++;
            Keyframe k0 = m_keys[i], k1 = m_keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * k0.value
                + (t3 - 2f * t2 + t) * dt * k0.outTangent
                + (-2f * t3 + 3f * t2) * k1.value
                + (t3 - t2) * dt * k1.inTangent;
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        internal readonly float time;
        internal readonly float value;
        internal readonly float inTangent;
        internal readonly float outTangent;
    }
}
