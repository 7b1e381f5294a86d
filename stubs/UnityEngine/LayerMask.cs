// Stand-in for the Unity engine, written for this project: LayerMask, the named layers of the
// scene. Unity's built-in layers keep their numbers; a project layer gets the next free number
// (from 8) the first time it is named.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            if (!s_layers.TryGetValue(layerName, out int layer))
            {
                layer = 8 + s_layers.Count - 5;
                if (layer > 31) return -1;
                s_layers[layerName] = layer;
            }
            return layer;
        }
    }
}
