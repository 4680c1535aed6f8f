// Stand-in for the Unity engine's BoxCollider2D.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector2 LocalSize { get { return m_Size; } }
    }
}
