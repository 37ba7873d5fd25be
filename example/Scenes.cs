// The host example, standing in for the Unity engine's scene and player loop: the scenes the scripts load by
// name, built in code instead of scene files ("Start", "LoadedScene", "Tutorial", "Camp", the levels and the
// farm points), and the player object they share.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const int levels = 3, farms = 3;

    public static GlobalManager.QuestName LevelQuest(int n) { return GlobalManager.QuestName.quest1 + (n - 1); }
    public static GlobalManager.QuestName FarmQuest(int n) { return GlobalManager.QuestName.farm1 + (n - 1); }

    public static void Register()
    {
        SceneManager.RegisterScene("Start", StartScene);
        SceneManager.RegisterScene("LoadedScene", Loading);
        SceneManager.RegisterScene("Tutorial", Tutorial);
        SceneManager.RegisterScene("Camp", Camp);
        SceneManager.RegisterScene("ExploTest", ExploDemo);
        for (int n = 1; n <= levels; n++)
        {
            int level = n;
            SceneManager.RegisterScene("Level" + n, () => Level(level, LevelQuest(level), false));
        }
        for (int n = 1; n <= farms; n++)
        {
            int farm = n;
            SceneManager.RegisterScene("Farm" + n, () => Level(farm, FarmQuest(farm), true));
        }
    }

    // ---- Start and loading ----

    // The first scene: the managers that live through every load, and the start screen with the version.
    static void StartScene()
    {
        GameObject gm = Make.Go("GameManager");
        gm.AddComponent<GameManager>();
        gm.AddComponent<QuestData>().quest = Quests();
        gm.AddComponent<AdNetworkControl>();
        gm.AddComponent<DoOnMainThread>();
        Make.Go("GlobalManager").AddComponent<GlobalManager>();

        GameObject canvas = Make.Go("StartCanvas");
        Make.Label(canvas.transform, "Title", "ui_game_title");
        canvas.AddComponent<SupportStartGame>().version = Make.Text(canvas.transform, "Version");
    }

    static void Loading()
    {
        GameObject go = Make.Go("LoadedScene");
        Make.Label(go.transform, "Title", "ui_loading");
        go.AddComponent<LoadedScene>().progresBarImage = Make.Image(go.transform, "ProgressBar");
    }

    // Every quest: the levels' (with the quest giver's talk and hints), then the farm points'.
    static Quest[] Quests()
    {
        Quest[] quests = new Quest[levels + farms];
        for (int n = 1; n <= levels; n++)
        {
            string id = "quest" + n;
            quests[n - 1] = new Quest
            {
                levelNumber = n, questName = LevelQuest(n), money = 50 + 25 * n, premiumMoney = n == 3 ? 2 : 1,
                nameId = id + "_name", questIcon = Make.Sprite(id), descriptionLong = id + "_desc",
                description = new[] { id + "_talk1", id + "_talk2" },
                image = new[] { Make.Sprite("Trader"), Make.Sprite("Player") },
                hintDialog = new[] { id + "_hint" }
            };
        }
        for (int n = 1; n <= farms; n++)
        {
            string id = "farm" + n;
            quests[levels + n - 1] = new Quest
            {
                levelNumber = 0, questName = FarmQuest(n), money = 30, nameId = id + "_name", questIcon = Make.Sprite(id),
                descriptionLong = id + "_desc", description = new[] { id + "_desc" }, image = new[] { Make.Sprite("Player") },
                hintDialog = new string[0]
            };
        }
        return quests;
    }

    // ---- Shared parts of the play scenes ----

    static void MainCamera(float x, float z)
    {
        GameObject cam = Make.Go("Main Camera", null, x, 14, z - 9);
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(55, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
    }

    // The player: tag Player on layer 8, a body that turns to aim holding a model for each weapon item and
    // each piece of clothing (named like the items), the arrow to the target and the mob scanner.
    static PlayerClass Player(Ui ui, float x, float z)
    {
        GameObject go = Make.Go("Player", null, x, 0, z);
        go.tag = "Player";
        go.layer = 8;
        CapsuleCollider body = go.AddComponent<CapsuleCollider>();
        body.center = new Vector3(0, 1, 0);
        body.radius = 0.4f;
        Prefabs.PlayerClips(go.AddComponent<Animator>());
        go.AddComponent<AudioSource>();

        Transform bodyTrans = Make.Go("Body", go.transform, 0, 1, 0).transform;
        foreach (string w in Prefabs.weapons)
            Make.Inactive(Prefabs.WeaponModel(w, bodyTrans).gameObject);
        GameObject[] clothes = new GameObject[Prefabs.clothes.Length];
        for (int i = 0; i < clothes.Length; i++)
            clothes[i] = Make.Inactive(Make.Go(Prefabs.clothes[i], bodyTrans));

        GameObject arrow = Make.Go("ArrowToTarget", go.transform, 0, 0.1f, 0);
        arrow.AddComponent<ArrowToTarget>();
        Make.Go("Arrow", arrow.transform, 0, 0, 1.5f).AddComponent<SpriteRenderer>();
        GameObject scanner = Make.Go("Scanner", go.transform);
        Make.Trigger<SphereCollider>(scanner, 8);
        scanner.AddComponent<PlayerScannerObjects>();
        DOT dot = go.AddComponent<DOT>();
        dot.effect = Make.Go("Burning", go.transform);

        PlayerMove move = go.AddComponent<PlayerMove>();
        move.BodyTrans = bodyTrans;
        move.joystick = ui.joystick;
        move.aimJoystick = ui.aimJoystick;
        move.fireButton = ui.fireButton;

        PlayerShoot shoot = go.AddComponent<PlayerShoot>();
        shoot.pointThrowGrenade = Make.Go("GrenadePoint", bodyTrans, 0, 0.5f, 0.5f).transform;
        shoot.grenadePrefab = Prefabs.grenade;
        shoot.countGrenade = ui.countGrenade;
        shoot.bulletPrefab = Prefabs.tracer;
        shoot.bulletText = ui.bulletText;
        shoot.gunImage = ui.gunImage;
        shoot.defaultGunImage = Make.Sprite("Fist");
        shoot.sndEmpty = Make.Clip("EmptyClick");
        ui.grenadeButton.onClick.AddListener(() => shoot.ThrowGrenade());

        PlayerClass player = go.AddComponent<PlayerClass>();
        player.healthBar = ui.healthBar;
        player.healthText = ui.healthText;
        player.clothes = clothes;
        player.sndBeep = Make.Clip("Beep");
        player.explosionPrefab = Prefabs.explosion;
        return player;
    }

    // An NPC the player talks to: the use button shows while he stands in its trigger.
    static GameObject Npc(Ui ui, string name, float x, float z)
    {
        GameObject go = Make.Go(name, null, x, 0, z);
        Make.Trigger<SphereCollider>(go, 2.5f);
        go.AddComponent<Animator>();
        go.AddComponent<ActivateButtonUse>().useButton = ui.useButton;
        return go;
    }

    // A guide or a survivor: an agent with its search trigger, and a gun when given.
    static Survivor Survivor(string name, float x, float z, string gun, bool allowLeader)
    {
        GameObject go = Make.Go(name, null, x, 0, z);
        go.AddComponent<NavMeshAgent>().stoppingDistance = 1;
        go.AddComponent<Animator>();
        Make.Trigger<SphereCollider>(go, 3);
        Survivor s = go.AddComponent<Survivor>();
        s.allowLeader = allowLeader;
        if (gun != null)
            s.weapon = Prefabs.WeaponModel(gun, Make.Go("Hand", go.transform, 0, 1, 0).transform);
        return s;
    }

    // ---- Tutorial ----

    public static void Tutorial()
    {
        // First, so its Awake resets the starting inventory before the UI loads it.
        TutorialNew tutor = Make.Go("Tutorial").AddComponent<TutorialNew>();
        Ui ui = Ui.Build(0);
        MainCamera(0, 0);
        Player(ui, 0, 0);

        ZombieMover zombie = FirstZombie();

        tutor.HPBar = ui.healthBar;
        tutor.counter = ui.lc.countZombie;
        tutor.btn = ui.tutorialHidden;
        tutor.firstZombie = zombie;
        tutor.radio = Make.Go("Radio", null, 3, 0, 20);
        tutor.inputName = ui.nicknameInput.gameObject;
        tutor.inputText = ui.lc.inputNicknameFiledText;
        tutor.dialogues1 = new[] { "tut_start1", "tut_start2" };
        tutor.dialogues2 = new[] { "tut_killed" };
        tutor.dialogues3 = new[] { "tut_radio" };
        tutor.dialogues4 = new[] { "tut_end" };
        tutor.dialogues5 = new[] { "tut_go_on" };
        tutor.sprites1 = new[] { Make.Sprite("Player"), Make.Sprite("Player") };
        tutor.sprites2 = tutor.sprites3 = tutor.sprites4 = tutor.sprites5 = new[] { Make.Sprite("Player") };

        DialogTrigger("DialogTrigger1", 0, 18, false, "tut_road");
        DialogTrigger("FinalDialog", 0, 28, true, "tut_camp_ahead");
    }

    // The first zombie of both tutorials lies on the ground until the player comes near.
    static ZombieMover FirstZombie()
    {
        ZombieMover zombie = Prefabs.Zombie(Make.Go("FirstZombie", null, 0, 0, 9), GlobalManager.MobsType.Zombie1, 100, 2, 5);
        zombie.startIdleAnim = GlobalManager.ZombieStartIdleAnimId.StandUp;
        zombie.collAgra.GetComponent<SphereCollider>().radius = 5;
        return zombie;
    }

    static GameObject DialogTrigger(string name, float x, float z, bool final, string text)
    {
        GameObject go = Make.Go(name, null, x, 0, z);
        Make.Trigger<BoxCollider>(go, 3);
        SupportDialog d = go.AddComponent<SupportDialog>();
        d.description = new[] { text };
        d.sprites = new[] { Make.Sprite("Player") };
        d.finalDialog = final;
        return go;
    }

    // The older scripted tutorial (Tutorial.cs), which nothing in the scripts loads: the host's command
    // `tutorial scripted` puts it in the Tutorial scene instead of TutorialNew. After the first kill its camera
    // shows the road, a wreck and the camp; the radio and the call from the camp are dialog triggers, each of
    // which moves it on a step; at the radio the camera turns to a horde and the player is wounded.
    public static void ScriptedTutorial()
    {
        Tutorial tutor = Make.Go("Tutorial").AddComponent<Tutorial>();
        Ui ui = Ui.Build(0);
        MainCamera(0, 0);
        Player(ui, 0, 0);

        ZombieMover zombie = FirstZombie();

        tutor.HPBar = ui.healthBar;
        tutor.counter = ui.lc.countZombie;
        tutor.btn = ui.tutorialHidden;
        tutor.firstZombie = zombie;
        tutor.whereToMoveCam1 = new[] { Make.Go("CamRoad", null, 0, 0, 18), Make.Go("CamWreck", null, 8, 0, 26), Make.Go("CamCamp", null, 0, 0, 40) };
        tutor.whereToMoveCam2 = Make.Go("CamHorde", null, -12, 0, 30);
        tutor.radio = DialogTrigger("Radio", 0, 18, false, "tut_radio_call");
        DialogTrigger("CampCall", 0, 28, false, "tut_camp_ahead");
        tutor.inputName = ui.nicknameInput.gameObject;
        tutor.inputText = ui.lc.inputNicknameFiledText;
        tutor.dialogues1 = new[] { "tut_start1", "tut_start2" };
        tutor.dialogues2 = new[] { "tut_killed" };
        tutor.dialogues3 = new[] { "tut_wounded" };
        tutor.dialogues4 = new[] { "tut_welcome" };
        tutor.dialogues5 = new[] { "tut_go_on" };
        tutor.sprites1 = new[] { Make.Sprite("Player"), Make.Sprite("Player") };
        tutor.sprites2 = tutor.sprites3 = tutor.sprites5 = new[] { Make.Sprite("Player") };
        tutor.sprites4 = new[] { Make.Sprite("Trader") };
    }

    // ---- Camp ----

    static void Camp()
    {
        Ui ui = Ui.Build(0);
        MainCamera(0, 0);
        Player(ui, 0, 0);

        GameObject trader = Npc(ui, "Trader", 6, 6);
        trader.AddComponent<AudioSource>().clip = Make.Clip("TraderHello");
        trader.AddComponent<MarketNpc>();

        GameObject giver = Npc(ui, "QuestGiver", -6, 6);
        Make.Image(giver.transform, "QuestIcon");
        QuestNPC npc = giver.AddComponent<QuestNPC>();
        npc.effectQuest = Make.Go("QuestEffect", giver.transform);
        npc.questName = new[] { LevelQuest(1), LevelQuest(2), LevelQuest(3) };

        // Walking onto the map point opens the map.
        GameObject map = Make.Go("MapPoint", null, 0, 0, 12);
        Make.Trigger<BoxCollider>(map, 1.5f);
        map.AddComponent<OnMapPoint>();

        Villager("Villager1", 9, -4, 0);
        Villager("Villager2", -9, -4, 2);

        // Buildings that appear as the player's progress reaches their level.
        Make.Go("Workshop", null, 10, 0, 14).AddComponent<ObjectByLevel>().startLevelNumber = 2;
        Make.Go("Watchtower", null, -10, 0, 14).AddComponent<ObjectByLevel>().startLevelNumber = 3;

        // Walking onto the shooting range asks for the aim mode.
        GameObject range = Make.Go("ShootingRange", null, 0, 0, -8);
        Make.Trigger<BoxCollider>(range, 1.5f);
        range.AddComponent<SupportShootingModeChoose>();
    }

    // The explosion demo (ExploTest), a scene of its own: a zombie's model blows up two seconds after it loads.
    static void ExploDemo()
    {
        MainCamera(0, 0);
        GameObject model = Make.Go("ZombieModel", null, 0, 0, 5);
        ExploTest demo = model.AddComponent<ExploTest>();
        demo.sk = model.AddComponent<SkinnedMeshRenderer>();
        demo.explo = Make.Go("Explosion", model.transform, 0, 1, 0);
        demo.explo.AddComponent<ParticleSystem>();
    }

    static void Villager(string name, float x, float z, int level)
    {
        GameObject go = Make.Go(name, null, x, 0, z);
        go.AddComponent<Animator>();
        go.AddComponent<NavMeshAgent>().speed = 1.5f;
        go.AddComponent<NPCMover>().startLevelNumber = level;
    }

    // ---- Levels and farm points ----

    // A level: the main quest (reach a point, clear the zombies, rescue the survivor; on level 2 hold the point
    // for 20 seconds, which clears a barricade, then kill the wanderer, which brings out the backpack he guarded,
    // and pick it up instead of clearing the zombies; a farm point only clears zombies), a side quest for fuel
    // (on level 3 a second one: kill two runners within a minute), a spawn zone with its spawners, hazards,
    // pickups, a survivor and the walking guide.
    static void Level(int levelNumber, GlobalManager.QuestName questName, bool farm)
    {
        Ui ui = Ui.Build(levelNumber);
        MainCamera(0, 0);
        Player(ui, 0, 0);
        ZombieMover wanderer = Prefabs.Zombie(Make.Go("Wanderer", null, 12, 0, 30), GlobalManager.MobsType.Zombie3, 300, 2.5f, 10);
        wanderer.isPromenade = true;

        GameObject main = Make.Go("MainQuest");
        QuestManager manager = main.AddComponent<QuestManager>();
        manager.isMain = true;
        // A farm point's manager is named apart from the farm's quest: winning it pays that quest's reward but
        // does not move the player's progress on (only the quest of his level does).
        manager.questName = farm ? GlobalManager.QuestName.def0 + (levelNumber - 1) : questName;
        int step = 0;
        MyQuest point = null, beforeRescue;
        if (!farm)
        {
            point = Step(main, GlobalManager.QuestType.GoToPoint, step++, 0);
            point.questPoint = QuestPoint("PointA", 0, 12);
        }
        if (levelNumber == 2 && !farm)
        {
            point.questPoint.timer = 20;
            point.hidingObjects = new[] { Make.Go("Barricade", null, 0, 0, 16) };
            MyQuest boss = Step(main, GlobalManager.QuestType.KillMobName, step++, 1);
            boss.mobName = new[] { wanderer };
            GameObject backpack = Make.Inactive(Prefabs.Drop(Make.Go("Backpack", null, 12, 0, 32), ItemDropType.Item, 1, "Backpack"));
            boss.appearingObjects = new[] { backpack };
            boss.dialogues = new[] { "quest2_boss_dead" };
            boss.dialogueSprite = new[] { Make.Sprite("Player") };
            beforeRescue = Step(main, GlobalManager.QuestType.ItemName, step++, 1);
            beforeRescue.itemName = new[] { backpack.GetComponent<ItemDrop>() };
        }
        else
        {
            beforeRescue = Step(main, GlobalManager.QuestType.KillMobType, step++, 3 + levelNumber);
            beforeRescue.mobType = GlobalManager.MobsType.Default;
        }
        if (!farm)
            Step(main, GlobalManager.QuestType.RescueSurvivor, step++, 1);

        GameObject side = Make.Go("SideQuest");
        side.AddComponent<QuestManager>().questName = GlobalManager.QuestName.additional;
        Step(side, GlobalManager.QuestType.ItemType, 0, 2).itemType = GlobalManager.ItemQuestType.Fuel;
        if (levelNumber == 3 && !farm)
        {
            GameObject runners = Make.Go("RunnerQuest");
            runners.AddComponent<QuestManager>().questName = GlobalManager.QuestName.additional;
            MyQuest hunt = Step(runners, GlobalManager.QuestType.KillMobType, 0, 2);
            hunt.mobType = GlobalManager.MobsType.ZombieFast1;
            hunt.timer = 60;
        }

        // The zone starts both spawners when the player walks in; they spawn out of his sight.
        GameObject zone = Make.Go("SpawnZone", null, 0, 0, 26);
        Make.Trigger<BoxCollider>(zone, 6);
        TriggerSpawn trigger = zone.AddComponent<TriggerSpawn>();
        trigger.timerReload = 20;
        trigger.spawners = new[]
        {
            Spawner("SpawnerEast", 16, 36, Prefabs.walker, Prefabs.runner),
            Spawner("SpawnerWest", -16, 36, Prefabs.spitter, Prefabs.jumper, Prefabs.bomber)
        };

        Barrel("Barrel1", 6, 6);
        Barrel("Barrel2", -6, 7);
        // Props around the start whose surface tag picks the impact effect of a bullet that hits them.
        Prop("Car", GameManager.TAG_IRON, -10, 0, new Vector3(2, 1.5f, 4));
        Prop("Rock", GameManager.TAG_ROCK, 10, 0, new Vector3(2, 2, 2));
        Prop("Fence", GameManager.TAG_WOOD, 0, -6, new Vector3(4, 2, 0.2f));
        Prop("Tent", GameManager.TAG_CLOTH, -6, -6, new Vector3(3, 2, 3));
        Barrel("Barrel3", 9, 8);    // near Barrel1: one blows the other up
        Prefabs.Mine(Make.Go("Mine", null, 4, 0, 19));
        Box("Box", 8, 14, false);
        GameObject generator = Make.Go("BoxGenerator", null, -12, 0, 14);
        GameObject[] boxes = new GameObject[9];
        for (int i = 0; i < boxes.Length; i++)
            boxes[i] = Make.Inactive(Box("RandomBox" + i, -12 + i % 3 * 2, 12 + i / 3 * 2, true));
        generator.AddComponent<BoxesGenerator>().boxes = boxes;

        Prefabs.Drop(Make.Go("Money", null, 2, 0, 3), ItemDropType.Money, 15, null);
        Prefabs.Drop(Make.Go("Gem", null, -2, 0, 3), ItemDropType.Gem, 1, null);
        Prefabs.Drop(Make.Go("Ammo", null, 0, 0, 5), ItemDropType.Bullet, 30, null);
        Prefabs.Drop(Make.Go("Kit", null, 3, 0, 8), ItemDropType.Item, 2, "FirstAidKit");
        Prefabs.Drop(Make.Go("Fuel1", null, 12, 0, 20), ItemDropType.Item, 1, "Fuel");
        Prefabs.Drop(Make.Go("Fuel2", null, -12, 0, 22), ItemDropType.Item, 1, "Fuel");
        GameObject ammoBox = Make.Go("AmmoBox", null, -3, 0, 8);
        Make.Trigger<SphereCollider>(ammoBox, 0.8f);
        ammoBox.AddComponent<BoxBullet>().count = 50;
        GameObject grenadeBox = Make.Go("GrenadeBox", null, -5, 0, 5);
        Make.Trigger<SphereCollider>(grenadeBox, 0.8f);
        BoxBullet grenades = grenadeBox.AddComponent<BoxBullet>();
        grenades.type = Item.BulletType.Rocket;
        grenades.count = 3;
        GameObject fire = Make.Go("FireZone", null, -8, 0, 22);
        Make.Trigger<BoxCollider>(fire, 1.5f);
        fire.AddComponent<TriggerDOT>();

        // Where a rescue step follows, the survivor shows up only when the step before it is done.
        Survivor survivor = Survivor("Survivor", 0, 42, "Pistol", true);
        if (!farm)
            beforeRescue.appearingObjects = new[] { Make.Inactive(survivor.gameObject) };
        Survivor guide = Survivor("Guide", 5, 0, null, false);
        MontanaMover mover = guide.gameObject.AddComponent<MontanaMover>();
        guide.GetComponent<NavMeshAgent>().stoppingDistance = 0;   // he walks onto each point: reached within 0.5
        mover.points = new[] { Make.Go("GuidePoint1", null, 5, 0, 10).transform, Make.Go("GuidePoint2", null, 2, 0, 20).transform };

        // The hint finds its manager and its quest by one name, so a farm point (whose manager is named apart) has none.
        if (farm)
            return;
        GameObject hint = Make.Go("Hint", null, -5, 0, 10);
        Make.Trigger<BoxCollider>(hint, 1.5f);
        QuestHintDialog h = hint.AddComponent<QuestHintDialog>();
        h.questName = questName;
        h.description = new[] { "quest" + levelNumber + "_hint" };
    }

    static MyQuest Step(GameObject manager, GlobalManager.QuestType type, int priority, int count)
    {
        MyQuest q = manager.AddComponent<MyQuest>();
        q.questType = type;
        q.priority = priority;
        q.count = count;
        q.imgTypeIcon = Make.Sprite(type.ToString());
        q.mobName = new ZombieMover[0];
        q.itemName = new ItemDrop[0];
        q.appearingObjects = new GameObject[0];
        q.hidingObjects = new GameObject[0];
        q.dialogues = new string[0];
        q.dialogueSprite = new Sprite[0];
        return q;
    }

    static QuestPoint QuestPoint(string name, float x, float z)
    {
        GameObject go = Make.Go(name, null, x, 0, z);
        Make.Trigger<SphereCollider>(go, 2);
        QuestPoint p = go.AddComponent<QuestPoint>();
        p.effect = Make.Go("Marker", go.transform);
        return p;
    }

    static Spawner Spawner(string name, float x, float z, params ZombieMover[] mobs)
    {
        Spawner s = Make.Go(name, null, x, 0, z).AddComponent<Spawner>();
        s.mobsPrefab = mobs;
        s.isMoveToPlayer = true;
        s.timerАrequency = 2;
        s.countMobs = 3;
        s.radius = 2;
        return s;
    }

    // An explosive barrel: hit effect, explosion, attack point and health bar as children.
    static void Barrel(string name, float x, float z)
    {
        GameObject go = Make.Go(name, null, x, 0, z);
        go.tag = GameManager.TAG_Barrel;
        go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        BarrelExplosive b = go.AddComponent<BarrelExplosive>();
        b.health = 3;
        b.damage = 30;
        b.radius = 6;
        b.audioSrc = go.AddComponent<AudioSource>();
        b.sndHit = Make.Clip("BarrelHit");
        b.sndExplosion = Make.Clip("BarrelExplosion");
        Make.Go("HitEffect", go.transform, 0, 1, 0).AddComponent<SupportBloodEffect>();
        GameObject boom = Make.Go("Explosion", go.transform, 0, 1, 0);
        boom.AddComponent<SupportBarrelExplosionEffect>();
        b.exploAudioSrc = boom.AddComponent<AudioSource>();
        Make.Go("PointAttack", go.transform, 0, 1, 0).AddComponent<SupportPointAttack>();
        Prefabs.HealthBar(go.transform);
    }

    // A solid prop standing on the ground, tagged with its surface.
    static void Prop(string name, string tag, float x, float z, Vector3 size)
    {
        GameObject go = Make.Go(name, null, x, 0, z);
        go.tag = tag;
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.center = new Vector3(0, size.y / 2, 0);
        c.size = size;
    }

    // A breakable box: a fixed drop, or a random one from the loot table.
    static GameObject Box(string name, float x, float z, bool random)
    {
        GameObject go = Make.Go(name, null, x, 0, z);
        go.tag = GameManager.TAG_Box;
        go.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        Boxes b = go.AddComponent<Boxes>();
        b.effectPrefab = Prefabs.boxBreak;
        b.isRanom = random;
        b.itemPrefab = Prefabs.dropKit;
        b.itemsMass = new[]
        {
            new ItemMass { item = Prefabs.dropMoney, chance = 30 }, new ItemMass { item = Prefabs.dropAmmo, chance = 30 },
            new ItemMass { item = Prefabs.dropGem, chance = 5 }, new ItemMass { item = Prefabs.dropKit, chance = 10 }
        };
        return go;
    }
}
