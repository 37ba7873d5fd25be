// The host example, standing in for the Unity engine's scene and player loop: the one UI that Camp, the
// tutorial and the levels share (as a prefab would be), built in code. It holds the LevelController with its
// game modes and every object the LevelController, Inventory, Market, SupportCanvasWindows, LootBoxPanel, the
// windows and the HUD read, in the child order their code indexes. Buttons are wired to the method they are
// named for, as the editor's persistent listeners would be.
using CnControls;
using UnityEngine;
using UnityEngine.UI;

public class Ui
{
    public LevelController lc;
    public Button useButton, grenadeButton;
    public Button[] tutorialHidden;      // HUD buttons the tutorial hides
    public SimpleJoystick joystick;
    public GameObject aimJoystick, fireButton;
    public Image healthBar, gunImage;
    public Text healthText, bulletText, countGrenade;
    public InputField nicknameInput;

    // The LevelController comes first, so its Start (which reads the windows while they are still shown)
    // runs before the windows manager hides them.
    public static Ui Build(int levelNumber)
    {
        Ui ui = new Ui();
        // The inventory's object is made before the LevelController's, so the inventory's Start (worn armor added
        // to max health) runs before the LevelController's Start hides it again.
        GameObject inventory = Make.Inactive(Make.Go("Inventory"));
        GameObject lcGo = Make.Go("LevelController");
        LevelController lc = ui.lc = lcGo.AddComponent<LevelController>();
        lcGo.AddComponent<AudioSource>();
        lc.levelNumber = levelNumber;
        for (int m = 1; m <= 10; m++)
        {
            GameModeData mode = Make.Go("GameMode" + m, lcGo.transform).AddComponent<GameModeData>();
            mode.mode = (GameMode)m;
            mode.moneyReward = 20 + 10 * m;
            mode.gemReward = m % 3 == 0 ? 1 : 0;
            mode.icon = Make.Sprite("GameMode" + m);
        }
        lc.sndMeleeHit = Make.Clip("MeleeHit");
        lc.sndZombieIdle = new[] { Make.Clip("ZombieIdle1"), Make.Clip("ZombieIdle2") };
        lc.UISounds = new AudioClip[11];
        for (int i = 0; i < lc.UISounds.Length; i++)
            lc.UISounds[i] = Make.Clip("UISound" + i);
        // The weapons' impacts by surface (the first four), then the other effects the level pools: gore, a box breaking.
        GameObject[] fx = Prefabs.impactEffects;
        lc.impactEffects = new[] { fx[0], fx[1], fx[2], fx[3], Prefabs.goreExplosion, Prefabs.boxBreak };
        lc.lootBoxPrefab = Prefabs.lootBoxDrop;
        lc.minePrefab = Prefabs.mine;
        lc.resurrectionEffect = Make.Go("ResurrectionEffect");
        lc.rainEffect = Make.Go("Rain");
        GameObject music = Make.Go("AudioManager");
        music.tag = GameManager.TAG_AmbientMusic;
        music.AddComponent<AudioSource>().clip = Make.Clip("Music");
        GameObject wind = Make.Go("AmbientWind");
        wind.tag = GameManager.TAG_AmbientSound;
        wind.AddComponent<AudioSource>().clip = Make.Clip("Wind");
        Make.Go("Decals").AddComponent<FastDecalsAtlasRenderer>();

        Transform canvas = Make.Go("Canvas").transform;
        ui.Hud(canvas);
        ui.InventoryCanvas(canvas, inventory);
        ui.MapCanvas(canvas);
        ui.TradeCanvas(canvas);
        ui.Windows(canvas);
        return ui;
    }

    // ---- HUD (the menu canvas) ----

