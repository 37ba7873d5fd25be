// Stand-in for Unity's NavMeshAgent, NavMeshPath and NavMeshPathStatus (UnityEngine.AI): no mesh; the agent walks
// straight toward its destination on the XZ plane while enabled and not stopped.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        public NavMeshPathStatus status;
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;

        Vector3 _destination;
        bool _hasPath;

        public Vector3 desiredVelocity
        {
            get
            {
                Vector3 toTarget;
                return IsMoving(out toTarget) ? toTarget.normalized * speed : Vector3.zero;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        // Every point is reachable here.
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        // toTarget: from the agent to the destination, y ignored.
        bool IsMoving(out Vector3 toTarget)
        {
            toTarget = _destination - transform.position;
            toTarget.y = 0f;
            return _hasPath && !isStopped && isActiveAndEnabled && toTarget.magnitude > stoppingDistance + 0.001f;
        }

        // Moves at speed (not past the stopping distance), keeping y, and faces the motion.
        internal override void EngineUpdate()
        {
            Vector3 toTarget;
            if (!IsMoving(out toTarget))
                return;
            Vector3 dir = toTarget.normalized;
            float step = Math.Min(speed * Time.deltaTime, toTarget.magnitude - stoppingDistance);
            transform.position = transform.position + dir * step;
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
