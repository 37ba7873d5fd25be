/*
 * A trigger zone that posts the point-entry notification read by MyQuest.EnterToPoint. An instant
 * point posts once on entry and disables itself. A timed point posts on each physics step once the
 * player has stayed inside for timer seconds. isHere records whether something is currently
 * inside.
 */
using UnityEngine;

public class QuestPoint : MonoBehaviour
{
    [Header("Время которое надо провести в зоне до успешного выполнения\n\r" +
            "Если время меньше 0.1f то триггер сработает моментально")]
    [Space]
    public float timer;
    public GameObject effect;
    float _t;
    bool isTime;
    Collider col;
    [HideInInspector]
    public bool isHere;
    public bool effectEnabled = true;

    private void Start()
    {
        col = GetComponent<Collider>();
        gameObject.layer = GameManager.LAYER_IGNORE_RAYCAST;

        if (effect != null && effectEnabled)
        {
            effect.SetActive(true);
        }
    }

    /// <summary>
    /// An instant point posts once and disables its collider; a timed point only records the entry
    /// time. isHere is set for any collider, not only the player.
    /// </summary>
    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player" && timer <= 0.1f)
        {
                NotificationCenter.postNotification("Игрок вошёл в нужную точку", this);
            col.enabled = false;
            if (effect != null && effectEnabled)
            {
                effect.SetActive(false);
            }
        }
        else if(coll.tag == "Player" && timer > 0.1f)
        {
            _t = Time.time;
            isTime = true;
        }

        isHere = true;
    }

    /// <summary>
    /// Example: with timer 3 and entry at time 10, the point posts on every physics step from time
    /// 13 while the player stays, until MyQuest disables the collider.
    /// </summary>
    private void OnTriggerStay(Collider coll)
    {
        if (coll.tag == "Player" && Time.time - _t >= timer && isTime)
        {
            NotificationCenter.postNotification("Игрок вошёл в нужную точку", this);
        }

        isHere = true;
    }
    /// <summary>
    /// Leaving clears isTime, so a timed point restarts its wait on the next entry; any collider
    /// leaving clears isHere.
    /// </summary>
    private void OnTriggerExit(Collider coll)
    {
        if(coll.tag == "Player" && timer > 0.1f)
        {
            isTime = false;
        }

        isHere = false;
    }
}