    void Hud(Transform canvas)
    {
        Transform t = Make.Go("Menu", canvas).transform;
        lc.menuCanvas = t.gameObject;
        joystick = Make.Go("Joystick", t).AddComponent<SimpleJoystick>();
        aimJoystick = Make.Image(t, "AimJoystick").gameObject;
        fireButton = Make.Image(t, "FireButton").gameObject;
        Button inventory = Make.Button(t, "ButtonInventory", () => lc.OnInventory(), "ui_inventory");
        Button shop = Make.Button(t, "ButtonShop", () => lc.OnShop(), "ui_shop");
        Make.Button(t, "ButtonSettings", () => lc.OnSettings(), "ui_settings");
        Button map = Make.Button(t, "ButtonMap", () => lc.OnMap(), "ui_quests");
        lc.buttonMap = map.gameObject;
        useButton = Make.Button(t, "ButtonUse", null, "ui_use");
        Make.Inactive(useButton.gameObject);
        grenadeButton = Make.Button(t, "ButtonGrenade", null);
        countGrenade = Make.Text(grenadeButton.transform, "CountGrenade", "0");
        tutorialHidden = new[] { inventory, shop, map, grenadeButton };

        healthBar = Make.Image(t, "HealthBar");
        healthText = Make.Text(t, "HealthText");
        gunImage = Make.Image(t, "GunImage");
        bulletText = Make.Text(t, "BulletText");
        Text money = Make.Text(t, "MoneyText");
        Text gem = Make.Text(t, "GemText");
        lc.nicknameFields = new[] { Make.Text(t, "NicknameText") };
        lc.countZombie = Make.Text(t, "CountZombie");
        lc.countItems = Make.Text(t, "CountItems");
        lc.countItemsImg = Make.Image(lc.countItems.transform, "Icon");
        lc.survivorText = Make.Text(t, "SurvivorText");
        lc.survivorImg = Make.Image(lc.survivorText.transform, "Icon");
        lc.timerText = Make.Text(t, "TimerText");
        lc.blowItTimerText = Make.Text(t, "BlowItTimer");
        lc.smd = Make.Text(t, "Message").gameObject.AddComponent<SupportMessageDialog>();

        lc.moneyFields = new[] { money };
        lc.gemFields = new[] { gem };

        // The debug overlay: the frame rate, and a button that logs how many objects the scene holds.
        Text fps = Make.Text(t, "FPSText");
        fps.gameObject.AddComponent<FPS>().text = fps;
        Button count = Make.Button(t, "CountObjectsButton", null);
        count.onClick.AddListener(count.gameObject.AddComponent<FindObjectsOnScene>().FindObj);
    }

    // ---- Inventory ----

    void InventoryCanvas(Transform canvas, GameObject go)
    {
        Transform t = go.transform;
        t.SetParent(canvas, false);
        Inventory inv = lc.inventory = go.AddComponent<Inventory>();
        lc.inventoryCanvas = go;
        Make.Button(t, "ButtonClose", () => lc.OffInventory(), "ui_close");
        Make.Button(t, "ButtonShop", () => lc.OnShop(), "ui_shop");

        inv.panelItem12 = Make.Go("PanelItems", t);
        for (int i = 0; i < 12; i++)
            Cell(inv.panelItem12.transform, "item" + i, Category.Item, null, 0, 1, b => inv.CellPush(b));
        inv.panelBody = Make.Go("PanelBody", t);
        foreach (Category c in new[] { Category.Head, Category.Body, Category.Legs, Category.Foot, Category.Weapon })
            Cell(inv.panelBody.transform, c.ToString(), c, null, 0, 1, b => inv.CellPush(b));

        Button use = Make.Button(t, "UseButton", () => inv.UsePush());
        inv.useButton = Make.Text(use.transform, "UseText");
        Make.Button(t, "DropButton", () => inv.DropPush(), "ui_drop");
        inv.panelDrop = Make.Go("PanelDrop", t);
        Make.Button(inv.panelDrop.transform, "YesButton", () => inv.YesDrop(), "ui_yes");
        Make.Button(inv.panelDrop.transform, "NoButton", () => inv.NoDrop(), "ui_no");

        inv.healthBar = Make.Image(t, "HealthBar");
        inv.health = Make.Text(t, "Health");
        inv.healthMax = Make.Text(t, "HealthMax");
        inv.descriptionPanel = Description(t);
        inv.energyBar = Make.Image(t, "EnergyBar");
        inv.energyText = Make.Text(t, "EnergyText");
        inv.bulletText = Make.Text(t, "BulletText");
        inv.imagesBG = new Sprite[6];
        string[] bg = { "CellWorn", "BodyBG", "FootBG", "HeadBG", "LegsBG", "WeaponBG" };
        for (int i = 0; i < bg.Length; i++)
            inv.imagesBG[i] = Make.Sprite(bg[i]);
        Counters(t);
    }

