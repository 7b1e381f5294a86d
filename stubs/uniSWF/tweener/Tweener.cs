// Stand-in for the uniSWF renderer, written for this project: Tweener, the tweens of display
// objects' properties. Tweener.addTween(target, args) moves the target's numeric properties named
// in args ("alpha", "x", "y", "scaleX", ...) from their values at the start to the values given,
// over args["time"] seconds (after args["delay"] seconds, if given), along the ease named by
// args["transition"] ("linear" by default), with the engine's frames (see SwfClock); at the end
// the properties hold the values given and the TweenerObj's completion callback is called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using pumpkin.swf;
using UnityEngine;

namespace pumpkin.tweener
{
    public static class Tweener
    {
        private static readonly List<TweenerObj> s_tweens = new List<TweenerObj>();

        public static TweenerObj addTween(object target, Hashtable args)
        {
            float time = 0f, delay = 0f;
            string transition = "linear";
            List<TweenerObj.Property> properties = new List<TweenerObj.Property>();
            foreach (DictionaryEntry entry in args)
            {
                string key = (string)entry.Key;
                switch (key)
                {
                    case "time": time = Convert.ToSingle(entry.Value); break;
                    case "delay": delay = Convert.ToSingle(entry.Value); break;
                    case "transition": transition = (string)entry.Value; break;
                    default:
                        PropertyInfo p = target.GetType().GetProperty(key, BindingFlags.Instance | BindingFlags.Public);
                        if (p != null && p.PropertyType == typeof(float) && p.CanWrite)
                            properties.Add(new TweenerObj.Property(p, Convert.ToSingle(entry.Value)));
                        else
                            Debug.LogError("Tweener: " + target.GetType().Name + " has no float property " + key);
                        break;
                }
            }
            TweenerObj tween = new TweenerObj(target, properties, time, delay, Ease(transition));
            s_tweens.Add(tween);
            SwfClock.Ensure();
            return tween;
        }

        /// <summary>Stops the target's tweens where they are, without calling their completion callbacks.</summary>
        public static void removeTweens(object target)
        {
            s_tweens.RemoveAll(t => t.Target == target);
        }

        internal static void Tick(float deltaTime)
        {
            foreach (TweenerObj tween in s_tweens.ToArray())
            {
                if (!s_tweens.Contains(tween)) continue;
                if (!tween.Advance(deltaTime)) continue;
                s_tweens.Remove(tween);
                tween.Complete();
            }
        }

        private static Func<float, float> Ease(string name)
        {
            switch (name)
            {
                case "linear": return t => t;
                case "easeInCubic": return t => t * t * t;
                case "easeOutCubic": return t => 1f - (float)Math.Pow(1f - t, 3);
                case "easeInOutCubic": return t => t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                case "easeInQuint": return t => (float)Math.Pow(t, 5);
                case "easeOutQuint": return t => 1f - (float)Math.Pow(1f - t, 5);
                case "easeInOutQuint": return t => t < 0.5f ? 16f * (float)Math.Pow(t, 5) : 1f - (float)Math.Pow(-2f * t + 2f, 5) / 2f;
                default:
                    Debug.LogError("Tweener: unknown transition " + name + ", linear used");
                    return t => t;
            }
        }
    }
}
