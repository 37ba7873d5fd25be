using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// General script for a projectile that explodes
/// </summary>

public class Rocket : Bullet
{
    private Transform selfTransform;
    private AudioSource audioSourceExplosion;

    public float damageRadius = 2.5f;
    public ParticleSystem effect;
    public ParticleSystem explosion;
    public AudioClip sndExplosion;

    [NonSerialized]
    private Dictionary<string, object> damageData = new Dictionary<string, object>();

    private Vector3 startFlyPos = Vector3.zero;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override void Init()
    {
        // Instances start inactive in the pool until StartFly activates them.
        gameObject.SetActive(false);

        // Set up the explosion image
        ParticleSystem clone = Instantiate(explosion);
        // The explosion field is replaced by its own clone so each pooled rocket plays its own
        // effect.
        explosion = clone.GetComponent<ParticleSystem>();
        audioSourceExplosion = clone.GetComponent<AudioSource>();

        clone.gameObject.SetActive(false);

        // Set up the transform
        selfTransform = transform;
    }

    /// <summary>
    /// Moves the rocket forward until it reaches its range.
    /// </summary>
    protected override void Update()
    {
        // Translate the bullet
        transform.position += transform.forward * moveSpeed * Time.deltaTime;

        // If the bullet distance is longer than the maximum range...
        if (Vector3.Distance(startFlyPos, transform.position) >= range)
        {
            // Remove the bullet from the game
            CheckFailureIsNotAnOptionGameRules();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The end point is ignored because the rocket flies along dir until it hits something or
    /// reaches range.
    /// </summary>
    public override void StartFly(Vector3 start, Vector3 end, Vector3 dir, float inSpeed, int inDamage, float inRange)
    {
        startFlyPos = start;
        moveSpeed = inSpeed;
        damage = inDamage;
        range = inRange;

        transform.position = start;
        transform.forward = dir;

        gameObject.SetActive(true);

        // Play the explosive rocket effect
        if (effect != null)
        {
            effect.Play(true);
        }
    }

    /// <summary>
    /// OnTriggerEnter is called when the Collider other enters the trigger.
    /// </summary>
    /// <param name="collider">Other.</param>
    void OnTriggerEnter(Collider collider)
    {
        GameObject gameObject = collider.gameObject;
        string tag = gameObject.tag;

        // If it collides with anything but the player...
        if (tag != "Player" && tag != "Untagged")
        {
            if (selfTransform == null)
            {
                selfTransform = transform;
            }

            // Kill this instance
            this.gameObject.SetActive(false);

            explosion.transform.position = transform.position;
            explosion.gameObject.SetActive(true);

            // Play the rocket exploding effect
            explosion.Play(true);
            GameManager.Instance.PlaySound(audioSourceExplosion, sndExplosion);

            // Make an array of colliders
            Collider[] cols = Physics.OverlapSphere(transform.position, damageRadius);

            // Amount of damage
            int _damage = damage;

            // For each of the collider array cols...
            for (int i = 0; i < cols.Length; i++)
            {
                // Take the position of each collider in the array
                Vector3 hitEnd = cols[i].transform.position;

                // If the rocket has an explosive radius...
                if (damageRadius > 0)
                {
                    // Make a float and set it's value to the distance between 
                    // the object that has been hit and this object
                    float distance = Vector3.Distance(selfTransform.position, hitEnd);

                    // Normalize distance between 0 and the damage radius
                    distance = Mathf.Clamp(distance, 0, damageRadius);

                    // Subtract the distance from the full damage
                    _damage = (int)(damage * (1 - (distance / damageRadius)));
                }

                // Set the damage data
                damageData.Clear();
                damageData.Add("Damage", _damage);
                damageData.Add("DamageType", DamageType.Explosion);
                damageData.Add("Direction", (hitEnd - transform.position).normalized);

                // Send the message...
                cols[i].SendMessage("SetDamage", damageData, SendMessageOptions.DontRequireReceiver);
            }

            // Exploding on anything that is not a mob counts as a miss for the self-damage rule.
            if (tag != GameManager.TAG_MOB)
            {
                CheckFailureIsNotAnOptionGameRules();
            }
        }
    }

    /// <summary>
    /// In FailureIsNotAnOption mode a miss costs the player a flat 5 health.
    /// </summary>
    private void CheckFailureIsNotAnOptionGameRules()
    {
        if (LevelController.Instance.gameMode == GameMode.FailureIsNotAnOption)
        {
            damageData.Clear();
            damageData.Add("Damage", 5);
            damageData.Add("Direction", Vector3.up);

            PlayerClass.instance.SetDamage(damageData);
        }
    }
}
