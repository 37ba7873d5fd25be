using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's health with its HUD bar, death and resurrection, the worn clothes and the held
/// weapon read from the saves, and the game-mode rules that hurt the player.
/// </summary>
public class PlayerClass : MonoBehaviour
{
	public static PlayerClass instance;

	[HideInInspector]
	public Transform selfTransform;
	[HideInInspector]
	public Transform bodyTrans;
	[HideInInspector]
	public Animator animator;
	[HideInInspector]
	public ArrowToTarget arrowToTarget;

	public ObscuredInt health = 100;
	public ObscuredInt healthMax = 100;
	[HideInInspector]
	public bool isDie;

	public Image healthBar; //Полоска здоровья на экране
	public Text healthText;

	public GameObject[] clothes; //Модели одежды, названы как предметы
	public AudioClip sndBeep;
	public GameObject explosionPrefab;

	private AudioSource audioSrc;
	private PlayerMove _playerMove;
	private PlayerShoot _playerShoot;
	private Weapon[] weapons; //Оружие в руке, названо как предметы
	private float noTimeToExplainTime;
	private Dictionary<string, object> damageData = new Dictionary<string, object>();

	// Save keys of the worn clothes, each "name_count".
	private static string[] clothSlots = { "Head", "Body", "Legs", "Foot" };

	void Awake()
	{
		instance = this;
		selfTransform = transform;
		animator = GetComponent<Animator>();
		audioSrc = GetComponent<AudioSource>();
		_playerMove = GetComponent<PlayerMove>();
		_playerShoot = GetComponent<PlayerShoot>();
		bodyTrans = _playerMove.BodyTrans;
		arrowToTarget = GetComponentInChildren<ArrowToTarget>(true);
		weapons = GetComponentsInChildren<Weapon>(true);
	}

	void Start()
	{
		// Inventory saves in its own callback, added in its Awake, so it runs before this one.
		NotificationCenter.addCallback("Закрыли инвентарь", LoadEquipment);
		NotificationCenter.addCallback("Выбрали модификатор", SelectModifier);
		StartCoroutine(LoadEquipmentAfterStart());
	}

	void OnDestroy()
	{
		NotificationCenter.removeCallback("Закрыли инвентарь", LoadEquipment);
		NotificationCenter.removeCallback("Выбрали модификатор", SelectModifier);
	}

	/// <summary>
	/// Waits one frame, so PlayerShoot and Inventory have run their Start (armor added to healthMax).
	/// </summary>
	IEnumerator LoadEquipmentAfterStart()
	{
		yield return null;
		LoadEquipment(null);
	}

	void Update()
	{
		// NoTimeToExplain: every GAME_MODE_NO_TIME_TO_EXPLAIN_TIME seconds of play cost health.
		if (LevelController.Instance.gameMode == GameMode.NoTimeToExplain && !isDie)
		{
			if (noTimeToExplainTime == 0)
			{
				noTimeToExplainTime = Time.time + GlobalManager.GAME_MODE_NO_TIME_TO_EXPLAIN_TIME;
			}
			else if (noTimeToExplainTime <= Time.time)
			{
				noTimeToExplainTime = Time.time + GlobalManager.GAME_MODE_NO_TIME_TO_EXPLAIN_TIME;
				damageData.Clear();
				damageData.Add("Damage", (int)GlobalManager.GAME_MODE_NO_TIME_TO_EXPLAIN_DAMAGE);
				damageData.Add("Direction", Vector3.up);
				SetDamage(damageData);
			}
		}
	}

	/// <summary>
	/// Takes "Damage" off health; at 0 the player dies and the loose window opens.
	/// </summary>
	public void SetDamage(Dictionary<string, object> data)
	{
		if (isDie)
			return;

		health = health - (int)data["Damage"];
		if (health < 0)
			health = 0;
		UpdateHealthBar();

		if (health == 0)
		{
			isDie = true;
			animator.SetTrigger("Death");
			NotificationCenter.postNotification("Игрок умер", this);
			LevelController.Instance.OnLoose();
		}
	}

