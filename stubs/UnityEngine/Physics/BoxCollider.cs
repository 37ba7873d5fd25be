// Stand-in for Unity's BoxCollider (UnityEngine): a box of size around center, turned with the transform.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override PhysicsShape GetShape()
        {
            return PhysicsShape.Box(WorldPoint(center), transform.rotation, size * 0.5f);
        }
    }
}
