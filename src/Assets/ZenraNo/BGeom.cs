/*
 * 2D geometry helpers built on Side's cross-product sign: a segment crossing test and a
 * point-to-line distance.
 */
using UnityEngine;

namespace Assets.ZenraNo
{
    public static class BGeom
    {
        public static bool Intersect(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
        {
            int side1 = Side(p0, p1, p2);
            int side2 = Side(p0, p1, p3);

            int side3 = Side(p2, p3, p0);
            int side4 = Side(p2, p3, p1);

            // Each segment's endpoints must lie on opposite sides of the other's line.
            return side1 != side2 && side3 != side4;
        }

        public static float DistanceToPoint(Vector2 p1, Vector2 p2, Vector2 p)
        {
            Vector2 A = p2 - p1;
            Vector2 RefPoint = p - p1;

            Vector2 ABn = A.normalized;
            float dot = Vector3.Dot(ABn, RefPoint);
            // The projection is not clamped, so this measures distance to the infinite line.
            Vector2 ShortestPoint = p1 + ABn*dot;

            return (p - ShortestPoint).magnitude;
        }

        public static int Side(Vector2 p1, Vector2 p2, Vector2 p)
        {
            // Mathf.Sign returns 1 for zero, so a point on the line counts as side 1.
            return (int)Mathf.Sign((p2.x - p1.x) * (p.y - p1.y) - (p2.y - p1.y) * (p.x - p1.x));
        }
    }
}
