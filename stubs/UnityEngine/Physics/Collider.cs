// Stand-in for Unity's Collider (UnityEngine): base of the shapes that physics queries and triggers test.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        // Plain fields, so Instantiate copies them.
        public bool enabled = true;
        public bool isTrigger;

        // The shape in world space (from transform.position and rotation; no scale).
        internal abstract PhysicsShape GetShape();

        // Center offset in world space.
        internal Vector3 WorldPoint(Vector3 local)
        {
            return transform.position + transform.rotation * local;
        }
    }

    // A convex core (a segment, a point when both ends meet, or an oriented box) grown by a radius.
    internal struct PhysicsShape
    {
        public bool box;
        public Vector3 a, b;       // segment ends; the box center is a
        public Quaternion rotation;
        public Vector3 half;       // box half-extents
        public float radius;

        public static PhysicsShape Segment(Vector3 a, Vector3 b, float radius)
        {
            return new PhysicsShape { a = a, b = b, radius = radius, rotation = Quaternion.identity };
        }

        public static PhysicsShape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            if (Quaternion.Dot(rotation, rotation) < 1e-6f)
                rotation = Quaternion.identity;
            return new PhysicsShape { box = true, a = center, b = center, rotation = rotation, half = half };
        }

        // Gaps below this count as touching (rounding in the box math).
        public const float Touch = 1e-4f;

        public Vector3 center { get { return (a + b) * 0.5f; } }

        // Radius of a sphere around center holding the whole shape.
        public float bound { get { return radius + (box ? half.magnitude : (b - a).magnitude * 0.5f); } }

        // Nearest point of the core to p.
        public Vector3 Closest(Vector3 p)
        {
            if (box)
            {
                Vector3 l = Quaternion.Inverse(rotation) * (p - a);
                l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
                return a + rotation * l;
            }
            Vector3 ab = b - a;
            float sqr = ab.sqrMagnitude;
            return sqr > 0f ? a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / sqr) : a;
        }

        // Distance between the two shapes' surfaces (0 or less when they touch), and the nearest core points.
        public static float Gap(PhysicsShape s, PhysicsShape o, out Vector3 ps, out Vector3 po)
        {
            if (s.box && !o.box)
                return Gap(o, s, out po, out ps);
            if (!s.box)
                return SegmentDistance(s.a, s.b, o, out ps, out po) - s.radius - o.radius;
            // Two boxes: the nearest points (or a common point) lie on an edge of one of them.
            float best = float.PositiveInfinity;
            ps = po = s.a;
            for (int side = 0; side < 2; side++)
            {
                PhysicsShape e = side == 0 ? s : o, other = side == 0 ? o : s;
                for (int bits = 0; bits < 8; bits++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        if ((bits >> k & 1) != 0)
                            continue;
                        Vector3 pe, pOther;
                        float d = SegmentDistance(e.Corner(bits), e.Corner(bits | 1 << k), other, out pe, out pOther);
                        if (d < best)
                        {
                            best = d;
                            ps = side == 0 ? pe : pOther;
                            po = side == 0 ? pOther : pe;
                            if (best < Touch)
                                return best;
                        }
                    }
                }
            }
            return best;
        }

        Vector3 Corner(int bits)
        {
            return a + rotation * new Vector3((bits & 1) != 0 ? half.x : -half.x, (bits & 2) != 0 ? half.y : -half.y, (bits & 4) != 0 ? half.z : -half.z);
        }

        // Nearest distance from segment a-b to the core of o; convex along the segment, so a ternary search finds it.
        static float SegmentDistance(Vector3 a, Vector3 b, PhysicsShape o, out Vector3 pa, out Vector3 po)
        {
            float lo = 0f, hi = 1f;
            Vector3 ab = b - a;
            for (int i = 0; i < 30 && ab.sqrMagnitude > 1e-12f; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                Vector3 p1 = a + ab * m1, p2 = a + ab * m2;
                if ((p1 - o.Closest(p1)).sqrMagnitude <= (p2 - o.Closest(p2)).sqrMagnitude)
                    hi = m2;
                else
                    lo = m1;
            }
            pa = a + ab * ((lo + hi) * 0.5f);
            po = o.Closest(pa);
            return (pa - po).magnitude;
        }
    }
}
