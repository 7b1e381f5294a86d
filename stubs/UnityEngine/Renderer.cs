// Stand-in for the Unity engine, written for this project: Renderer and its kinds (MeshRenderer,
// SkinnedMeshRenderer, LineRenderer, TrailRenderer). Nothing is drawn; the state the game sets is
// kept. A renderer starts with a blank material; its bounds are those of its mesh (a MeshFilter's,
// or a SkinnedMeshRenderer's sharedMesh) placed by the Transform, else an empty box at its position.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_materials;
        private bool m_ownMaterial;

        public bool enabled { get; set; } = true;

        public bool castShadows { get; set; } = true;

        public bool receiveShadows { get; set; } = true;

        public Material[] sharedMaterials
        {
            get
            {
                if (m_materials == null) m_materials = new Material[] { new Material() };
                return (Material[])m_materials.Clone();
            }
            set { m_materials = value; m_ownMaterial = false; }
        }

        public Material sharedMaterial
        {
            get
            {
                Material[] all = sharedMaterials;
                return all.Length > 0 ? all[0] : null;
            }
            set
            {
                m_materials = new Material[] { value };
                m_ownMaterial = false;
            }
        }

        /// <summary>This renderer's own copy of its material (made on first use, as in Unity).</summary>
        public Material material
        {
            get
            {
                if (!m_ownMaterial)
                {
                    Material shared = sharedMaterial;
                    m_materials[0] = shared != null ? new Material(shared) : new Material();
                    m_ownMaterial = true;
                }
                return m_materials[0];
            }
            set { sharedMaterial = value; }
        }

        internal virtual Mesh BoundsMesh
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null ? filter.sharedMesh : null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Mesh mesh = BoundsMesh;
                if (mesh == null || mesh.m_vertices.Length == 0) return new Bounds(t.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Vector3 min = local.min, max = local.max;
                Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        public bool updateWhenOffscreen { get; set; }

        internal override Mesh BoundsMesh { get { return sharedMesh; } }
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> m_positions = new List<Vector3>();

        internal override void CopyEngineState(Component source)
        {
            m_positions.AddRange(((LineRenderer)source).m_positions);
        }

        public void SetVertexCount(int count)
        {
            while (m_positions.Count < count) m_positions.Add(Vector3.zero);
            if (m_positions.Count > count) m_positions.RemoveRange(count, m_positions.Count - count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
    }
}
