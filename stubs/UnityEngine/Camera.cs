// Stand-in for the Unity engine, written for this project: Camera, the view the scene is seen
// through. Nothing is drawn, but rays through screen and viewport points follow a real
// perspective (or orthographic) projection from the camera's Transform, on a screen of
// Screen.width x Screen.height pixels (origin bottom left).
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private float m_aspect = -1f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active GameObject.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindLiveObjects(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }

        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : (float)PixelWidth / PixelHeight; }
            set { m_aspect = value; }
        }

        private int PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private int PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / PixelWidth, position.y / PixelHeight, 0f));
        }

        /// <summary>The ray from the near plane through a viewport point ((0,0) bottom left, (1,1) top right).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
            Transform t = transform;
            if (orthographic)
            {
                Vector3 local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
                return new Ray(t.position + t.rotation * local, t.forward);
            }
            float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            Vector3 dir = new Vector3(x * tanHalf * aspect, y * tanHalf, 1f);
            return new Ray(t.position + t.rotation * (dir * nearClipPlane), t.rotation * dir);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * PixelWidth, position.y * PixelHeight, position.z);
        }
    }
}
