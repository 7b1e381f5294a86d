// Stand-in for the Unity engine, written for this project: Mesh (geometry: its arrays are kept and
// given back as copies, as in Unity; nothing is drawn) and MeshFilter (the component holding the
// mesh a renderer shows).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        internal Vector3[] m_vertices = new Vector3[0];
        private Vector2[] m_uv = new Vector2[0];
        private int[] m_triangles = new int[0];
        private Color[] m_colors = new Color[0];
        private Bounds m_bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set
            {
                m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_uv.Clone(); }
            set { m_uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public int[] triangles
        {
            get { return (int[])m_triangles.Clone(); }
            set { m_triangles = value != null ? (int[])value.Clone() : new int[0]; }
        }

        public Color[] colors
        {
            get { return (Color[])m_colors.Clone(); }
            set { m_colors = value != null ? (Color[])value.Clone() : new Color[0]; }
        }

        internal Bounds bounds { get { return m_bounds; } }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_uv = new Vector2[0];
            m_triangles = new int[0];
            m_colors = new Color[0];
            m_bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            m_bounds = b;
        }

        /// <summary>
        /// This does nothing here, unlike Unity, which computes normals from the triangles and
        /// vertices.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            // Gives back the shared mesh itself, unlike Unity, which makes and keeps a copy of it
            // the first time this getter is read.
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }
}