    // Money, gems, drinks and defibrillators shown on a window, kept up to date by the LevelController.
    void Counters(Transform t)
    {
        lc.moneyFields = Append(lc.moneyFields, Make.Text(t, "MoneyText"));
        lc.gemFields = Append(lc.gemFields, Make.Text(t, "GemText"));
        lc.drinkField = Append(lc.drinkField, Make.Text(t, "DrinkText"));
        lc.defibrillatorField = Append(lc.defibrillatorField, Make.Text(t, "DefibrillatorText"));
    }

    static Text[] Append(Text[] list, Text text)
    {
        Text[] longer = new Text[list == null ? 1 : list.Length + 1];
        if (list != null)
            list.CopyTo(longer, 0);
        longer[longer.Length - 1] = text;
        return longer;
    }

    // A panel whose first three texts are title, stat 1 and stat 2.
    static GameObject Description(Transform parent)
    {
        GameObject go = Make.Go("Description", parent);
        Make.Text(go.transform, "Title");
        Make.Text(go.transform, "Desc1");
        Make.Text(go.transform, "Desc2");
        return go;
    }

    // An item cell: its own Image (background picture), then the item, press and count-background images,
    // the count text under the last.
    public static ItemCell Cell(Transform parent, string name, Category category, Item item, int level, int count,
        System.Action<Button> onPush)
    {
        GameObject go = Make.Go(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onPush != null)
            b.onClick.AddListener(() => onPush(b));
        Make.Image(go.transform, "Item");
        Make.Image(go.transform, "Push");
        Make.Text(Make.Image(go.transform, "CountBG").transform, "Count");
        ItemCell cell = go.AddComponent<ItemCell>();
        cell.category = category;
        cell.item = item;
        cell.levelNumber = level;
        cell.countItem = count;
        return cell;
    }

    // The trader's goods, as market cells.
    static void MarketCells(Transform panel, Market market)
    {
        foreach (var m in Prefabs.market)
        {
            Cell(panel, "Market" + m.item, Category.Market, Prefabs.items[m.item], m.level, m.count,
                market != null ? b => market.CellPush(b) : (System.Action<Button>)null);
        }
    }

    // ---- Map ----

    void MapCanvas(Transform canvas)
    {
        GameObject go = Make.Inactive(Make.Go("Map", canvas));
        lc.mapCanvas = go;
        Transform t = go.transform;
        for (int n = 1; n <= Scenes.levels; n++)
            MapButton(t, "LevelButton" + n, false, new QuestPointOnMap { levelNumber = n, questName = Scenes.LevelQuest(n),
                level = "Level" + n, imageLevel = Make.Sprite("MapLevel" + n) });
        for (int n = 1; n <= Scenes.farms; n++)
            MapButton(t, "FarmButton" + n, true, new QuestPointOnMap { levelNumber = 0, questName = Scenes.FarmQuest(n),
                level = "Farm" + n, imageLevel = Make.Sprite("MapFarm" + n) });
        lc.energyBar = Make.Image(t, "EnergyBar");
        lc.energyText = Make.Text(t, "EnergyText");
        Make.Button(t, "ButtonClose", () => lc.OffLevelSelect(), "ui_close");
    }

