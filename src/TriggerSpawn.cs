/*
 * Trigger zone that starts each assigned spawner when the player enters, stays long enough or
 * leaves, then turns its own collider off. timerStay below 0.1 fires on entry, above 0.1 after
 * that many seconds inside, and isExit fires on leaving. The stay countdown and normal entry wait
 * for isStart, set one second after Awake. With timerReload above 0.1 the collider returns later
 * once mobsPool is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TriggerSpawn : MonoBehaviour
{
    [Header("Массив точек спаунов")]
    public Spawner[] spawners;
    [Header("Если время меньше 0.1 то триггер сработает сразу при входе или выходе")]
    public float timerStay;
    [Header("Если Истина, то триггер сработает после выхода игрока из зоны")]
    public bool isExit;
    [Space]
    [Header("Время после которой триггер перезагрузиться\n\rЕсли время меньше 0.1 то триггер одноразовый")]
    public float timerReload;
    float _timerStay;
    float _timerEnter;

    Collider collSelf;
    [HideInInspector]
    public ArrayList mobsPool = new ArrayList();
    bool isStart;
    // Use this for initialization
    void Awake ()
    {
        collSelf = GetComponent<Collider>();
        StartCoroutine(StartTrigger());
    }
    void Start()
    {
        _timerStay = timerStay;
        gameObject.layer = GameManager.LAYER_IGNORE_RAYCAST;
    }

    IEnumerator StartTrigger()
    {
        yield return new WaitForSeconds(1);
        isStart = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    // _timerEnter holds the last firing time, so timerReload 5 after firing at 10s re-arms at
	    // 15s or later, only with mobsPool empty, and refills the stay countdown.
	    if(!collSelf.enabled && timerReload > 0.1f && Time.time - _timerEnter >= timerReload && mobsPool.Count == 0)
        {
            _timerStay = timerStay;
            collSelf.enabled = true;
        }
	}

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player" && timerStay<0.1f && !isExit && isStart)
        {
            Spawn();
            collSelf.enabled = false;
            _timerEnter = Time.time;
        }
    }

    void OnTriggerStay(Collider coll)
    {
        if (coll.tag == "Player" && timerStay > 0.1f && isStart)
        {
            _timerStay -= Time.deltaTime;
            // Counts scaled time down on each stay callback; e.g. timerStay 2 fires after about
            // two seconds inside.
            if (_timerStay <= 0)
            {
                Spawn();
                collSelf.enabled = false;
                _timerEnter = Time.time;
            }
        } if (coll.tag == "Player" && timerStay < 0.1f && !isExit && !isStart)
        {
            isStart = true;
            Spawn();
            collSelf.enabled = false;
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "Player" && timerStay > 0.1f && collSelf.enabled && isStart)
        {
            // Leaving before the countdown ends restarts it from timerStay.
            _timerStay = timerStay;
        }
        else if (coll.tag == "Player" && isExit)
        {
            Spawn();
            collSelf.enabled = false;
            _timerEnter = Time.time;
        }
    }
    void Spawn()
    {
        for (int i = 0; i < spawners.Length; i++)
        {
            if (spawners[i] != null)
            {
                // Each spawner gets a back reference to this trigger before it starts.
                spawners[i].trigger = this;
                spawners[i].StartSpawn();
            }
        }
    }
}
