/*
 * Fires hitscan shots for the player's guns and applies their damage. It also plays the sounds,
 * the muzzle flash and the visual bullet trails. Init must run first: it caches the Item stats,
 * the owner and the audio source, and fills a pool of trail bullets that Shoot reuses round robin.
 * Each Shoot casts one ray per pellet. BulletHit collects damage per struck mob, box or barrel,
 * and surfaces such as iron or rock stop the ray. The summed damage is sent once per object after
 * all pellets. In FailureIsNotAnOption mode, pellets that count no hit cost the player health.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Script that controls the weapons
/// </summary>

public class Weapon : MonoBehaviour
{
    /// <summary>
    /// Pool of trail objects; bulletIndex points at the next one to launch and wraps to 0.
    /// </summary>
    protected Bullet[] bullets;
    protected int bulletIndex;

    public AudioSource audioSrc;
    public GameObject muzzleEffect;
    public AudioClip sndShoot;

    [NonSerialized]
    public Item item;
    private GameObject owner;

    /// <summary>
    /// Both dictionaries are filled by BulletHit during one Shoot call and cleared around it. Per
    /// object they hold the summed damage and the direction of the first pellet that hit it.
    /// </summary>
    private Dictionary<GameObject, int> bulletHitEntities = new Dictionary<GameObject, int>();
    private Dictionary<GameObject, Vector3> bulletHitDirections = new Dictionary<GameObject, Vector3>();

    private Dictionary<string, object> damageData = new Dictionary<string, object>();

    public Transform bulletStartPos;
    public Transform muzzlePos;
    public Bullet bullet;

    /// <summary>
    /// Hits of one piercing ray, keyed to their distance from the ray start.
    /// </summary>
    private Dictionary<RaycastHit, float> shootingThroughHits = new Dictionary<RaycastHit, float>();

    /// <summary>
    /// Init this instance.
    /// </summary>
    public virtual void Init()
    {
        item = GetComponent<Item>();
        audioSrc = GetComponent<AudioSource>();

        // The root object is passed to MakeMeleeHit as the attacker.
        owner = transform.root.gameObject;

        if (item.bulletType == Item.BulletType.StandartBullet)
        {
            // Five trails per pellet: a 3-pellet weapon gets 15 pooled bullets.
            bullets = new Bullet[5 * item.burstBulletCount];

            for (int i = 0; i < bullets.Length; i++)
            {
                bullets[i] = Instantiate(bullet);
                bullets[i].Init();
            }
        }

        if (muzzleEffect != null)
        {
            // The prefab reference is replaced by its own hidden instance. It is mounted at the
            // muzzle with a -90 degree yaw and only shown by MuzzleEffect.
            muzzleEffect = Instantiate(muzzleEffect);
            muzzleEffect.SetActive(false);
            muzzleEffect.transform.SetParent(muzzlePos);
            muzzleEffect.transform.localPosition = Vector3.zero;
            muzzleEffect.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
        }
    }

    public void MeleeHit(Transform body)
    {
        GameManager.Instance.PlaySound(audioSrc, sndShoot);
        LevelController.Instance.MakeMeleeHit(item.damage, body, 1.5f, owner);
    }

    /// <summary>
    /// Shoot the specified start and forward.
    /// </summary>
    /// <param name="start">Start.</param>
    /// <param name="forward">Forward.</param>
    /// <param name="bulletSpeed">Bullet speed.</param>
    /// <param name="bulletDamage">Bullet damage.</param>
    /// <param name="bulletRange">Bullet range.</param>
    public virtual void Shoot(Vector3 start, Vector3 forward, float bulletSpeed, int bulletDamage, float bulletRange, bool shootingThrough, float rateOfFire)
    {
        damageData.Clear();
        int hitEnemyCount = 0;

        // Play the firing sounds
        GameManager.Instance.PlaySound(audioSrc, sndShoot);

        // Cast a ray forwards...
        RaycastHit hit;

        if (muzzleEffect != null)
        {
            float duration = 0.2f;
            float animTime = 1f / rateOfFire;

            if (animTime < duration)
            {
                // The flash must end before the next shot. At rateOfFire 10 the shot gap is 0.1 s,
                // so the flash lasts 0.09 s instead of 0.2.
                duration = animTime - 0.01f;
            }

            StartCoroutine(MuzzleEffect(duration));
        }

        float midBulletAngle = 0;
        float bulletAngleDif = 0;
        // Shots are kept horizontal: the aim loses its vertical part and the ray starts at muzzle
        // height.
        forward.y = 0f;
        start.y = muzzlePos.position.y;

        Vector3 resultBulletDirection = forward;

        bulletHitEntities.Clear();
        bulletHitDirections.Clear();

        if (item.burstBulletCount > 1)
        {
            // Burst pellets fan evenly across 30 degrees from the left edge; 5 pellets are 7.5
            // degrees apart, from -15 to 15.
            float spreadBurstAngle = 30;
            bulletAngleDif = spreadBurstAngle / (item.burstBulletCount - 1);
            midBulletAngle = -spreadBurstAngle / 2;

            resultBulletDirection = Quaternion.AngleAxis(midBulletAngle, Vector3.up) * forward;
        }
        else if (item.spreadAngle > 0)
        {
            // A single pellet gets a random yaw; spreadAngle 10 gives anything from -5 to 5
            // degrees.
            resultBulletDirection = Quaternion.AngleAxis(UnityEngine.Random.Range(-item.spreadAngle / 2, item.spreadAngle / 2), Vector3.up) * forward;
        }

        for (int i = 0; i < item.burstBulletCount; i++)
        {
            // Default trail end point when the ray hits nothing within item.range.
            Vector3 hitEnd = muzzlePos.position + (resultBulletDirection * item.range);

            if (shootingThrough)
            {
                int damage = bulletDamage;
                shootingThroughHits.Clear();

                // Find all hits
                RaycastHit[] hits = Physics.RaycastAll(start, resultBulletDirection, item.range);

                // Add all hits to dictionary
                for (int j = 0; j < hits.Length; j++)
                {
                    shootingThroughHits.Add(hits[j], Vector3.Distance(start, hits[j].point));
                }

                //  Order by distance
                shootingThroughHits = shootingThroughHits.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

                bool isCountable = false;

                foreach (RaycastHit resultHit in shootingThroughHits.Keys)
                {
                    if (BulletHit(resultHit, hitEnd, damage, resultBulletDirection))
                    {
                        hitEnd = resultHit.point;
                        break;
                    }
                    else
                    {
                        // A pellet counts at most one hit for the penalty, however many objects it
                        // passes through.
                        if (!isCountable)
                        {
                            hitEnemyCount++;
                            isCountable = true;
                        }

                        // Every new resultHit decrease damange by one and a half times
                        damage = (int)(damage / 1.5f);

                        // Piercing damage decays: 30 becomes 20, 13, 8, 5, 3, 2, 1, then 0, where
                        // the ray stops at that object.
                        if (damage == 0)
                        {
                            hitEnd = resultHit.point;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (Physics.Raycast(start, resultBulletDirection, out hit, item.range))
                {
                    BulletHit(hit, hitEnd, bulletDamage, resultBulletDirection);
                    hitEnd = hit.point;
                    // Without piercing, any hit, including a wall, counts as a hit.
                    hitEnemyCount++;
                }
            }
            
            // Play the particle effect of a bullet trail
            if (bullets.Length > 0)
            {
                bullets[bulletIndex].StartFly(muzzlePos.position, hitEnd, forward, bulletSpeed, bulletDamage, bulletRange);

                bulletIndex++;
                if (bulletIndex >= bullets.Length)
                {
                    bulletIndex = 0;
                }                
            }

            midBulletAngle += bulletAngleDif;
            // Each pellet is rotated from the flattened forward by the running angle, not from the
            // previous pellet.
            resultBulletDirection = Quaternion.AngleAxis(midBulletAngle, Vector3.up) * forward;
        }

        shootingThroughHits.Clear();

        if (bulletHitEntities.Count > 0)
        {
            foreach (GameObject gObj in bulletHitEntities.Keys)
            {
                damageData.Clear();
                damageData.Add("Damage", bulletHitEntities[gObj]);
                damageData.Add("Direction", bulletHitDirections[gObj]);

                // Each object receives a single SetDamage message with the total from all pellets
                // of this shot.
                gObj.SendMessage("SetDamage", damageData, SendMessageOptions.DontRequireReceiver);
            }
        }

        bulletHitEntities.Clear();
        bulletHitDirections.Clear();

        if (LevelController.Instance.gameMode == GameMode.FailureIsNotAnOption)
        {
            damageData.Clear();

            // Each pellet that counted no hit costs 5: a 5-pellet shot with 2 counted deals 15 to
            // the player.
            int failureShots = item.burstBulletCount - hitEnemyCount;

            if (failureShots > 0)
            {
                damageData.Add("Damage", 5 * failureShots);
                damageData.Add("Direction", Vector3.up);

                PlayerClass.instance.SetDamage(damageData);
            }
        }
    }

    /// <summary>
    /// Returns true when the ray struck a level surface that stops it, and spawns that surface's
    /// impact effect. Mobs, boxes and barrels only add damage and return false, so a piercing ray
    /// continues. Other tags also return false.
    /// </summary>
    private bool BulletHit(RaycastHit hit, Vector3 hitEnd, int bulletDamage, Vector3 dir)
    {
        GameObject gObj = hit.collider.gameObject;
        string tag = gObj.tag;
        hitEnd = hit.point;

        // Will not shooting through
        bool foundStopHit = false;

        if (tag == GameManager.TAG_MOB || tag == GameManager.TAG_Box || tag == GameManager.TAG_Barrel)
        {
            if (!bulletHitEntities.ContainsKey(gObj))
            {
                bulletHitEntities.Add(gObj, bulletDamage);
                bulletHitDirections.Add(gObj, dir);
            }
            else
            {
                // Repeat hits on one object add up, but its direction stays that of the first hit.
                bulletHitEntities[gObj] += bulletDamage;
            }
        }
        // If it's part of the level then spawn one of the impact effects
        else if (tag == GameManager.TAG_IRON)
        {
            foundStopHit = true;
            LevelController.Instance.PoolInstantiateEffect(LevelController.Instance.impactEffects[1], hitEnd, 0.5f);
        }
        else if (tag == GameManager.TAG_WOOD)
        {
            foundStopHit = true;
            LevelController.Instance.PoolInstantiateEffect(LevelController.Instance.impactEffects[3], hitEnd, 0.5f);
        }
        else if (tag == GameManager.TAG_CLOTH)
        {
            foundStopHit = true;
            LevelController.Instance.PoolInstantiateEffect(LevelController.Instance.impactEffects[2], hitEnd, 0.5f);
        }
        else if (tag == GameManager.TAG_ROCK)
        {
            foundStopHit = true;
            LevelController.Instance.PoolInstantiateEffect(LevelController.Instance.impactEffects[0], hitEnd, 0.5f);
        }

        return foundStopHit;
    }

    /// <summary>
    /// Shows the muzzle effect for the given time, then hides it again.
    /// </summary>
    protected IEnumerator MuzzleEffect(float _time)
    {        
        muzzleEffect.SetActive(true);
        yield return new WaitForSeconds(_time);
        muzzleEffect.SetActive(false);
    }
}
