// Stand-in for Unity's SphereCollider (UnityEngine): a sphere around center.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override PhysicsShape GetShape()
        {
            Vector3 c = WorldPoint(center);
            return PhysicsShape.Segment(c, c, radius);
        }
    }
}
