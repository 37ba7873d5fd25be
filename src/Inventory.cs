/*
 * Runs the inventory screen: a grid of carried cells and a set of worn-slot cells whose contents
 * are mirrored in ObscuredPrefs as "name_count" strings, keyed by cell name for the grid ("item0",
 * "item1", ...) and by category name for worn slots. Awake names the grid cells and subscribes to
 * the close notification, and Start finds each worn slot and sets max health from the armor of
 * clothing already worn. A cell click stores activeCell, which UsePush, DropPush and YesDrop then
 * act on, and putting clothes on or taking them off rescales current health to the new maximum.
 * SaveChanged writes the cells back, while AddItem and the loot-box path write prefs directly, so
 * cells show those changes only when they load again from prefs.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class Inventory : MonoBehaviour
{

	//Система инвентаря
	public Text useButton;//Текст соответствующий предметам
	/// <summary>
	/// Null until the first click; UsePush and DropPush return early while it is null.
	/// </summary>
	private Button activeCell = null;//В зависимости от текущей кнопки будет
	//Меняться текст на текст соответствующий типу вещей

	public GameObject panelItem12;//Ячейки для вещей
	public GameObject panelBody;//Ячейки для одежды
	public GameObject panelDrop;//Панель с выбором "Да" и "Нет"
	/// <summary>
	/// Carried cells in child order; after Awake, cell i is named "item" + i, and that name is also
	/// its prefs key.
	/// </summary>
	ItemCell[] itemsCell;
	/// <summary>
	/// Worn-slot cells, filled in Start; each saves under the category name of what it holds.
	/// </summary>
	ItemCell[] itemsBodyCell;

	//Для переключения каждой ячейки в отдельности
	[HideInInspector]
	public ItemCell Weapon;
	[HideInInspector]
	public ItemCell Head;
	[HideInInspector]
	public ItemCell Body;
	[HideInInspector]
	public ItemCell Legs;
	[HideInInspector]
	public ItemCell Foot;
	[HideInInspector]
	public ItemCell Bullet;


	public Image healthBar;
	public Text health;
	public Text healthMax;

	//Для описания предметов
	public GameObject descriptionPanel;
	[HideInInspector]
	public Text titleText;
	[HideInInspector]
	public Text descText1;
	[HideInInspector]
	public Text descText2;

	public Image energyBar;
	public Text energyText;

	/// <summary>
	/// By the code below, index 0 is shown behind a filled worn slot, 1 to 4 behind an emptied
	/// Body, Foot, Head and Legs slot, and 5 behind an emptied weapon slot.
	/// </summary>
	public Sprite[] imagesBG;//Спрайты HeadBG,BodyBG,FootBG,LegsBG,WeaponBG

	/// <summary>
	/// Holds the prefab loaded by the last LoadPref call.
	/// </summary>
	GameObject go;
	PlayerClass playerClass;

	public Text bulletText;

	/// <summary>
	/// Renames the grid cells so each name equals its prefs key, which SaveChanged, GetFreeSlot and
	/// the cells' own loading all rely on.
	/// </summary>
	void Awake()
	{
		//Инициализируем ячейки для вещей
		itemsCell = panelItem12.GetComponentsInChildren<ItemCell>();

		for (int i = 0; i < itemsCell.Length; i++)
		{
			// Example: the third child cell becomes "item2".
			itemsCell[i].name = "item" + i;
		}

		playerClass = FindObjectOfType<PlayerClass>();

		//Подписываемся на событие, чтобы сохранить инвентарь при закрытие окна
		NotificationCenter.addCallback("Закрыли инвентарь", Close);

	}//Awake ()
	void Start()
	{
		//Инициализируем ячейки для одежды
		itemsBodyCell = panelBody.GetComponentsInChildren<ItemCell>();

		for (int i = 0; i < itemsBodyCell.Length; i++)
		{
			// The checks are independent, so if two slots share a category, the later one in child
			// order is the one kept.
			if (itemsBodyCell[i].category == Category.Weapon)
				Weapon = itemsBodyCell[i];
			if (itemsBodyCell[i].category == Category.Head)
				Head = itemsBodyCell[i];
			if (itemsBodyCell[i].category == Category.Body)
				Body = itemsBodyCell[i];
			if (itemsBodyCell[i].category == Category.Legs)
				Legs = itemsBodyCell[i];
			if (itemsBodyCell[i].category == Category.Foot)
				Foot = itemsBodyCell[i];
			if (itemsBodyCell[i].category == Category.Bullet)
				Bullet = itemsBodyCell[i];
			// A slot that already holds an item gets the filled background, index 0.
			if (itemsBodyCell[i].item != null)
				itemsBodyCell[i].imageBGpic.sprite = imagesBG[0];
		}

		//Инициализируем текстовые поля для описания предметов
		Text[] texts = descriptionPanel.GetComponentsInChildren<Text>(true);

		// Needs at least three Text children under the description panel, taken in hierarchy order
		// with inactive ones included.
		titleText = texts[0];
		descText1 = texts[1];
		descText2 = texts[2];

		//Устанавливаем значения для отбражения здоровья
		SetMaxHealth(playerClass.health);

		//По умолчанию у главного героя есть одежда
		for (int i = 0; i < itemsBodyCell.Length; i++)
		{
			if (itemsBodyCell[i].item != null)
			{
				if (itemsBodyCell[i].item.category == Category.Body || itemsBodyCell[i].item.category == Category.Foot ||
					itemsBodyCell[i].item.category == Category.Head || itemsBodyCell[i].item.category == Category.Legs)
				{
					// Each worn clothing piece adds its armor to the running maximum; e.g. a base
					// of 100 with head armor 10 and body armor 20 gives 130, unless AtDeath mode
					// forces its fixed value.
					SetMaxHealth(playerClass.healthMax + itemsBodyCell[i].item.armor);
				}
			}
		}

		// SetMaxHealth only ever clamps health down, so this line is what fills health up to the
		// armored maximum.
		playerClass.health = playerClass.healthMax;

		// Disable panel
		panelDrop.SetActive(false);

	}//Start ()

	/// <summary>
	/// Expects a "name_count" string under the key; e.g. "X_3" loads Prefabs/X and sets the copy's
	/// count to 3.
	/// </summary>
	public void LoadPref(string name, ref Item it)
	{
		string[] characteristicItem = ObscuredPrefs.GetString(name).Split('_');

		go = Resources.Load("Prefabs/" + characteristicItem[0]) as GameObject;
		// The caller gets an inactive copy of the prefab's Item, so the count is not shared.
		it = Instantiate(go.GetComponent<Item>());
		it.gameObject.SetActive(false);
		it.SetCount(int.Parse(characteristicItem[1]));

	}//LoadPref ()

	/// <summary>
	/// Filled grid cells save under "item" + index and filled worn slots under their item's
	/// category; an empty cell deletes its key, so prefs end up matching the cells.
	/// </summary>
	public void SaveChanged()
	{

		for (int i = 0; i < itemsCell.Length; i++)
		{

			if (itemsCell[i].item != null)
			{
				ObscuredPrefs.SetString("item" + i, itemsCell[i].item.name + "_" + itemsCell[i].item.GetCount());
			}
			else
			{
				ObscuredPrefs.DeleteKey("item" + i);
			}

		}//For

		for (int i = 0; i < itemsBodyCell.Length; i++)
		{

			if (itemsBodyCell[i].item != null)
			{
				ObscuredPrefs.SetString(itemsBodyCell[i].item.category.ToString(), itemsBodyCell[i].item.name + "_" + itemsBodyCell[i].item.GetCount());
			}
			else
			{
				ObscuredPrefs.DeleteKey(itemsBodyCell[i].category.ToString());
			}

		}//For

		// Flushes all the writes above in one go.
		ObscuredPrefs.Save();

	}//SaveChanged

	public void CellPush(Button _cell)
	{
		GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[4]);

		if (activeCell != null)
		{
			activeCell.GetComponent<ItemCell>().ActiveCell(false);
		}

		_cell.GetComponent<ItemCell>().ActiveCell(true);
		activeCell = _cell;

		ItemCell _itemCell = activeCell.GetComponent<ItemCell>();

		// Any cell that is not an Item cell is a worn slot, so the button reads "remove"; the
		// button tag set here is what UsePush later reads to choose between putting on and taking
		// off.
		if (_itemCell.category != Category.Item)
		{
			useButton.tag = GameManager.TAG_UNTAGGED; //Написать снять
			useButton.text = Localization.Get("remove");
		}
		else
		{ //Использовать или Одеть
			useButton.tag = GameManager.TAG_UIInUse;
			// Medkits and weapons share one label key; cells with no item fall to the plain "use"
			// label.
			if (_itemCell.item != null && (_itemCell.item.category == Category.FirstAidKit || _itemCell.item.category == Category.Weapon))
				useButton.text = Localization.Get("use_aid");
			else if (_itemCell.item != null && _itemCell.item.category == Category.LootBox)
				useButton.text = Localization.Get("open");
			else
				useButton.text = Localization.Get("use");
		}

		//Отображение описания предмета
		if (_itemCell.item != null)
		{
			descriptionPanel.SetActive(true);

			titleText.text = Localization.Get(_itemCell.item.title);

			// Weapons show damage and rate of fire, clothing shows armor only, and anything else
			// shows its localized descriptions.
			if (_itemCell.item.category == Category.Weapon)
			{
				descText1.text = Localization.Get("damage_stat") + ": " + _itemCell.item.damage;
				descText2.text = Localization.Get("rateoffire_stat") + ": " + _itemCell.item.rateOfFire.ToString("F1");
			}
			else if (_itemCell.item.category == Category.Body || _itemCell.item.category == Category.Head || _itemCell.item.category == Category.Foot || _itemCell.item.category == Category.Legs)
			{
				descText1.text = Localization.Get("armor_stat") + ": " + _itemCell.item.armor;
				descText2.text = string.Empty;
			}
			else
			{
				descText1.text = Localization.Get(_itemCell.item.desc1);
				descText2.text = _itemCell.item.GetDesc2();
			}
			descriptionPanel.transform.position = _itemCell.transform.position + new Vector3(30, -58, 0);
		}
		else
			descriptionPanel.SetActive(false);
	}//Cell Push

	//Обновить размер вешалки от хп
	public void UpdateHealth()
	{
		health.text = playerClass.health.ToString();
		// The float casts avoid integer division; e.g. health 65 of max 130 fills half the bar.
		healthBar.fillAmount = (float)playerClass.health / (float)playerClass.healthMax;
		healthMax.text = playerClass.healthMax.ToString();
	}//UpdateHealth

	/// <summary>
	/// Takes one of three paths: consume a usable item, put a grid item on when the button tag says
	/// so, or take a worn item off into the first empty grid cell.
	/// </summary>
	public void UsePush()
	{
		GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[4]);

		descriptionPanel.SetActive(false);

		if (activeCell == null)
			return;
		ItemCell _itemCell = activeCell.GetComponent<ItemCell>();

		if (_itemCell.item == null)
			return;

		if (_itemCell.item.isUsed)
		{
			// This mode blocks every consumable, loot boxes included.
			if (LevelController.Instance.gameMode == GameMode.NoMedicine)
				return;
		
			if (_itemCell.item.category == Category.FirstAidKit)
			{
				GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[10]);
				playerClass.AddHealth(_itemCell.item.addHealth);
				UpdateHealth();
			}
			else if (_itemCell.item.category == Category.LootBox)
			{
				// Uses the saved keys, not the cell contents, to count free slots, because the
				// prize is written straight to prefs; the cells are saved first so the keys match them.
				SaveChanged();
				// With no free slot, the box stays unopened and its count unchanged.
				if (GetFreeSlotsCount() <= 0)
				{
					LevelController.Instance.ShowNoFreeInventorySlotsWindow(Localization.Get("free_inventory1"));
					return;
				}

				ObscuredString randItemData = _itemCell.item.GetComponent<LootBox>().GetRandomItem();
				// An empty roll skips the prize but still falls through to the decrement below, so
				// the box is spent either way.
				if (!string.IsNullOrEmpty(randItemData))
				{
					LevelController.Instance.OffInventory();
					string itemSlot = GetFreeSlot();
					// The prize goes to the lowest free grid key with a count of 1.
					ObscuredPrefs.SetString(itemSlot, randItemData + "_1");
					ObscuredPrefs.Save();
					LevelController.Instance.OnInventory();
				}
			}

			_itemCell.item.SetCount(_itemCell.item.GetCount() - 1);
			_itemCell.textItem.text = _itemCell.item.GetCount().ToString();

			// At zero the cell is cleared and its item reference dropped, so later clicks see an
			// empty cell.
			if (_itemCell.item.GetCount() == 0)
			{
				_itemCell.imageItem.color = Color.clear;
				_itemCell.textItem.text = string.Empty;
				_itemCell.imageBG.enabled = false;
				_itemCell.item = null;
			}
		}
		else//Если не в панель одежды,а в инвентарь
		{
			if (useButton.tag == GameManager.TAG_UIInUse)
			{
				// Puts the item on by swapping it with the first worn slot of the same category;
				// if no slot matches, nothing happens.
				for (int b = 0; b < itemsBodyCell.Length; b++)
				{
					if (_itemCell.item.category == itemsBodyCell[b].category)
					{
						if (_itemCell.item.category == Category.Body || _itemCell.item.category == Category.Foot ||
							_itemCell.item.category == Category.Head || _itemCell.item.category == Category.Legs)
						{
							//Если в ячейке одежды уже была вещь
							int lastArmor = 0;
							if (itemsBodyCell[b].item != null)
							{
								lastArmor = itemsBodyCell[b].item.armor;
							}

							// Keeps health's share of the maximum; e.g. max 130 with old armor 10
							// gives 120, new armor 30 gives 150, and health 65 becomes round(65 ×
							// 120/130) = 60, then round(60 / 0.8) = 75, still half.
							int currentHP = playerClass.healthMax - lastArmor;
							int newHP = currentHP + _itemCell.item.armor;
							float percent = (float)currentHP / (float)playerClass.healthMax;

							float para = (float)currentHP / (float)newHP;

							//Обновляем текущее здоровье
							playerClass.health = Mathf.RoundToInt(playerClass.health * percent);
							playerClass.health = Mathf.RoundToInt(playerClass.health / para);

							SetMaxHealth(newHP);

							//Обновляем панель здоровья
							UpdateHealth();

							itemsBodyCell[b].imageBGpic.sprite = imagesBG[0];
						}
						else if (_itemCell.item.category == Category.Weapon)
						{
							itemsBodyCell[b].imageBGpic.sprite = imagesBG[0];
						}

						// Swapping puts any previously worn item back into the grid cell; if the
						// slot was empty, the grid cell ends up empty.
						Item tempItem = _itemCell.item;
						_itemCell.item = itemsBodyCell[b].item;

						itemsBodyCell[b].item = tempItem;

						ChangeItemSprite(itemsBodyCell[b]);
						ChangeItemSprite(_itemCell);

						return;
					}
				}
			}
			else
			{
				// Takes the item off into the first empty grid cell; if every grid cell is full,
				// nothing changes.
				for (int i = 0; i < itemsCell.Length; i++)
				{
					if (itemsCell[i].item == null)
					{
						if (_itemCell.item.category == Category.Body || _itemCell.item.category == Category.Foot ||
							_itemCell.item.category == Category.Head || _itemCell.item.category == Category.Legs)
						{

							// Example: max 130 with armor 30 removed gives 100, and health 65
							// becomes round(65 × 100/130) = 50.
							int tempHP = playerClass.healthMax - _itemCell.item.armor;
							float percent = (float)tempHP / (float)playerClass.healthMax;

							playerClass.health = Mathf.RoundToInt(playerClass.health * percent);
							SetMaxHealth(tempHP);
							UpdateHealth();

							// Shows the emptied slot's picture for the category: Body 1, Foot 2,
							// Head 3, Legs 4.
							for (int j = 0; j < itemsBodyCell.Length; j++)
							{
								if (_itemCell.item.category == itemsBodyCell[j].category)
								{
									//Определяем какую одежду одеваем и выводим нужный спрайт
									switch (_itemCell.item.category)
									{
										case Category.Body:

											itemsBodyCell[j].imageBGpic.sprite = imagesBG[1];

											break;
										case Category.Foot:

											itemsBodyCell[j].imageBGpic.sprite = imagesBG[2];

											break;
										case Category.Head:

											itemsBodyCell[j].imageBGpic.sprite = imagesBG[3];

											break;
										case Category.Legs:

											itemsBodyCell[j].imageBGpic.sprite = imagesBG[4];

											break;
									}
									break;
								}
							}
						}
						else if (_itemCell.item.category == Category.Weapon)
						{
							for (int j = 0; j < itemsBodyCell.Length; j++)
							{
								if (itemsBodyCell[j].category == Category.Weapon)
								{
									itemsBodyCell[j].imageBGpic.sprite = imagesBG[5];
									break;
								}
							}
						}

						itemsCell[i].item = _itemCell.item;
						itemsCell[i].imageItem.sprite = itemsCell[i].item.spriteItem;

						itemsCell[i].imageItem.color = Color.white;
						itemsCell[i].textItem.text = itemsCell[i].item.GetCount().ToString();

						_itemCell.imageItem.color = Color.clear;
						_itemCell.item = null;

						return;//Прерываем цикл
					}
				}//For
			}
		}
	}//UsePush()

	/// <summary>
	/// Only opens the yes/no panel when the active cell holds an item; the removal itself happens
	/// in YesDrop.
	/// </summary>
	public void DropPush()
	{
		GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[3]);

		if (activeCell == null)
			return;

		ItemCell _itemCell = activeCell.GetComponent<ItemCell>();

		if (_itemCell != null && _itemCell.item != null)
		{
			panelDrop.SetActive(true);
		}

		descriptionPanel.SetActive(false);
	}//DropItem

	//Да
	public void YesDrop()
	{
		GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[5]);

		panelDrop.SetActive(false);
		// Acts on the cell that DropPush found filled.
		ItemCell _itemCell = activeCell.GetComponent<ItemCell>();
		// Worn clothing takes its armor along, as taking it off does, and the slot shows its empty
		// picture again.
		if (_itemCell.category != Category.Item && GlobalManager.IsClothesCategory(_itemCell.item.category))
		{
			int tempHP = playerClass.healthMax - _itemCell.item.armor;
			playerClass.health = Mathf.RoundToInt(playerClass.health * ((float)tempHP / (float)playerClass.healthMax));
			SetMaxHealth(tempHP);
			UpdateHealth();
			// The array position picks the same picture the take-off path uses; e.g. Foot is at
			// position 1, so the slot gets imagesBG[2].
			_itemCell.imageBGpic.sprite = imagesBG[1 + System.Array.IndexOf(new[] { Category.Body, Category.Foot, Category.Head, Category.Legs }, _itemCell.item.category)];
		}
		_itemCell.item = null;
		_itemCell.imageItem.color = Color.clear;

		// Only grid cells show a counter, so only their text is cleared.
		if (_itemCell.category.ToString() == "Item")
		{
			//Одежда не имеет счётчика
			_itemCell.textItem.text = string.Empty;
		}

		// Saving at once deletes the dropped item's key, so it does not come back when cells
		// reload from prefs.
		SaveChanged();

	}//YesDrop

	//Нет
	public void NoDrop()
	{
		GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[3]);

		panelDrop.SetActive(false);

	}//NoDrop ()

	//Смена спрайтов предметов
	private void ChangeItemSprite(ItemCell _itemCell)
	{
		// Redraws a cell after a swap: an empty cell hides its picture and counter, and a filled
		// grid cell shows its count.
		if (_itemCell.item == null)
		{
			_itemCell.imageItem.color = Color.clear;

			_itemCell.textItem.text = string.Empty;
		}
		else
		{
			_itemCell.imageItem.sprite = _itemCell.item.spriteItem;
			_itemCell.imageItem.color = Color.white;

			if (_itemCell.category.ToString() == "Item")
			{
				//Одежда не имеет счётчика
				_itemCell.textItem.text = _itemCell.item.GetCount().ToString();
			}
		}
	}//ChangeCellSprite(). Смена спрайта не первой ячейки на спрайт вещи

	//Событие закрытия инвентаря.Может пригодится
	public void Close(object obj)
	{
		SaveChanged();//Сохранение
	}//Close()

	void OnDestroy()
	{
		// Removes the same name and method that Awake added, so a destroyed inventory is no longer
		// called.
		NotificationCenter.removeCallback("Закрыли инвентарь", Close);
	}//OnDestroy()

	public void UpdateStats()
	{
		UpdateHealth();

		// The bullet counter is read straight from prefs, not from a cell.
		bulletText.text = ObscuredPrefs.GetInt("Bullet").ToString();
	}

	/// <summary>
	/// Counts grid keys missing from prefs rather than empty cells, so the result matches the
	/// screen only after SaveChanged.
	/// </summary>
	public int GetFreeSlotsCount()
	{
		int freeSlots = 0;
		for (int i = 0; i < itemsCell.Length; i++)
			if (!ObscuredPrefs.HasKey("item" + i))
				freeSlots++;

		return freeSlots;
	}

	/// <summary>
	/// Returns the lowest free grid key, e.g. "item4" when item0 to item3 are saved, or an empty
	/// string when none is free.
	/// </summary>
	public string GetFreeSlot()
	{
		for (int i = 0; i < itemsCell.Length; i++)
			if (!ObscuredPrefs.HasKey("item" + i))
				return "item" + i;

		return string.Empty;
	}

	/// <summary>
	/// In AtDeath mode the argument is ignored for a fixed maximum; in every mode health is clamped
	/// down to the new maximum but never raised.
	/// </summary>
	public void SetMaxHealth(ObscuredInt max)
	{
		if (LevelController.Instance.gameMode == GameMode.AtDeath)
			playerClass.healthMax = GlobalManager.GAME_MODE_AT_DEATH_HEALTH;
		else
			playerClass.healthMax = max;

		if (playerClass.health > playerClass.healthMax)
			playerClass.health = playerClass.healthMax;
	}

	/// <summary>
	/// Works on prefs only and returns false only when the twelve grid keys item0 to item11 are all
	/// taken with no stack to join.
	/// </summary>
	public bool AddItem(Item item, int count)
	{
		// A non-stackable item whose category has no saved worn entry is put on at once.
		if (!ObscuredPrefs.HasKey(item.category.ToString()) && !GlobalManager.IsStackableCategory(item.category))
		{
			DressUpItem(item);
			return true;
		}

		// Checking bullets
		if (ObscuredPrefs.HasKey("Bullet"))
		{
			string[] bulletInfo = ObscuredPrefs.GetString("Bullet").Split('_');
			if (bulletInfo[0] == item.name)
			{
				// Adds to the saved bullet count when the name matches; e.g. a saved count of 20
				// plus 15 stores 35.
				ObscuredPrefs.SetString(item.category.ToString(), item.name + "_" + (int.Parse(bulletInfo[1]) + count));
				ObscuredPrefs.Save();
				PlayerClass.instance.GetPlayerShoot().bulletText.text = (int.Parse(bulletInfo[1]) + count).ToString();

				return true;
			}
		}
		else
		{
			if(!ObscuredPrefs.HasKey("Bullet") && item.category == Category.Bullet)
			{
				ObscuredPrefs.SetString(item.category.ToString(), item.name + "_" + count);
				ObscuredPrefs.Save();
				
				return true;
			}
		}

		// A stackable item first joins the first grid key already holding the same name.
		for (int i = 0; i < 12; i++)
		{
			string[] itemInfo = ObscuredPrefs.GetString("item" + i).Split('_');
			if (item.name == itemInfo[0] && GlobalManager.IsStackableCategory(item.category))
			{
				ObscuredPrefs.SetString("item" + i, item.name + "_" + (int.Parse(itemInfo[1]) + count));
				ObscuredPrefs.Save();
				PlayerClass.instance.UpdateHealthBar();
				return true;
			}
		}

		// Otherwise the item takes the lowest free grid key with the given count.
		for (int i = 0; i < 12; i++)
		{
			if (!ObscuredPrefs.HasKey("item" + i))
			{
				ObscuredPrefs.SetString("item" + i, item.name + "_" + count);
				ObscuredPrefs.Save();
				PlayerClass.instance.UpdateHealthBar();
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Saves the item as worn with count 1 under its category key; clothing is then enabled on the
	/// player by name, and anything else has its prefab's Item passed to RemoveWeapon.
	/// </summary>
	private void DressUpItem(Item item)
	{
		Category itemCategory = item.category;

		ObscuredPrefs.SetString(itemCategory.ToString(), item.name + "_1");
		ObscuredPrefs.Save();

		if (GlobalManager.IsClothesCategory(itemCategory))
		{
			PlayerClass.instance.EnableCloth(item.name, true);
		}
		else
		{
			GameObject resourceGO = Resources.Load("Prefabs/" + item.name) as GameObject;
			PlayerClass.instance.RemoveWeapon(resourceGO.GetComponent<Item>());
		}
	}

}//class Inventory
