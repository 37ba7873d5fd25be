// Stand-in for Unity's Physics (UnityEngine): ray, sphere and box casts, sphere overlap and trigger messages
// over the live colliders. No rigidbodies: colliders only report, nothing is pushed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        // Trigger pairs that touched at the last fixed step, by instance ids.
        static Dictionary<long, Collider[]> _pairs = new Dictionary<long, Collider[]>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(Cast(PhysicsShape.Segment(origin, origin, 0f), direction, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        // Unsorted, as Unity.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(PhysicsShape.Segment(origin, origin, 0f), direction, maxDistance, layerMask, queryTriggerInteraction, false).ToArray();
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(PhysicsShape.Segment(origin, origin, 0f), direction, maxDistance, layerMask, queryTriggerInteraction, false);
            int count = Mathf.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        // Colliders the sphere already touches at the start are not hit.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(Cast(PhysicsShape.Segment(origin, origin, radius), direction, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        // Colliders touched at the start come with distance 0, point zero and the normal against direction.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(PhysicsShape.Segment(origin, origin, radius), direction, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        // orientation left default means identity.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation = default(Quaternion),
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(Cast(PhysicsShape.Box(center, orientation, halfExtents), direction, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default(Quaternion),
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(PhysicsShape.Box(center, orientation, halfExtents), direction, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            PhysicsShape sphere = PhysicsShape.Segment(position, position, radius);
            List<Collider> result = new List<Collider>();
            Vector3 ps, po;
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (PhysicsShape.Gap(sphere, c.GetShape(), out ps, out po) < PhysicsShape.Touch)
                    result.Add(c);
            }
            return result.ToArray();
        }

        // Called by the engine after each FixedUpdate round: OnTriggerEnter/Stay/Exit(other) to both objects of
        // each pair of touching colliders where one is a trigger. A collider disabled, deactivated or
        // destroyed gets no Exit (as Unity); it enters again when it comes back.
        internal static void FixedStep()
        {
            List<Collider> colliders = new List<Collider>();
            List<PhysicsShape> shapes = new List<PhysicsShape>();
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (c.enabled)
                {
                    colliders.Add(c);
                    shapes.Add(c.GetShape());
                }
            }

            List<Collider[]> touching = new List<Collider[]>();
            Vector3 ps, po;
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any trigger is paired with any enabled collider on another object. Unity
                    // raises trigger messages only when a Rigidbody or CharacterController is on
                    // one of the two objects, and this stub has no such check.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject)
                        continue;
                    if ((shapes[i].center - shapes[j].center).magnitude > shapes[i].bound + shapes[j].bound)
                        continue;
                    if (PhysicsShape.Gap(shapes[i], shapes[j], out ps, out po) < PhysicsShape.Touch)
                        touching.Add(new[] { a, b });
                }
            }

            Dictionary<long, Collider[]> last = _pairs;
            _pairs = new Dictionary<long, Collider[]>();
            foreach (Collider[] pair in touching)
            {
                // An earlier message of this step may have turned one of them off.
                if (!Alive(pair[0]) || !Alive(pair[1]))
                    continue;
                long key = Key(pair);
                Collider[] old;
                bool stay = last.TryGetValue(key, out old) && ReferenceEquals(old[0], pair[0]) && ReferenceEquals(old[1], pair[1]);
                _pairs[key] = pair;
                Send(pair, stay ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach (KeyValuePair<long, Collider[]> kv in last)
            {
                if (!_pairs.ContainsKey(kv.Key) && Alive(kv.Value[0]) && Alive(kv.Value[1]))
                    Send(kv.Value, "OnTriggerExit");
            }
        }

        static long Key(Collider[] pair)
        {
            return ((long)pair[0].GetInstanceID() << 32) | (uint)pair[1].GetInstanceID();
        }

        static bool Alive(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        static void Send(Collider[] pair, string message)
        {
            pair[0].gameObject.SendMessage(message, pair[1], SendMessageOptions.DontRequireReceiver);
            if (Alive(pair[0]) && Alive(pair[1]))
                pair[1].gameObject.SendMessage(message, pair[0], SendMessageOptions.DontRequireReceiver);
        }

        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            foreach (Collider c in Engine.Live<Collider>())
            {
                // UseGlobal acts as Collide here, so triggers are always hit unless Ignore is
                // passed. In Unity, UseGlobal follows Physics.queriesHitTriggers instead, which is
                // true by default.
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && query == QueryTriggerInteraction.Ignore))
                    yield return c;
            }
        }

        static bool Nearest(List<RaycastHit> hits, out RaycastHit nearest)
        {
            nearest = default(RaycastHit);
            for (int i = 0; i < hits.Count; i++)
            {
                if (i == 0 || hits[i].distance < nearest.distance)
                    nearest = hits[i];
            }
            return hits.Count > 0;
        }

        // Sweeps caster (a point or sphere, or a box) along direction over the candidates. A collider the caster
        // starts in is skipped, or, with keepStart, hit at distance 0.
        static List<RaycastHit> Cast(PhysicsShape caster, Vector3 direction, float maxDistance, int layerMask,
            QueryTriggerInteraction query, bool keepStart)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
                return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Candidates(layerMask, query))
            {
                PhysicsShape s = c.GetShape();
                float t;
                Vector3 point, normal;
                // Skip what the bounding spheres never meet.
                if (!RaySegment(PhysicsShape.Segment(s.center, s.center, s.bound + caster.bound), caster.a, dir, out t) || t > maxDistance)
                    continue;
                bool hit = caster.box ? BoxSweep(caster, s, dir, maxDistance, out t, out point, out normal)
                    : RayShape(s, caster.a, dir, caster.radius, out t, out point, out normal);
                if (!hit || t > maxDistance || t <= 0f && !keepStart)
                    continue;
                if (t <= 0f)
                {
                    t = 0f;
                    point = Vector3.zero;
                    normal = -dir;
                }
                hits.Add(new RaycastHit { collider = c, point = point, normal = normal, distance = t });
            }
            return hits;
        }

        // Ray from o along unit d against shape s grown by r: t is the entry distance, 0 when o starts inside.
        // point and normal are on s itself. Boxes grown by r are taken as boxes, corners not rounded.
        static bool RayShape(PhysicsShape s, Vector3 o, Vector3 d, float r, out float t, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            if (!s.box)
            {
                if (!RaySegment(PhysicsShape.Segment(s.a, s.b, s.radius + r), o, d, out t))
                    return false;
                Vector3 core = s.Closest(o + d * t);
                normal = (o + d * t - core).normalized;
                point = core + normal * s.radius;
                return true;
            }
            Quaternion inv = Quaternion.Inverse(s.rotation);
            Vector3 lo = inv * (o - s.a), ld = inv * d;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
                float di = i == 0 ? ld.x : i == 1 ? ld.y : ld.z;
                float h = (i == 0 ? s.half.x : i == 1 ? s.half.y : s.half.z) + r;
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (Mathf.Abs(oi) > h)
                    {
                        t = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - oi) / di, t2 = (h - oi) / di;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                }
                tMax = Mathf.Min(tMax, t2);
            }
            t = Mathf.Max(tMin, 0f);
            if (tMax < t)
                return false;
            float side = axis == 0 ? -ld.x : axis == 1 ? -ld.y : -ld.z;
            normal = s.rotation * (axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward) * Mathf.Sign(side);
            point = o + d * t - normal * r;
            return true;
        }

        // Ray from o along unit d against a capsule (or sphere) around segment s.a-s.b of radius s.radius.
        static bool RaySegment(PhysicsShape s, Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            float rr = s.radius * s.radius;
            if ((o - s.Closest(o)).sqrMagnitude <= rr)
                return true;
            bool hit = false;
            t = float.PositiveInfinity;
            // The side: the ray against the infinite cylinder, kept between the ends.
            Vector3 ba = s.b - s.a, oa = o - s.a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float k2 = baba - bard * bard;
            if (baba > 1e-12f && k2 > 1e-12f)
            {
                float k1 = baba * Vector3.Dot(oa, d) - baoa * bard;
                float k0 = baba * oa.sqrMagnitude - baoa * baoa - rr * baba;
                float h = k1 * k1 - k2 * k0;
                if (h >= 0f)
                {
                    float tc = (-k1 - Mathf.Sqrt(h)) / k2;
                    float y = baoa + tc * bard;
                    if (tc >= 0f && y > 0f && y < baba)
                    {
                        t = tc;
                        hit = true;
                    }
                }
            }
            // The end spheres.
            foreach (Vector3 c in new[] { s.a, s.b })
            {
                Vector3 oc = o - c;
                float bq = Vector3.Dot(oc, d), h = bq * bq - (oc.sqrMagnitude - rr);
                if (h < 0f)
                    continue;
                float ts = -bq - Mathf.Sqrt(h);
                if (ts >= 0f && ts < t)
                {
                    t = ts;
                    hit = true;
                }
            }
            return hit;
        }

        // Box sweep by conservative advancement: step by the gap until the shapes touch.
        static bool BoxSweep(PhysicsShape box, PhysicsShape s, Vector3 d, float maxDistance, out float t, out Vector3 point, out Vector3 normal)
        {
            Vector3 start = box.a, ps, po;
            t = 0f;
            for (int i = 0; i < 64; i++)
            {
                box.a = box.b = start + d * t;
                float gap = PhysicsShape.Gap(box, s, out ps, out po);
                if (gap <= 1e-3f)
                {
                    normal = (ps - po).sqrMagnitude > 1e-12f ? (ps - po).normalized : -d;
                    point = po + normal * s.radius;
                    return true;
                }
                t += gap;
                if (t > maxDistance)
                    break;
            }
            point = normal = Vector3.zero;
            return false;
        }
    }
}