    // A point on the map: its own Image and the level icon; it wires its Button itself.
    static void MapButton(Transform parent, string name, bool farm, QuestPointOnMap point)
    {
        GameObject go = Make.Go(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        Make.Image(go.transform, "Icon");
        QuestMapButton b = go.AddComponent<QuestMapButton>();
        b.isFarm = farm;
        b.questPoint = new[] { point };
    }

    // ---- Trader ----

    void TradeCanvas(Transform canvas)
    {
        GameObject go = Make.Inactive(Make.Go("Trade", canvas));
        lc.tradeCanvas = go;
        Transform t = go.transform;
        Market market = go.AddComponent<Market>();
        market.panelItem12 = Make.Go("PanelPlayer", t);
        for (int i = 0; i < 12; i++)
            Cell(market.panelItem12.transform, "item" + i, Category.Item, null, 0, 1, b => market.CellPush(b));
        MarketCells(Make.Go("PanelMarket", t).transform, market);
        market.money = Make.Text(t, "Money");
        market.gem = Make.Text(t, "Gem");
        market.priceItem = Make.Text(t, "Price");
        market.bulletText = Make.Text(t, "BulletText");
        market.descriptionPanel = Description(t);
        market.defebrilatorText = Make.Text(t, "DefibrillatorText");
        market.drinkText = Make.Text(t, "DrinkText");
        // The trader's counters are among those the LevelController keeps up to date.
        lc.moneyFields = Append(lc.moneyFields, market.money);
        lc.gemFields = Append(lc.gemFields, market.gem);
        lc.drinkField = Append(lc.drinkField, market.drinkText);
        lc.defibrillatorField = Append(lc.defibrillatorField, market.defebrilatorText);
        market.buyButton = Make.Button(t, "BuyButton", () => market.BuyPush(), "ui_buy");
        market.sellButton = Make.Button(t, "SellButton", () => market.SellPush(), "ui_sell");
        market.gemImage = Make.Image(t, "GemImage");
        market.moneyImage = Make.Image(t, "MoneyImage");
        market.scrollMarket = Make.Go("Scrollbar", t).AddComponent<Scrollbar>();
        Make.Button(t, "ExitButton", () => market.ExitPush(), "ui_close");
    }

    // ---- Windows ----

    void Windows(Transform canvas)
    {
        GameObject go = Make.Go("Windows", canvas);
        Transform t = go.transform;
        SupportCanvasWindows w = lc.windowsManager = go.AddComponent<SupportCanvasWindows>();
        w.darkPanel = Make.Image(t, "DarkPanel").gameObject;

        // Victory: quest lines (each with an icon and a tick; the window's texts are read as its quest lines, so
        // they come before the title), then the rewards.
        Transform win = Make.Go("WinWindow", t).transform;
        w.winWindow = win.gameObject;
        QuestLines(win);
        Make.Label(win, "Title", "ui_victory");
        w.coinRewardImg = Make.Image(win, "CoinReward");
        Make.Text(w.coinRewardImg.transform, "Value");
        w.gemRewardImg = Make.Image(win, "GemReward");
        Make.Text(w.gemRewardImg.transform, "Value");
        lc.doubleVideoRewardButton = Make.Button(win, "DoubleRewardButton", () => lc.OnGetDoubleReward(), "ui_double_reward");
        Make.Button(win, "CampButton", () => lc.BackToCamp(), "ui_to_camp");

        // Defeat: the defibrillator count is its second text.
        Transform loose = Window(t, "LooseWindow", "ui_defeat");
        w.looseWindow = loose.gameObject;
        Make.Text(Make.Button(loose, "ResurrectButton", () => lc.Resurrect()).transform, "DefibrillatorCount");
        lc.videoRewardResurrectionButton = Make.Button(loose, "VideoButton", () => lc.OnShowVideoForResurrection(), "ui_watch_video");
        Make.Button(loose, "CampButton", () => lc.BackToCamp(), "ui_to_camp");

        Transform settings = Window(t, "SettingsWindow", "ui_settings");
        w.settingsWindow = settings.gameObject;
        lc.soundButton = Make.Button(settings, "SoundButton", () => lc.switchSound(), "ui_sound").GetComponent<Image>();
        lc.musicButton = Make.Button(settings, "MusicButton", () => lc.switchMusic(), "ui_music").GetComponent<Image>();
        lc.shootingModeText = Make.Text(Make.Button(settings, "AimButton", () => lc.ChangeAim()).transform, "AimText");
        Make.Button(settings, "PrivacyButton", () => lc.OnPrivacy(), "ui_privacy");
        Make.Button(settings, "TermsButton", () => lc.OnTerms(), "ui_terms");
        // Quitting leaves the settings for the confirm window, so Escape closes that one.
        Make.Button(settings, "QuitButton", () => { lc.OffSettings(); lc.ShowConfirmExitWindow(); }, "ui_quit");
        Make.Button(settings, "CloseButton", () => lc.OffSettings(), "ui_close");
        lc.versionText = Make.Text(settings, "Version");

        Transform log = Make.Go("QuestLogWindow", t).transform;
        w.questLogWindow = log.gameObject;
        QuestLines(log);
        w.questName = Make.Text(log, "QuestName");
        w.questIcon = Make.Image(log, "QuestIcon");
        Make.Button(log, "CloseButton", () => lc.OffMap(), "ui_close");

        // No energy: the drink count is its third text.
        Transform energy = Window(t, "NoEnergyWindow", "ui_no_energy");
        w.noEnergyWindow = energy.gameObject;
        Make.Label(energy, "Message", "ui_no_energy_text");
        Make.Text(Make.Button(energy, "DrinkButton", () => lc.OnDrinkEnergy()).transform, "DrinkCount");
        lc.noEnergyPanelVideoButton = Make.Button(energy, "VideoButton", () => lc.OnEnergyAdsWatch(), "ui_watch_video");
        Make.Button(energy, "CloseButton", () => lc.OffEnergyMissing(), "ui_close");

        // Level details: its own Image, then the level picture.
        GameObject details = Make.Go("QuestDetailsWindow", t);
        details.AddComponent<Image>();
        w.questDetailsWindow = details;
        Make.Image(details.transform, "LevelImage");
        lc.questName = Make.Text(details.transform, "QuestName");
        lc.questIcon = Make.Image(details.transform, "QuestIcon");
        lc.questDescription = Make.Text(details.transform, "Description");
        lc.questEnergy = Make.Text(details.transform, "Energy");
        Make.Button(details.transform, "StartButton", () => lc.OnLevelStart(), "ui_start");
        Make.Button(details.transform, "CloseButton", () => lc.OffLevelSelectDetails(), "ui_close");

        // In-app shop: each product button's first text is its price.
        Transform shop = Make.Go("ShopWindow", t).transform;
        w.shopWindow = shop.gameObject;
        lc.button50ZB = Product(shop, "Buy50", 0);
        lc.button100ZB = Product(shop, "Buy100", 1);
        lc.button200ZB = Product(shop, "Buy200", 2);
        lc.buttonEnergyDrinks = Product(shop, "BuyDrinks", 3);
        lc.buttonDefribrillator = Product(shop, "BuyDefibrillators", 4);
        lc.buttonPremiumArmor = Product(shop, "BuyArmor", 5);
        lc.shopBigButton = new[] { Make.Button(shop, "BigOffer", () => lc.OnBuyIAP(1), "ui_big_offer") };
        lc.loadingSpinner = (RectTransform)Make.Image(shop, "Spinner").transform;
        Counters(shop);
        Make.Button(shop, "CloseButton", () => lc.OffShop(), "ui_close");

        Transform aim = Make.Inactive(Make.Go("ShootingModeWindow", t)).transform;
        w.shootingModeWindow = aim.gameObject;
        Make.Button(aim, "AutoButton", () => lc.OnAimAuto(), "shooting_manual");
        Make.Button(aim, "ManualButton", () => lc.OnAimManual(), "shooting_auto");

        w.lootBoxWindow = LootBoxWindow(t);

        Transform modes = Make.Go("GameModeWindow", t).transform;
        lc.gameModeWindow = modes.gameObject;
        lc.GameModeButton = new GameObject[3];
        lc.GameModeDesc = new Text[3];
        lc.GameModeIcon = new Image[3];
        lc.GameModeMoneyAwardIcon = new GameObject[3];
        lc.GameModeGemAwardIcon = new GameObject[3];
        lc.GameModeMoneyAwardText = new Text[3];
        lc.GameModeGemAwardText = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject b = null;
            b = Make.Button(modes, "Mode" + i, () => lc.OnSelectGameMode(b)).gameObject;
            lc.GameModeButton[i] = b;
            lc.GameModeDesc[i] = Make.Text(b.transform, "Desc");
            lc.GameModeIcon[i] = Make.Image(b.transform, "Icon");
            lc.GameModeMoneyAwardIcon[i] = Make.Image(b.transform, "Money").gameObject;
            lc.GameModeMoneyAwardText[i] = Make.Text(lc.GameModeMoneyAwardIcon[i].transform, "Value");
            lc.GameModeGemAwardIcon[i] = Make.Image(b.transform, "Gems").gameObject;
            lc.GameModeGemAwardText[i] = Make.Text(lc.GameModeGemAwardIcon[i].transform, "Value");
        }
        Make.Button(modes, "CloseButton", () => lc.OnCloseSelectGameMode(), "ui_close");

        Transform exit = Window(t, "ConfirmExitWindow", "ui_confirm_quit");
        lc.confirmExitWindow = exit.gameObject;
        Make.Button(exit, "YesButton", () => lc.OnQuitGame(), "ui_yes");
        Make.Button(exit, "NoButton", () => lc.OnCloseConfirmExitGameWindow(), "ui_no");

        Transform net = Window(t, "NoInternetWindow", "ui_no_internet");
        lc.noInternetWindow = net.gameObject;
        Make.Button(net, "CloseButton", () => lc.OnCloseNoInternetWindow(), "ui_close");

        Transform slots = Make.Inactive(Make.Go("NoFreeSlotsWindow", t)).transform;
        lc.no3FreeInventorySlotsWindow = slots.gameObject;
        lc.noFreeInventorySlotsText = Make.Text(slots, "Text");
        Make.Button(slots, "CloseButton", () => lc.OnCloseFree3InventorySlotsWindow(), "ui_close");

        Transform money = Window(t, "NotEnoughMoneyWindow", "ui_not_enough_money");
        lc.notEnoughMoneyWindow = money.gameObject;
        Make.Button(money, "CloseButton", () => lc.OnCloseNotEnoughMoneyWindow(), "ui_close");

        Transform rate = Window(t, "RateUsPanel", "ui_rate_us");
        lc.rateUsPanel = rate.gameObject;
        for (int i = 0; i < 5; i++)
        {
            int val = i;
            Make.Button(rate, "Rate" + i, () => lc.OnRateUs(val), "ui_rate" + i);
        }
        Make.Button(rate, "CloseButton", () => lc.OffRateUsPanel(), "ui_close");

        // The dialog: its first text and its button are what OnDialog fills and wires.
        Transform dialog = Make.Go("Dialog", t).transform;
        lc.dialogTable = dialog.gameObject;
        Make.Text(dialog, "DialogText");
        lc.dialogCharacter = Make.Image(dialog, "DialogCharacter");
        Make.Button(dialog, "DialogButton", null);

        // The nickname prompt the tutorial opens; its text component shows what was typed.
        GameObject input = Make.Inactive(Make.Go("NicknameInput", t));
        input.AddComponent<Image>();
        nicknameInput = lc.inputNicknameField = input.AddComponent<InputField>();
        Make.Label(input.transform, "Placeholder", "ui_enter_name");
        lc.inputNicknameFiledText = Make.Text(input.transform, "Text");
        Make.Button(input.transform, "OkButton", () => lc.OnSubmitName(), "ui_ok");
    }

