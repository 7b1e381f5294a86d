// Stand-in for the uniSWF renderer, written for this project: TweenerObj, one running tween (see
// Tweener) and the callback it calls once it has ended.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace pumpkin.tweener
{
    public class TweenerObj
    {
        public delegate void Callback();

        public delegate void CallbackWithArgument(object argument);

        internal sealed class Property
        {
            public readonly PropertyInfo Info;
            public readonly float End;
            public float Start;

            public Property(PropertyInfo info, float end)
            {
                Info = info;
                End = end;
            }
        }

        private readonly List<Property> m_properties;
        private readonly float m_time;
        private readonly Func<float, float> m_ease;
        private float m_delay;
        private float m_elapsed;
        private bool m_started;
        private Callback m_onComplete;
        private CallbackWithArgument m_onCompleteWithArgument;
        private object m_argument;

        internal TweenerObj(object target, List<Property> properties, float time, float delay, Func<float, float> ease)
        {
            Target = target;
            m_properties = properties;
            m_time = time;
            m_delay = delay;
            m_ease = ease;
        }

        internal object Target { get; private set; }

        /// <summary>The callback called when the tween ends.</summary>
        public TweenerObj OnComplete(Callback callback)
        {
            m_onComplete = callback;
            return this;
        }

        /// <summary>The callback called, with the argument, when the tween ends.</summary>
        public TweenerObj OnComplete(CallbackWithArgument callback, object argument)
        {
            m_onCompleteWithArgument = callback;
            m_argument = argument;
            return this;
        }

        /// <summary>Moves the tween on by the time passed; true once it has ended.</summary>
        internal bool Advance(float deltaTime)
        {
            if (m_delay > 0f)
            {
                m_delay -= deltaTime;
                if (m_delay > 0f) return false;
                deltaTime = -m_delay;
            }
            if (!m_started)
            {
                m_started = true;
                foreach (Property p in m_properties) p.Start = (float)p.Info.GetValue(Target);
            }
            m_elapsed += deltaTime;
            float k = m_time <= 0f || m_elapsed >= m_time ? 1f : m_ease(m_elapsed / m_time);
            foreach (Property p in m_properties)
                p.Info.SetValue(Target, k >= 1f ? p.End : p.Start + (p.End - p.Start) * k);
            return m_time <= 0f || m_elapsed >= m_time;
        }

        internal void Complete()
        {
            if (m_onComplete != null) m_onComplete();
            if (m_onCompleteWithArgument != null) m_onCompleteWithArgument(m_argument);
        }
    }
}
