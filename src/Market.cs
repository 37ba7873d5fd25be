/*
 * Drives the trading screen. Cells under panelItem12 are the player's inventory, stored in
 * ObscuredPrefs under keys item0, item1 and so on that match each cell's object name; cells of
 * category Market offer goods. CellPush records the pressed cell in activeCell, shows its price
 * and description, and dims whichever of Buy or Sell does not apply. BuyPush and SellPush then act
 * on activeCell, moving goods into or out of inventory cells and changing balances through
 * UpdateMoney, which also refreshes the labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public class Market : MonoBehaviour {
    public GameObject panelItem12;
    /// <summary>
    /// Inventory cells; index i pairs with the prefs key "item"+i.
    /// </summary>
    ItemCell[] itemsCell;
    /// <summary>
    /// The last pressed cell: null until CellPush runs and again after ExitPush. Buying, selling
    /// and Description all read it.
    /// </summary>
    ItemCell activeCell;
    public Text money;
    public Text gem;
    public Text priceItem;
    public Text bulletText;

    public GameObject descriptionPanel;

	public Text defebrilatorText;
	public Text drinkText;

    Text titleText;
    Text descText1;
    Text descText2;

    public Button buyButton;
    public Button sellButton;

    public Image gemImage;
    public Image moneyImage;

    public Scrollbar scrollMarket;

    void Awake() {
		
        itemsCell = panelItem12.GetComponentsInChildren<ItemCell>();
        for(int i=0;i<itemsCell.Length;i++) {
            // SellPush uses the object name as its prefs key, so this naming must match the
            // "item"+t keys that BuyPush writes.
            itemsCell[i].name = "item"+ i;
        }
        // Passing true includes inactive children; the first three Texts in hierarchy order become
        // the title and two description lines, so the panel must keep that order.
        Text[] desc = descriptionPanel.GetComponentsInChildren<Text>(true);
        titleText = desc[0];
        descText1 = desc[1];
        descText2 = desc[2];
    }

    void Start() {
    }

	void OnEnable() {
        // Balances are re-read on every enable because other code, such as the loot box, writes
        // them straight to prefs.
        money.text = ObscuredPrefs.GetInt("Money").ToString();
        gem.text = ObscuredPrefs.GetInt("Gem").ToString();
        bulletText.text = ObscuredPrefs.GetInt("Bullet").ToString();

		defebrilatorText.text = ObscuredPrefs.GetInt("Defibrillator").ToString();
		drinkText.text = ObscuredPrefs.GetInt("Drink").ToString();

        Invoke("UpdateScroll", 0.02f);

        // With no selection, or a selected cell emptied by selling, the description and currency
        // icons are hidden and both buttons drawn at half alpha. Alpha is only a visual cue;
        // BuyPush and SellPush make their own checks.
        if(activeCell == null || (activeCell != null && activeCell.item == null)) {

            titleText.enabled = false;
            descText1.enabled = false;
            descText2.enabled = false;

            gemImage.enabled = false;
            moneyImage.enabled = false;

            Image sell = sellButton.GetComponent<Image>();
            Image buy = buyButton.GetComponent<Image>();

            sellButton.GetComponent<Image>().color = new Color(sell.color.r, sell.color.g, sell.color.b, 0.5f);
            buyButton.GetComponent<Image>().color = new Color(buy.color.r, buy.color.g, buy.color.b, 0.5f);
        }
       


    }

    void UpdateScroll() {
        scrollMarket.value = 1;
    }

    //Нажатие на ячейку магазина.
    public void CellPush(Button _cell) {
        GameManager.Instance.PlaySound(LevelController.Instance.audioSrc,LevelController.Instance.UISounds[4],false);

        //Отключаем предыдущую ячейку.
        if(activeCell!=null) activeCell.GetComponent<ItemCell>().ActiveCell(false);
        _cell.GetComponent<ItemCell>().ActiveCell(true);
        //Активируем текущую.
        activeCell = _cell.GetComponent<ItemCell>();

        // Empty cells and cells unlocked above the player's level fall to the else branch: no
        // price, no icon, both buttons dimmed.
        if (activeCell.item != null && activeCell.levelNumber <= GameManager.Instance.levelNumber)
        {

            // Market cells can be bought, so Buy is lit and Sell dimmed; gem-priced goods show
            // gemPrice with the gem icon, others price with the money icon.
            if (activeCell.category == Category.Market)
            {
                if (activeCell.item.gemPrice > 0)
                {
                    priceItem.text = activeCell.item.gemPrice.ToString();

                    gemImage.enabled = true;
                    moneyImage.enabled = false;

                    Image sell = sellButton.GetComponent<Image>();
                    Image buy = buyButton.GetComponent<Image>();

                    sellButton.GetComponent<Image>().color = new Color(sell.color.r, sell.color.g, sell.color.b, 0.5f);
                    buyButton.GetComponent<Image>().color = new Color(buy.color.r, buy.color.g, buy.color.b, 1f);
                }
                else
                {
                    priceItem.text = activeCell.item.price.ToString();
                    gemImage.enabled = false;
                    moneyImage.enabled = true;

                    Image sell = sellButton.GetComponent<Image>();
                    Image buy = buyButton.GetComponent<Image>();

                    sellButton.GetComponent<Image>().color = new Color(sell.color.r, sell.color.g, sell.color.b, 0.5f);
                    buyButton.GetComponent<Image>().color = new Color(buy.color.r, buy.color.g, buy.color.b, 1f);
                }
            }
            else
            {
                // Any other cell is an owned item offered for sale, so Sell is lit. The shown
                // value matches UpdateMoney's refund: gem items return their full money price,
                // money items a quarter, e.g. price 100 shows 25 and price 150 shows 37 by integer
                // division.
                if (activeCell.item.gemPrice > 0)
                {
                    priceItem.text = activeCell.item.price.ToString();

                    gemImage.enabled = false;
                    moneyImage.enabled = true;

                    Image sell = sellButton.GetComponent<Image>();
                    Image buy = buyButton.GetComponent<Image>();

                    sellButton.GetComponent<Image>().color = new Color(sell.color.r, sell.color.g, sell.color.b, 1f);
                    buyButton.GetComponent<Image>().color = new Color(buy.color.r, buy.color.g, buy.color.b, 0.5f);
                }
                else
                {
                    priceItem.text = (activeCell.item.price / 4).ToString();
                    gemImage.enabled = false;
                    moneyImage.enabled = true;

                    Image sell = sellButton.GetComponent<Image>();
                    Image buy = buyButton.GetComponent<Image>();

                    sellButton.GetComponent<Image>().color = new Color(sell.color.r, sell.color.g, sell.color.b, 1f);
                    buyButton.GetComponent<Image>().color = new Color(buy.color.r, buy.color.g, buy.color.b, 0.5f);
                }
            }
        }
        else
        {
            priceItem.text = string.Empty;

            gemImage.enabled = false;
            moneyImage.enabled = false;

            Image sell = sellButton.GetComponent<Image>();
            Image buy = buyButton.GetComponent<Image>();

            sellButton.GetComponent<Image>().color = new Color(sell.color.r, sell.color.g, sell.color.b, 0.5f);
            buyButton.GetComponent<Image>().color = new Color(buy.color.r, buy.color.g, buy.color.b, 0.5f);
        }

        // Called last because Description dereferences activeCell, which must be set by then.
        Description();
    }
    //Нажатие кнопки покупки.
    public void BuyPush() {
        // Only unlocked Market cells holding an item can be bought; anything else returns before
        // analytics or sound.
        if(activeCell == null || activeCell.item == null || activeCell.category != Category.Market || activeCell.levelNumber > GameManager.Instance.levelNumber) {
            return;
        }

        //Аналитика
        Dictionary<string, object> p = new Dictionary<string, object>();
        p.Add("Item", activeCell.item.name);
        GameManager.Instance.AddDefaultAnalytics(p);
        GameManager.Instance.SendCustomAnalyticsEvent("BUY_ITEM", p);

        GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[4],false);
        // Gem-priced goods are checked against Gem and all others against Money. UpdateMoney
        // charges later, and only on a path that actually delivers the goods.
        if((activeCell.item.gemPrice > 0 && ObscuredPrefs.GetInt("Gem") >= activeCell.item.gemPrice) || (activeCell.item.gemPrice <= 0 && ObscuredPrefs.GetInt("Money") >= activeCell.item.price)) {
            // Invisible goods take no cell: their count is added to a prefs key named after the
            // item, created on first purchase, then the level's drink and defibrillator counters
            // are refreshed.
            if(activeCell.item.category==Category.Invisible) {
                UpdateMoney(activeCell.item);
                if (ObscuredPrefs.HasKey(activeCell.item.name))
                {
                    ObscuredPrefs.SetInt(activeCell.item.name, ObscuredPrefs.GetInt(activeCell.item.name) + activeCell.countItem);
                    ObscuredPrefs.Save();
                }
                else
                {
                    ObscuredPrefs.SetInt(activeCell.item.name, activeCell.countItem);
                    ObscuredPrefs.Save();
                }
				LevelController.Instance.UpdateDrinksAndDefibrillator ();
                return;
            }
            //Проверяем предметы в инвентаре.
            if (activeCell.item.category != Category.FirstAidKit && activeCell.item.category != Category.Bullet)
            {
                // Goods other than first-aid kits and bullets take the first empty inventory cell,
                // saved as "name_count"; if every cell is full nothing is charged or stored.
                for (int t = 0; t < itemsCell.Length; t++)
                {
                    if (itemsCell[t].item == null)
                    {
                        itemsCell[t].item = activeCell.item;
                        itemsCell[t].item.SetCount(activeCell.countItem);
                        UpdateMoney(activeCell.item);
                        ObscuredPrefs.SetString("item" + t, activeCell.item.name + "_" + activeCell.countItem);
                        ObscuredPrefs.Save();
                        itemsCell[t].UpdateCell();
                        break;
                    }
                }
            }
            else if(activeCell.item.category == Category.Bullet){
                UpdateMoney(activeCell.item);
                ObscuredPrefs.SetInt("Bullet", ObscuredPrefs.GetInt("Bullet") + int.Parse(activeCell.GetComponentInChildren<Text>().text));
                ObscuredPrefs.Save();
                bulletText.text = ObscuredPrefs.GetInt("Bullet").ToString();

                //Добавляем патроны сразу.
                PlayerClass.instance.GetPlayerShoot().SetBullet(0);
            }
            else {
                // First-aid kits stack: the loop looks for an inventory cell with the same item
                // name and adds to its stored count.
                int t = 0;
                for (t = 0; t < itemsCell.Length; t++)
                {
                    if (itemsCell[t].item != null && itemsCell[t].item.name == activeCell.item.name)
                    {
                        //Если такая ячейка есть прибавляет в ней количество.
                        string[] s = ObscuredPrefs.GetString("item" + t).Split('_');
                        // The pack size is the cell label's number, or 1 if the cell has no Text.
                        // E.g. stored "Drink_2" plus a label of 3 is saved as "Drink_5".
                        int c;
                        if (activeCell.GetComponentInChildren<Text>() != null)
                        {
                            c = int.Parse(activeCell.GetComponentInChildren<Text>().text);
                        }
                        else c = 1;
                        itemsCell[t].item.SetCount(int.Parse(s[1]) + c);
                        UpdateMoney(activeCell.item);
                        ObscuredPrefs.SetString("item" + t, activeCell.item.name + "_" + (int.Parse(s[1]) + c).ToString());
                        ObscuredPrefs.Save();
                        itemsCell[t].UpdateCell();
                        break;
                    }
                }
                // t equals the cell count only when no match was found, so the kit goes into the
                // first empty cell instead.
                if (t == itemsCell.Length)
                {
                    //Если такой ячейки нет, добавляет в новой ячейке.
                    for (int i = 0; i < itemsCell.Length; i++)
                    {
                        if (itemsCell[i].item == null)
                        {
                            itemsCell[i].item = activeCell.item;
                            itemsCell[i].item.SetCount(activeCell.countItem);
                            UpdateMoney(activeCell.item);
                            ObscuredPrefs.SetString("item" + i, activeCell.item.name + "_" + activeCell.countItem);
                            ObscuredPrefs.Save();
                            itemsCell[i].UpdateCell();
                            break;
                        }
                    }
                }
            }
        }
        else {
            // Failing the affordability check opens the shop for gem goods and a not-enough-money
            // window for money goods.
            if(activeCell.item.gemPrice > 0) {
                LevelController.Instance.OnShop();
            }
            else
                LevelController.Instance.ShowNotEnoughMoneyWindow();

        }
    }
    //Кнопка продажи предмета.
    public void SellPush() {
        // Only unlocked Item-category cells that still hold something can be sold, one unit per
        // press.
        if(activeCell != null && activeCell.category == Category.Item && activeCell.item != null && activeCell.levelNumber <= GameManager.Instance.levelNumber) {
            GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[4],false);

            // The stored string is read before the count changes; its count part is what the else
            // branch decrements.
            string[] s = ObscuredPrefs.GetString(activeCell.gameObject.name).Split('_');
            activeCell.item.SetCount(activeCell.item.GetCount() - 1);
            UpdateMoney(activeCell.item, -1);
            // At zero the slot's key is deleted and the cell emptied; Description then hides the
            // text because activeCell.item is null.
            if (activeCell.item.GetCount() <= 0)
            {
                ObscuredPrefs.DeleteKey(activeCell.gameObject.name);
                ObscuredPrefs.Save();
                activeCell.item = null;
                priceItem.text = string.Empty;
                moneyImage.enabled = false;
                gemImage.enabled = false;
                Description();
            }
            else {
                // E.g. stored "Drink_3" is saved as "Drink_2".
                ObscuredPrefs.SetString(activeCell.gameObject.name, activeCell.item.name + "_" + (int.Parse(s[1])-1));
                ObscuredPrefs.Save();
            }

            activeCell.UpdateCell();
        }
    }
    //Кнопка выхода из магазина.
    public void ExitPush() {
        // Clearing the selection makes the next OnEnable hide the description and dim both
        // buttons.
        activeCell = null;
        priceItem.text = string.Empty;
        // Bullet purchases only change prefs, so the player's on-screen bullet count is refreshed
        // on leaving.
        PlayerClass.instance.GetPlayerShoot().bulletText.text = ObscuredPrefs.GetInt("Bullet").ToString();
        GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[4],false);
        LevelController.Instance.tradeCanvas.SetActive(false);
        
    }
    //Обновление денег.
    void UpdateMoney(Item _item,int k=1) {
        // k sets the direction: positive charges a purchase, negative credits a sale, zero changes
        // nothing. Gem items cost gemPrice gems but sell back for their full money price.
        if (_item.gemPrice > 0 && k > 0) {
            gem.text = (ObscuredPrefs.GetInt("Gem") - _item.gemPrice).ToString();
            ObscuredPrefs.SetInt("Gem", ObscuredPrefs.GetInt("Gem") - _item.gemPrice);
            ObscuredPrefs.Save();
        }else if (_item.gemPrice > 0 && k < 0) {
            money.text = (ObscuredPrefs.GetInt("Money") + _item.price).ToString();
            ObscuredPrefs.SetInt("Money", ObscuredPrefs.GetInt("Money") + _item.price);
            ObscuredPrefs.Save();
        }
        // Money items cost price and sell back for price / 4 by integer division, e.g. price 90
        // credits 22.
        if (_item.gemPrice <= 0 && k > 0) {
            money.text = (ObscuredPrefs.GetInt("Money") - _item.price).ToString();
            ObscuredPrefs.SetInt("Money", ObscuredPrefs.GetInt("Money") - _item.price);
            ObscuredPrefs.Save();
        }
        if (_item.gemPrice <= 0 && k < 0) {
            money.text = (ObscuredPrefs.GetInt("Money") + _item.price / 4).ToString();
            ObscuredPrefs.SetInt("Money", ObscuredPrefs.GetInt("Money") + _item.price / 4);
            ObscuredPrefs.Save();
        }
    }

    //Описание предмета.
    void Description() {

        // activeCell must be non-null here, as both callers ensure. Empty or locked cells hide all
        // three texts.
        if (activeCell.item != null && activeCell.levelNumber <= GameManager.Instance.levelNumber)
        {
            titleText.enabled = true;
            descText1.enabled = true;
            descText2.enabled = true;
            titleText.text = Localization.Get(activeCell.item.title);

            // Weapons show damage and rate of fire to one decimal, e.g. 2 gives "2.0"; armour
            // shows armor only; anything else shows its localized desc1 and the item's own second
            // line.
            if (activeCell.item.category == Category.Weapon)
            {
                descText1.text = Localization.Get("damage_stat") + ": " + activeCell.item.damage.ToString();
                descText2.text = Localization.Get("rateoffire_stat") + ": " + activeCell.item.rateOfFire.ToString("F1");
            }
            else if (activeCell.item.category == Category.Body || activeCell.item.category == Category.Head || activeCell.item.category == Category.Foot || activeCell.item.category == Category.Legs)
            {
                descText1.text = Localization.Get("armor_stat") + ": " + activeCell.item.armor.ToString();
                descText2.text = string.Empty;
            }
            else
            {
                descText1.text = Localization.Get(activeCell.item.desc1);
                descText2.text = activeCell.item.GetDesc2();
            }
        }
        else
        {
            titleText.enabled = false;
            descText1.enabled = false;
            descText2.enabled = false;
        }
    }
}
