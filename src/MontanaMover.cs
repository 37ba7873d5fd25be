/*
 * Drives a guide character along the waypoints in `points` once a `GoToPoint` quest step finishes.
 * `QuestEnd` receives the quest notification registered in `Start`. In the tutorial it first sends
 * an analytics event, then (re)starts `MoveCor`. Each `MoveCor` run walks toward one waypoint and
 * starts a fresh run for the next. Walking happens only while the player is within 9 units and the
 * attached `Survivor` has no enemy. `countPoint` survives restarts, so a repeated quest event
 * resumes from the current waypoint.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
 
public class MontanaMover : MonoBehaviour
{
	public Transform[] points;
	private bool isMove;
	private bool isStart;
	private NavMeshAgent nav;
	/// <summary>
	/// Index of the waypoint currently being walked to; it only grows.
	/// </summary>
	private int countPoint;
	private Transform selfTrans;
	private Transform playerTrans;
	private Animator anim;
	private Survivor baseAi;
	void Start ()
	{
		NotificationCenter.addCallback("Закончился квест", QuestEnd);
		selfTrans = transform;
        // A `PlayerClass` must exist in the scene when `Start` runs.
        playerTrans = FindObjectOfType<PlayerClass>().transform;
		nav = GetComponent<NavMeshAgent>();
		anim = GetComponent<Animator>();
		baseAi = GetComponent<Survivor>();
	}
	void OnDestroy()
	{
		NotificationCenter.removeCallback("Закончился квест", QuestEnd);  
	}

	void Update () {
		
	}
	void QuestEnd(object obj)
	{
		MyQuest _currQuest = obj as MyQuest;
		// Only the GoToPoint step (reaching the guide, whose dialogue is the talk) starts the walk; others are ignored.
		if(_currQuest.questType == GlobalManager.QuestType.GoToPoint)
		{
            if(LevelController.Instance.IsTutorial())
            {
                Dictionary<string, object> parametrs = new Dictionary<string, object>();
                GameManager.Instance.AddDefaultAnalytics(parametrs);
                GameManager.Instance.SendCustomAnalyticsEvent("EVENT_HELLO_MONTANA", parametrs);
            }


			
			// A walk already under way is replaced, so one coroutine moves through the points.
			StopAllCoroutines();
			StartCoroutine(MoveCor());
		}
	}
	IEnumerator MoveCor()
	{
		bool _move = true;
		// Once every waypoint is passed, the coroutine just waits one frame and ends, so later
		// quest events move nothing.
		if(countPoint < points.Length)
		{
			while(_move)
			{
				// For example, a player 12 units away makes the guide halt and wait until they
				// come within 9.
				if(Vector3.Distance(selfTrans.position, playerTrans.position) < 9 && !baseAi.IsHaveEnemy())
				{
					nav.isStopped = false;
					nav.SetDestination(points[countPoint].position);
					anim.SetFloat("MoveSpeed", nav.desiredVelocity.magnitude);
				}
				else
				{
					nav.isStopped = true;
					anim.SetFloat("MoveSpeed", 0f);
					// While an enemy is targeted, turning is left to `Survivor`, which aims at
					// that enemy.
					if(!baseAi.IsHaveEnemy())
						transform.rotation = Quaternion.Slerp(selfTrans.rotation, Quaternion.LookRotation(playerTrans.position - selfTrans.position), 10 * Time.deltaTime);
				}
				// Arrival is checked even while stopped; reaching within 0.5 units ends this loop
				// and starts the next leg.
				if(Vector3.Distance(selfTrans.position , points[countPoint].position) < 0.5f) 
	            {
	                countPoint ++;
					_move = false;
					// The new run checks `countPoint` against `points.Length` itself, so after the
					// last waypoint it ends at once.
					if(countPoint <= points.Length)
					StartCoroutine(MoveCor());
				}
				yield return null;
			}
		}
		else
		{
			yield return null;
		}

		
	}
}
