/*
 * Controls a survivor NPC that joins the player and shoots mobs. One child sphere trigger serves
 * two purposes. Before recruitment it detects the player at radius 3 (when `allowLeader`). After
 * recruitment it is widened to `searchEnemyRadius` for finding mobs. `OnTriggerEnter` recruits the
 * player as leader and, after a 2 s delay set by `StartDestination`, `Update` follows them.
 * `OnTriggerStay` picks a mob only while the survivor stands still. `Update` then aims and fires
 * at the weapon's rate, dropping the target when it dies or the survivor starts moving.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Survivor : MonoBehaviour {

	public float searchEnemyRadius = 10;
	public Weapon weapon;
	public bool allowLeader = true;

	[System.NonSerialized]
	public Animator anim;
	[System.NonSerialized]
	public NavMeshAgent agent;
	SphereCollider col;
	ZombieMover enemy;
	/// <summary>
	/// Last destination sent to the agent; compared with the leader's position to avoid re-pathing
	/// every frame.
	/// </summary>
	Vector3 movePosition = Vector3.zero;
	float findEnemyTime;
	float shootTime;
	Transform leader;
	[HideInInspector]
	public bool readyToMove;

	void Start () {
		col = GetComponentInChildren<SphereCollider>();
		// The sphere must be a trigger for the `OnTrigger` callbacks below.
		col.isTrigger = true;
		if(allowLeader)
		{
			col.radius = 3;
		}
		else
		{
			col.radius = searchEnemyRadius;
		}

		agent = GetComponent<NavMeshAgent>();
		anim = GetComponent<Animator>();

		gameObject.layer = GameManager.LAYER_IGNORE_RAYCAST;

		if(weapon != null)
		{
			weapon.Init();
		}

	}
	
	void Update () {
		if(agent != null && leader != null && readyToMove)
		{
			float leaderDistance = Vector3.Distance(transform.position, leader.position);
			float moveDistance = Vector3.Distance(leader.position, movePosition);
			// For example, with no enemy, a leader 6 units from the last destination and the
			// survivor over 2 units away triggers a new destination; with an enemy it takes over
			// 15.
			float destinationRange = enemy != null ? 15 : 5;
			if(moveDistance > destinationRange && leaderDistance > 2)
			{
				movePosition = leader.position;
				agent.SetDestination(movePosition);
			}
		}

		if(agent != null)
			anim.SetFloat("MoveSpeed", agent.desiredVelocity.magnitude);

		// Shoot enemy
		if(weapon != null && enemy != null)
		{
			// Following the leader makes the agent move, which clears the target, so a survivor
			// stops fighting when it walks.
			if(enemy.isDie || (agent != null && !Mathf.Approximately(agent.desiredVelocity.magnitude, 0)))
			{
				enemy = null;
				return;
			}

			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(enemy.transform.position - transform.position), 10 * Time.deltaTime);

			if(shootTime < Time.time)
			{
				weapon.Shoot(weapon.transform.position, transform.forward, weapon.item.bulletSpeed, weapon.item.damage, weapon.item.range, weapon.item.shootingThrough, weapon.item.rateOfFire);
				// `rateOfFire` is shots per second: 4 gives a 0.25 s gap.
				shootTime = Time.time + 1/weapon.item.rateOfFire;
			}
		}
		else if(anim.GetBool("Fire"))
		{
			anim.SetBool("Fire", false);
		}
	}


	void OnTriggerEnter (Collider coll)
	{
		// Only the first player contact recruits, since `leader` stays set afterwards.
		if(agent != null && leader == null && allowLeader && coll.tag == "Player")
		{
			if(Random.Range(0, 2) == 0)
			{
				anim.SetTrigger("Waving");
			}
			else
			{
				anim.SetTrigger("Happy");
			}

			leader = coll.transform;
			col.radius = searchEnemyRadius;
			movePosition = leader.position;
			transform.LookAt(new Vector3(leader.position.x, transform.position.y, leader.position.z));
			StartCoroutine(StartDestination());
			// Posts a notification carrying this survivor.
			NotificationCenter.postNotification("Нашли выжившего", this);

			if(weapon != null)
			{
				col.gameObject.layer = GameManager.LAYER_NPC_SEARCH_ENEMY;
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		// Skips when unarmed, already targeting, or recruited but still within the 2 s start
		// delay.
		if(weapon == null || enemy != null || (leader != null && !readyToMove))
		{
			return;
		}

		if(agent == null || (agent != null && Mathf.Approximately(agent.desiredVelocity.magnitude, 0)))
		{
			if(other.tag == GameManager.TAG_MOB)
			{
				enemy = other.GetComponent<ZombieMover>();
				// The first shot comes 0.5 s after a mob is picked.
				shootTime = Time.time + 0.5f;
				anim.SetBool("Fire", true);
			}
		}
	}
		
	IEnumerator StartDestination()
	{
		yield return new WaitForSeconds(2);
		// Gates both following in `Update` and target picking in `OnTriggerStay`.
		readyToMove = true;
	}

	public bool IsHaveEnemy()
	{
		return enemy != null;
	}
}
