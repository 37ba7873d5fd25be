/*
 * A base pickup: when a Player-tagged collider enters its trigger, AddBonusToPlayer runs, and here
 * that only destroys the pickup; subclasses override it and call the base afterwards.
 */
using UnityEngine;

public class Bonus : MonoBehaviour
{
    public GlobalManager.ItemsType itemsType;

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            AddBonusToPlayer(coll);
        }
    }

    protected virtual void AddBonusToPlayer(Collider coll)
    {
        Destroy(gameObject);
    }

}
