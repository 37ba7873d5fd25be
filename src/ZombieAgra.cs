/*
 * Acts as the aggro trigger on a zombie's child collider. When the player enters while alive, it
 * wakes the parent `ZombieMover`. A wandering zombie (`isPromenade`) has its stored coroutine
 * stopped and starts chasing; otherwise a zombie with a start idle animation gets its animator
 * speed reset to 1. The trigger then disables its collider. Player death and revival notifications
 * toggle `isLivePlayer`, so a dead player does not wake zombies.
 */
using UnityEngine;

public class ZombieAgra : MonoBehaviour {

    ZombieMover zombieMover;
    Collider agraColl;
    bool isLivePlayer = true;
	// Use this for initialization
	void Start () {
        agraColl = GetComponent<Collider>();
        zombieMover = GetComponentInParent<ZombieMover>();
        NotificationCenter.addCallback("Игрок умер", PlayerDie);
        NotificationCenter.addCallback("Игрок ожил", PlayerIsLive);
    }
    void OnDestroy()
    {
        NotificationCenter.removeCallback("Игрок умер", PlayerDie);
        NotificationCenter.removeCallback("Игрок ожил", PlayerIsLive);
    }
    void PlayerDie(object obj)
    {
        isLivePlayer = false;
    }
    void PlayerIsLive(object obj)
    {
        isLivePlayer = true;
    }
	
	void OnTriggerEnter(Collider coll)
	{
        if (coll.tag == "Player" && isLivePlayer)
		{
            // The trigger may fire before Start has cached the zombie.
            if(zombieMover == null)
            {
                zombieMover = GetComponentInParent<ZombieMover>();
            }

            if (zombieMover.isPromenade)
            {
                // The wander coroutine is stopped first so it and the chase don't both drive the
                // zombie.
                zombieMover.StopCoroutine(zombieMover._coroutine);
                zombieMover.StartMoveToPlayer();
            }
            else if(zombieMover.startIdleAnim != GlobalManager.ZombieStartIdleAnimId.None)
            {
                zombieMover._anim.speed = 1f;
            }

            if(agraColl == null)
            {
                agraColl = GetComponent<Collider>();
            }

            // With the collider off, this trigger won't fire again until it is re-enabled.
            agraColl.enabled = false;
		}
	}
}
