/*
 * Turns fire input into ranged shots, melee swings or punches for the player, and keeps the ammo
 * and grenade counts in ObscuredPrefs. Update checks input every frame and calls Shoot, which
 * enforces a cooldown through shootTime. Ranged shots go to the equipped Weapon. Melee and unarmed
 * attacks go through Kick, which turns toward a nearby mob, starts the attack animation and
 * freezes movement. Animation events then call OnMeleeAttackHit to deal the damage and
 * OnMeleeAnimationEnd to restore movement. Bullet and grenade counts are reread from prefs on each
 * change, so the UI labels follow the stored values.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerShoot : MonoBehaviour
{

	/// <summary>
	/// Earliest Time.time at which the next attack may start; Shoot only acts once the clock has
	/// passed it.
	/// </summary>
	private float shootTime;
    /// <summary>
    /// Mob chosen by ScanNearMob for Kick to face. It is cleared when its object is deactivated or
    /// Reset is called.
    /// </summary>
    private Transform _targetNearMob;
    private Transform _selfTrans;
	
	/// <summary>
	/// Null means unarmed: attacks become punches on a fixed one-second cooldown.
	/// </summary>
	[HideInInspector]
	public Weapon currentWeapon;
	
	private Animator animator;
	public Transform pointThrowGrenade;
	public GameObject grenadePrefab;
	private PlayerMove _playerMove;
	private PlayerClass _player;
	
	public Text countGrenade;
	public GameObject bulletPrefab;
	/// <summary>
	/// Supplies the mob target handed to each thrown grenade.
	/// </summary>
	PlayerScannerObjects scanerObject;
	
	/// <summary>
	/// Mirrors the "Bullet" pref; SetBullet overwrites it from storage before applying any change.
	/// </summary>
	public int countBullet = 100;
	
	public Text bulletText;
	public Image gunImage;
	public Sprite defaultGunImage;
	public AudioClip sndEmpty;
	
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		// A change of zero only loads the stored counts and refreshes both labels.
		SetBullet(0);
		AddGrenadeAmmo(0);
		
		_selfTrans = transform;
		_playerMove = GetComponent<PlayerMove>();
        _player = GetComponent<PlayerClass>();
        scanerObject = GetComponentInChildren<PlayerScannerObjects>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Dead players neither fire nor update their target.
		if (_player.IsDead())
			return;

        // A pooled or killed mob can be deactivated while still referenced; dropping it makes the
        // next scan pick a fresh target.
        if(_targetNearMob != null && !_targetNearMob.gameObject.activeSelf)
        {
            _targetNearMob = null;
        }

		// A timeScale of zero (paused) and disabled input both block firing.
		if(Time.timeScale > 0 && !_playerMove.IsInputDisabled())
		{			
			// Fires on a positive Fire axis, the Space key, or any nonzero twin-stick fire axis in
			// either direction.
			if (CnControls.CnInputManager.GetAxis("Fire") > 0 || Input.GetKey(KeyCode.Space) || CnControls.CnInputManager.GetAxis("Horizontal Fire") != 0 || CnControls.CnInputManager.GetAxis("Vertical Fire") != 0) 
		 		Shoot();
		}
	}
	
	void Shoot()
	{		
		// Cooldown gate: with rateOfFire 4 the next shot is allowed 0.25 seconds later.
		if(shootTime < Time.time)	 //Check for next fire
		{
			if (currentWeapon == null)
			{
				shootTime = Time.time + 1f;
				Kick();
				return;
			}
			
			if(currentWeapon.item.bulletType == Item.BulletType.Melee)
			{
				// Melee attacks use no ammo; only the animation is started here, and damage comes
				// later from OnMeleeAttackHit.
				shootTime = Time.time + 1f/currentWeapon.item.rateOfFire;				
				Kick();
			}
			else if(countBullet > 0 || currentWeapon.item.infiniteAmmo)
			{
				currentWeapon.Shoot(_playerMove.BodyTrans.position, _playerMove.BodyTrans.forward, currentWeapon.item.bulletSpeed, currentWeapon.item.damage, currentWeapon.item.range, currentWeapon.item.shootingThrough, currentWeapon.item.rateOfFire);
				shootTime = Time.time + 1f/currentWeapon.item.rateOfFire;
				
				if(!currentWeapon.item.infiniteAmmo)
				{
					// Subtracts numberBulletPerShot from the stored total, clamped at zero.
					SetBullet(currentWeapon.item.numberBulletPerShot);
				}
			}
			else //empty bullet
			{
				// No cooldown is set on an empty gun, so this runs every frame while fire is held.
				// The isPlaying check keeps the click from restarting each frame.
				if(!currentWeapon.audioSrc.isPlaying)
					GameManager.Instance.PlaySound(currentWeapon.audioSrc, sndEmpty);
			}
		}
	}

    void Kick()
    {
        ScanNearMob();
        if (_targetNearMob != null)
        {
            // Snaps the body to face the target before the swing, so the melee hit box points at
            // it.
            _playerMove.BodyTrans.LookAt(_targetNearMob.position);
        }

		if (currentWeapon == null)
		{
			animator.SetInteger("ActionId", (int)GlobalManager.AnimActionId.Punch);
		}
		else
		{
			animator.SetInteger("ActionId", (int)currentWeapon.item.animAttackId);
		}

		// Layer 1 is muted during the attack and restored to full weight in OnMeleeAnimationEnd.
		// Movement follows the same pairing.
		animator.SetLayerWeight(1, 0f);
        _playerMove.DisableMovement(true);
    }
	
	public void OnResetAnimationEventToIdle()
	{													
		if (currentWeapon == null)
		{
			_player.SetCombatIdleAnimation();
		}
		else
		{
			animator.SetInteger("ActionId", (int)currentWeapon.item.animIdleId);
		}
	}

    public void OnMeleeAnimationEnd()
    {
        _playerMove.DisableMovement(false);
        animator.SetLayerWeight(1, 1f);
    }
	
	public void OnMeleeAttackHit()
    {
		if(currentWeapon != null)
		{
			// The weapon deals its own item damage over 1.5 units; a punch uses PUNCH_DAMAGE over
			// 2 units.
			currentWeapon.MeleeHit(_playerMove.BodyTrans);
		}
		else
		{
			GameManager.Instance.PlaySound(_player.GetAudioSource(), LevelController.Instance.sndMeleeHit);
			LevelController.Instance.MakeMeleeHit(GlobalManager.PUNCH_DAMAGE, _playerMove.BodyTrans, 2f, gameObject);	
		}
    }

    void ScanNearMob()
    {
        // Sweeps a sphere of radius 1 when unarmed or melee and radius 2 otherwise, 2 units along
        // the up axis. It checks all layers and ignores triggers.
        RaycastHit[] hits = Physics.SphereCastAll(_selfTrans.position, currentWeapon == null || currentWeapon.item.bulletType == Item.BulletType.Melee ? 1f : 2f, _selfTrans.up, 2f, ~0, QueryTriggerInteraction.Ignore);
        // With no live target, the first mob-tagged collider in the hit array becomes the target.
        if (_targetNearMob == null || !_targetNearMob.gameObject.activeSelf)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.tag == GameManager.TAG_MOB)
                {
                    _targetNearMob = hits[i].collider.transform;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.transform == _targetNearMob)
                {
                    break;
                }
            }

            // Replaces the target with the first mob-tagged hit. The target becomes null if no mob
            // is hit, and stays unchanged only when the sweep hits nothing.
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.tag == GameManager.TAG_MOB)
                {
                    _targetNearMob = hits[i].collider.transform;
                    break;
                }
                else
                {
                    _targetNearMob = null;
                }
            }
        }
    }
	
	public void SetBullet(int count)
	{
		// With 10 stored, SetBullet(3) gives 7 and AddBulletAmmo(5) gives 15. The label turns red
		// at zero.
		countBullet = ObscuredPrefs.GetInt("Bullet");
		
		countBullet -= count;
		if(countBullet < 0)
			countBullet = 0;
		
		if(countBullet == 0)
		{
			bulletText.color = Color.red;			
		}else
		{
			bulletText.color = Color.yellow;	
		}
		bulletText.text = countBullet.ToString();
		
		ObscuredPrefs.SetInt("Bullet", countBullet);
		ObscuredPrefs.Save();
	}
	
	public void SetCurrentWeapon(Weapon weapon)
	{
		currentWeapon = weapon;
		
		if (currentWeapon == null)
		{
			_player.SetCombatIdleAnimation();
		}
	}
	
	public void AddBulletAmmo(int count)
	{
		// A negated count makes the subtraction in SetBullet add ammo.
		SetBullet(-count);
	}

	/// <summary>
	/// Adds to the "Grenade_N" stack in the 12 inventory slots (the first free slot when there is
	/// none); 0 only refreshes the label.
	/// </summary>
	public void AddGrenadeAmmo(int count)
	{
		// Slot entries are stored as "Name_count". If several slots hold grenades, the last one
		// wins; the first empty slot is the fallback.
		int slot = -1, free = -1, have = 0;
		for(int i=0;i<12;i++)
		{
			if(!ObscuredPrefs.HasKey("item"+i))
			{
				if(free < 0) free = i;
				continue;
			}
			string[] m_data = ObscuredPrefs.GetString("item"+i).Split(new char[]{'_'});
			if(m_data[0] == "Grenade")
			{
				slot = i;
				have = int.Parse(m_data[1]);
			}
		}
		if(slot < 0) slot = free;
		// When all 12 slots are taken and none holds grenades, nothing is saved and the label
		// shows 0.
		if(count > 0 && slot >= 0)
		{
			have += count;
			ObscuredPrefs.SetString("item"+slot, "Grenade_"+have);
			ObscuredPrefs.Save();
		}
		countGrenade.text = have.ToString();
	}
	
	public void Reset()
	{
		_targetNearMob = null;
	}
	
	public string GetCurrentWeaponId()
	{
		if (currentWeapon == null)
		{
			return "None";
		}
		
		if (currentWeapon.item == null)
		{
			return "Unknown";
		}

		return currentWeapon.item.name;
	}

	public void ThrowGrenade()
	{
		// The label text serves as the grenade count gate, so it must stay in step with the stored
		// slot.
		if(countGrenade.text == "0")
			return;
		
		int iConteinerGrenade = 0;
		
		string[] m_data = {"0","0"};
		
		for(int i=0;i<12;i++)
		{
			if(ObscuredPrefs.HasKey("item"+i))
			{
				string[] data = ObscuredPrefs.GetString("item"+i).Split(new char[]{'_'});
				
				if(data[0] == "Grenade")
				{
					iConteinerGrenade = i;
					m_data = data;
				}
			}
		}
		
		GameObject newGrenade = Instantiate(grenadePrefab);		
		newGrenade.transform.position = pointThrowGrenade.position;
		// The spawned grenade is aimed at whatever mob the scanner currently holds.
		newGrenade.GetComponent<Grenade>().ActivateGrenade(scanerObject._mobTarget);	
		
		// A stack of 3 becomes "Grenade_2". A stack of 1 is removed entirely, which frees the slot
		// for AddGrenadeAmmo.
		if(int.Parse(m_data[1]) > 1)
		{
			ObscuredPrefs.SetString("item"+iConteinerGrenade,m_data[0]+"_"+(int.Parse(m_data[1])-1));
			countGrenade.text = (int.Parse(countGrenade.text)-1).ToString();
		}
		else
		{
			ObscuredPrefs.DeleteKey("item"+iConteinerGrenade);
			countGrenade.text = "0";
		}
	}
}
