// Stand-in for the Unity engine's Collider2D: a box in the x/y plane at its object's position.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The enabled colliders on active objects are kept in enable order for Physics2D.
    /// World bounds: transform.position + offset, size scaled by the world scale; z is the position's z.
    /// </summary>
    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_enabled = new List<Collider2D>();

        [SerializeField] private Vector2 m_Offset;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + new Vector3(m_Offset.x * scale.x, m_Offset.y * scale.y, 0f);
                Vector2 size = LocalSize;
                return new Bounds(center, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f));
            }
        }

        /// <summary>Whether the world point (x, y) is inside the collider.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            Vector3 lo = b.min, hi = b.max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y;
        }

        internal static void ClearRegistry() { s_enabled.Clear(); }

        private void OnEnable()
        {
            s_enabled.Remove(this);
            s_enabled.Add(this);
        }

        private void OnDisable() { s_enabled.Remove(this); }

        private void OnDestroy() { s_enabled.Remove(this); }
    }
}
