// Stand-in for the Unity engine, written for this project: Transform, a GameObject's place in the
// hierarchy (parent and children) and in space (position, rotation, scale; kept local to the
// parent, read and written in world space as the game does).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                // Keeps the world position and rotation, as Unity's parent setter does.
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
                // Local scale is left as it was, so the world scale changes under a scaled parent,
                // unlike Unity, which also keeps the world scale.
                position = worldPosition;
                rotation = worldRotation;
                Engine.ActiveChanged(gameObject);
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException, where Unity
            // throws its own "child out of bounds" exception.
            return m_children[index];
        }

        /// <summary>Enumerates the children.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }

        public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }

        public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? inParent : m_parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(
                m_localScale.x != 0f ? v.x / m_localScale.x : 0f,
                m_localScale.y != 0f ? v.y / m_localScale.y : 0f,
                m_localScale.z != 0f ? v.z / m_localScale.z : 0f);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        internal Transform Root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null) t = t.m_parent;
                return t;
            }
        }

        /// <summary>The GameObject and all below it, depth first; inactive ones only if asked.</summary>
        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !gameObject.m_activeSelf) yield break;
            yield return gameObject;
            foreach (Transform child in m_children.ToArray())
                foreach (GameObject go in child.SelfAndDescendants(includeInactive))
                    yield return go;
        }

        /// <summary>True if "a/b/c" names this object (c) under b under a.</summary>
        internal bool PathEndsWith(string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            Transform t = this;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i]) return false;
                t = t.m_parent;
            }
            return !rooted || t == null;
        }
    }
}
