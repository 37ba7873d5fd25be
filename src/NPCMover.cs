/*
 * Makes an ambient NPC wander in short random hops. `Update` cycles between idling and travelling.
 * When no target is pending and the idle time has passed, `FindNearestPoint` picks a random nearby
 * point and computes a path into `path`. On a later frame, `Update` sends the agent there if the
 * path is complete, or drops the target if it is invalid. The NPC is deactivated at start when the
 * current level is below `startLevelNumber`.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCMover : MonoBehaviour {

    public int startLevelNumber;

    float idleTime;
    Animator anim;
    NavMeshAgent agent;
    NavMeshPath path;
    /// <summary>
    /// `Vector3.zero` means no pending target.
    /// </summary>
    Vector3 targetPos = Vector3.zero;
    void Start () {
        anim = GetComponent<Animator>();
        

        path = new NavMeshPath();

        agent = GetComponent<NavMeshAgent>();
        // The first hop waits 1–20 s, so NPCs spawned together start at different times.
        idleTime = Time.time + Random.Range(1f, 20f);

        // Each component is 0–1 with a random sign, giving a facing in any horizontal quadrant.
        Vector3 _rndDir = new Vector3(Random.value, 0f, Random.value);

        if (Random.Range(0, 2) == 0)
        {
            _rndDir.x *= -1f;
        }
        if (Random.Range(0, 2) == 0)
        {
            _rndDir.z *= -1f;
        }
        transform.forward = _rndDir;

        // For example, `startLevelNumber` 3 on level 2 deactivates the NPC.
        if(startLevelNumber > GameManager.Instance.levelNumber)
        {
            gameObject.SetActive(false);
        }
    }


    void Update () {

        if (targetPos == Vector3.zero)
        {
            if (idleTime < Time.time)
            {
                FindNearestPoint();
            }
        }

        else if (path.status == NavMeshPathStatus.PathComplete)
        {
            agent.SetDestination(targetPos);
            targetPos = Vector3.zero;
            // The idle timer starts counting as the walk begins, so a long walk eats into the
            // pause.
            idleTime = Time.time + Random.Range(5f, 30f);
        }
        else if (path.status == NavMeshPathStatus.PathInvalid)
        {
            targetPos = Vector3.zero;
            idleTime = Time.time + Random.Range(2.5f, 5f);
        }
        anim.SetFloat("MoveSpeed", agent.desiredVelocity.magnitude);
    }

    void FindNearestPoint()
    {
        Vector3 _rndDir = new Vector3(Random.value, 0f, Random.value);
        // For example, values (0.4, 0.8) scaled by 4 give an offset of (1.6, 0, 3.2).
        _rndDir *= Random.Range(3f, 5f);

        if (Random.Range(0, 2) == 0)
        {
            _rndDir.x *= -1f;
        }
        if (Random.Range(0, 2) == 0)
        {
            _rndDir.z *= -1f;
        }
        Vector3 _target = transform.position + _rndDir;

        if (agent.CalculatePath(_target, path))
        {
            targetPos = _target;
        }
        else
        {
            // A failed path retries sooner than a successful hop would.
            idleTime = Time.time + Random.Range(2.5f, 5f);
        }
    }
   
}
