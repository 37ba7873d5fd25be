/*
 * Deals damage over time: SetDOTDamage activates the effect object and sets an end time
 * damagePeriod seconds ahead, and while the effect stays active, Update sends SetDamage messages
 * to this GameObject until that time passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class DOT : MonoBehaviour
{
    public GameObject effect;
    private float damageTime = 0.0f;
    public float rateOfDamageInSeconds = 2.0f;
    public float damagePeriod = 3.0f;
    private float dotTime = 0.0f;
    public int damage = 2;
    private Dictionary<string, object> damageData = new Dictionary<string, object>();

    private void Start()
    {
        this.effect.SetActive(false);
    }

    public void SetDOTDamage()
    {
        this.dotTime = Time.time + this.damagePeriod;
        this.effect.SetActive(true);
    }

    // Update is called once per frame
    private void Update()
    {
        if (!this.effect.activeSelf)
        {
            return;
        }

        // Calling SetDOTDamage again before this point pushes the end time further out.
        if (this.dotTime < Time.time)
        {
            this.effect.SetActive(false);
            return;
        }

        if (this.damageTime < Time.time)
        {
            // The rate is used as ticks per second, so 2.0 gives one tick every 0.5 seconds.
            this.damageTime = Time.time + 1.0f / this.rateOfDamageInSeconds;

            this.damageData.Clear();
            this.damageData.Add("Damage", this.damage);
            this.damageData.Add("Direction", Vector3.forward);

            this.SendMessage("SetDamage", this.damageData, SendMessageOptions.DontRequireReceiver);
        }
    }
}
