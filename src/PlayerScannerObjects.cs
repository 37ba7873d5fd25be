using UnityEngine;

/// <summary>
/// Trigger on a child of the player; _mobTarget is the nearest live mob inside it, or null.
/// </summary>
public class PlayerScannerObjects : MonoBehaviour
{
	[HideInInspector]
	public Transform _mobTarget;

	private Transform _selfTrans;
	private Transform _nearMob;
	private float _nearDist = Mathf.Infinity;

	void Awake()
	{
		_selfTrans = transform;
	}

	void FixedUpdate()
	{
		// Trigger messages come after FixedUpdate, so the mob found in the last physics step is
		// taken here and the search starts over. A mob that died, was pooled or left drops out.
		_mobTarget = _nearMob;
		_nearMob = null;
		_nearDist = Mathf.Infinity;
	}

	void OnTriggerEnter(Collider coll)
	{
		OnTriggerStay(coll);
	}

	void OnTriggerStay(Collider coll)
	{
		if (coll.tag != GameManager.TAG_MOB)
			return;

		ZombieMover mob = coll.GetComponent<ZombieMover>();
		if (mob == null || mob.isDie)
			return;

		float d = Vector3.Distance(_selfTrans.position, coll.transform.position);
		if (d < _nearDist)
		{
			_nearDist = d;
			_nearMob = coll.transform;
		}
	}
}
