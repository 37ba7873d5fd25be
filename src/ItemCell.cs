using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemCell : MonoBehaviour
{

	//1.Загрузка вещей из своей ячейки
	//2.Нажатие на вещь / снять / надеть
	//3.Определение, что надето
	//4.Показ характеристик надетой вещи

	public Category category;//Для панели вещей- предмет
							 //Для панели одежды- одежда

	[HideInInspector]
	public Image imageItem;

	[HideInInspector]
	public Image imagePush;

	[HideInInspector]
	public Text textItem;

	[HideInInspector]
	public Image imageBG;

	[HideInInspector]
	public Image imageBGpic;//Background for clothes

	public Item item;

	[Header("Только для магазина")]
	//Только для магазина
	public int levelNumber;

	public int countItem;

	private Inventory inventory;

	private Item own;//Своя копия предмета ячейки

	void Awake()
	{

		// Relies on child Image order: background picture, item, press highlight, then an optional
		// count background.
		imageItem = GetComponentsInChildren<Image>()[1];
		imagePush = GetComponentsInChildren<Image>()[2];
		imageBGpic = GetComponentsInChildren<Image>()[0];
		textItem = GetComponentInChildren<Text>();

		if (GetComponentsInChildren<Image>().Length > 3)
		{
			imageBG = GetComponentsInChildren<Image>()[3];
			imageBG.gameObject.SetActive(false);
		}

		imageItem.color = Color.clear; //Обнуляем

		ActiveCell(false);

		inventory = FindObjectOfType<Inventory>();
		if (countItem == 0)
			countItem = 1;

	}//Awake ()

	public void ActiveCell(bool _push)
	{

		imagePush.enabled = _push;

	}//ActiveCell()

	void OnEnable()
	{
		//Только для магазина
		if (category != Category.Market)
		{
			// Clears the cell on every enable so it reflects only what is in prefs.
			item = null;
		}

		#region Инвентарь
		//В инвентарь
		//Вещи из панели вещей
		if (category == Category.Item || category == Category.Bullet)
		{
			if (ObscuredPrefs.HasKey(this.name))
				LoadItem();
		}//Вещи из панели вещей

		//Вещи из магазина, Только для магазина
		else if (category == Category.Market)
		{
			LoadMarketItem();
		}//Вещи из магазина
		#endregion
		#region Одежда
		//Одежда
		else if (ObscuredPrefs.HasKey(this.name))
		{
			//Для панели одежды
			LoadBodyItem();
		}//Одежда

		#endregion
		//Если ячейка пустая, то обновляем её
		if (item == null)
			UpdateCell();
	}//OnEnable

	void OnDisable()
	{
		imagePush.enabled = false;
	}

	void LoadItem()
	{
		//Находим weapon или shotgun
		string[] characteristicItem = ObscuredPrefs.GetString(this.name).Split('_');
		GameObject go = Resources.Load("Prefabs/" + characteristicItem[0]) as GameObject;
		// Works on an inactive copy of the prefab's Item, so the count set here is this cell's
		// alone; the copy from the last load is dropped.
		if (own != null)
			Destroy(own.gameObject);
		own = Instantiate(go.GetComponent<Item>());
		own.gameObject.SetActive(false);
		item = own;
		item.SetCount(int.Parse(characteristicItem[1]));
		item.name = go.name;

		item.CheckUsed();

		imageItem.sprite = item.spriteItem;
		imageItem.color = Color.white;


		if (GlobalManager.IsStackableCategory(item.category) && item.GetCount() > 1)
		{
			textItem.enabled = true;
			textItem.text = item.GetCount().ToString();
		}
		else
		{
			textItem.enabled = false;
			// Assumes a count background exists; cells with three or fewer Images would throw
			// here.
			imageBG.GetComponent<Image>().enabled = false;
		}

		if (item.GetCount() > 1)
		{
			imageBG.gameObject.SetActive(true);
			imageBG.GetComponent<Image>().enabled = true;
		}
	}//LoadItem()

	void LoadBodyItem()
	{
		//Находим weapon или shotgun
		string[] characteristicItem = ObscuredPrefs.GetString(this.name).Split('_');
		GameObject go = Resources.Load("Prefabs/" + characteristicItem[0]) as GameObject;

		if (go != null)
		{
			item = go.GetComponent<Item>();
			// Worn gear always counts as one.
			item.SetCount(1);
			item.name = go.name;

			item.CheckUsed();

			imageBGpic.sprite = inventory.imagesBG[0];
			imageItem.sprite = item.spriteItem;
			imageItem.color = Color.white;
		}

	}//LoadBodyItem()

	void LoadMarketItem()
	{
		if (item != null && levelNumber <= GameManager.Instance.levelNumber)
		{
			item = item.GetComponent<Item>();
			item.CheckUsed();
			imageItem.sprite = item.spriteItem;
			imageItem.color = Color.white;

			if (imageBG != null && countItem > 1)
			{
				imageBG.gameObject.SetActive(true);
				textItem.text = countItem.ToString();
			}
			else
			{
				if (imageBG != null)
					imageBG.gameObject.SetActive(false);
				textItem.text = string.Empty;
			}
		}
	}//LoadMarketItem

	//Обновление ячейки
	public void UpdateCell()
	{
		if (item == null)
		{
			imageItem.color = Color.clear;
			if (imageBG != null)
				imageBG.gameObject.SetActive(false);
		}
		else
		{
			imageItem.sprite = item.spriteItem;
			imageItem.color = Color.white;
			if (imageBG != null)
			{
				imageBG.gameObject.SetActive(true);
				imageBG.GetComponent<Image>().enabled = true;
				imageBG.GetComponentInChildren<Text>().enabled = true;
			}

			textItem.text = item.GetCount().ToString();
		}
			
	}//UpdateCell

}//class ItemCell
