/*
 * Holds game-wide enums and balance constants that other code reads statically, together with
 * category helpers. A persistent instance is exposed through the static field.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GlobalManager : MonoBehaviour {
	
	public static GlobalManager instance = null;
	
	//NPC	
	public enum MobsType {Default, Zombie1, Zombie2, Zombie3, Zombie4, Zombie5, Zombie6, ZombieBig1, ZombieBig2, ZombieFast1, ZombieFast2, ZombieFat, ZombieSlow1, ZombieSlow2}
	public enum ZombieStartIdleAnimId{None, StandUp, StandUp2, StandUp3}
	public enum AnimActionId{None, RiffleIdle, PistolIdle, MeleeIdle1, MeleeAttack1, MeleeAttack2, MeleeAttack3, RiffleAttack, PistolAttack, Punch, BoxingIdle}
	
	/// <summary>
	/// Anti-cheat wrapped values that other code reads as shared balance numbers.
	/// </summary>
	public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt PUNCH_DAMAGE = 3;
	public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GAME_MODE_AT_DEATH_HEALTH = 11;
	public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GAME_MODE_NO_MEDICINE_ADD_HEALTH = 10;
	
	public static CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat GAME_MODE_NO_TIME_TO_EXPLAIN_TIME = 2;
	public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GAME_MODE_NO_TIME_TO_EXPLAIN_DAMAGE = 1; //not *10!!!
	public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GAME_MODE_NO_TIME_TO_EXPLAIN_HEALTH_UP = 5;

	//QUESTS
	public enum Kit{Zombielgin, FirstKitMediumItem, FirstKitBigItem};
	public enum QuestType	{KillMobType, KillMobName, GoToPoint, ItemType, ItemName, RescueSurvivor};
	
	
	//ITEMS
	
	public enum ItemsType {Default, bulletDefault, kitFirst,kitSecond, kitThree, Item, Pistol, Petrol}
	
	public enum ItemQuestType{Fuel, Supplies, Backpack, GUNZ, Radio, Key, Booze}
	
	//EFFECT	
	public enum EffectType { effect1, effect2, effect3, }
	
	void Awake(){
		// Each Awake overwrites the static reference, so the most recently woken copy wins.
		instance = this;
		DontDestroyOnLoad(this);
	}

	public static bool IsClothesCategory(Category category)
	{
		// Four of the inventory categories count as clothes; every other category returns false.
		return category == Category.Body || category == Category.Foot || category == Category.Head || category == Category.Legs;
	}
	
	public static bool IsStackableCategory(Category category)
	{
		// Bullets, first-aid kits and loot boxes stack; every other category returns false.
		return category == Category.Bullet || category == Category.FirstAidKit || category == Category.LootBox;
	}

	/// <summary>
	/// Members get consecutive integer values in declaration order, so inserting one shifts every
	/// later value.
	/// </summary>
	public enum QuestName
	{
		quest1, quest2, quest3, quest4, quest5, quest6, quest7, quest8, quest9, quest10, def0,
		def1, def2, def3, def4, def5, 
		farm1, farm2, farm3, farm4, farm5, farm6, farm7, farm8, farm9, farm10, farm11,
		farm12, farm13, farm14, farm15, farm16, farm17, farm18, farm19, farm20, 
		additional,
		quest1_1,
		quest2_1
	}
}
