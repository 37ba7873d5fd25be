/*
 * Spawns pooled mobs around itself, but only while the player is farther than 13 units away and
 * alive. StartSpawn either arms interval spawning, driven by FixedUpdate, or starts SpownCor to
 * spawn the whole batch at once. Each mob is added to the trigger's pool and linked back to it,
 * and spawning stops at a level-wide limit of 100 mobs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class Spawner : MonoBehaviour
{
    public bool isMoveToPlayer;
    /// <summary>
    /// Mobs still to spawn in timed mode; StartSpawn resets it to countMobs, and it drops only on a
    /// successful spawn.
    /// </summary>
    int count;

    [Header("Все добавленные мобы спавняться рандомно")]
    public ZombieMover[] mobsPrefab;
    [HideInInspector]
    public TriggerSpawn trigger;
    float t;

    [Header("Время через которое происходит спавн моба.\n\rЕсли время меньше 0.1 то все мобы заспавняться одновременно")]
    [Space]
    public float timerАrequency = 5f;
    bool isStart;
    Transform playerTrans;
    Transform selfTrans;
    Coroutine coroutine;
    public float radius = 1;
    public int countMobs = 10;
    bool playerIsLive = true;

    void Start()
    {
        // Spawning pauses while the player is dead and resumes when the revive notification
        // arrives.
        NotificationCenter.addCallback("Игрок умер", StopSpown);
        NotificationCenter.addCallback("Игрок ожил", GoOnSpown);
        playerTrans = FindObjectOfType<PlayerClass>().transform;
        selfTrans = transform;
    }

    void OnDestroy()
    {
        NotificationCenter.removeCallback("Игрок умер", StopSpown);
        NotificationCenter.removeCallback("Игрок ожил", GoOnSpown);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    void StopSpown(object obj)
    {
        playerIsLive = false;
    }

    void GoOnSpown(object obj)
    {
        playerIsLive = true;
    }

    public void StartSpawn()
    {
        count = countMobs;

        // Timed mode arms FixedUpdate; otherwise SpownCor spawns the batch. Example:
        // timerАrequency 5 and countMobs 3 spawn one mob every 5 seconds while the player is far
        // enough away, then stop. A countMobs of 0 falls through to the burst path, which spawns
        // nothing.
        if (timerАrequency > 0.1f && countMobs > 0)
        {
            t = Time.time;
            isStart = true;
        }
        else
        {
            // If the player is dead at this moment the batch is not scheduled, and a later revive
            // does not schedule it.
            if (playerIsLive)
            {
                StartCoroutine(SpownCor()); 
            }
        }
    }

    /// <summary>
    /// Checks each frame until the player is farther than 13 units, then spawns countMobs mobs in
    /// one frame and ends.
    /// </summary>
    IEnumerator SpownCor()
    {
        while(true)
        {
            if(Vector3.Distance(selfTrans.position, playerTrans.position) > 13)
            {
                for (int i = 0; i < countMobs; i++)
                {
                    Spawn();
                }
                isStart = false;
                yield break;
            }
            yield return null;
        }
    }

    void FixedUpdate()
    {
        if (timerАrequency > 0.1f)
        {
            // The interval counts from the last spawn attempt, not the last success, so a skipped
            // spawn waits a full interval.
            if(Time.time - t >= timerАrequency && playerIsLive && isStart && Vector3.Distance(selfTrans.position, playerTrans.position) > 13f)
            {
                Spawn();
                t = Time.time;
            }
        }

        if(timerАrequency < 0.1f)
        {
            if(isStart && playerIsLive && Vector3.Distance(selfTrans.position, playerTrans.position) > 13f)
            {
                for (int i = 0; i < countMobs; i++)
                {
                    Spawn();
                }
            }
        }
    }

    void Spawn()
    {
        // The int overload of Random.Range excludes the upper bound, so every prefab slot can be
        // picked; a null slot uses up the attempt without decrementing count.
        int a = Random.Range(0, mobsPrefab.Length);

        if (mobsPrefab[a] != null && LevelController.Instance.countMob < 100)
        {
            ZombieMover mob = LevelController.Instance.PoolInstantiateMob(mobsPrefab[a].nameMob);
            // Random position within a square of half-width radius around the spawner on x and z,
            // at the spawner's height.
            mob.gameObject.transform.position = new Vector3(transform.position.x + Random.Range(-radius, radius), transform.position.y, transform.position.z + Random.Range(-radius, radius)); 
            mob.gameObject.SetActive(true);
            mob.DefaultSettings(!isMoveToPlayer, true);
            // Adding the mob to the trigger's pool and setting its trigger links each spawned mob
            // to this spawner's TriggerSpawn.
            trigger.mobsPool.Add(mob);
            mob.trigger = trigger;
            count --;
        }
        if(count <= 0 && timerАrequency > 0.1f)
        {
            isStart = false;
        }
    }
}
