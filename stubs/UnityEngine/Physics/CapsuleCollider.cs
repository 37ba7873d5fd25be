// Stand-in for Unity's CapsuleCollider (UnityEngine): a capsule along a local axis (direction 0 x, 1 y, 2 z).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override PhysicsShape GetShape()
        {
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            Vector3 offset = transform.rotation * axis * Mathf.Max(0f, height * 0.5f - radius);
            Vector3 c = WorldPoint(center);
            return PhysicsShape.Segment(c - offset, c + offset, radius);
        }
    }
}
