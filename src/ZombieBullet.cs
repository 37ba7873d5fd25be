/*
 * Flies a zombie projectile flat toward a point at the muzzle's height. `StartShoot` must run
 * first: it caches the transform, resets the effect objects, places the bullet and sets the
 * target. `Update` moves it each frame and finishes on arrival. `OnTriggerEnter` finishes early on
 * hitting the player, passing damage and direction to `PlayerClass.SetDamage`. Both endings run
 * `HitEffect`, which swaps the flight effect for the end effect and deactivates the object after 1
 * s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieBullet : MonoBehaviour {

	public int damage;
	public float speed = 5;
	bool isFly;
	Vector3 targetPosition;

	[HideInInspector]
	public ZombieMover zombieMover;

	public GameObject effectEnd;
	public GameObject bulletEffect;

	Transform selfTrans;
    /// <summary>
    /// Reused for each hit and cleared before filling.
    /// </summary>
    Dictionary<string, object> damageData = new Dictionary<string, object>();
	
	public void StartShoot(Vector3 _target, Transform _pointShoot, int _damage, float _speed, ZombieMover _zm)
	{
		speed = _speed;
		selfTrans = transform;
		effectEnd.SetActive(false);
		bulletEffect.SetActive(true);
		zombieMover = _zm;
		damage = _damage;
		selfTrans.position = _pointShoot.position;
		// Aiming at the muzzle's own height keeps the flight level; `forward` later serves as the
		// hit direction.
		selfTrans.LookAt(new Vector3(_target.x,_pointShoot.position.y,_target.z));
		// For example, target (4, 0, 7) from a muzzle at y 1.2 gives (4, 1.2, 7).
		targetPosition = new Vector3(_target.x,selfTrans.position.y,_target.z);
		isFly = true;
	}

	void Update ()
	{
		if(isFly)
		{
			// `speed` is in units per second.
			selfTrans.position = Vector3.MoveTowards(selfTrans.position, targetPosition, Time.deltaTime * speed);
		}

		// The last step stops on the target point, so even a fast bullet reaches the 0.1 window.
		if(Vector3.Distance(selfTrans.position , targetPosition) < 0.1f && isFly)
		{
			StartCoroutine(HitEffect());
			isFly = false;
		}
	}

	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "Player" && isFly)
		{
            damageData.Clear();
            damageData.Add("Damage", damage);
            damageData.Add("Direction", transform.forward);
			// Snaps the bullet onto the player's x/z so the end effect plays at the player.
			selfTrans.position = new Vector3(coll.transform.position.x,selfTrans.position.y,coll.transform.position.z);
			coll.GetComponent<PlayerClass>().SetDamage(damageData);
			// Clearing `isFly` stops `Update`'s arrival check from starting a second `HitEffect`.
			isFly = false;
			StartCoroutine(HitEffect());
		}
	}

	IEnumerator HitEffect()
	{
		bulletEffect.SetActive(false);
		effectEnd.SetActive(true);
		yield return new WaitForSeconds(1);
		gameObject.SetActive(false);
	}
}
