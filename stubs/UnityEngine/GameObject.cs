// Stand-in for the Unity engine, written for this project: GameObject, a named, tagged node of the
// scene holding a Transform and components. Live GameObjects are kept in the engine's registry
// (see Engine.cs); a prefab asset (built through Resources.Load or Engine.BuildAsset) is not live.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_isAsset;
        private readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_isAsset = Engine.BuildingAsset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
        }

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project; for the same reason FindGameObjectWithTag gives null for an
        /// unknown tag, where Unity throws.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored here, while Unity logs an error and keeps the old layer when the value
        /// is outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public Transform transform { get { return m_transform; } }

        public bool activeSelf { get { return m_activeSelf; } }

        /// <summary>
        /// Internal in this stub, whereas Unity exposes activeInHierarchy publicly.
        /// </summary>
        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.ActiveChanged(this);
        }

        public GameObject gameObject { get { return this; } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in m_transform.SelfAndDescendants(false))
            {
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject go in m_transform.SelfAndDescendants(false))
                foreach (Component c in go.m_components)
                    if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        /// <summary>Adds the component class of that name, looked up in the loaded assemblies.</summary>
        public Component AddComponent(string className)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className, false);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
            }
            Debug.LogError("AddComponent: no script class named " + className);
            return null;
        }

        /// <summary>
        /// This does nothing here, unlike Unity, which poses the object as the clip stands at that
        /// time.
        /// </summary>
        public void SampleAnimation(AnimationClip clip, float time) { }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/") ? go.transform.PathEndsWith(name) : go.name == name) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveGameObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