    // A window whose first text is its title.
    static Transform Window(Transform parent, string name, string titleKey)
    {
        Transform t = Make.Go(name, parent).transform;
        Make.Label(t, "Title", titleKey);
        return t;
    }

    // Four quest lines, each a text with its icon and its tick (second Image, hidden until done).
    static void QuestLines(Transform parent)
    {
        for (int i = 0; i < 4; i++)
        {
            Text line = Make.Text(parent, "Line" + i);
            Make.Image(line.transform, "Icon");
            Make.Inactive(Make.Image(line.transform, "Tick").gameObject);
        }
    }

    Button Product(Transform shop, string name, int index)
    {
        Button b = Make.Button(shop, name, () => lc.OnBuyIAP(index));
        Make.Text(b.transform, "Price");
        return b;
    }

    // The loot box lottery: the panel with its twelve boxes (the panel names every button under it by its
    // index, so they are named so already and nothing else is under it), then its counter, buttons and the
    // goods it draws prizes from.
    GameObject LootBoxWindow(Transform parent)
    {
        GameObject go = Make.Inactive(Make.Go("LootBoxWindow", parent));
        Transform t = go.transform;
        Transform boxes = Make.Go("Boxes", t).transform;
        LootBoxPanel panel = boxes.gameObject.AddComponent<LootBoxPanel>();
        for (int i = 0; i < 12; i++)
        {
            Button box = null;
            box = Make.Button(boxes, i.ToString(), () => panel.TapBox(box));
            Make.Image(box.transform, "Gift");
            Make.Image(box.transform, "Currency").enabled = false;
            Make.Text(box.transform, "Count");
        }
        panel.countOpenBox = Make.Text(t, "CountOpenBox");
        Button more = null;
        more = Make.Button(t, "OneMoreTryButton", () => panel.ShowAds(more), "ui_one_more_try");
        panel.oneMoreTryButton = more;
        Make.Button(t, "CloseButton", () => panel.OffLootBoxPanel(go), "ui_close");
        panel.bulletSprite = Make.Sprite("BulletIcon");
        panel.moneySprite = Make.Sprite("MoneyIcon");
        panel.gemSprite = Make.Sprite("GemIcon");
        panel.sound = Make.Clip("LootBoxOpen");
        // The goods in a panel of its own that is shown with the lottery (the trader's window is hidden then).
        panel.marketPanel = Make.Go("Goods", t);
        MarketCells(panel.marketPanel.transform, null);
        return go;
    }
}
