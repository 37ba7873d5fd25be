/*
 * Runs one level scene: it opens and closes the popup windows, pauses and resumes the game through
 * Time.timeScale, keeps pools of mobs and effects, and handles rewards, energy, resurrection,
 * purchases and analytics. Saved progress is read and written through ObscuredPrefs keys such as
 * Money, Gem, Energy, Drink, Defibrillator and Experience. Start sets every window's starting
 * visibility, builds the mob pool and then the effect pool, and outside Camp and Tutorial opens
 * the game mode picker. Most On methods pause the game, show a window and release the joystick;
 * their Off partners restore timeScale 1, and Escape in Update closes the first open window in a
 * fixed order. Victory shows a loot box first and then the reward window, while a loss offers a
 * defibrillator, a video resurrection or the shop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

/// <summary>
/// Other components reach the controller through the static Instance property, and its On/Off
/// methods switch windows and the game clock.
/// </summary>
public class LevelController : MonoBehaviour
{

    /// <summary>
    /// Prefabs that get pooled copies in PoolEffectInit: the death explosions gathered by
    /// PoolMobsInit, with a Contains check that keeps each one once, plus every impactEffects
    /// entry, which is appended without that check.
    /// </summary>
    System.Collections.ArrayList effectList = new System.Collections.ArrayList(); //Список эффектов

    //Pool Mobs
    ArrayList effectPool = new ArrayList();
    /// <summary>
    /// Idle mob instances per type, keyed by the string of the type's nameMob enum. A key exists
    /// only for types found by PoolMobsInit, and PoolDestroyMob uses that to choose between
    /// recycling and destroying a mob.
    /// </summary>
    Dictionary<string, ArrayList> poolList = new Dictionary<string, ArrayList>();
    /// <summary>
    /// One template ZombieMover per mob type, taken either from a spawner prefab or from a mob
    /// already placed in the scene. PoolMobsInit fills the pool from these templates, and
    /// PoolInstantiateMob instantiates from them when a list has no usable entry.
    /// </summary>
    ArrayList mobsPrefab = new ArrayList(); // Список префабов мобов

    public AudioClip sndMeleeHit; //Звук удара ножом
    public AudioClip[] sndZombieIdle; //Список звуков зомби    

    public GameObject menuCanvas; // Холст "Меню"
    public Inventory inventory; //Холст "инвентарь"
    public GameObject inventoryCanvas; //Холст "Инвентарь"
    public SupportCanvasWindows windowsManager; //Менеджер окон
    public Text shootingModeText;
    public GameObject mapCanvas; // Холст "Карта"   
    public GameObject tradeCanvas; //Холст "Барыга"
    public SupportMessageDialog smd; // Всплывающее окно с подсказкой

    public GameObject resurrectionEffect;

    public GameObject buttonMap;

    public Button button50ZB;
    public Button button100ZB;
    public Button button200ZB;
    public Button buttonDefribrillator;
    public Button buttonPremiumArmor;
    public Button buttonEnergyDrinks;
    public Button[] shopBigButton;

    public RectTransform loadingSpinner;

    public GameObject noInternetWindow;
    public GameObject no3FreeInventorySlotsWindow;
    public Text noFreeInventorySlotsText;    
    public GameObject notEnoughMoneyWindow;

    public GameObject gameModeWindow;
    public GameObject confirmExitWindow;    

    [HideInInspector]
    public PlayerMove _player;

    /// <summary>
    /// Incremented in PoolInstantiateMob and decremented in PoolDestroyMob.
    /// </summary>
    [System.NonSerialized]
    public int countMob = 0; //Счетчик мобов

    public int levelNumber;


    public Text countZombie; // отображение общего числа врагов

    public Text countItems; // отображение числа собранных предметов
    public Image countItemsImg;
    
    public Text survivorText;    
    public Image survivorImg;

    public GameObject[] impactEffects; //Список эффектов попадания
    public AudioClip[] UISounds;

    [System.NonSerialized]
    public AudioSource audioSrc;

    public Image soundButton;
    public Image musicButton;

    public Text[] moneyFields;
    public Text[] gemFields;
    public Text[] drinkField;
    public Text[] defibrillatorField;

    public Button noEnergyPanelVideoButton;

    public Button videoRewardResurrectionButton;
    public Button doubleVideoRewardButton;

    public GameObject dialogTable;
    public Image dialogCharacter;

    public Text timerText;

    /// <summary>
    /// Rewards from additional quests are added up here by AddReward(..., false), and OnVictory
    /// adds the game mode bonus on top. GetDoubleRewardForVideo credits these totals to the stored
    /// balances, and Start resets them to 0.
    /// </summary>
    [System.NonSerialized]
    public int rewardCoins = 0;
    /// <summary>
    /// The main quest reward is set by AddReward with _isMain true, which overwrites instead of
    /// adding, so only the last main reward counts.
    /// </summary>
    [System.NonSerialized]
    public int rewardCoinsMain = 0;
    [System.NonSerialized]
    public int rewardGems = 0;
    [System.NonSerialized]
    public int rewardGemsMain = 0;

    public Text questName;
    public Image questIcon;
    public Text questDescription;
    public Text questEnergy;
    /// <summary>
    /// Set by OnLevelSelectDetails and used by OnLevelStart to call StartLevel, so the details
    /// window must be opened before a level can start.
    /// </summary>
    [System.NonSerialized]
    QuestMapButton questButtonPushed;

    public Image energyBar;
    public Text energyText;

    /// <summary>
    /// Reused for every SetDamage message in MakeMeleeHit. SendMessage delivers synchronously, and
    /// the dictionary is cleared for the next target, so receivers must read it during the call.
    /// </summary>
    Dictionary<string, object> damageData = new Dictionary<string, object>();

    /// <summary>
    /// Fetched from the no-energy window by child index in Start, and null before that.
    /// </summary>
    [System.NonSerialized]
    public Text energyDrinkCount;

    [System.NonSerialized]
    public Text defibrillatorCount;

    [System.NonSerialized]
    public ObscuredInt ZombieBoxesBonusLimit = 0; //Счётчик ящиков

    /// <summary>
    /// Set by OnSelectGameMode from the chosen button, and read by Update, MakeMeleeHit, OnVictory
    /// and the analytics events.
    /// </summary>
    [System.NonSerialized]
    public GameMode gameMode;
    /// <summary>
    /// Set once a video resurrection has been granted, after which OnLoose keeps the video
    /// resurrection button hidden for the rest of this controller's life.
    /// </summary>
    ObscuredBool useVideoRewardForResurrection = false;



    public Text[] nicknameFields;
    public InputField inputNicknameField;
    public Text inputNicknameFiledText;
    public Text versionText;

    private string nickname;
    private FastDecalsAtlasRenderer fastDecalRender;

    /// <summary>
    /// Decal tints: semi-transparent red (alpha 128 of 255) for blood pools and nearly opaque black
    /// for explosion marks.
    /// </summary>
    private Color32 bloodColor = new Color32(200, 0, 0, 128);
    private Color32 exploDecalColor = new Color32(0, 0, 0, 230);

    /// <summary>
    /// Parallel arrays indexed by game mode slot. ShowGameModeWindow fills three slots, so each
    /// array needs at least three entries.
    /// </summary>
    public GameObject[] GameModeButton;
    public Text[] GameModeDesc;
    public Image[] GameModeIcon;
    public GameObject[] GameModeMoneyAwardIcon;
    public GameObject[] GameModeGemAwardIcon;
    public Text[] GameModeMoneyAwardText;
    public Text[] GameModeGemAwardText;    

    public GameObject lootBoxPrefab;
    public GameObject minePrefab;

    public Text blowItTimerText;
    
    /// <summary>
    /// Number of additional quests completed, counted by AddReward and reported in the VICTORY
    /// event.
    /// </summary>
    int additionalQuestSuccessCount = 0;

    /// <summary>
    /// True once the loot box has been offered. OnVictory uses it to show the loot box on its first
    /// call and the reward window on its second.
    /// </summary>
    bool isLootBox = false;

    private static LevelController instance = null;

    /// <summary>
    /// The first access searches the scene with FindObjectOfType and caches the result. It returns
    /// null if no controller exists, and a destroyed controller compares equal to null, so the
    /// scene is searched again.
    /// </summary>
    public static LevelController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (LevelController)FindObjectOfType(typeof(LevelController));
            }
            return instance;
        }
    }

    void Awake()
    {
       
        // Objects under an inactive GameObject do not receive Awake, so the inventory canvas is
        // shown here and hidden again in Start to let its components initialize first.
        inventoryCanvas.SetActive(true);
    }

    void Start()
    {
        // Start caches scene references, sets each window's starting visibility and builds the
        // pools, then decides whether to open the game mode picker and records the level's
        // starting values.
        _player = FindObjectOfType<PlayerMove>();

        tradeCanvas.SetActive(false);
        audioSrc = GetComponent<AudioSource>();
        // windowsManager is the shared backdrop for popups: each popup activates both it and its
        // own window, and closing usually hides both.
        windowsManager.SetActive(false);

        resurrectionEffect.SetActive(false);

        noInternetWindow.SetActive(false);
        notEnoughMoneyWindow.SetActive(false);
        confirmExitWindow.SetActive(false);

        fastDecalRender = GameObject.FindObjectOfType<FastDecalsAtlasRenderer>();

        rewardCoins = 0;
        rewardGems = 0;

        menuCanvas.SetActive(true);

        inventoryCanvas.SetActive(false);

        //Инициализация пула
        PoolMobsInit();
        // PoolMobsInit, called just above, must run first, because it adds mob explosion prefabs
        // to effectList, which PoolEffectInit then instantiates.
        PoolEffectInit();
        mapCanvas.SetActive(false);

        rateUsPanel.SetActive(false);

        countItems.gameObject.SetActive(false);
        countZombie.gameObject.SetActive(false);
        timerText.gameObject.SetActive(false);
        survivorText.gameObject.SetActive(false);
        loadingSpinner.gameObject.SetActive(false);
        blowItTimerText.gameObject.SetActive(false);

        changeButtonColor(soundButton, "SoundVolume");
        changeButtonColor(musicButton, "MusicVolume");

        dialogTable.SetActive(false);

        // Indexes 2 and 1 depend on the order of the Text children in those windows, so reordering
        // the prefabs changes which label is updated.
        energyDrinkCount = windowsManager.noEnergyWindow.GetComponentsInChildren<Text>()[2];
        defibrillatorCount = windowsManager.looseWindow.GetComponentsInChildren<Text>()[1];

        // Called after the effect pool exists, so the audio sources of pooled effects also follow
        // the sound setting.
        UpdateAmbientSounds();
        UpdateAmbientMusic();

        LoadNickname();
        versionText.text = string.Format("{0} {1}", Localization.Get("version"), Application.version);

        UpdateIAPText();

        String scene = SceneManager.GetActiveScene().name;

        // Restores normal speed in case the game was still paused when this scene loaded.
        Time.timeScale = 1.0f;

        gameModeWindow.SetActive(false);

        // Camp hides the map button and gets no game mode window, and Tutorial gets neither
        // change. Every other scene opens the game mode picker, which pauses the game.
        if (scene == "Camp")
        {
            buttonMap.SetActive(false);
        }
        else if (scene != "Tutorial")
        {
            ShowGameModeWindow();
        }
        
        // Baselines for the money and ammo deltas reported by OnVictory and for the elapsed times
        // reported by OnLoose, OnVictory and OnQuitGame.
        startLevelTime = Time.time;
        levelStartAmmo = ObscuredPrefs.GetInt("Bullet");
        levelStartMoney = ObscuredPrefs.GetInt("Money");

        StartCoroutine(PostLoad());

        // Random.Range with int arguments excludes the upper bound, so it returns 0 to 4 and rain
        // appears with a 1 in 5 chance.
        if (UnityEngine.Random.Range(0, 5) == 1)
        {
            rainEffect.SetActive(true);
        }
        else
        {
            rainEffect.SetActive(false);
        }

        // If an object named AudioManager exists and has an AudioSource, its clip is started
        // through GameManager.
        GameObject audioManager = GameObject.Find("AudioManager");
        if (audioManager != null)
        {
            AudioSource audio = audioManager.GetComponent<AudioSource>();
            if (audio != null)
            {
                GameManager.Instance.PlayMusic(audio, audio.clip);
            }
        }

        // RateUsPanel may pause the game again right after the timeScale reset above.
        RateUsPanel();

    }

    IEnumerator PostLoad()
    {
        // WaitForSeconds runs on scaled time, so while the game mode picker holds timeScale at 0
        // the START_LEVEL events wait until the game resumes.
        yield return new WaitForSeconds(1.0f);

        // Two events are sent: equipment and experience first, then resource balances, with the
        // dictionary cleared and reused between them. FinishLevelAnalytics mirrors this layout
        // when the level ends.
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData.Add("Weapon", PlayerClass.instance.GetPlayerShoot().GetCurrentWeaponId());
        analyticsData.Add("Defibrillator", ObscuredPrefs.GetInt("Defibrillator"));
        analyticsData.Add("Drink", ObscuredPrefs.GetInt("Drink"));
        analyticsData.Add("ShootingModeManual", ObscuredPrefs.GetBool("ShootingMode"));
        analyticsData.Add("Experience", ObscuredPrefs.GetULong("Experience"));

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("START_LEVEL", analyticsData);

        analyticsData.Clear();

        analyticsData.Add("Ammo", ObscuredPrefs.GetInt("Bullet"));
        analyticsData.Add("Money", ObscuredPrefs.GetInt("Money"));
        analyticsData.Add("Gem", ObscuredPrefs.GetInt("Gem"));
        analyticsData.Add("Energy", ObscuredPrefs.GetInt("Energy"));

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("START_LEVEL_DATA", analyticsData);
    }

    public void LoadNickname() {        
        // Copies the stored nickname into every nickname label. OnDialog also passes it as {0} to
        // each localized dialog line.
        nickname = ObscuredPrefs.GetString("Nickname");
        for (int i = 0; i < nicknameFields.Length; i++) {
            nicknameFields[i].text = nickname;
        }
    }

    public void OnSubmitName() {
        TutorialNew tutorial = FindObjectOfType<TutorialNew>();
        Tutorial scriptedTutorial = FindObjectOfType<Tutorial>();
        // A name is saved only while a tutorial object exists and the input is not empty. If both
        // tutorial kinds are present, TutorialNew gets the SubmitName call.
        if ((tutorial != null || scriptedTutorial != null) && !string.IsNullOrEmpty(inputNicknameFiledText.text)) {            
            ObscuredPrefs.SetString("Nickname", inputNicknameFiledText.text);
            ObscuredPrefs.Save();
            LoadNickname();
            if (tutorial != null) {
                tutorial.SubmitName();
            }
            else {
                scriptedTutorial.SubmitName();
            }
        }
    }



    void OnDestroy()
    {
        NotificationCenter.removeCallback("Моб умер", MobsDie);
    }

    // Update is called once per frame
    void Update()
    {
        //Нажатие кнопок
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            // Escape closes only the first open window in this order, so an earlier window wins
            // when several are open. The lose and win windows return to Camp, the game mode picker
            // keeps the current mode, the shooting prompt picks automatic aiming, and with nothing
            // open the exit confirmation appears.
            if (inventoryCanvas.activeSelf == true)
            {
                OffInventory();
            }
            else if (windowsManager.questLogWindow.activeSelf == true)
            {
                OffMap();
            }
            else if (windowsManager.shopWindow.activeSelf == true)
            {
                OffShop();
            }
            else if (windowsManager.settingsWindow.activeSelf == true)
            {
                OffSettings();
            }
            else if (windowsManager.looseWindow.activeSelf == true)
            {
                BackToCamp();
            }
            else if (windowsManager.winWindow.activeSelf == true)
            {
                BackToCamp();
            }                 
            else if (windowsManager.questDetailsWindow.activeSelf == true)
            {
                OffLevelSelectDetails();
            }
            else if (mapCanvas.activeSelf == true)
            {
                OffLevelSelect();
            }
            else if (noInternetWindow.activeSelf) {
                OnCloseNoInternetWindow();
            }
            else if (no3FreeInventorySlotsWindow.activeSelf) {
                OnCloseFree3InventorySlotsWindow();
            }
            else if (notEnoughMoneyWindow.activeSelf) {
                OnCloseNotEnoughMoneyWindow();
            }
            else if (gameModeWindow.activeSelf) {
                // Passing null keeps gameMode unchanged while still closing the picker and
                // applying the current mode's effects.
                OnSelectGameMode(null);
            }
            else if (windowsManager.shootingModeWindow.activeSelf) {
                OnAimAuto();
            }
            else if (confirmExitWindow.activeSelf) {                
                OnCloseConfirmExitGameWindow();
            }
            else {                
                ShowConfirmExitWindow();                
            }
        }

        if (Input.GetKeyDown(KeyCode.L) == true)
        {
            GameManager.Instance.LoadSceneManager("Camp");
        }

        if (loadingSpinner.gameObject.activeSelf) {
            // Uses unscaled time so the spinner keeps turning at 100 degrees per second while a
            // purchase runs with the game paused.
            loadingSpinner.Rotate(0, 0, Time.unscaledDeltaTime * 100);
        }


        // In blow-it mode, standing still (speed 0.01 or less) while the game runs, no dialog is
        // open and the player is alive starts a countdown, and any other state resets it. Trace:
        // blowItTime becomes now + 4, and (int)(blowItTime - now) stays 3 for the first second,
        // then drops to 2, 1 and 0 with a beep on each change. Once it reads 0, about three
        // seconds after the player stopped, Explosion is called.
        if (Instance.gameMode == GameMode.BlowIt && Time.timeScale != 0 && !dialogTable.activeSelf && !PlayerClass.instance.IsDead() && PlayerClass.instance.GetMoveSpeed() <= 0.01f) {
            if (blowItTime == 0) {
                blowItTime = Time.time + 3;
                // The first label is computed from now + 3 so it reads 0:3 before blowItTime moves
                // to now + 4, which keeps the integer count at 3 for the whole first second.
                blowItTimerText.text = 0 + ":" + string.Format("{0:0}", (int)(blowItTime - Time.time));
                blowItTime = Time.time + 4;
                blowItTimerText.gameObject.SetActive(true);
                PlayerClass.instance.PlayBeep();
                blowCount = 3;
            } else {
                int cnt = (int)(blowItTime - Time.time);
                if (cnt != blowCount) {
                    blowCount = cnt;
                    PlayerClass.instance.PlayBeep();
                }
                blowItTimerText.text = 0 + ":" + string.Format("{0:0}", cnt);
                if (blowCount == 0) {
                    PlayerClass.instance.Explosion();
                }
            }            
        } else {
            // A blowItTime of 0 marks the countdown as not running.
            blowItTime = 0;
            blowItTimerText.gameObject.SetActive(false);
        }

        if (Input.GetKeyDown(KeyCode.E)) {
            Debug.Log(ObscuredPrefs.GetULong("Experience"));
            Debug.Log(Mathf.Pow(GameManager.Instance.upMobs, GetLevelUp()));
        }
    }

    public void UpdateMoney()
    {
        // Fills every label in both arrays from the stored balances, so all windows showing money
        // or gems match after a change.
        int money = ObscuredPrefs.GetInt("Money");
        int gem = ObscuredPrefs.GetInt("Gem");

        for (int i = 0; i < moneyFields.Length; i++)
        {
            moneyFields[i].text = money.ToString();
        }
        for (int i = 0; i < gemFields.Length; i++) {
            gemFields[i].text = gem.ToString();
        }
    }

    public void UpdateDrinksAndDefibrillator()
    {
        int defibrillator = ObscuredPrefs.GetInt("Defibrillator");
        int drink = ObscuredPrefs.GetInt("Drink");

        for (int i = 0; i < defibrillatorField.Length; i++)
        {
            defibrillatorField[i].text = defibrillator.ToString();
        }
        for (int i = 0; i < drinkField.Length; i++)
        {
            drinkField[i].text = drink.ToString();
        }
    }

    public void OnInventory()
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("OPEN_INVENTORY", analyticsData);

        GameManager.Instance.PlaySound(audioSrc, UISounds[1]);
        // Pauses the game, refreshes balances, stats and energy, and swaps the in-game menu for
        // the inventory. The joystick is released, as in every pausing window here.
        Time.timeScale = 0.0f;// Остановка игры
        UpdateMoney();
        UpdateDrinksAndDefibrillator();

        menuCanvas.SetActive(false);  // Скрыть меню
        smd.gameObject.SetActive(false); // Скрыть сообщение об ошибке
        inventoryCanvas.SetActive(true); //Показать инвентарь
        inventory.descriptionPanel.SetActive(false);
        inventory.UpdateStats();
        UpdateEnergyBar(inventory.energyBar, inventory.energyText);

        PlayerClass.instance.GetPlayerMove().joystick.Release();
    }

    public void OffInventory()
    {
        GameManager.Instance.PlaySound(audioSrc, UISounds[1]);
        Time.timeScale = 1.0f;// Возобновление игры
        menuCanvas.SetActive(true);  // Показать меню
        inventoryCanvas.SetActive(false); // Скрыть инвентарь

        // Lets other scripts react to the inventory closing.
        NotificationCenter.postNotification("Закрыли инвентарь", null);
    }

    //Clicked on MAP button
    public void OnMap()
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("OPEN_MAP", analyticsData);

        GameManager.Instance.PlaySound(audioSrc, UISounds[0]);
        // The map pauses the game and shows the quest log through the shared windows manager.
        Time.timeScale = 0.0f;
        windowsManager.UpdateDigits();
        windowsManager.SetActive(true);
        windowsManager.questLogWindow.SetActive(true);

        PlayerClass.instance.GetPlayerMove().joystick.Release();
    }

    public void OffMap()
    {
        GameManager.Instance.PlaySound(audioSrc, UISounds[0]);
        Time.timeScale = 1.0f;
        windowsManager.SetActive(false);
        windowsManager.questLogWindow.SetActive(false);
    }
    //Clicked on SHOP button
    public void OnShop()
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("OPEN_SHOP", analyticsData);

        // Opening the shop from the inventory closes the inventory first. That sets timeScale back
        // to 1 just before the shop pauses the game again.
        if (inventoryCanvas.activeSelf)
        {
            OffInventory();
        }

        GameManager.Instance.PlaySound(audioSrc, UISounds[2]);
        Time.timeScale = 0.0f;
        UpdateDrinksAndDefibrillator();
        UpdateMoney();
        windowsManager.SetActive(true);
        windowsManager.shopWindow.SetActive(true);

        PlayerClass.instance.GetPlayerMove().joystick.Release();
    }

    public void OffShop()
    {
        GameManager.Instance.PlaySound(audioSrc, UISounds[2]);
        // The clock resumes only when no other pausing screen (inventory, lose window or level
        // map) is still open under the shop.
        if (!inventoryCanvas.activeSelf && !windowsManager.looseWindow.activeSelf && !mapCanvas.activeSelf)
        {
            Time.timeScale = 1.0f;
        }

        // The backdrop stays up while the lose window is open, because Resurrect can open the shop
        // on top of it.
        if (!windowsManager.looseWindow.gameObject.activeSelf)
        {
            windowsManager.SetActive(false);
        }
        windowsManager.shopWindow.SetActive(false);
        
    }

    //Clicked on SETTINGS button
    public void OnSettings()
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("OPEN_SETTINGS", analyticsData);

        GameManager.Instance.PlaySound(audioSrc, UISounds[3]);
        Time.timeScale = 0.0f;
        windowsManager.SetActive(true);
        windowsManager.settingsWindow.SetActive(true);
        PlayerClass.instance.GetPlayerMove().joystick.Release();

        // A stored ShootingMode of true gets the shooting_auto label and false gets
        // shooting_manual, matching what OnAimManual and OnAimAuto write.
        if (ObscuredPrefs.GetBool("ShootingMode") == true) {
            shootingModeText.text = Localization.Get("shooting_auto");
        } else {
            shootingModeText.text = Localization.Get("shooting_manual");
        }
    }

    public void OffSettings()
    {
        GameManager.Instance.PlaySound(audioSrc, UISounds[3]);
        Time.timeScale = 1.0f;
        windowsManager.SetActive(false);
        windowsManager.settingsWindow.SetActive(false);
    }

    //Clicked on RESURRECT button
    public void Resurrect()
    {
        // Uses up one stored defibrillator and revives the player. With none left, the shop opens
        // instead.
        if (ObscuredPrefs.GetInt("Defibrillator") > 0)
        {

            Dictionary<string, object> analyticsData = new Dictionary<string, object>();

            GameManager.Instance.AddDefaultAnalytics(analyticsData);

            GameManager.Instance.SendCustomAnalyticsEvent("RESURRECT", analyticsData);

            //списать дефибриллятор со счетчика
            ObscuredPrefs.SetInt("Defibrillator", ObscuredPrefs.GetInt("Defibrillator") - 1);
            ObscuredPrefs.Save();

            PlayResurrect();


        }
        else
        {
            OnShop();
        }
    }

    /// <summary>
    /// Called by name through Invoke in PlayResurrect, so renaming it breaks that call without a
    /// compile error.
    /// </summary>
    private void StandUp()
    {
        PlayerClass.instance.animator.SetTrigger("Resurrect");
    }

    IEnumerator DisbaleResurrectEffect()
    {
        // Started by name from PlayResurrect. The 3 seconds are scaled time and only pass because
        // PlayResurrect sets timeScale back to 1.
        yield return new WaitForSeconds(3);
        resurrectionEffect.SetActive(false);
    }

    //Clicked on SOUND button
    public void switchSound()
    {
        // GameManager toggles the stored volume, and the button is then re-tinted from the new
        // value.
        GameManager.Instance.MuteSound();
        changeButtonColor(soundButton, "SoundVolume");
    }

    public void switchMusic()
    {
        GameManager.Instance.MuteMusic();
        changeButtonColor(musicButton, "MusicVolume");
    }

    void changeButtonColor(Image btn, string key)
    {
        // Gray marks a muted channel (stored volume 0 or below) and white an audible one.
        if (ObscuredPrefs.GetFloat(key) <= 0)
        {
            btn.color = Color.gray;
        }
        else
        {
            btn.color = Color.white;
        }
    }

    public void OnPrivacy()
    {
        // Opens the policy page in the system browser, as OnTerms does for the terms page.
        Application.OpenURL("http://studio.example/policy");
    }

    public void OnTerms()
    {
        Application.OpenURL("http://studio.example/terms");
    }


    //Player Death
    public void OnLoose()
    {
        // On a loss, reports the game mode, kills and time since Start, then pauses and shows the
        // lose window.
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData.Add("GameMode", gameMode);
        analyticsData.Add("ZombieKilled", levelZombieKilled);
        analyticsData.Add("ElapsedTime", Time.time - GetLevelStartTime());

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("LOOSE", analyticsData);

        Time.timeScale = 0.0f;

        windowsManager.SetActive(true);
        windowsManager.looseWindow.SetActive(true);

        PlayerClass.instance.GetPlayerMove().joystick.Release();

        // With no defibrillators left, the counter shows "+" instead of 0.
        int defibrillator = ObscuredPrefs.GetInt("Defibrillator");
        if (defibrillator > 0)
        {
            defibrillatorCount.text = defibrillator.ToString();
        }
        else
        {
            defibrillatorCount.text = "+";
        }

        // The video resurrection offer needs verified internet and a loaded ad that is not already
        // showing, and it is hidden after one video resurrection.
        bool canShowVideo = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified && AdNetworkControl.instance.IsReady() && !AdNetworkControl.instance.IsShowed();
        videoRewardResurrectionButton.gameObject.SetActive(canShowVideo && !useVideoRewardForResurrection);
        
    }

    //Возвращение в лагерь
    public void BackToCamp()
    {
        // Sends the CLOSE_LEVEL events before the scene changes.
        FinishLevelAnalytics();
        GameManager.Instance.LoadSceneManager("Camp");        
    }

    public bool IsTutorial() {
        return SceneManager.GetActiveScene().name == "Tutorial";
    }

    //Сработка после победы в матче
    public void OnVictory()
    {

        // The first non-tutorial call only opens the loot box. OffLootBox then calls OnVictory
        // again, and because isLootBox is now true the reward branch runs. In the tutorial the
        // reward branch runs at once.
        if (isLootBox == false && !IsTutorial()) {
            OnLootBox();
        }
        else
        {

            Dictionary<string, object> analyticsData = new Dictionary<string, object>();

            analyticsData.Add("GameMode", gameMode);
            // Deltas against the values saved in Start: for example, 120 money at the start and
            // 185 now reports 65.
            analyticsData.Add("MoneyCollected", ObscuredPrefs.GetInt("Money") - levelStartMoney);
            analyticsData.Add("AmmoCollected", ObscuredPrefs.GetInt("Bullet") - levelStartAmmo);
            analyticsData.Add("ZombieKilled", levelZombieKilled);
            analyticsData.Add("Weapon", PlayerClass.instance.GetPlayerShoot().GetCurrentWeaponId());
            analyticsData.Add("AdditionalQuestSuccessCount", additionalQuestSuccessCount);
            analyticsData.Add("ElapsedTime", Time.time - GetLevelStartTime());

            GameManager.Instance.AddDefaultAnalytics(analyticsData);

            GameManager.Instance.SendCustomAnalyticsEvent("VICTORY", analyticsData);

            // The chosen mode's bonus is added on top of the additional quest rewards. With
            // GameMode.None or no matching data, nothing is added.
            if (gameMode != GameMode.None) {
                GameModeData gameModeData = GameModeData.GetGameModeByType(gameMode);
                if (gameModeData != null) {
                    rewardCoins += gameModeData.moneyReward;
                    rewardGems += gameModeData.gemReward;
                }
            }

            GameManager.Instance.PlaySound(audioSrc, UISounds[6]);
            // Main and additional rewards are passed to the win window as separate values.
            windowsManager.Victory(rewardCoins, rewardGems, rewardCoinsMain, rewardGemsMain);

            Time.timeScale = 0.0f;

            windowsManager.SetActive(true);
            windowsManager.winWindow.SetActive(true);

            PlayerClass.instance.GetPlayerMove().joystick.Release();

            UpdateDoubleRewardButton();

            // Count of finished levels, from which RateUsPanel shows its panel once the count
            // reaches 5.
            ObscuredPrefs.SetInt("LevelsEnd", ObscuredPrefs.GetInt("LevelsEnd") + 1);
            ObscuredPrefs.Save();
        }
    }

    void OnLootBox() {

        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("LOOT_BOX_LOTTERY", analyticsData);

        // Set before the window opens so that the next OnVictory call skips the loot box.
        isLootBox = true;

        Time.timeScale = 0.0f;
        windowsManager.SetActive(true);
        windowsManager.lootBoxWindow.SetActive(true);
    }

    public void OffLootBox() {
        
        // Hides the win window and re-enters OnVictory, which opens it again with the rewards.
        windowsManager.winWindow.SetActive(false);
        OnVictory();
    }


    void UpdateDoubleRewardButton() {
        // Uses the same ad conditions as OnLoose, but here the button stays visible and only
        // becomes non-interactive when no video can play.
        bool canShowVideo = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified && AdNetworkControl.instance.IsReady() && !AdNetworkControl.instance.IsShowed();
        doubleVideoRewardButton.interactable = canShowVideo;
    }


    public void AddReward(int coins, int gems, bool _isMain = true)
    {
        // Example: AddReward(50, 2) followed by AddReward(10, 0, false) twice gives
        // rewardCoinsMain 50, rewardGemsMain 2, rewardCoins 20 and additionalQuestSuccessCount 2.
        if (_isMain)
        {
            rewardCoinsMain = coins;
            rewardGemsMain = gems;
        }
        else
        {
            rewardCoins += coins;
            rewardGems += gems;
            additionalQuestSuccessCount++;
        }
    }

    //Clicked on SELECT LEVEL button
    public void OnLevelSelect()
    {
        GameManager.Instance.PlaySound(audioSrc, UISounds[0]);
        // Opens the level map: pauses the game, hides the in-game menu, refreshes the energy bar
        // and scatters farm points.
        Time.timeScale = 0.0f;
        menuCanvas.SetActive(false);
        mapCanvas.SetActive(true);

        UpdateEnergyBar(energyBar, energyText);

        InstantiateFarmPointToMap();

        PlayerClass.instance.GetPlayerMove().joystick.Release();
    }

    public void OffLevelSelect()
    {
        GameManager.Instance.PlaySound(audioSrc, UISounds[0]);
        Time.timeScale = 1.0f;
        // ResetInputAxes clears input that was held while the map was open, so it does not carry
        // into gameplay.
        Input.ResetInputAxes();
        menuCanvas.SetActive(true);
        mapCanvas.SetActive(false);
    }


    //Clicked on LEVEL1 LEVEL2 button
    public void OnLevelSelectDetails(Quest currentQuest, QuestMapButton btn, Image btnImage, int questIndex)
    {
        GameManager.Instance.PlaySound(audioSrc, UISounds[3]);

        questButtonPushed = btn;

        questName.text = Localization.Get(currentQuest.nameId);        
        questIcon.sprite = currentQuest.questIcon;
        // Fixed cost shown in the details window, which must match energyValCost in OnLevelStart.
        int energy = 5;
        questEnergy.text = energy.ToString();
        questDescription.text = Localization.Get(currentQuest.descriptionLong);

        // Index 1 depends on the child order of the details window.
        windowsManager.questDetailsWindow.GetComponentsInChildren<Image>()[1].sprite = btnImage.sprite;

        windowsManager.SetActive(true);
        windowsManager.questDetailsWindow.SetActive(true);

        // The chosen quest's index is given to GameManager before StartLevel can be called.
        GameManager.Instance.currentQuestIndex = questIndex;
    }

    public void OffLevelSelectDetails()
    {
        GameManager.Instance.PlaySound(audioSrc, UISounds[3]);
        windowsManager.SetActive(false);
        windowsManager.questDetailsWindow.SetActive(false);
    }

    public void OnLevelStart()
    {
        GameManager.Instance.PlaySound(audioSrc, UISounds[3]);
        // Example: 7 energy pays 5 and leaves 2, while 4 energy opens the no-energy window
        // instead.
        ObscuredInt energyVal = ObscuredPrefs.GetInt("Energy");
        ObscuredInt energyValCost = 5;
        if (energyVal >= energyValCost)
        {
            ObscuredPrefs.SetInt("Energy", energyVal - energyValCost);
            ObscuredPrefs.Save();
            questButtonPushed.StartLevel();
        }
        else
        {
            OnEnergyMissing();
        }
    }

    public void OnEnergyMissing()
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("NOT_ENOUGH_ENERGY", analyticsData);

        windowsManager.noEnergyWindow.SetActive(true);

        int drink = ObscuredPrefs.GetInt("Drink");
        if (drink > 0)
        {
            energyDrinkCount.text = drink.ToString();
        }
        else
        {
            energyDrinkCount.text = "+";
        }

        windowsManager.questDetailsWindow.SetActive(false);

        // Day numbers reset the daily video allowance: once today's number is greater than the day
        // of the last energy video, the count returns to 0. Up to 5 energy videos are allowed per
        // day.
        ObscuredInt currentDayTime = GetCurrentDayFromFirst();
        ObscuredInt rewardTimeInDay = ObscuredPrefs.GetInt("EnergyVideoRewardTimeInDays");

        if (currentDayTime > rewardTimeInDay) {
            ObscuredPrefs.SetInt("EnergyVideoRewardCount", 0);
            ObscuredPrefs.Save();
        }

        bool showVideo = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified && ObscuredPrefs.GetInt("EnergyVideoRewardCount") < 5 && AdNetworkControl.instance.IsReady() && !AdNetworkControl.instance.IsShowed();
        noEnergyPanelVideoButton.gameObject.SetActive(showVideo);
    }

    public void OffEnergyMissing()
    {
        windowsManager.noEnergyWindow.SetActive(false);
        windowsManager.questDetailsWindow.SetActive(true);
    }

    public void OnEnergyAdsWatch()
    {
        // The quest details window is shown again before the ad starts.
        OffEnergyMissing();        
        AdNetworkControl.instance.ShowRewardVideo(false);
    }

    //Выпить энэргедрынк
    public void OnDrinkEnergy()
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("DRINK_ENERGY", analyticsData);

        // Uses up one drink and returns to the quest details. With no drinks, the no-energy window
        // closes and the shop opens.
        int drink = ObscuredPrefs.GetInt("Drink");
        if (drink > 0)
        {
            drink--;
            ObscuredPrefs.SetInt("Drink", drink);
            // An energy drink refills energy to the full maximum, not by a fixed amount.
            ObscuredPrefs.SetInt("Energy", GameManager.MAXIMUM_ENERGY);
            ObscuredPrefs.Save();
            OffEnergyMissing();            
            GameManager.Instance.PlaySound(audioSrc, UISounds[9]);
            UpdateEnergyBar(energyBar, energyText);
        }
        else
        {
            windowsManager.noEnergyWindow.SetActive(false);
            OnShop();
        }
    }

    public void UpdateEnergyBar(Image bar, Text text)
    {
        // The bar is full at the maximum energy, 100. For example, 45 energy fills the bar to 0.45.
        bar.fillAmount = ObscuredPrefs.GetInt("Energy") / (float)GameManager.MAXIMUM_ENERGY;
        text.text = ObscuredPrefs.GetInt("Energy").ToString();
    }

    public ZombieMover PoolInstantiateMob(GlobalManager.MobsType _mobType)
    {
        ZombieMover obj = null;

        // Returns null for a type that has no pool key. Otherwise it takes the first live mob out
        // of that type's list, where destroyed entries compare equal to null and are passed over.
        // When the list is empty or its first slot is null, a new instance is made from the type's
        // template in mobsPrefab.
        if (poolList.ContainsKey(_mobType.ToString()) == false)
        {
            return null;
        }

        if (poolList[_mobType.ToString()].Count > 0 && poolList[_mobType.ToString()][0] != null)
        {
            foreach (ZombieMover _mobsPrefab in poolList[_mobType.ToString()])
            {
                if (_mobsPrefab != null)
                {
                    obj = _mobsPrefab;
                    break;
                }
            }

            poolList[_mobType.ToString()].Remove(obj);
        }
        else
        {

            foreach (ZombieMover _mobsPrefab in mobsPrefab)
            {
                if (_mobsPrefab.nameMob == _mobType)
                {
                    GameObject _obj = Instantiate(_mobsPrefab.gameObject);
                    obj = _obj.GetComponent<ZombieMover>();
                    poolList[_mobType.ToString()].Add(obj);
                    return obj;
                }
            }
        }

        countMob++;
        return obj;
    }

    public void PoolDestroyMob(GameObject _mob)
    {
        // A mob of a pooled type is deactivated and put back in its list, and a mob of any other
        // type is destroyed. Either way countMob drops by one.
        if (poolList.ContainsKey(_mob.GetComponent<ZombieMover>().nameMob.ToString()))
        {
            poolList[_mob.GetComponent<ZombieMover>().nameMob.ToString()].Add(_mob.GetComponent<ZombieMover>());
            _mob.SetActive(false);
        }
        else
        {
            Destroy(_mob);
        }

        countMob--;
    }

    /// <summary>
    /// Инициализация пула
    /// </summary>
    void PoolMobsInit()
    {
        // Collects every mob type from the spawners' prefab arrays and from mobs already placed in
        // the scene, and records their death explosions for the effect pool. It then creates 70
        // inactive copies per type, so 3 types mean 210 objects when the scene starts.
        Spawner[] spawn = FindObjectsOfType<Spawner>();
        if (spawn == null)
        {
            return;
        }

        // A cube primitive placed far away at (1000, 1000, 1000) is the parent of all the inactive
        // copies.
        GameObject PoolParent = GameObject.CreatePrimitive(PrimitiveType.Cube);
        PoolParent.transform.position = new Vector3(1000, 1000, 1000);
        PoolParent.name = "PoolMobs";

        //Создание префабов
        for (int i = 0; i < spawn.Length; i++)
        {
            for (int j = 0; j < spawn[i].mobsPrefab.Length; j++)
            {
                if (spawn[i].mobsPrefab[j] != null)
                {
                    if (!poolList.ContainsKey(spawn[i].mobsPrefab[j].nameMob.ToString()))
                    {
                        poolList.Add(spawn[i].mobsPrefab[j].nameMob.ToString(), new System.Collections.ArrayList());
                        mobsPrefab.Add(spawn[i].mobsPrefab[j]);
                    }

                    //Занесение в список эффекта смерти
                    if (spawn[i].mobsPrefab[j].explosionPrefab != null && effectList.Contains(spawn[i].mobsPrefab[j].explosionPrefab) == false)
                    {
                        effectList.Add(spawn[i].mobsPrefab[j].explosionPrefab);
                    }
                }
            }
        }

        //Добавление в пул уже установленных мобов
        ZombieMover[] instantZombie = FindObjectsOfType<ZombieMover>();
        // Mobs placed in the scene become templates for types not found on any spawner. They are
        // not added to the pool themselves.
        if (instantZombie != null)
        {
            for (int i = 0; i < instantZombie.Length; i++)
            {
                if (!poolList.ContainsKey(instantZombie[i].nameMob.ToString()))
                {
                    poolList.Add(instantZombie[i].nameMob.ToString(), new System.Collections.ArrayList());
                    mobsPrefab.Add(instantZombie[i]);
                }

                //Занесение в список эффекта смерти
                if (instantZombie[i].explosionPrefab != null && effectList.Contains(instantZombie[i].explosionPrefab) == false)
                {
                    effectList.Add(instantZombie[i].explosionPrefab);
                }
            }
        }

        //Заполнение пула
        foreach (ZombieMover ob in mobsPrefab)
        {
            string _mobsName = ob.GetComponent<ZombieMover>().nameMob.ToString();

            // 70 copies per type: raising this costs load time and memory for every mob type.
            for (int i = 0; i < 70; i++)
            {
                GameObject _obj = Instantiate(ob.gameObject);
                _obj.SetActive(false);
                _obj.transform.parent = PoolParent.transform;
                poolList[_mobsName].Add(_obj.GetComponent<ZombieMover>());
            }
        }
    }

    /// <summary>
    /// Инициализация пула эффектов
    /// </summary>
    void PoolEffectInit()
    {
        // Each non-null prefab in effectList gets 10 inactive copies. For example, 2 explosions
        // and 3 impact effects give 50 pooled objects.
        GameObject PoolParent = new GameObject("EffectPoolParent");
        PoolParent.transform.position = new Vector3(1000, 1000, 1000);        
        PoolParent.name = "PoolEffects";

        for (int i = 0; i < impactEffects.Length; i++)
        {
            effectList.Add(impactEffects[i]);
        }

        foreach (GameObject _effect in effectList)
        {
            for (int i = 0; i < 10; i++)
            {
                if (_effect != null)
                {
                    GameObject _go = Instantiate(_effect);
                    _go.transform.parent = PoolParent.transform;
                    _go.SetActive(false);
                    effectPool.Add(_go);
                }
            }
        }
    }

    //Создание эффекта из пула
    public void PoolInstantiateEffect(GameObject _effectObj, Vector3 _position, float _timer)
    {
        foreach (GameObject _effect in effectPool)
        {
            // Copies are matched by name, since Instantiate names them "<prefab>(Clone)": a prefab
            // named Blood matches "Blood(Clone)". If every copy is in use, nothing spawns. The
            // Remove inside the foreach is followed at once by return, so enumeration never
            // continues over the changed list.
            if (_effect.name == _effectObj.name + "(Clone)")
            {
                _effect.SetActive(true);
                _effect.transform.position = _position;
                effectPool.Remove(_effect);
                StartCoroutine(PoolDestroyEffect(_effect, _timer));
                return;
            }
        }
    }

    IEnumerator PoolDestroyEffect(GameObject _effect, float _timer)
    {
        // Counts down with Time.deltaTime, which is 0 while paused, so an effect's lifetime stops
        // while the game is paused.
        while (_timer > 0)
        {
            _timer = _timer - Time.deltaTime;
            yield return null;
        }
        _effect.SetActive(false);
        effectPool.Add(_effect);
    }

    public void UpdateAmbientSounds()
    {
        // Only effects currently sitting in the pool are switched. Effects in use keep their
        // earlier state until they return and this runs again.
        bool state = ObscuredPrefs.GetFloat("SoundVolume") > 0;
        GameObject[] sounds = GameObject.FindGameObjectsWithTag(GameManager.TAG_AmbientSound);
        for (int i = 0; i < sounds.Length; i++) {
            AudioSource source = sounds[i].GetComponentInChildren<AudioSource>(true);
            if (source != null) {
                source.enabled = state;
            }
        }

        foreach (GameObject _effect in effectPool) {
            AudioSource source = _effect.GetComponentInChildren<AudioSource>(true);
            if (source != null) {
                source.enabled = state;
            }
        }
    }

    public void UpdateAmbientMusic()
    {
        GameObject[] sounds = GameObject.FindGameObjectsWithTag(GameManager.TAG_AmbientMusic);
        for (int i = 0; i < sounds.Length; i++) {
            AudioSource source = sounds[i].GetComponentInChildren<AudioSource>(true);
            if (source != null) {
                // Each music source is enabled or disabled from MusicVolume and then restarted
                // with Play.
                source.enabled = ObscuredPrefs.GetFloat("MusicVolume") > 0;
                source.Play();
            }
        }
    }

    void MobsDie(System.Object obj)
    {
    }

   

    public void OnDialog(string[] _description, Sprite[] _sprite, int startIndex = 0)
    {
        int currentFindLevel = FindQuest();
        int desc = GameManager.Instance.questData.quest[currentFindLevel].shownDescription; //Сколько сообщений было показано
        GameManager.Instance.PlaySound(Instance.audioSrc, Instance.UISounds[3]);
        
        if (desc == 0) {
            dialogTable.SetActive(true);
            dialogTable.GetComponentInChildren<Text>().text = string.Format(Localization.Get(_description[0]), nickname);
            if (_sprite[0] != null) {
                dialogCharacter.sprite = _sprite[0];
            }
            Time.timeScale = 0.0f;

            PlayerClass.instance.GetPlayerMove().joystick.Release();

            if (_description.Length > 1) {
                // Listeners are removed before a new one is added, so repeated steps never stack
                // click handlers.
                dialogTable.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                dialogTable.GetComponentInChildren<Button>().onClick.AddListener(() => OnDialog(_description, _sprite));
                GameManager.Instance.questData.quest[currentFindLevel].shownDescription++;
            } else {
                dialogTable.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                dialogTable.GetComponentInChildren<Button>().onClick.AddListener(() => OffDialog());
            }
        } else if (desc == _description.Length - 1) {
            dialogTable.GetComponentInChildren<Text>().text = string.Format(Localization.Get(_description[desc]), nickname);
            if (_sprite[desc] != null) {
                dialogCharacter.sprite = _sprite[desc];
            }
            dialogTable.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            dialogTable.GetComponentInChildren<Button>().onClick.AddListener(() => OffDialog());
            GameManager.Instance.questData.quest[currentFindLevel].shownDescription = 0;
        } else {
            
                dialogTable.GetComponentInChildren<Text>().text = string.Format(Localization.Get(_description[desc]), nickname);
                if (_sprite[desc] != null) {
                    dialogCharacter.sprite = _sprite[desc];
                }
                
                GameManager.Instance.questData.quest[currentFindLevel].shownDescription++;
                dialogTable.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                dialogTable.GetComponentInChildren<Button>().onClick.AddListener(() => OnDialog(_description, _sprite));
        }
        
    }

    public int FindQuest()
    {
        // Returns the first quest whose levelNumber equals GameManager's current level, or 0 when
        // none matches, so a missing quest falls back to the first entry.
        for (int i = 0; i < GameManager.Instance.questData.quest.Length; i++)
        {
            if (GameManager.Instance.levelNumber == GameManager.Instance.questData.quest[i].levelNumber)
            {
                return i;
            }
        }

        return 0;
    }

    public int FindQuestByName(GlobalManager.QuestName questName)
    {
        // The same search by quest name, which also falls back to index 0.
        for (int i = 0; i < GameManager.Instance.questData.quest.Length; i++)
        {
            if (questName == GameManager.Instance.questData.quest[i].questName)
            {
                return i;
            }
        }

        return 0;
    }

    public void OffDialog()
    {
        GameManager.Instance.PlaySound(Instance.audioSrc, Instance.UISounds[3]);
        dialogTable.SetActive(false);
        // Closing the dialog resumes the game.
        Time.timeScale = 1.0f;
    }

    public void ClickOnDialog()
    {
        NotificationCenter.postNotification("Нажали кнопку на диалоге", null);
    }

    public void MakeMeleeHit(int damage, Transform initiator, float distance, GameObject owner)
    {
        // A box with half extents (2, 2, 0) is swept from the initiator along its forward axis for
        // distance, and every hit along the way is returned, not just the first.
        RaycastHit[] hits = Physics.BoxCastAll(initiator.position, new Vector3(2, 2, 0), initiator.forward, initiator.rotation, distance); // Проверка коллизии

        damageData.Clear();

        for (int i = 0; i < hits.Length; i++)
        {
            Collider hit = hits[i].collider;

            // Only mobs, barrels and boxes take damage, and anything under the same root as the
            // initiator is skipped, so an attacker never hits itself.
            if (hit.tag == GameManager.TAG_MOB || hit.tag == GameManager.TAG_Barrel || hit.tag == GameManager.TAG_Box)
            {
                if (hit.transform.root != initiator.root)
                {
                    damageData.Clear();
                    damageData.Add("Damage", damage);
                    // The direction points from the target back toward the attacker.
                    damageData.Add("Direction", -(hit.transform.position - initiator.position).normalized);
                    hits[i].collider.SendMessage("SetDamage", damageData, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // damageData is cleared before each hit, so after the loop it is non-empty exactly when at
        // least one target was struck. FailureIsNotAnOption punishes a miss with 5 damage to the
        // player, and NoMedicine heals the player on a hit.
        if (gameMode == GameMode.FailureIsNotAnOption)
        {
            if (damageData.Count == 0)
            {
                damageData.Add("Damage", 5);
                damageData.Add("Direction", Vector3.up);
                PlayerClass.instance.SetDamage(damageData);
            }
        }
        else if (gameMode == GameMode.NoMedicine && damageData.Count > 0) {
            PlayerClass.instance.AddHealth(GlobalManager.GAME_MODE_NO_MEDICINE_ADD_HEALTH);
        }

    }

    public void InstantiateFarmPointToMap()
    {
        // Hides every farm point, then reveals level - 1 of them at random, with level capped at
        // 4. Levels 0 and 1 show none, level 3 shows 2 and level 7 shows 3. Each pass gives every
        // hidden point a 3 in 10 chance (Range(0, 10) of 2 or less), and passes repeat until the
        // count is reached.
        QuestMapButton[] farmPoint = FindObjectsOfType<QuestMapButton>();
        ArrayList _farmPoint = new ArrayList();

        for (int i = 0; i < farmPoint.Length; i++)
        {
            if (farmPoint[i].isFarm)
            {
                _farmPoint.Add(farmPoint[i]);
            }
        }

        foreach (QuestMapButton _fp in _farmPoint)
        {
            _fp.InVisible();
        }

        int count = 0;
        int level = GameManager.Instance.levelNumber;
        if (level < 2)
        {
            return;
        }
        else if (level > 4) {
            level = 4;
        }

        while (true)
        {
            foreach (QuestMapButton _fp in _farmPoint)
            {
                int ran = UnityEngine.Random.Range(0, 10);
                // A disabled imageButton is taken to mean hidden, so an already revealed point is
                // never counted twice.
                if (_fp.imageButton.enabled == false && ran <= 2)
                {
                    _fp.VisibleFarmScene();
                    count++;
                }

                if (count == level - 1)
                {
                    return;
                }

            }
        }
    }

   
    public void GetRewardFromVideo(bool resurrection)
    {
        // true marks the video resurrection as used and revives the player, while false grants the
        // energy video reward.
        if (resurrection)
        {
            useVideoRewardForResurrection = true;
            PlayResurrect();
        }
        else
        {
            GetEnergyRewardByAds();
        }
    }

    public void UpdateEnergyBar()
    {
        // Updates the level map's energy bar.
        UpdateEnergyBar(energyBar, energyText);
    }


    public void GetEnergyRewardByAds()
    {
        // Grants 15 energy per video, and the stored day and count feed the 5-per-day check in
        // OnEnergyMissing.
        GameManager.Instance.AddEnergy(15);
        ObscuredPrefs.SetInt("EnergyVideoRewardTimeInDays", GetCurrentDayFromFirst());
        ObscuredPrefs.SetInt("EnergyVideoRewardCount", ObscuredPrefs.GetInt("EnergyVideoRewardCount") + 1);
        ObscuredPrefs.Save();
        UpdateEnergyBar(energyBar, energyText);
    }

    public ObscuredInt GetCurrentDayFromFirst() {
        // Whole days since the Unix epoch by the local clock, truncated, so the value steps up at
        // local midnight.
        DateTime epochStart = new DateTime(1970, 1, 1);
        TimeSpan timeSpan = DateTime.Now - epochStart;
        return (int)timeSpan.TotalDays;
    }

    public void GetDoubleRewardForVideo()
    {
        // Credits the non-main reward totals (additional quests plus the game mode bonus) to the
        // stored balances, then returns to Camp.
        ObscuredPrefs.SetInt("Money", ObscuredPrefs.GetInt("Money") + rewardCoins);
        ObscuredPrefs.SetInt("Gem", ObscuredPrefs.GetInt("Gem") + rewardGems);
        ObscuredPrefs.Save();
        BackToCamp();
    }

    public void OnShowVideoForResurrection()
    {
        AdNetworkControl.instance.ShowRewardVideo(true);
    }

    void PlayResurrect() {
        
        // Used by both defibrillator and video resurrections. It resumes time so the 3-second
        // Invoke and coroutine can run, then stands the player up and hides the effect after those
        // 3 seconds.
        resurrectionEffect.SetActive(true);

        GameManager.Instance.PlaySound(audioSrc, UISounds[7]);

        windowsManager.looseWindow.SetActive(false);
        windowsManager.SetActive(false);
        Time.timeScale = 1.0f;

        Invoke("StandUp", 3f);
        StartCoroutine("DisbaleResurrectEffect");
    }

    public void OnGetDoubleReward()
    {
        AdNetworkControl.instance.ShowDoubleRewardVideo();
    }

    public void UpdateIAPText()
    {
        // Each label shows GameManager's localized store price for its product id.
        button50ZB.GetComponentInChildren<Text>().text = GameManager.Instance.GetLocalizedPrice(MyIAPManager.ZB_50);
        button100ZB.GetComponentInChildren<Text>().text = GameManager.Instance.GetLocalizedPrice(MyIAPManager.ZB_100);
        button200ZB.GetComponentInChildren<Text>().text = GameManager.Instance.GetLocalizedPrice(MyIAPManager.ZB_200);
        buttonDefribrillator.GetComponentInChildren<Text>().text = GameManager.Instance.GetLocalizedPrice(MyIAPManager.DEFRIBRILLATOR);
        buttonPremiumArmor.GetComponentInChildren<Text>().text = GameManager.Instance.GetLocalizedPrice(MyIAPManager.PREMIUM_ARMOR);
        buttonEnergyDrinks.GetComponentInChildren<Text>().text = GameManager.Instance.GetLocalizedPrice(MyIAPManager.ENERGY_DRINKS);
    }

    public void OnBuyIAP(int index) {
        // Without verified internet, the no-internet window opens. Premium armor (index 5) also
        // needs 3 free inventory slots. Otherwise the purchase buttons lock and the spinner shows
        // until PurchaseFinished unlocks them. Index mapping: 0 to 2 are currency packs, 3 energy
        // drinks, 4 defibrillator and 5 premium armor.
        if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified) {
            noInternetWindow.SetActive(true);
            return;
        }
        if (index == 5 && inventory.GetFreeSlotsCount() < 3) {
            ShowNoFreeInventorySlotsWindow(Localization.Get("free_inventory3"));            
            return;
        }
        DisablePurchases(true);
        if (index == 0) {
            GameManager.Instance.myIAP.OnPurchaseClicked(MyIAPManager.ZB_50);
        } else if (index == 1) {
            GameManager.Instance.myIAP.OnPurchaseClicked(MyIAPManager.ZB_100);
        } else if (index == 2) {
            GameManager.Instance.myIAP.OnPurchaseClicked(MyIAPManager.ZB_200);
        } else if (index == 3) {
            GameManager.Instance.myIAP.OnPurchaseClicked(MyIAPManager.ENERGY_DRINKS);
        } else if (index == 4) {
            GameManager.Instance.myIAP.OnPurchaseClicked(MyIAPManager.DEFRIBRILLATOR);
        } else if (index == 5) {
            GameManager.Instance.myIAP.OnPurchaseClicked(MyIAPManager.PREMIUM_ARMOR);

        }
        
    }

    void DisablePurchases(bool state) {
        // true locks every purchase button and shows the spinner, and false reverses both.
        loadingSpinner.gameObject.SetActive(state);
        button50ZB.interactable = !state;
        button100ZB.interactable = !state;
        button200ZB.interactable = !state;
        buttonDefribrillator.interactable = !state;
        buttonPremiumArmor.interactable = !state;
        buttonEnergyDrinks.interactable = !state;
        for (int i = 0; i < shopBigButton.Length; i++) {
            shopBigButton[i].interactable = !state;
        }
    }

    public void PurchaseFinished(string productId, bool success) {
        // Buttons are unlocked on failure as well as on success.
        DisablePurchases(false);
        if (success) {
            bool hideShopMenu = false;
            // Currency packs refresh the money labels and leave the shop open, while drinks and
            // defibrillators refresh their counts.
            if (productId == MyIAPManager.ZB_100 || productId == MyIAPManager.ZB_50 || productId == MyIAPManager.ZB_200) {
                GameManager.Instance.PlaySound(audioSrc, UISounds[2]);
                hideShopMenu = true;
                UpdateMoney();
            }
            else if (productId == MyIAPManager.DEFRIBRILLATOR || productId == MyIAPManager.ENERGY_DRINKS) {
                UpdateDrinksAndDefibrillator();
            }

            // With the inventory open, the shop closes over it. Otherwise any purchase other than
            // a currency pack closes the shop and, unless the lose window is up, hides the trade
            // canvas and opens the inventory.
            if (inventoryCanvas.activeSelf) {                
                windowsManager.shopWindow.SetActive(false);                
                if (!windowsManager.looseWindow.gameObject.activeSelf) {
                    windowsManager.SetActive(false);
                }
            }
            else if (!hideShopMenu) {
                windowsManager.shopWindow.SetActive(false);
                if (!windowsManager.looseWindow.gameObject.activeSelf) {                    
                    tradeCanvas.SetActive(false);
                    windowsManager.SetActive(false);
                    OnInventory();
                }
            }            
        }
    }

    public void ShowNoFreeInventorySlotsWindow(string text) {
        // Pauses the game and shows the given text in the no-free-slots window.
        Time.timeScale = 0;
        noFreeInventorySlotsText.text = text;        
        no3FreeInventorySlotsWindow.SetActive(true);
    }

    public void OnCloseNoInternetWindow() {
        noInternetWindow.SetActive(false);
    }

    public void OnCloseFree3InventorySlotsWindow() {
        no3FreeInventorySlotsWindow.SetActive(false);
    }

    public void ShowNoInternetWindow() {
        noInternetWindow.SetActive(true);
    }

    public void ShowNotEnoughMoneyWindow() {
        notEnoughMoneyWindow.SetActive(true);
    }

    public void OnCloseNotEnoughMoneyWindow() {
        notEnoughMoneyWindow.SetActive(false);
    }


    public void OnAimAuto() {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();
        // Stores ShootingMode as false, and the settings label is set to shooting_manual for this
        // state.
        analyticsData.Add("AimManual", false);

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("SET_SHOOTING_MODE", analyticsData);

        GameManager.Instance.PlaySound(Instance.audioSrc, Instance.UISounds[3]);
        ObscuredPrefs.SetBool("ShootingMode", false);
        ObscuredPrefs.Save();
        _player.UpdateShootingMode();
        // When the call comes from the shooting mode prompt, the prompt closes and the game
        // resumes.
        if (windowsManager.shootingModeWindow.activeSelf) {
            windowsManager.shootingModeWindow.SetActive(false);
            windowsManager.SetActive(false);
            Time.timeScale = 1;
        }

        shootingModeText.text = Localization.Get("shooting_manual");
    }

    public void OnAimManual() {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData.Add("AimManual", true);

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("SET_SHOOTING_MODE", analyticsData);

        GameManager.Instance.PlaySound(Instance.audioSrc, Instance.UISounds[3]);
        ObscuredPrefs.SetBool("ShootingMode", true);
        ObscuredPrefs.Save();
        _player.UpdateShootingMode();
        if (windowsManager.shootingModeWindow.activeSelf) {
            windowsManager.shootingModeWindow.SetActive(false);
            windowsManager.SetActive(false);
            Time.timeScale = 1;
        }
        shootingModeText.text = Localization.Get("shooting_auto");
    }

    public void ChangeAim() {
        // Flips the stored mode: true switches to false through OnAimAuto and false to true
        // through OnAimManual.
        if (ObscuredPrefs.GetBool("ShootingMode") == true) {
            OnAimAuto();   
        }
        else {
            OnAimManual();
        }
    }

    public void MakeBloodPool(Vector3 position) {
        if (fastDecalRender == null) return;
        // Random yaw with a fixed 90-degree tilt around x, a size from 1.5 to 2.5 and an integer
        // from 0 to 3, because the int upper bound is excluded.
        Quaternion rot = Quaternion.Euler(90, UnityEngine.Random.Range(0f, 360f), 0);
        fastDecalRender.DrawDecal(position, UnityEngine.Random.Range(1.5f, 2.5f), UnityEngine.Random.Range(0,4), bloodColor, rot);
    }

    public void MakeExploDecal(Vector3 position, float size) {        
        if (fastDecalRender == null) return;
        Quaternion rot = Quaternion.Euler(90, UnityEngine.Random.Range(0f, 360f), 0);
        // The caller chooses the size, and the third argument is always 4, while blood pools pick
        // from 0 to 3.
        fastDecalRender.DrawDecal(position, size, 4, exploDecalColor, rot);
    }

    void ShowGameModeWindow() {
        // Three game modes are filled in, and each button is named after its mode's integer value
        // so that OnSelectGameMode can parse it back. Example: mode value 2 names the button "2"
        // and uses the localization key game_mode_2. A zero money or gem reward hides that
        // reward's icon.
        GameModeData[] datas = new GameModeData[3];
        GameModeData.FillGameModes(datas);
        for (int i = 0; i < datas.Length; i++) {
            int mode = (int)datas[i].mode;
            GameModeButton[i].name = string.Format("{0}", mode);
            GameModeDesc[i].text = Localization.Get("game_mode_" + mode);
            GameModeIcon[i].sprite = datas[i].icon;
            if (datas[i].moneyReward > 0) {
                GameModeMoneyAwardText[i].text =string.Format("{0}", datas[i].moneyReward);
            }
            else {
                GameModeMoneyAwardIcon[i].SetActive(false);
            }
            if (datas[i].gemReward > 0) {
                GameModeGemAwardText[i].text = string.Format("{0}", datas[i].gemReward);
            } else {
                GameModeGemAwardIcon[i].SetActive(false);
            }
        }
        windowsManager.SetActive(true);        
        gameModeWindow.SetActive(true);
        Time.timeScale = 0;
    }

    public void ShowConfirmExitWindow() {
        // The exit confirmation pauses the game, and OnCloseConfirmExitGameWindow resumes it.
        windowsManager.SetActive(true);
        confirmExitWindow.SetActive(true);
        Time.timeScale = 0;
    }

    public void OnQuitGame() {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData.Add("ElapsedTime", Time.time - GetLevelStartTime());

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("CONFIRM_QUIT_GAME", analyticsData);

        // FlushEvents sends the queued analytics before the delayed quit.
        Analytics.FlushEvents();

        // timeScale is set back to 1 so the 1-second WaitForSeconds in QuitGame can pass.
        Time.timeScale = 1;

        StartCoroutine(QuitGame());
    }

    IEnumerator QuitGame() {
        yield return new WaitForSeconds(1.0f);
        Application.Quit();
    }

    public void OnCloseConfirmExitGameWindow() {
        windowsManager.SetActive(false);
        confirmExitWindow.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Time.time when Start ran; all elapsed times in the analytics are measured from it.
    /// </summary>
    private float startLevelTime;

    /// <summary>
    /// End time of the blow-it countdown, or 0 when no countdown is running.
    /// </summary>
    private float blowItTime;
    /// <summary>
    /// Last whole-second value of the countdown, used to beep once per change.
    /// </summary>
    private int blowCount = 0;

    /// <summary>
    /// Stored Money and Bullet values at Start, used for the VICTORY deltas.
    /// </summary>
    private int levelStartMoney;
    private int levelStartAmmo;

    /// <summary>
    /// Kills in this level, reported on loss and victory and updated by other components.
    /// </summary>
    [System.NonSerialized]
    public int levelZombieKilled;

    public GameObject rainEffect;

    public GameObject rateUsPanel;

    public float GetLevelStartTime() {
        return startLevelTime;
    }

    public void OnSelectGameMode(GameObject button) {
        Time.timeScale = 1;
        if (button != null) {
            // The button name is the mode's integer value, set in ShowGameModeWindow.
            gameMode = (GameMode)Convert.ToInt32(button.name);
        }

        gameModeWindow.SetActive(false);
        windowsManager.SetActive(false);

        // AtDeath lowers the maximum health to a fixed value, and Minefields scatters mines.
        if (gameMode == GameMode.AtDeath) {
            inventory.SetMaxHealth(GlobalManager.GAME_MODE_AT_DEATH_HEALTH);
            inventory.UpdateHealth();
        }
        else if (gameMode == GameMode.Minefields) {
            TriggerSpawn[] triggers = FindObjectsOfType<TriggerSpawn>();
            for (int i = 0; i < triggers.Length; i++) {
                // Range(2, 5) with ints gives 2, 3 or 4 mines per spawn trigger, each up to 30
                // units off on x and z, at the player's body height plus 0.2.
                int rand = UnityEngine.Random.Range(2, 5);
                for (int j = 0; j < rand; j++) {
                    float x = triggers[i].transform.position.x;
                    float y = PlayerClass.instance.bodyTrans.position.y + 0.2f;
                    float z = triggers[i].transform.position.z;
                    Instantiate(minePrefab, new Vector3(x + UnityEngine.Random.Range(-30f, 30f), y, z + UnityEngine.Random.Range(-30f, 30f)), Quaternion.Euler(-90, 0, 0));                    
                }                
            }            
        }        
        // Posted on every selection path, including Escape with a null button.
        NotificationCenter.postNotification("Выбрали модификатор", null);

        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData.Add("GameMode", gameMode);

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("SELECT_GAME_MODE", analyticsData);
    }

    public void OnCloseSelectGameMode() {
        Time.timeScale = 1;
        // Closing the picker without choosing leaves gameMode as it was and reports GameMode.None.
        gameModeWindow.SetActive(false);
        windowsManager.SetActive(false);

        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData.Add("GameMode", GameMode.None);

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("SELECT_GAME_MODE", analyticsData);
    }



    public void AddExperience(ulong _exp) {
        // Adds to the stored total. GetLevelUp divides it by 1500 with integer division, so 4600
        // experience gives level 3.
        ObscuredPrefs.SetULong("Experience", ObscuredPrefs.GetULong("Experience") + _exp);
        ObscuredPrefs.Save();
    }

    public ulong GetLevelUp() {
        return ObscuredPrefs.GetULong("Experience") / 1500;
    }


    void FinishLevelAnalytics() {
        // Uses the same two-event layout as PostLoad, under the CLOSE_LEVEL names.
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData.Add("Weapon", PlayerClass.instance.GetPlayerShoot().GetCurrentWeaponId());
        analyticsData.Add("Defibrillator", ObscuredPrefs.GetInt("Defibrillator"));
        analyticsData.Add("Drink", ObscuredPrefs.GetInt("Drink"));
        analyticsData.Add("ShootingModeManual", ObscuredPrefs.GetBool("ShootingMode"));
        analyticsData.Add("Experience", ObscuredPrefs.GetULong("Experience"));

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("CLOSE_LEVEL", analyticsData);

        analyticsData.Clear();

        analyticsData.Add("Ammo", ObscuredPrefs.GetInt("Bullet"));
        analyticsData.Add("Money", ObscuredPrefs.GetInt("Money"));
        analyticsData.Add("Gem", ObscuredPrefs.GetInt("Gem"));
        analyticsData.Add("Energy", ObscuredPrefs.GetInt("Energy"));

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("CLOSE_LEVEL_DATA", analyticsData);

    }

    void RateUsPanel() {
        // Shown at most once: it needs at least 5 finished levels, the Camp scene and no earlier
        // showing, and the isRateUs flag is saved before the panel appears.
        if (ObscuredPrefs.GetInt("LevelsEnd") >= 5) {
            if (SceneManager.GetActiveScene().name == "Camp" && !ObscuredPrefs.GetBool("isRateUs")) {
                Dictionary<string, object> analyticsData = new Dictionary<string, object>();

                GameManager.Instance.AddDefaultAnalytics(analyticsData);

                GameManager.Instance.SendCustomAnalyticsEvent("SHOW_RATE_US", analyticsData);

                Time.timeScale = 0;
                ObscuredPrefs.SetBool("isRateUs", true);
                ObscuredPrefs.Save();
                rateUsPanel.SetActive(true);
            }
        }
    }

    public void OffRateUsPanel() {
        Time.timeScale = 1;
        rateUsPanel.SetActive(false);        

        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        // Sent directly through Unity Analytics rather than through GameManager's
        // SendCustomAnalyticsEvent.
        Analytics.CustomEvent("RATE_US_CLOSED", analyticsData);
    }

    public void OnRateUs(int val) {

        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData.Add("Value", val);

        GameManager.Instance.AddDefaultAnalytics(analyticsData);

        GameManager.Instance.SendCustomAnalyticsEvent("RATE_US", analyticsData);

        // Values below 2 also open the store page. Every value is reported, and the panel then
        // closes and the game resumes.
        if (val < 2) {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        }

        Time.timeScale = 1;
        rateUsPanel.SetActive(false);
    }

}
