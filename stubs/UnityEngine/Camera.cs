// Stand-in for the Unity engine's Camera: an orthographic view of the stand-in's fixed 1080x1920 screen.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic only: the view is centred on the camera's position, looks along its forward
    /// axis, and is 2 * orthographicSize world units high (the width follows the screen's aspect).
    /// The transform's scale is ignored, as Unity does for the view.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> s_enabled = new List<Camera>();

        [SerializeField] private float m_OrthographicSize = 1f;
        [SerializeField] private float m_NearClipPlane = 0.3f;

        /// <summary>The first enabled camera tagged "MainCamera" (null if none).</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in s_enabled)
                    if (!c._destroyed && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        internal static void ClearRegistry() { s_enabled.Clear(); }

        private void OnEnable()
        {
            s_enabled.Remove(this);
            s_enabled.Add(this);
        }

        private void OnDisable() { s_enabled.Remove(this); }

        private void OnDestroy() { s_enabled.Remove(this); }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // ------------------------------------------------------------ world <-> viewport

        /// <summary>Viewport (0..1 across the screen, z = distance in front of the camera) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = 2f * m_OrthographicSize;
            Vector3 local = new Vector3((position.x - 0.5f) * h * aspect, (position.y - 0.5f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float h = 2f * m_OrthographicSize;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / (h * aspect) + 0.5f, local.y / h + 0.5f, local.z);
        }

        // ------------------------------------------------------------ screen (pixels, origin bottom left)

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        /// <summary>The ray from the screen point on the near plane along the camera's forward axis.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            return ScreenPointToRay(ViewportToScreenPoint(position));
        }
    }
}
