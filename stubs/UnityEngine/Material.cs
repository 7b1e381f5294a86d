// Stand-in for the Unity engine, written for this project: Material, the look of a renderer (a
// placeholder that keeps the colours, floats and textures the game sets).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (KeyValuePair<string, object> p in source.m_properties) m_properties[p.Key] = p.Value;
        }

        public int renderQueue { get; set; } = 2000;

        public Texture mainTexture
        {
            get { return m_properties.TryGetValue("_MainTex", out object t) ? t as Texture : null; }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string propertyName, Color color) { m_properties[propertyName] = color; }

        public void SetFloat(string propertyName, float value) { m_properties[propertyName] = value; }

        public void SetTexture(string propertyName, Texture texture) { m_properties[propertyName] = texture; }
    }
}