	/// <summary>
	/// Animation event at the end of the "Resurrect" clip: full health, and the mobs come back.
	/// </summary>
	public void OnResurrectAnimationEnd()
	{
		health = healthMax;
		isDie = false;
		noTimeToExplainTime = 0;
		UpdateHealthBar();
		NotificationCenter.postNotification("Игрок ожил", this);
	}

	public void AddHealth(int count)
	{
		if (isDie)
			return;

		health = health + count;
		if (health > healthMax)
			health = healthMax;
		UpdateHealthBar();
	}

	public void UpdateHealthBar()
	{
		if (healthBar != null)
			healthBar.fillAmount = (float)health / (float)healthMax;
		if (healthText != null)
			healthText.text = health.ToString();
	}

	public bool IsDead()
	{
		return isDie;
	}

	public float GetMoveSpeed()
	{
		return _playerMove.GetMoveDir().magnitude * _playerMove.speed;
	}

	public AudioSource GetAudioSource()
	{
		return audioSrc;
	}

	public PlayerMove GetPlayerMove()
	{
		return _playerMove;
	}

	public PlayerShoot GetPlayerShoot()
	{
		return _playerShoot;
	}

	/// <summary>
	/// Idle pose with bare hands.
	/// </summary>
	public void SetCombatIdleAnimation()
	{
		animator.SetInteger("ActionId", (int)GlobalManager.AnimActionId.BoxingIdle);
	}

	/// <summary>
	/// Shows or hides the cloth model named like the item.
	/// </summary>
	public void EnableCloth(string name, bool on)
	{
		for (int i = 0; i < clothes.Length; i++)
		{
			if (clothes[i].name == name)
				clothes[i].SetActive(on);
		}
	}

	/// <summary>
	/// Puts away the held weapon and takes out the one named like the item; null leaves bare hands.
	/// </summary>
	public void RemoveWeapon(Item item)
	{
		Weapon weapon = null;
		for (int i = 0; i < weapons.Length; i++)
		{
			bool isThis = item != null && weapons[i].gameObject.name == item.gameObject.name;
			weapons[i].gameObject.SetActive(isThis);
			if (isThis)
				weapon = weapons[i];
		}

		// Init fills weapon.item, so each weapon is set up only the first time it is taken out.
		if (weapon != null && weapon.item == null)
			weapon.Init();

		_playerShoot.SetCurrentWeapon(weapon);
		if (weapon != null)
			animator.SetInteger("ActionId", (int)weapon.item.animIdleId);
	}

	/// <summary>
	/// Dresses the player and arms him from the saves "Head", "Body", "Legs", "Foot" and "Weapon".
	/// </summary>
	void LoadEquipment(object obj)
	{
		for (int i = 0; i < clothes.Length; i++)
		{
			clothes[i].SetActive(false);
		}
		for (int i = 0; i < clothSlots.Length; i++)
		{
			if (ObscuredPrefs.HasKey(clothSlots[i]))
				EnableCloth(ObscuredPrefs.GetString(clothSlots[i]).Split('_')[0], true);
		}

		Item weaponItem = null;
		if (ObscuredPrefs.HasKey("Weapon"))
		{
			GameObject go = Resources.Load("Prefabs/" + ObscuredPrefs.GetString("Weapon").Split('_')[0]) as GameObject;
			if (go != null)
				weaponItem = go.GetComponent<Item>();
		}
		RemoveWeapon(weaponItem);

		UpdateHealthBar();
	}

	void SelectModifier(object obj)
	{
		// AtDeath has just lowered healthMax; NoTimeToExplain counts from the choice.
		noTimeToExplainTime = 0;
		UpdateHealthBar();
	}

	/// <summary>
	/// BlowIt countdown tick.
	/// </summary>
	public void PlayBeep()
	{
		GameManager.Instance.PlaySound(audioSrc, sndBeep);
	}

	/// <summary>
	/// BlowIt: the player blows up and dies.
	/// </summary>
	public void Explosion()
	{
		if (isDie)
			return;

		GameObject _boom = Instantiate(explosionPrefab);
		_boom.transform.position = selfTransform.position;
		Destroy(_boom, 3.0f);

		damageData.Clear();
		damageData.Add("Damage", (int)health);
		damageData.Add("Direction", Vector3.up);
		SetDamage(damageData);
	}
}
