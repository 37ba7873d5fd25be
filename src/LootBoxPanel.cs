/*
 * Runs a lottery of twelve tappable boxes. Each time the panel is enabled it builds a pool of
 * winnable items from the market cells, then hides four rewards in random free slots of a
 * twelve-entry array: one item, then three ammo, money or gem bundles. A tap looks up its reward
 * by the button's name and writes it to ObscuredPrefs, either as a counter increase or as an
 * inventory slot. Taps are limited by count against countMax, which AddCount raises.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LootBoxPanel : MonoBehaviour {
    public Text countOpenBox;
    ObscuredInt count = 0;
    ObscuredInt countMax = 3;
    /// <summary>
    /// One slot per box, indexed by the number Start gives each button as its name; null means an
    /// empty box, otherwise "Kind_Amount".
    /// </summary>
    string[] gifts = new string[12];
    string[] giftType = new string[] { "Bullet_50", "Bullet_150", "Money_50", "Money_150", "Gem_1" };

    int giftReceived;

    /// <summary>
    /// Parallel to the market panel's buttons, holding "Name_Level" for winnable cells and null for
    /// the rest.
    /// </summary>
    string[] giftItem;

    public Sprite bulletSprite;
    public Sprite moneySprite;
    public Sprite gemSprite;

    public AudioClip sound;

    public GameObject marketPanel;
    public Button oneMoreTryButton;

    void Start() {
        Button[] btns = GetComponentsInChildren<Button>();
        for(int i=0;i<btns.Length;i++) {
            // TapBox parses this name back into an index into gifts, so the panel should hold no
            // more buttons than the twelve gift slots.
            btns[i].name = i.ToString();
        }
    }

    void LoadItemMarket() {
        Button[] cells = marketPanel.GetComponentsInChildren<Button>();
        giftItem = new string[cells.Length];
        for(int i=0;i<cells.Length;i++) {
            ItemCell cell = cells[i].GetComponent<ItemCell>();
            // Only money-priced equipment is winnable, tagged with the cell's unlock level, e.g.
            // an item unlocking at level 3 becomes "Name_3".
            if(cell.item.category == Category.Body || cell.item.category == Category.Foot || cell.item.category == Category.Head || cell.item.category == Category.Legs || cell.item.category == Category.Weapon)
            {
                if (cell.item.gemPrice == 0) { //все легендарки за гемы, ак-103 за гемы!
                    giftItem[i] = cell.item.name + "_" + cell.levelNumber;
                }
            }
            if (cell.item.name == "Defibrillator" || cell.item.name == "Drink")
            {
                giftItem[i] = cell.item.name + "_" + 1;
            }
        }
    }


    void OnEnable() {
        gifts = new string[12];
        LoadItemMarket();
        LoadGifts();
        countOpenBox.text = count.ToString() + "/" + countMax.ToString();
        UpdateOneMoreTryButton();
    }

    void UpdateOneMoreTryButton()
    {
        // The extra-try button is usable only with verified internet and an ad that is ready and
        // not already showing.
        bool internetVerified = (InternetReachabilityVerifier.Instance != null && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified);
        bool adReady = (AdNetworkControl.instance != null && AdNetworkControl.instance.IsReady() && !AdNetworkControl.instance.IsShowed());
        oneMoreTryButton.interactable = (internetVerified && adReady);
    }

    void LoadGifts() {
		string temp = giftType[Random.Range(0,5)];

		int countEqGift = 0;
        //Загружаем подарки.
        //Сначала один предмет а после подарки с патронами.
        //При загрузке нужно чтоб игрок получил предмет.
        for (int t = 0; t < 4; t++) {
			// The first reward is always an item at most one level ahead of the player, e.g. at
			// level 2 items tagged 3 or lower qualify; it is tagged "_1" so TapBox treats it as an
			// item.
			if (t == 0) {
				System.Collections.ArrayList list = new System.Collections.ArrayList ();
				for(int i=0;i<giftItem.Length;i++){
					if (giftItem [i] == null)
						continue;
                    
					string[] temps = giftItem [i].Split ('_');
					if (int.Parse (temps [1]) <= LevelController.Instance.levelNumber+1) {
						list.Add (temps [0]);
					}

                }

                temp =(string)list[Random.Range(0, list.Count)] + "_1";

            }
			else
				temp = giftType [Random.Range (0, 5)];
        	// Walks the slots cyclically from index 1, claiming a free slot with chance 1/12 per
        	// step; with only four rewards in twelve slots a free slot always exists, so the loop
        	// ends.
        	countEqGift = 0;
            while (true)
            {
                countEqGift++;
                if (countEqGift == 12)
                    countEqGift = 0;
                //Выпадет ли вещь.
                if (Random.Range(0, 12) == 0)
                {
                    //Свободна ли ячейка.
                    if (gifts[countEqGift] == null)
                    {
                        gifts[countEqGift] = temp;
                        break;
                    }
                }
            }
        }
    }

    void AddCountOpenBox() {
        count += 1;
        countOpenBox.text = count.ToString() + "/" + countMax.ToString();
    }

    Sprite CheckSpriteToken(string _token) {
        switch (_token) {
            case "Bullet":
                return bulletSprite;
            case "Money":
                return moneySprite;
            case "Gem":
                return gemSprite;
        }
            return null;
    }
    //Tap на коробке.
    public void TapBox(Button _button) {
        // Once the limit is reached, taps do nothing, not even play a sound.
        if(count >= countMax) {
            return;
        }
        GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, sound,false);
         //Изображение дающее подарок/другой круг перекраска.
        Image butSprite = _button.GetComponent<Image>();
        //Надпись с цифрой.
        Text butText = _button.GetComponentInChildren<Text>();
        //Изображения дающие предмет.
        Image[] gift = _button.GetComponentsInChildren<Image>();
        AddCountOpenBox();
        // An opened box takes no second tap.
        _button.interactable = false;
        //Если не выпал подарок.
        if (gifts[int.Parse(_button.name)] == null) {
            gift[1].enabled = false;
        }
        else {
            giftReceived += 1;
            string[] gifting = gifts[int.Parse(_button.name)].Split('_');
            // Amount 1 and a kind other than Gem means an item; "Gem_1" also has amount 1 but
            // takes the bundle branch. Items load their prefab by name from Resources/Prefabs.
            if (int.Parse(gifting[1]) == 1 && gifting[0] != "Gem") {
                GameObject it = Resources.Load("Prefabs/" + gifting[0]) as GameObject;
                if (gifting[0] == "Defibrillator" || gifting[0] == "Drink") {
                    ObscuredPrefs.SetInt(gifting[0], ObscuredPrefs.GetInt(gifting[0]) + 1);
                    ObscuredPrefs.Save();
                    gift[1].sprite = it.GetComponent<Item>().spriteItem;
                }
                else {
					// Items other than consumables need a free inventory key; with none, the icon
					// is hidden and nothing is stored.
					if(CheckCell(gifting[0])){
						gift[1].sprite = it.GetComponent<Item>().spriteItem;
					}
					else
						gift[1].enabled = false;
                }
            }
            else {
                // Bundles add their amount to the counter named by the kind, e.g. "Money_150" adds
                // 150 to Money and shows "150" on the box.
                ObscuredPrefs.SetInt(gifting[0], ObscuredPrefs.GetInt(gifting[0]) + int.Parse(gifting[1]));
                ObscuredPrefs.Save();
                gift[1].sprite = CheckSpriteToken(gifting[0]);
                gift[2].enabled = true;
                butText.text = gifting[1];
            }
        }
    }
    //Проверяем свободную ячейку.
    bool CheckCell(string _name) {
        // Checks keys item0 to item11 and writes the item with count 1 under the first missing
        // key, in the same "name_count" form Market reads.
        for (int t = 0; t < 12; t++) {
            if (!ObscuredPrefs.HasKey("item" + t)) {
                ObscuredPrefs.SetString("item" + t, _name + "_" + 1);
                ObscuredPrefs.Save();
                return true;
            }
        }
        return false;
    }
    //Выключение панели.
    public void OffLootBoxPanel(GameObject _lootBoxPanel) {
        //Аналитика
        Dictionary<string, object> p = new Dictionary<string, object>();
        p.Add("Count", count);
        p.Add("CountMax", countMax);
        p.Add("GiftReceived", giftReceived);
        GameManager.Instance.AddDefaultAnalytics(p);
        GameManager.Instance.SendCustomAnalyticsEvent("LOOT_BOX_LOTTERY_CLOSE", p);
        _lootBoxPanel.SetActive(false);
        LevelController.Instance.UpdateMoney();
        LevelController.Instance.UpdateDrinksAndDefibrillator();
        LevelController.Instance.OnVictory();
    }

    public void ShowAds(Button _button) {
        _button.gameObject.SetActive(false);
        AdNetworkControl.instance.ShowOneMoreLootBoxVideo();
    }

    public void AddCount() {
        countMax += 1;
        countOpenBox.text = count.ToString() + "/" + countMax.ToString();
    }
}
