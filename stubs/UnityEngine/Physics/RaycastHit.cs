// Stand-in for Unity's RaycastHit (UnityEngine): what a ray or shape cast hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
