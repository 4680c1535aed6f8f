// Stand-in for the Unity engine's RaycastHit2D.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        private Collider2D m_Collider;
        private Vector2 m_Point;
        private float m_Distance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Distance = distance;
        }

        /// <summary>The collider hit; null when nothing was hit.</summary>
        public Collider2D collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector2 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }
}
