// Stand-in for the Unity engine, written for this project: Ray (an origin and a unit direction)
// and RaycastHit (what a ray cast met; 001 reads only whether it met something).
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_origin;
        private Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin { get { return m_origin; } }
        public Vector3 direction { get { return m_direction; } }
    }

    public struct RaycastHit
    {
    }
}
