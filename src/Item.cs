using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Item : MonoBehaviour
{

	/// <summary>
	/// Hides Object.name; set from the GameObject name in Start, and used as the Prefabs/ resource
	/// key when saving.
	/// </summary>
	public new string name = "None";//См в Prefab/

	public Category category;//Категория вещи
	public Sprite spriteItem;

	public int armor;//Если вещь это одежда, то, у неё есть броня

	public string title = "Name";
	public string desc1 = "Dmg: 0";
	public string desc2 = "Attack Speed: 0";

	public int damage;

	public float range = 40;

	public int numberBulletPerShot = 1;
	public int burstBulletCount = 1;

	public float rateOfFire;
	
	public float bulletSpeed = 50.0f;
	
	public int price = 10;

	public bool isUsed;//Можно ли использовать предмет

	public float spreadAngle;

	public GlobalManager.AnimActionId animIdleId = GlobalManager.AnimActionId.RiffleIdle;
	public GlobalManager.AnimActionId animAttackId = GlobalManager.AnimActionId.RiffleAttack;

	public int gemPrice;

	public ObscuredBool infiniteAmmo = false;

	public ObscuredBool shootingThrough = false;
	public GlobalManager.ItemQuestType itemQuestType;
	public BulletType bulletType;
	/// <summary>
	/// A carried cell holds its own copy of the prefab's Item, so SetCount there changes that cell's
	/// count only.
	/// </summary>
	int count = 1;                  // Количество вещей (нескладываемых будет браться значение из префаба)
	
	public int addHealth;

	void Start()
	{	
		name = this.gameObject.name;
	}// Start ()

	/// <summary>
	/// Only first-aid kits and loot boxes become usable; it never sets isUsed back to false.
	/// </summary>
	public void CheckUsed()
	{

		if (category == Category.FirstAidKit || category == Category.LootBox)
		{
			isUsed = true;
		}

	}//CheckUsed();

	public void AddItem()
	{
		count++;
	}//AddItem

	public int GetCount()
	{
		return count;
	}//GetCount

	public void SetCount(int count)
	{
		this.count = count;

	}//SetCount

	public string GetDesc2()
	{
		if (category == Category.FirstAidKit)
			return string.Format(Localization.Get(desc2), addHealth);
		else
			return Localization.Get(desc2);
	}

	public enum BulletType { StandartBullet, Rocket, Melee }

}//Class
