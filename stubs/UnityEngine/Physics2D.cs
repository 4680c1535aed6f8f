// Stand-in for the Unity engine's Physics2D: ray tests against the enabled 2D colliders.
namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>
        /// The first collider along the ray: each enabled collider on an active object is met where
        /// the ray crosses its z plane, and is hit when that point is inside its bounds within
        /// distance. The nearest wins; among equally near ones, the one enabled last (drawn on top).
        /// Nothing hit gives a RaycastHit2D whose collider is null.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance)
        {
            Collider2D best = null;
            float bestT = float.PositiveInfinity;
            Vector2 bestPoint = Vector2.zero;
            foreach (Collider2D c in Collider2D.s_enabled)
            {
                if (c._destroyed || !c.isActiveAndEnabled)
                    continue;
                float z = c.transform.position.z;
                float t;
                if (ray.direction.z != 0f)
                    t = (z - ray.origin.z) / ray.direction.z;
                else if (ray.origin.z == z)
                    t = 0f;
                else
                    continue;
                if (t < 0f || t > distance)
                    continue;
                Vector3 p = ray.GetPoint(t);
                if (!c.OverlapPoint(p))
                    continue;
                if (t <= bestT)
                {
                    best = c;
                    bestT = t;
                    bestPoint = p;
                }
            }
            return best == null ? default(RaycastHit2D) : new RaycastHit2D(best, bestPoint, bestT);
        }

        public static RaycastHit2D GetRayIntersection(Ray ray) { return GetRayIntersection(ray, Mathf.Infinity); }
    }
}
