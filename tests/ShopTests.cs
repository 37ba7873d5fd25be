/*
 * Checks the inventory, the trader, in-app purchases, armor's effect on health and the loot-box
 * item for a player past the tutorial launched into Camp. Camp writes the given saves in one boot,
 * reads them in a second boot on the same folder, and returns the LevelController the tests call
 * into. Items are saved as a name, an underscore and a count, either in numbered slots or under
 * body-part keys. A drop deletes its key at once, while equipment and stack counts are saved when
 * the inventory closes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    // A player past the tutorial with the given saves ("key=value", an int when it parses), launched into Camp.
    static LevelController Camp(params string[] saves)
    {
        Play.Boot();
        ObscuredPrefs.SetInt("Progress", 1);
        foreach (string save in saves)
        {
            string[] kv = save.Split('=');
            // A value that parses as an int is saved as one, so "Money=200" is stored as a number
            // and "item0=Helmet_1" as a string.
            if (int.TryParse(kv[1], out int n))
                ObscuredPrefs.SetInt(kv[0], n);
            else
                ObscuredPrefs.SetString(kv[0], kv[1]);
        }
        ObscuredPrefs.Save();
        Play.Boot(Play.folder);
        // Three seconds of game time take the launch to Camp, which is asserted before the
        // controller is returned.
        Play.Do("wait 3");
        Assert.Equal("Camp", SceneManager.GetActiveScene().name);
        return LevelController.Instance;
    }

    static string Text(string name) { return Play.Find<Text>(name).text; }
    static bool Shown(string name) { return Program.Find(name).activeInHierarchy; }
    static string Save(string key) { return ObscuredPrefs.GetString(key); }

    [Fact]
    public void InventoryWearsArmsHealsDropsAndSavesOnClose()
    {
        Camp("item0=Helmet_1", "item1=FirstAidKit_2", "item2=Pistol_1", "item3=FirstAidKit_3");
        PlayerClass player = PlayerClass.instance;
        Assert.Equal(105, (int)player.healthMax);   // 100 and the Santa hat's 5
        Assert.Equal("105", Text("Menu/HealthText"));

        // Opening an item pauses the game at timeScale 0 until the inventory closes.
        Play.Do("click ButtonInventory", "click Inventory/PanelItems/item0");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Equip", Text("UseText"));
        Assert.Equal("Armor: 10", Text("Inventory/Description/Desc1"));
        // The helmet replaces the hat: 100 plus its 10 armor gives 110, and the hat moves to slot
        // item0.
        Play.Do("click UseButton", "click Inventory/PanelItems/item2", "click UseButton");
        Assert.Equal("110", Text("Inventory/HealthMax"));
        Assert.Equal("Helmet", Play.Find<ItemCell>("PanelBody/Head").item.name);
        Assert.Equal("Pistol", Play.Find<ItemCell>("PanelBody/Weapon").item.name);

        player.health = 50;
        // A kit heals 30, taking health from 50 to 80, and removes one from its stack of 2.
        Play.Do("click Inventory/PanelItems/item1", "click UseButton");
        Assert.Equal(80, (int)player.health);
        Assert.Equal("1", Text("PanelItems/item1/CountBG/Count"));

        Play.Do("click Inventory/PanelItems/item0", "click DropButton");   // the Santa hat
        Assert.True(Shown("PanelDrop"));
        // The drop asks first: No keeps the hat, and Yes empties the cell and deletes its save key
        // at once.
        Play.Do("click PanelDrop/NoButton", "click DropButton", "click PanelDrop/YesButton");
        Assert.Null(Play.Find<ItemCell>("PanelItems/item0").item);
        Assert.False(ObscuredPrefs.HasKey("item0"));

        Play.Do("click Inventory/ButtonClose");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Helmet_1", Save("Head"));
        Assert.Equal("Pistol_1", Save("Weapon"));
        Assert.Equal("FirstAidKit_1", Save("item1"));
        Assert.Equal("FirstAidKit_3", Save("item3"));    // the other stack of kits keeps its count
        Assert.True(Program.Find("Player/Body/Helmet").activeSelf);
        Assert.False(Program.Find("Player/Body/SantaHat").activeSelf);
        Assert.True(Program.Find("Player/Body/Pistol").activeSelf);
    }

    [Fact]
    public void TraderSellsForMoneyOrGemsAndBuysBackAQuarter()
    {
        Camp("Money=200");
        Play.Do("goto Trader");
        Assert.True(Shown("ButtonUse"));
        Play.Do("click ButtonUse", "click MarketPistol");
        Assert.True(Shown("Trade"));
        // The pistol costs 100 of the 200; the bullets and two kit bundles take another 80,
        // leaving 20.
        Assert.Equal("100", Text("Trade/Price"));
        Play.Do("click BuyButton", "click MarketBullet", "click BuyButton",
            "click MarketFirstAidKit", "click BuyButton", "click BuyButton");
        Assert.Equal("Pistol_1", Save("item0"));
        Assert.Equal("FirstAidKit_6", Save("item1"));   // two bundles of three, stacked
        Assert.Equal(50, ObscuredPrefs.GetInt("Bullet"));
        Assert.Equal("20", Text("Trade/Money"));

        // Gem prices are paid from Gem: the defibrillator uses all 5, and a second try, short of
        // gems, opens the gem shop instead.
        Play.Do("click MarketDefibrillator", "click BuyButton");   // 5 gems
        Assert.Equal(2, ObscuredPrefs.GetInt("Defibrillator"));
        Assert.Equal("0", Text("Trade/Gem"));
        Assert.Equal("2", Text("Trade/DefibrillatorText"));
        Play.Do("click BuyButton");
        Assert.True(Shown("ShopWindow"));   // short of gems: the gem shop
        Play.Do("click ShopWindow/CloseButton", "click MarketBoots", "click BuyButton");
        Assert.True(Shown("NotEnoughMoneyWindow"));
        Play.Do("click NotEnoughMoneyWindow/CloseButton", "click MarketShotgun");   // level 2
        // An item of a higher level shows no price, and its buy button does nothing, not even open
        // the money window.
        Assert.Equal("", Text("Trade/Price"));
        Play.Do("click BuyButton");
        Assert.False(Shown("NotEnoughMoneyWindow"));

        Play.Do("click Trade/PanelPlayer/item0");
        // Selling pays a quarter of the price, 25 of 100, so money goes from 20 to 45 and the
        // slot's save key is deleted.
        Assert.Equal("25", Text("Trade/Price"));
        Play.Do("click SellButton");
        Assert.Equal(45, ObscuredPrefs.GetInt("Money"));
        Assert.False(ObscuredPrefs.HasKey("item0"));
        Play.Do("click ExitButton");
        Assert.False(Shown("Trade"));
    }

    [Fact]
    public void ShopButtonsGetTheStoresUnpaidAnswerAndOnlyATestPays()
    {
        LevelController lc = Camp();
        Play.Do("click ButtonShop");
        Assert.Equal("Buy", Text("Buy50/Price"));   // the store knows no price: the localized fallback
        foreach (string b in new[] { "Buy50", "Buy100", "Buy200", "BuyDrinks", "BuyDefibrillators", "BuyArmor", "BigOffer" })
        {
            // Without a store price each button shows the fallback text, prints the failure and
            // stays usable, and no gems are given.
            Assert.Contains("PURCHASE_FAILED", Play.Do("click " + b));
            Assert.True(Play.Find<Button>(b).interactable);
        }
        Assert.False(Shown("ShopWindow/Spinner"));
        Assert.Equal(5, ObscuredPrefs.GetInt("Gem"));

        Play.Do("net off");
        // Offline, no purchase is started at all; NoInternetWindow shows instead.
        Assert.DoesNotContain("PURCHASE", Play.Do("click Buy50"));
        Assert.True(Shown("NoInternetWindow"));
        Play.Do("click NoInternetWindow/CloseButton", "net on");

        ObscuredPrefs.SetString(MyIAPManager.ZB_50, "$0.99");   // as a store with prices saves them
        lc.UpdateIAPText();
        Assert.Equal("$0.99", Text("Buy50/Price"));

        // PayForTest completes a purchase: ZB_50 adds 50 gems, 5 to 55, and the defibrillator
        // product adds 5, 1 to 6.
        UnityPurchasing.PayForTest(MyIAPManager.ZB_50);
        Assert.Equal(55, ObscuredPrefs.GetInt("Gem"));
        Assert.Equal("55", Text("ShopWindow/GemText"));
        UnityPurchasing.PayForTest(MyIAPManager.DEFRIBRILLATOR);
        Assert.Equal(6, ObscuredPrefs.GetInt("Defibrillator"));
        Play.Do("click ButtonShop");
        // Premium armor closes the shop, opens the inventory and puts the helm in item0 and the
        // torso piece in item2.
        UnityPurchasing.PayForTest(MyIAPManager.PREMIUM_ARMOR);
        Assert.False(Shown("ShopWindow"));
        Assert.True(Shown("Inventory"));
        Assert.Equal("ArmorPHelm_1", Save("item0"));
        Assert.Equal("ArmorPTorso", Play.Find<ItemCell>("PanelItems/item2").item.name);
    }

    [Fact]
    public void ArmorSwapsScaleHealthAndAtDeathKeepsEleven()
    {
        LevelController lc = Camp("item0=Jacket_1");
        PlayerClass player = PlayerClass.instance;
        player.health = 63;
        // Health keeps its share of the maximum: 63 of 105 becomes 60 of 100, 60 of 100 becomes 72
        // of 120, and 72 of 120 goes back to 60 of 100.
        Play.Do("click ButtonInventory", "click PanelBody/Head", "click UseButton");   // the hat off: 105 -> 100
        Assert.Equal(60, (int)player.health);
        Assert.Equal(100, (int)player.healthMax);
        Play.Do("click Inventory/PanelItems/item0", "click UseButton");   // the jacket on: 100 -> 120
        Assert.Equal(72, (int)player.health);
        Assert.Equal("120", Text("Inventory/HealthMax"));
        Play.Do("click PanelBody/Body", "click DropButton", "click PanelDrop/YesButton");   // the jacket thrown away: 120 -> 100
        Assert.Equal(60, (int)player.health);
        Assert.Equal("100", Text("Inventory/HealthMax"));
        Play.Do("click Inventory/ButtonClose");

        // A game mode is chosen through an object named after the mode's number; AtDeath fixes the
        // maximum at 11, and putting the hat back on leaves it at 11 with health 11.
        lc.OnSelectGameMode(new GameObject(((int)GameMode.AtDeath).ToString()));
        Assert.Equal(11, (int)player.healthMax);
        Play.Do("click ButtonInventory", "click Inventory/PanelItems/item1", "click UseButton");   // the hat back on
        Assert.Equal(11, (int)player.healthMax);
        Assert.Equal(11, (int)player.health);
    }

    [Fact]
    public void PickedUpItemsStackOrAreWornAndNoMedicineBlocksKits()
    {
        LevelController lc = Camp("item3=FirstAidKit_1");
        // AddItem stacks the two kits onto item3's one and puts the boots on the empty foot slot
        // with their model shown; the helmet goes to item0 because a hat is on the head.
        Assert.True(lc.inventory.AddItem(Prefabs.items["FirstAidKit"], 2));
        Assert.True(lc.inventory.AddItem(Prefabs.items["Boots"], 1));
        Assert.True(lc.inventory.AddItem(Prefabs.items["Helmet"], 1));
        Assert.Equal("FirstAidKit_3", Save("item3"));
        Assert.Equal("Boots_1", Save("Foot"));   // straight onto the empty slot
        Assert.True(Program.Find("Player/Body/Boots").activeSelf);
        Assert.Equal("Helmet_1", Save("item0"));   // the head is taken

        lc.gameMode = GameMode.NoMedicine;
        PlayerClass.instance.health = 50;
        // Under NoMedicine using a kit does nothing: health stays 50 and the stack stays at 3.
        Play.Do("click ButtonInventory", "click Inventory/PanelItems/item3", "click UseButton");
        Assert.Equal(50, (int)PlayerClass.instance.health);
        Assert.Equal("3", Text("PanelItems/item3/CountBG/Count"));
    }

    [Fact]
    public void LootBoxNeedsAFreeSlotAndItsPrizeTakesOneNotAnUnsavedCell()
    {
        string[] saves = new string[12];
        // All 12 slots are full: two loot boxes in item0 and a grenade in every other slot.
        for (int i = 0; i < 12; i++)
            saves[i] = "item" + i + "=" + (i == 0 ? "LootBox_2" : "Grenade_1");
        Camp(saves);
        // Opening a loot box needs a free slot; with none, the window explains this and the box
        // count stays 2.
        Play.Do("click ButtonInventory", "click Inventory/PanelItems/item0", "click UseButton");
        Assert.True(Shown("NoFreeSlotsWindow"));
        Assert.Equal("There is no free slot in the inventory.", Text("NoFreeSlotsWindow/Text"));
        Assert.Equal("2", Text("PanelItems/item0/CountBG/Count"));
        Play.Do("click NoFreeSlotsWindow/CloseButton", "click PanelItems/item5", "click DropButton", "click PanelDrop/YesButton");
        Play.Do("click PanelBody/Head", "click UseButton");   // the hat takes item5, not saved yet: no slot is left
        Play.Do("click Inventory/PanelItems/item0", "click UseButton");
        Assert.True(Shown("NoFreeSlotsWindow"));
        Assert.Equal("2", Text("PanelItems/item0/CountBG/Count"));
        Play.Do("click NoFreeSlotsWindow/CloseButton", "click PanelItems/item6", "click DropButton", "click PanelDrop/YesButton");

        Play.Do("click Inventory/PanelItems/item0");
        int seed = 0;
        // Finds the first seed whose first Random.Range(0, 100) is 0, then sets it again so the
        // roll made by the next use starts from it.
        for (Random.InitState(seed); Random.Range(0, 100) != 0; Random.InitState(++seed)) { }
        Random.InitState(seed);   // a roll that wins
        Play.Do("click UseButton", "click Inventory/ButtonClose");
        // On close the hat is saved in item5, the prize lands in item6 with a count of 1, and one
        // loot box is used up.
        Assert.Equal("SantaHat_1", Save("item5"));
        Assert.EndsWith("_1", Save("item6"));
        Assert.Equal("LootBox_1", Save("item0"));

        Play.Do("click ButtonShop", "click BuyArmor");
        // Buying the armor set first checks for three free slots.
        Assert.Equal("You need 3 free inventory slots.", Text("NoFreeSlotsWindow/Text"));
    }
}
