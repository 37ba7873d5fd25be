/*
 * Drives a NavMesh zombie through its whole life: an idle start pose, a patrol around its spawn,
 * chasing the player, melee, ranged or jump attacks, taking hits, and dying. Start waits one
 * second and then calls DefaultSettings, which chooses between the Promenade coroutine and chase
 * mode. FixedUpdate then picks an attack or a destination each physics tick, but only once
 * isPromenade is false and startIdleAnim is None. The public methods with no callers here (Attack,
 * StopAttack, StartMoveJump, AttackJump and others) are driven from outside and must run in the
 * order each attack expects. Notification callbacks about the player dying or reviving make the
 * zombie retreat to its spawn point or resume chasing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ZombieMover : MonoBehaviour
{
    /// <summary>
    /// Only assigned in the Inspector; nothing in this class reads it.
    /// </summary>
    public GlobalManager.MobsType nameMob;
    public bool isKamikadze;
    public bool isRuner;
    public bool isTrample;
    [Header("Основные настройки")]
    public int health = 100;
    public float speed = 2;
    public int damage = 10;
    public int startLevelNumber;
    public int experience = 10;
    public float meleeAttackDistance = 2.0f;
    public GlobalManager.ZombieStartIdleAnimId startIdleAnim = GlobalManager.ZombieStartIdleAnimId.StandUp;

    [Header("Атака в прыжке")]
    public bool isJumpAttack;
    public float distannceJump = 5;
    public int damageJump = 10;
    public GameObject cracksEffect;

    [Header("Настройки снятия агры")]
    public bool isPromenade = true;
    public float speedPromenade = 1;
    public float radiusPromenade;
    public float distanceAgra;
    public bool ignorePlayer;

    [HideInInspector]
    public Coroutine _coroutine;

    [Header("Настройки атаки")]
    public bool isRangeAttack;
    public float distanceAttack;
    public float speedBullet;

    public GameObject bulletPrefab;
    public Transform shootPoint;
    private GameObject bullet;
    public ZombieHealthBar zombieHealthBar;

    public Transform meleeAttackPoint;  

    [Header("Эффекты")]
    public GameObject explosionPrefab;
    public GameObject damageEffect;
    protected AudioSource audioSrc;
    public GameObject goreExplosionPrefab;

    [Header("Звуки")]
    public AudioClip sndShoot;
    public AudioClip sndExplosion;
    public AudioClip sndGetHit;
    public AudioClip[] sndDie;
    public AudioClip sndAttack;
    public AudioClip sndGoreExplosion;

    public Collider collAgra;

    [HideInInspector]
    public Animator _anim;
    [HideInInspector]
    public NavMeshAgent _nav;
    [HideInInspector]
    public Transform _selfTrans;
    [HideInInspector]
    public TriggerSpawn trigger;

    private float speedDefault;
    private Vector3 startPoint;
    /// <summary>
    /// Holds the DamageEffect coroutine, so a new hit can cancel the previous flash before
    /// restarting it.
    /// </summary>
    private Coroutine _coroutina;
    private Vector3 currentPositionPlayer;
    /// <summary>
    /// Vector3.zero means the spawn point has not been recorded yet. DefaultSettings fills it on
    /// its first call, and MoveAwayFromPlayer walks back to it.
    /// </summary>
    private Vector3 instantiatePoint = Vector3.zero;
    /// <summary>
    /// When true, FixedUpdate aims ahead of the player along their movement direction instead of
    /// straight at them.
    /// </summary>
    private bool smartZombie;

    private int healthDefault;
    private int damageDefault;
    private int damageJumpDefault;

    /// <summary>
    /// Returns the base damage from Awake, doubled in Hard mode (10 becomes 20). Every reset of
    /// damage goes through this property.
    /// </summary>
    public int DamageDefault
    {
        get
        {
            if (LevelController.Instance.gameMode == GameMode.Hard)
            {
                return damageDefault * 2;
            }
            return damageDefault;
        }
    }
    /// <summary>
    /// Reused for every hit this zombie deals, so callers clear it before adding the "Damage" and
    /// "Direction" keys.
    /// </summary>
    private Dictionary<string, object> damageData = new Dictionary<string, object>();
    /// <summary>
    /// Buffer for Physics.RaycastNonAlloc. Only the hit count is read, so its size merely caps the
    /// count.
    /// </summary>
    private RaycastHit[] raycastHits = new RaycastHit[2];

    private float updatePlayerPositionTime;
    private float idleSoundTime;
    private float damagePositionY;

    [HideInInspector]
    public bool isDie;
    public bool isAttack;
    private bool isJump;
    private bool drawBlood;

    void Awake()
    {
        // Integer Random.Range excludes the maximum, so it returns 0, 1 or 2 and roughly one
        // zombie in three becomes smart.
        smartZombie = Random.Range(0, 3) == 0;

        if (damageEffect != null)
        {
            damageEffect.SetActive(false);
            damagePositionY = damageEffect.transform.localPosition.y;
            // Detaches the effect so it stays where DamageEffect places it and does not follow the
            // zombie around. OnDestroy reattaches it.
            damageEffect.transform.parent = null;
        }

        if (shootPoint != null)
        {
            shootPoint.gameObject.SetActive(false);
        }
        if (collAgra != null)
        {
            // The aggro collider stays off until DefaultSettings decides whether this zombie
            // should notice the player.
            collAgra.enabled = false;
        }

        idleSoundTime = Time.time + Random.Range(3f, 7f);

        _anim = GetComponent<Animator>();
        _nav = GetComponent<NavMeshAgent>();
        _selfTrans = transform;
        audioSrc = GetComponent<AudioSource>();

        // These snapshots are the unscaled bases. InitSettings always scales from them, so
        // repeated calls never compound.
        healthDefault = health;
        damageDefault = damage;
        speedDefault = speed;
        damageJumpDefault = damageJump;

        SetHealth(health);

        InitSettings();

        if (isRangeAttack)
        {
            // A single bullet instance is created per zombie and reused by Attack on every shot.
            bullet = Instantiate(bulletPrefab);
            bullet.SetActive(false);
        }

        if (startLevelNumber > GameManager.Instance.levelNumber)
        {
            // A deactivated object never runs Start, so a zombie meant for a later level never
            // registers or starts moving.
            gameObject.SetActive(false);
        }

        if (cracksEffect != null)
        {
            cracksEffect.SetActive(false);
        }
    }

    void Start()
    {
        // The one-second delay lets the scene settle before DefaultSettings turns on the agent and
        // picks a mode.
        StartCoroutine(StartDefault());
        NotificationCenter.addCallback("Игрок умер", StopPlayerHit);
        NotificationCenter.addCallback("Игрок ожил", StartPlayerHit);
        NotificationCenter.addCallback("Выбрали модификатор", SelectModifir);

        // Guarded with Contains because DefaultSettings also registers the zombie, and the list
        // must not hold duplicates.
        if(!PlayerClass.instance.arrowToTarget.mobs.Contains(this))
        {
            PlayerClass.instance.arrowToTarget.mobs.Add(this);
        }

        if(startIdleAnim != GlobalManager.ZombieStartIdleAnimId.None)
        {
            // Keeps the animator running even off-screen, so the start idle pose plays and its
            // events fire regardless of visibility.
            _anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            _anim.SetInteger("StartIdleAnim", (int)startIdleAnim);
        }
    }

    private void SelectModifir(object obj)
    {
    }

    void InitSettings()
    {
        // Scales health, damage and jump damage by upMobs raised to the level-up count. For
        // example, upMobs 1.1 with two level-ups gives a factor of 1.21, turning health 100 into
        // 121. With zero level-ups the current values stay as they are.
        ulong levelUpMobs = LevelController.Instance.GetLevelUp();
        if (levelUpMobs > 0)
        {
            float _s = Mathf.Pow(GameManager.Instance.upMobs, levelUpMobs);
            health = (int)(healthDefault * _s);
            // DamageDefault already includes the Hard-mode doubling, so the scaling multiplies on
            // top of it.
            damage = (int)(DamageDefault * _s);
            damageJump = (int)(damageJumpDefault * _s);
        }
    }

    void OnDestroy()
    {
        if (damageEffect != null)
        {
            // Gives the detached effect back to this object when the zombie is destroyed.
            damageEffect.transform.parent = transform;
        }

        // The callbacks and the target-list entry added in Start are removed here, so no
        // notification reaches a destroyed mob.
        NotificationCenter.removeCallback("Игрок умер", StopPlayerHit);
        NotificationCenter.removeCallback("Игрок ожил", StartPlayerHit);
        NotificationCenter.removeCallback("Выбрали модификатор", SelectModifir);

        if (PlayerClass.instance.arrowToTarget.mobs.Contains(this))
        {
            PlayerClass.instance.arrowToTarget.mobs.Remove(this);
        }
    }

    /// <summary>
    /// Runs when the player dies. The zombie walks back to its spawn point, but only if it is
    /// active, because an inactive object cannot start coroutines.
    /// </summary>
    void StopPlayerHit(object obj)
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine(MoveAwayFromPlayer());
        }
    }

    /// <summary>
    /// Runs when the player revives. Zombies within 12 units switch back to chasing.
    /// DefaultSettings returns early for dead ones because resurect is false.
    /// </summary>
    void StartPlayerHit(object obj)
    {
        if (Vector3.Distance(PlayerClass.instance.selfTransform.position, _selfTrans.position) < 12.0f)
        {
            DefaultSettings(false, false);
        }
    }

    /// <summary>
    /// Each frame, while the zombie is within 10 units of the player and more than 0.4 from its
    /// spawn, keeps steering to the spawn. Once either condition fails, it resumes patrolling
    /// through DefaultSettings(true, false). If something clears isPromenade in the meantime, such
    /// as being hit, the loop exits without resetting.
    /// </summary>
    IEnumerator MoveAwayFromPlayer()
    {
        isPromenade = true;
        while (true)
        {
            if (Vector3.Distance(_selfTrans.position, PlayerClass.instance.selfTransform.position) < 10 && Vector3.Distance(_selfTrans.position, instantiatePoint) > 0.4f)
            {
                _nav.SetDestination(instantiatePoint);
            }
            else
            {
                DefaultSettings(true, false);
                yield break;
            }
            if (!isPromenade)
            {
                yield break;
            }
            yield return null;
        }
    }

    public void SetHealth(int newHealth)
    {
        health = newHealth;
        // Mirrors the value onto a Boxes component when one exists on the same object.
        var _b = GetComponent<Boxes>();
        if(_b != null)
        {
            _b.health = newHealth;
        }
    }

    IEnumerator StartDefault()
    {
        yield return new WaitForSeconds(1.0f);
        // A zombie already killed in its first second is left dead.
        if (!isDie)
        {
            DefaultSettings(isPromenade, true);
        }
    }

    /// <summary>
    /// Wanders to random points within radiusPromenade of startPoint on the x and z axes, keeping
    /// startPoint's height. A new point is chosen when within 0.5 units of the current one, or when
    /// the distance to it did not change since the last frame. The second case catches an agent
    /// that is stuck or cannot reach the point. The loop ends when the zombie dies or leaves
    /// promenade mode.
    /// </summary>
    IEnumerator Promenade()
    {
        Vector3 _vec = new Vector3(Random.Range(-radiusPromenade, radiusPromenade) + startPoint.x, startPoint.y, Random.Range(-radiusPromenade, radiusPromenade) + startPoint.z);
        _nav.SetDestination(_vec);

        float _distance = float.MaxValue;
        while (!isDie && isPromenade)
        {
            float _d = Vector3.Distance(_selfTrans.position, _vec);
            if (Vector3.Distance(_selfTrans.position, _vec) < 0.5f || _d == _distance)
            {
                _vec = new Vector3(Random.Range(-radiusPromenade, radiusPromenade) + startPoint.x, startPoint.y, Random.Range(-radiusPromenade, radiusPromenade) + startPoint.z);
                _nav.SetDestination(_vec);
            }
            _distance = _d;
            yield return null;
        }
    }

    /// <summary>
    /// Waits the given seconds before patrolling and stores the new coroutine in _coroutine.
    /// </summary>
    IEnumerator PromenadeWithPause(float pause)
    {
        yield return new WaitForSeconds(pause);
        _coroutine = StartCoroutine(Promenade());
    }

    /// <summary>
    /// Resets the zombie for patrol (_isProm true) or for chasing. resurect true lets a dead zombie
    /// come back, and StartDefault relies on this. With resurect false, a dead zombie is left
    /// untouched.
    /// </summary>
    public void DefaultSettings(bool _isProm = true, bool resurect = true)
    {
        if (isDie && !resurect)
        {
            return;
        }

        idleSoundTime = Time.time + Random.Range(3f, 7f);

        if (!PlayerClass.instance.arrowToTarget.mobs.Contains(this))
        {
            PlayerClass.instance.arrowToTarget.mobs.Add(this);
        }
        if (instantiatePoint == Vector3.zero)
        {
            instantiatePoint = _selfTrans.position;
        }
        isPromenade = _isProm;
        if (!PlayerClass.instance.isDie)
        {
            // Health is restored only while the player is alive, so a zombie reset after the
            // player dies keeps its wounds.
            health = healthDefault;
        }
        damage = DamageDefault;        

        _nav.enabled = true;
        _nav.speed = speed;
        _nav.isStopped = false;
        drawBlood = false;

        isDie = false;

        GetComponent<Collider>().enabled = true;

        if (isRuner)
        {
            _anim.SetBool("Run", isRuner);
        }
        // Integer Random.Range(1, 5) picks one of Walk1 to Walk4. Runners keep Run set in chase
        // mode, while patrol mode clears it below.
        _anim.SetBool("Walk" + Random.Range(1, 5), true);
        if (isPromenade)
        {
            startPoint = _selfTrans.position;
            _nav.speed = speedPromenade;
            _coroutine = StartCoroutine(Promenade());
            _anim.SetBool("Run", false);
            if (collAgra != null)
            {
                // While patrolling, the aggro trigger turns on unless ignorePlayer is set.
                collAgra.enabled = !ignorePlayer;
            }
        }
        else
        {
            updatePlayerPositionTime = 0;
            isAttack = false;

            if (collAgra != null)
            {
                // In chase mode, the aggro trigger is used only while a start idle animation is
                // still pending. FixedUpdate handles the rest once startIdleAnim is None.
                collAgra.enabled = !ignorePlayer && startIdleAnim != GlobalManager.ZombieStartIdleAnimId.None;
            }
        }

        // Rescales the values just reset above for the current level-up count.
        InitSettings();
    }

    /// <summary>
    /// Switches a living zombie into chase mode. It resets health and damage to the unscaled
    /// defaults (damage still doubled on Hard) and clears the repath timer, so FixedUpdate picks a
    /// destination on its next tick. _isIdle is not read.
    /// </summary>
    public void MoveToPlayer(bool _isIdle)
    {
        if (isDie)
        {
            return;
        }
        isAttack = false;
        isPromenade = false;
        if (isRuner)
        {
            _anim.SetBool("Run", true);
        }

        health = healthDefault;
        damage = DamageDefault;
        _nav.enabled = true;
        updatePlayerPositionTime = 0;
    }

    void Update()
    {
        // Feeds the agent's desired speed to the animator every frame, dead or alive.
        _anim.SetFloat("MoveSpeed", _nav.desiredVelocity.magnitude);
        if (!isDie)
        {
            // Plays a random level idle sound every 3 to 7 seconds while alive.
            if (idleSoundTime < Time.time)
            {
                idleSoundTime = Time.time + Random.Range(3f, 7f);
                if (LevelController.Instance.sndZombieIdle.Length > 0)
                {
                    GameManager.Instance.PlaySound(audioSrc, LevelController.Instance.sndZombieIdle[Random.Range(0, LevelController.Instance.sndZombieIdle.Length)]);
                }
            }

            if (isAttack && !isKamikadze && !isJump)
            {
                // While attacking, turns toward the player at a rate of 10 times deltaTime.
                // Kamikaze and jumping zombies are excluded.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(PlayerClass.instance.selfTransform.transform.position - transform.position), 10 * Time.deltaTime);
            }
        }
        else
        {
            // drawBlood lets the blood pool spawn only once per death. DefaultSettings clears it
            // on reset.
            if (!drawBlood)
            {
                drawBlood = true;
                LevelController.Instance.MakeBloodPool(_selfTrans.position);
            }
        }
    }

    void FixedUpdate()
    {
        // Nothing here runs while patrolling or while a start idle animation is pending. Checks go
        // in priority order: jump attack, then melee, then ranged, then chase.
        if (!isPromenade && startIdleAnim == GlobalManager.ZombieStartIdleAnimId.None)
        {
            if (Vector3.Distance(_selfTrans.position, PlayerClass.instance.selfTransform.position) <= distannceJump && isJumpAttack && !isJump)
            {
                JumpAttack();
                // Returning skips the rest of the tick, so a jump never starts alongside a melee
                // or ranged attack.
                return;
            }                

            if (Vector3.Distance(_selfTrans.position, PlayerClass.instance.selfTransform.position) < meleeAttackDistance && !isAttack && !isRangeAttack && !isKamikadze && !isDie && !isJump)
            {
                // Random.Range(1, 3) picks the Attack1 or Attack2 trigger. isAttack blocks a new
                // attack until StopAttack or the chase branch clears it.
                _anim.SetTrigger("Attack" + Random.Range(1, 3));
                isAttack = true;
                _nav.isStopped = true;
                _selfTrans.LookAt(PlayerClass.instance.selfTransform);

                if (sndAttack != null)
                {
                    GameManager.Instance.PlaySound(audioSrc, sndAttack);
                }
            }
            else if (Vector3.Distance(_selfTrans.position, PlayerClass.instance.selfTransform.position) < distanceAttack && !isAttack && !isKamikadze && isRangeAttack && !isDie && !isJump)
            {
                _anim.SetTrigger("AttackShoot");
                isAttack = true;
                _nav.isStopped = true;
                _selfTrans.LookAt(PlayerClass.instance.selfTransform);

                // Records the player's position at the moment the shot starts.
                currentPositionPlayer = PlayerClass.instance.selfTransform.transform.position;
            }
            else
            {
                // Chasing happens only while the agent is enabled and not stopped. Attacks and hit
                // reactions stop the agent, and jumps disable it.
                if (_nav.enabled && !_nav.isStopped && !isJump)
                {
                    Transform _playerTransform = PlayerClass.instance.selfTransform;
                    Vector3 _playerPosition = _playerTransform.position;
                    // The thresholds 2, 10 and 7 below are in world units.
                    float _playerDistance = Vector3.Distance(_playerPosition, _selfTrans.position);
                    if (_playerDistance > 2)
                    {
                        if (updatePlayerPositionTime < Time.time)
                        {
                            // Repaths every 0.5 s when the player is under 10 units away. Farther
                            // away, a random 0.5 to 1.5 s interval is used.
                            updatePlayerPositionTime = Time.time + ((_playerDistance < 10) ? 0.5f : Random.Range(0.5f, 1.5f));

                            float _abstractTargetDistance = 7f;
                            Vector3 _playerDirection = PlayerClass.instance.GetPlayerMove().GetMoveDir();
                            _playerDirection.y = 0;

                            Vector3 _abstractTargetPosition = _playerPosition + _playerDirection * _abstractTargetDistance;
                            // Non-smart zombies head straight for the player. A smart zombie does
                            // too when a ray from the player along their movement direction hits
                            // anything within 7 units.
                            if (!smartZombie || Physics.RaycastNonAlloc(_playerTransform.position, _playerDirection, raycastHits, _abstractTargetDistance) > 0)
                            {
                                _nav.SetDestination(_playerPosition);
                            }
                            else if (_playerDistance < _abstractTargetDistance)
                            {
                                // When the player is closer than 7 units, the lead shrinks to the
                                // current distance. For example, a player 5 units away moving east
                                // gives a target 5 units east of the player.
                                _abstractTargetPosition = _playerPosition + _playerDirection * _playerDistance;

                                float distance = Vector3.Distance(_abstractTargetPosition, _selfTrans.position);

                                // If the zombie is already within 0.5 units of the predicted
                                // point, it heads for the player instead.
                                if (distance < 0.5f)
                                {
                                    _nav.SetDestination(_playerPosition);
                                }
                                else
                                {
                                    _nav.SetDestination(_abstractTargetPosition);
                                }
                            }
                            else
                            {
                                float distance = Vector3.Distance(_abstractTargetPosition, _selfTrans.position);

                                if (distance < 0.5f)
                                {
                                    _nav.SetDestination(_playerPosition);
                                }
                                else
                                {
                                    _nav.SetDestination(_abstractTargetPosition);
                                }
                            }
                        }
                    }
                    else
                    {
                        _nav.SetDestination(_playerPosition);
                    }                  

                    // Clears isAttack on every chase tick, so the next tick can start a new attack
                    // once in range.
                    isAttack = false;
                }
            }
        }
    }

    public void StartMoveToPlayer()
    {
        isPromenade = false;
        _anim.SetBool("Run", isRuner);
        _nav.speed = speed;
        updatePlayerPositionTime = 0;
        // Clearing startIdleAnim lets FixedUpdate run for jump-attack zombies, since it requires
        // None.
        if (isJumpAttack)
        {
            startIdleAnim = GlobalManager.ZombieStartIdleAnimId.None;
        }
    }

    /// <summary>
    /// Ends an attack. It resumes the agent and hides the shoot point. shootPoint must be assigned
    /// here, even for melee zombies.
    /// </summary>
    public void StopAttack()
    {
        isAttack = false;
        _nav.isStopped = false;        

        shootPoint.gameObject.SetActive(false);
    }

    public void Attack()
    {
        if (isDie)
        {
            return;
        }
        // Ranged zombies fire the pooled bullet from shootPoint at the player's current position.
        // Melee zombies cast a box for the hit instead.
        if (isRangeAttack)
        {
            GameManager.Instance.PlaySound(audioSrc, sndShoot);

            bullet.SetActive(true);
            shootPoint.gameObject.SetActive(true);
            bullet.GetComponent<ZombieBullet>().StartShoot(PlayerClass.instance.selfTransform.transform.position, shootPoint, damage, speedBullet, this);
        }
        else
        {
            RaycastHit _hit;
            int _mask = 1 << 8;
            // Casts a 2x2 box with zero depth (half extents 1, 1, 0) 2 units forward from
            // meleeAttackPoint, against layer 8 only.
            if (Physics.BoxCast(meleeAttackPoint.position, new Vector3(1.0f, 1.0f, 0), meleeAttackPoint.forward, out _hit, meleeAttackPoint.rotation, 2.0f, _mask))
            {
                if (_hit.collider.tag == "Player")
                {
                    damageData.Clear();
                    damageData.Add("Damage", damage);
                    damageData.Add("Direction", _selfTrans.forward);

                    _hit.collider.GetComponent<PlayerClass>().SetDamage(damageData);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        // A kamikaze damages the player on contact and then removes itself through the pool. This
        // path does not call Die, so no kill count or experience is added. Patrolling kamikazes
        // are ignored.
        if (coll.tag == "Player" && isKamikadze && !isPromenade)
        {
            damageData.Clear();
            damageData.Add("Damage", damage);
            damageData.Add("Direction", _selfTrans.forward);

            coll.GetComponent<PlayerClass>().SetDamage(damageData);

            var _boom = Instantiate(explosionPrefab);
            _boom.transform.position = this.transform.position;
            Destroy(_boom, 1.0f);

            LevelController.Instance.PoolDestroyMob(this.gameObject);
            if (trigger != null)
            {
                trigger.mobsPool.Remove(this);
            }
        }
    }

    /// <summary>
    /// Lets the agent move again after a hit reaction stopped it in SetDamage.
    /// </summary>
    public void StopDamage()
    {
        _nav.isStopped = false;
    }

    /// <summary>
    /// Applies incoming damage. The "Damage" value is multiplied by 100 before it is subtracted, so
    /// with health 100, a Damage of 1 brings health to 0 and calls Die. A hit during patrol stops
    /// the patrol coroutine and switches to chasing. Calls arriving once health is at or below zero
    /// are ignored.
    /// </summary>
    public void SetDamage(Dictionary<string, object> data)
    {
        if (health <= 0)
        {
            return;
        }

        if (isPromenade)
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            StartMoveToPlayer();
        }

        GameManager.Instance.PlaySound(audioSrc, sndGetHit);

        DamageType _dt = DamageType.Bullet;

        // Restores normal animator speed, which StopAnimator may have set to zero during the start
        // pose.
        _anim.speed = 1;
        health = health - (int)data["Damage"] * 100;
        // Shows the fraction of unscaled health left. For example, 60 of 100 gives 0.6.
        zombieHealthBar.SetDamageHealthBar((float)health / (float)healthDefault);

        if (_coroutina != null)
        {
            StopCoroutine(_coroutina);
            // Cancels the previous flash so each hit restarts the 1.1-second effect.
            damageEffect.SetActive(false);
        }

        if (data.ContainsKey("DamageType"))
        {
            _dt = (DamageType)data["DamageType"];
        }
        if (data.ContainsKey("Direction"))
        {
            // Points the effect back toward where the hit came from.
            damageEffect.transform.forward = -(Vector3)data["Direction"];
        }
        _coroutina = StartCoroutine(DamageEffect());


        if (health <= 0)
        {
            Die(_dt);
        }
        else
        {
            // Trample zombies do not flinch. Others play Damage1 or Damage2 and stop moving until
            // StopDamage runs.
            if (!isTrample)
            {
                _anim.SetTrigger("Damage" + Random.Range(1, 3));
                _nav.isStopped = true;
                isAttack = false;
            }
        }
    }

    /// <summary>
    /// Places the effect at the zombie's position plus the height offset recorded in Awake, shows
    /// it for 1.1 s, then hides it.
    /// </summary>
    IEnumerator DamageEffect()
    {
        Vector3 pos = _selfTrans.position;
        pos.y = _selfTrans.position.y + damagePositionY;
        damageEffect.transform.position = pos;

        damageEffect.SetActive(true);
        yield return new WaitForSeconds(1.1f);
        damageEffect.SetActive(false);
    }

    /// <summary>
    /// Records the kill, notifies listeners and leaves the target list, then picks one of three
    /// deaths. Zombies with an explosionPrefab blow up and are returned to the pool at once.
    /// Explosion damage with a goreExplosionPrefab spawns gore and removes the body after 0.1 s.
    /// Any other death plays one of Death1 to Death4, disables the agent and collider, and sinks
    /// the body.
    /// </summary>
    void Die(DamageType damageType)
    {
        if (LevelController.Instance != null)
        {
            LevelController.Instance.levelZombieKilled++;
        }

        isDie = true;

        NotificationCenter.postNotification("Моб умер", this);
        if (PlayerClass.instance.arrowToTarget.mobs.Contains(this))
        {
            PlayerClass.instance.arrowToTarget.mobs.Remove(this);
        }

        // Stops a patrol or jump coroutine that would otherwise keep moving the body.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        if (trigger != null)
        {
            trigger.mobsPool.Remove(this);
        }

        if (explosionPrefab != null)
        {
            GameManager.Instance.PlaySound(audioSrc, sndExplosion);

            LevelController.Instance.PoolInstantiateEffect(explosionPrefab, this.transform.position + new Vector3(0, 1, 0), 3.0f);

            LevelController.Instance.PoolDestroyMob(this.gameObject);
        }
        else if(damageType == DamageType.Explosion && goreExplosionPrefab != null)
        {
            GameManager.Instance.PlaySound(audioSrc, sndGoreExplosion);

            LevelController.Instance.PoolInstantiateEffect(goreExplosionPrefab, this.transform.position + new Vector3(0, 1, 0), 3.0f);

            StartCoroutine(RemoveBodyGore());
        }
        else
        {
            if (sndDie.Length > 0)
            {
                GameManager.Instance.PlaySound(audioSrc, sndDie[Random.Range(0, sndDie.Length)]);
            }
            _anim.SetTrigger("Death" + Random.Range(1, 5));
            _nav.enabled = false;
            GetComponent<Collider>().enabled = false;
            isAttack = false;
            StartCoroutine(RemoveBody());
        }

        // Experience is granted on every death path in this method.
        LevelController.Instance.AddExperience((ulong)experience);

        if (LevelController.Instance.gameMode == GameMode.NoTimeToExplain)
        {
            PlayerClass.instance.AddHealth(GlobalManager.GAME_MODE_NO_TIME_TO_EXPLAIN_HEALTH_UP);
        }
    }

    /// <summary>
    /// After 5 seconds, the body sinks by deltaTime each frame until the elapsed time reaches 1
    /// second, which is about 1 unit down. It is then returned to the pool.
    /// </summary>
    IEnumerator RemoveBody()
    {
        yield return new WaitForSeconds(5f);
        float _t = 0;
        while (_t < 1.0f)
        {
            _selfTrans.Translate(0, -Time.deltaTime, 0);
            _t += Time.deltaTime;
            yield return null;
        }
        LevelController.Instance.PoolDestroyMob(gameObject);
    }

    IEnumerator RemoveBodyGore()
    {
        yield return new WaitForSeconds(0.1f);
        LevelController.Instance.PoolDestroyMob(gameObject);
    }

    /// <summary>
    /// Freezes the animator 0.1 s after the start pose begins. The integer is reset to 0 so the
    /// pose does not replay. SetDamage unfreezes it by restoring speed 1.
    /// </summary>
    public void OnStartIdleAnimation()
    {
        if(startIdleAnim != GlobalManager.ZombieStartIdleAnimId.None)
        {
            StartCoroutine(StopAnimator());
        }
        _anim.SetInteger("StartIdleAnim", 0);
    }
    /// <summary>
    /// Ends the start pose and begins chasing. startIdleAnim becomes None, which enables
    /// FixedUpdate's logic.
    /// </summary>
    public void OnEndIdleAnimation()
    {
        StartMoveToPlayer();
        startIdleAnim = GlobalManager.ZombieStartIdleAnimId.None;
    }

    IEnumerator StopAnimator()
    {
        yield return new WaitForSeconds(0.1f);
        _anim.speed = 0;
    }

    /// <summary>
    /// Starts a jump. The agent is disabled and the player's position is recorded, which
    /// JumpAttackCor later uses to set the leap speed. isJump stays true until StopMoveJump.
    /// </summary>
    private void JumpAttack()
    {
        _anim.SetTrigger("JumpAttack");
        isJump = true;
        isAttack = true;
        _nav.enabled = false;
        _selfTrans.LookAt(PlayerClass.instance.selfTransform);
        currentPositionPlayer = PlayerClass.instance.selfTransform.transform.position;
    }

    /// <summary>
    /// Stores the jump coroutine in _coroutine, where AttackJump stops it.
    /// </summary>
    public void StartMoveJump()
    {
        _coroutine = StartCoroutine(JumpAttackCor());
    }

    public void StopMoveJump()
    {
        _nav.enabled = true;
        isAttack = false;
        isJump = false;
    }

    /// <summary>
    /// Casts a sphere of radius 2 from 10 units below the zombie upward for 20 units against layer
    /// 8, which covers 10 units above and below. A player hit takes damageJump. The landing then
    /// shows cracks and ends the forward leap.
    /// </summary>
    public void AttackJump()
    {
        RaycastHit _hit;
        int _mask = 1 << 8;
        if (Physics.SphereCast(new Vector3(_selfTrans.position.x, _selfTrans.position.y - 10.0f, _selfTrans.position.z), 2.0f, _selfTrans.up, out _hit, 20.0f, _mask))
        {
            if (_hit.collider.tag == "Player")
            {
                damageData.Clear();
                damageData.Add("Damage", damageJump);
                damageData.Add("Direction", _selfTrans.forward);

                _hit.collider.GetComponent<PlayerClass>().SetDamage(damageData);
            }
        }

        StartCoroutine(CracksEffect());
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
    }

    /// <summary>
    /// Moves forward at a speed that covers the distance to the recorded player position in 1.15 s.
    /// For example, 4.6 units gives 4 units per second. The loop never ends by itself; it keeps
    /// moving until AttackJump stops it through _coroutine.
    /// </summary>
    IEnumerator JumpAttackCor()
    {
        float _t = 1.15f;
        float _speed = Vector3.Distance(_selfTrans.position, currentPositionPlayer) / _t;
        while (true)
        {
            _selfTrans.Translate(Vector3.forward * _speed * Time.deltaTime);
            _t -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Shows the cracks for one second and plays the attack sound. cracksEffect must be assigned
    /// for jump attackers.
    /// </summary>
    IEnumerator CracksEffect()
    {
        cracksEffect.SetActive(true);
        GameManager.Instance.PlaySound(audioSrc, sndAttack);
        yield return new WaitForSeconds(1.0f);
        cracksEffect.SetActive(false);
    }
}
