// Stand-in for the Unity engine, written for this project: Component (a part attached to a
// GameObject) and Behaviour (a component that can be enabled or disabled).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_started;

        public GameObject gameObject { get { return m_gameObject; } }

        /// <summary>Copies, for Object.Instantiate, the state an engine component keeps in collections.</summary>
        internal virtual void CopyEngineState(Component source)
        {
        }

        public Transform transform { get { return m_gameObject?.transform; } }

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }

        public T GetComponent<T>()
        {
            return m_gameObject != null ? m_gameObject.GetComponent<T>() : default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject != null ? m_gameObject.GetComponentInChildren<T>() : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject != null ? m_gameObject.GetComponentsInChildren<T>() : new T[0];
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }
}
