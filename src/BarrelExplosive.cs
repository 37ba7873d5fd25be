/*
 * An explosive barrel takes hits through the same SetDamage dictionary message that other objects
 * use, flashes a hit effect on each hit and explodes once its health reaches zero. To explode, it
 * detaches and shows its explosion effect, plays the sound and deactivates itself. It then sends
 * SetDamage to each tagged collider within radius, with damage falling off linearly with distance,
 * and places a decal on the ground.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class BarrelExplosive : MonoBehaviour
{
    [Header("Основные натройки")]
    public int health = 100;
    public int damage = 10;
    public float radius = 10f;
    /// <summary>
    /// Reused for every target: it is cleared and refilled for each collider before the synchronous
    /// SendMessage call.
    /// </summary>
    private Dictionary<string, object> damageData = new Dictionary<string, object>(); 

    [HideInInspector]
    public Transform pointAttack;
    [HideInInspector]
    public Coroutine _coroutine;
    [HideInInspector]
    public Transform shootPoint;

    private ZombieHealthBar zombieHealthBar;
    [HideInInspector]
    public GameObject explosionPrefab;
    [HideInInspector]
    public GameObject damageEffect;

    public AudioSource exploAudioSrc, audioSrc;
    public AudioClip sndExplosion, sndHit;

    Vector3 startPoint;
    Coroutine _coroutina;
    [HideInInspector]
    public Transform _player;
    [HideInInspector]
    public Animator _anim;
    [HideInInspector]
    public NavMeshAgent _nav;

    int healthDefault;
    [HideInInspector]
    public TriggerSpawn trigger;
    float distance;
    private Transform selfTransform;

    void Awake()
    {
        // The first three child lookups and the Player lookup throw if their objects are missing.
        damageEffect = GetComponentInChildren<SupportBloodEffect>().gameObject;
        explosionPrefab = GetComponentInChildren<SupportBarrelExplosionEffect>().gameObject;
        pointAttack = GetComponentInChildren<SupportPointAttack>().transform;
        _player = GameObject.FindGameObjectWithTag("Player").transform;
        zombieHealthBar = GetComponentInChildren<ZombieHealthBar>();

        damageEffect.SetActive(false);
        explosionPrefab.SetActive(false);

        selfTransform = transform;

        // Starting health, kept as the denominator for the health bar ratio.
        healthDefault = health;
    }

    public void SetDamage(Dictionary<string, object> data)
    {
        GameManager.Instance.PlaySound(audioSrc, sndHit);
        // The data must hold an int under Damage, because the unboxing cast throws for any other
        // type.
        health -= (int)data["Damage"];
        // The bar fraction is current over starting health, e.g. 60 of 100 gives 0.6; an overkill
        // hit such as 130 damage on 100 health gives -0.3.
        zombieHealthBar.SetDamageHealthBar((float)health / (float)healthDefault);
        
        // Restarting the coroutine on each hit keeps the blood effect visible for a full 1.5
        // seconds after the latest hit.
        if (_coroutina != null)
        {
            StopCoroutine(_coroutina);
            damageEffect.SetActive(false);
        }

        _coroutina = StartCoroutine(DamageEffect());
        
        if (health <= 0)
        {
            Explosion();
            return;
        }
    }

    IEnumerator DamageEffect()
    {
        damageEffect.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        damageEffect.SetActive(false);
    }

    void Explosion()
    {
        explosionPrefab.SetActive(true);
        // Detaching keeps the explosion effect visible after RemoveBody deactivates the barrel,
        // since an inactive parent hides its children.
        explosionPrefab.transform.SetParent(null);
        GameManager.Instance.PlaySound(exploAudioSrc, sndExplosion);
        RemoveBody();
        LevelController.Instance.MakeExploDecal(selfTransform.position + new Vector3(0f, 0.1f, 0f), 3f);
    }

    void RemoveBody()
    {
        gameObject.SetActive(false);

        Collider[] colliders = Physics.OverlapSphere(selfTransform.position, radius);
        for (int i = 0; i < colliders.Length; i++)
        {
            // Untagged colliders are skipped; any tagged collider receives the message, and those
            // without a SetDamage method ignore it.
            if (colliders[i].tag != "Untagged")
            {
                Vector3 colliderPos = colliders[i].transform.position;
                float distance = Vector3.Distance(selfTransform.position, colliderPos);
                distance = Mathf.Clamp(distance, 0, radius);
                // Distance is measured to each transform position. With damage 10 and radius 10, a
                // target 4 units away gets (int)(10*0.6)=6, and a target at the edge gets 0.
                int dmg = (int) (damage*(1f - distance/radius));

                damageData.Clear();
                damageData.Add("Damage", dmg);
                damageData.Add("DamageType", DamageType.Explosion);
                damageData.Add("Direction", (colliderPos - selfTransform.position).normalized);

                colliders[i].SendMessage("SetDamage", damageData, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
