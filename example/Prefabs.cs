// The host example, standing in for the Unity engine's scene and player loop: the assets a Unity project
// keeps in its folders (item prefabs for Resources.Load("Prefabs/<name>"), zombies, projectiles, pickups,
// effects) and the animators' clip tables, built in code. Art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

// Plain builder helpers.
public static class Make
{
    // Root objects the host built (scene roots and kept ones), for looking up inactive objects by name.
    public static readonly List<GameObject> roots = new List<GameObject>();

    // A new object under parent (null: a scene root) at local x, y, z.
    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // Only parentless objects are added to roots; a child is reached by walking down from its
        // root. SetParent with worldPositionStays false keeps the local transform, so the position
        // set next is relative to the parent.
        if (parent != null)
            go.transform.SetParent(parent, false);
        else
            roots.Add(go);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Returns the same object, so it can wrap a Go call in one expression.
    /// </summary>
    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Sprite Sprite(string name) { return UnityEngine.Sprite.Create(name); }

    public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    public static Text Text(Transform parent, string name, string text = "")
    {
        Text t = Go(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A text filled from the localization table.
    public static Text Label(Transform parent, string name, string key)
    {
        Text t = Text(parent, name);
        t.gameObject.AddComponent<UILocalize>().key = key;
        return t;
    }

    public static Image Image(Transform parent, string name, Sprite sprite = null)
    {
        Image i = Go(name, parent).AddComponent<Image>();
        i.sprite = sprite;
        return i;
    }

    // A button as the editor makes one: an Image and a Button, with a label when labelKey is given.
    public static Button Button(Transform parent, string name, UnityAction onClick, string labelKey = null)
    {
        GameObject go = Go(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null)
            b.onClick.AddListener(onClick);
        if (labelKey != null)
            Label(go.transform, "Label", labelKey);
        return b;
    }

    /// <summary>
    /// A sphere gets the radius as is. A box gets width and depth of twice the radius and a fixed
    /// height of 4, so radius 7 gives a 14 by 4 by 14 box. The layer belongs to the whole object,
    /// so any other collider on go shares GameManager.LAYER_IGNORE_RAYCAST. That is why Zombie puts
    /// its aggro trigger on a separate child.
    /// </summary>
    public static T Trigger<T>(GameObject go, float radius) where T : Collider
    {
        T c = go.AddComponent<T>();
        c.isTrigger = true;
        if (c is SphereCollider s)
            s.radius = radius;
        if (c is BoxCollider b)
            b.size = new Vector3(radius * 2, 4, radius * 2);
        go.layer = GameManager.LAYER_IGNORE_RAYCAST;
        return c;
    }
}

public static class Prefabs
{
    /// <summary>
    /// Keyed by item name and filled by Add. A repeated name replaces the earlier entry.
    /// </summary>
    public static readonly Dictionary<string, Item> items = new Dictionary<string, Item>();
    /// <summary>
    /// Every name here, in clothes and in market is registered by Items, so lookups through
    /// items[...] find them.
    /// </summary>
    public static readonly string[] weapons = { "Pistol", "Shotgun", "Rifle", "RocketLauncher", "PlasmaGun", "Bat" };
    public static readonly string[] clothes = { "SantaHat", "Helmet", "ArmorPHelm", "Jacket", "ArmorPTorso", "Pants", "ArmorPLegs", "Boots" };
    // What the trader sells, in shop order: item, unlocking level, count per purchase.
    public static readonly (string item, int level, int count)[] market =
    {
        ("Pistol", 0, 1), ("Bat", 0, 1), ("Shotgun", 2, 1), ("Rifle", 3, 1), ("RocketLauncher", 3, 1), ("PlasmaGun", 4, 1),
        ("Helmet", 0, 1), ("Jacket", 1, 1), ("Pants", 1, 1), ("Boots", 0, 1), ("Bullet", 0, 50), ("FirstAidKit", 0, 3),
        ("FirstAidKitBig", 2, 1), ("Grenade", 1, 1), ("Drink", 0, 1), ("Defibrillator", 0, 1)
    };

    /// <summary>
    /// These stay null until Register has run. WeaponModel and Zombie read them.
    /// </summary>
    public static GameObject[] impactEffects;
    public static GameObject tracer, rocket, plasma, muzzleFlash, explosion, goreExplosion, boxBreak, grenade, mine, lootBoxDrop;
    public static GameObject dropMoney, dropGem, dropAmmo, dropKit;
    public static ZombieMover walker, runner, jumper, spitter, bomber;

    /// <summary>
    /// Effects come first because Zombies reads explosion and goreExplosion. Items must run before
    /// Pickups, since Drop looks its item up in items.
    /// </summary>
    public static void Register()
    {
        impactEffects = new[] { Effect("ImpactRock"), Effect("ImpactIron"), Effect("ImpactCloth"), Effect("ImpactWood") };
        muzzleFlash = Effect("MuzzleFlash");
        explosion = Effect("Explosion");
        goreExplosion = Effect("GoreExplosion");
        boxBreak = Effect("BoxBreak");
        Items();
        Projectiles();
        Pickups();
        Zombies();
    }

    // ---- Items ----

    static void Items()
    {
        // Arguments are name, slot, armor, then price: SantaHat gives 5 armor for 0, and
        // ArmorPTorso gives 50 for 600.
        Cloth("SantaHat", Category.Head, 5, 0);
        Cloth("Helmet", Category.Head, 10, 80);
        Cloth("Jacket", Category.Body, 20, 150);
        Cloth("Pants", Category.Legs, 10, 100);
        Cloth("Boots", Category.Foot, 5, 60);
        Cloth("ArmorPHelm", Category.Head, 30, 400);
        Cloth("ArmorPTorso", Category.Body, 50, 600);
        Cloth("ArmorPLegs", Category.Legs, 30, 400);

        // name, price, gems, damage, rate of fire, bullet type, idle, attack
        Item pistol = Gun("Pistol", 100, 0, 1, 3, Item.BulletType.StandartBullet, GlobalManager.AnimActionId.PistolIdle, GlobalManager.AnimActionId.PistolAttack);
        // Gun has already set range to 20. Fields set after it returns override its defaults, as
        // the shotgun's range of 12 does.
        pistol.spreadAngle = 4;
        Item shotgun = Gun("Shotgun", 300, 0, 1, 1, Item.BulletType.StandartBullet, GlobalManager.AnimActionId.RiffleIdle, GlobalManager.AnimActionId.RiffleAttack);
        shotgun.burstBulletCount = 5;
        shotgun.range = 12;
        Item rifle = Gun("Rifle", 400, 20, 2, 8, Item.BulletType.StandartBullet, GlobalManager.AnimActionId.RiffleIdle, GlobalManager.AnimActionId.RiffleAttack);
        rifle.spreadAngle = 6;
        rifle.shootingThrough = true;
        Item rockets = Gun("RocketLauncher", 500, 0, 5, 1, Item.BulletType.Rocket, GlobalManager.AnimActionId.RiffleIdle, GlobalManager.AnimActionId.RiffleAttack);
        rockets.bulletSpeed = 20;
        // PlasmaGun uses the Rocket bullet type. WeaponModel therefore gives it a
        // WeaponWithBigProjectile and picks the plasma ball by name.
        Item plasmaGun = Gun("PlasmaGun", 0, 30, 4, 2, Item.BulletType.Rocket, GlobalManager.AnimActionId.RiffleIdle, GlobalManager.AnimActionId.RiffleAttack);
        plasmaGun.bulletSpeed = 25;
        plasmaGun.infiniteAmmo = true;
        Gun("Bat", 50, 0, 2, 2, Item.BulletType.Melee, GlobalManager.AnimActionId.MeleeIdle1, GlobalManager.AnimActionId.MeleeAttack1);

        // Add's arguments are price then gem price. The market sells Bullet in lots of 50.
        Add("Bullet", Category.Bullet, 20, 0);
        Add("FirstAidKit", Category.FirstAidKit, 30, 0).addHealth = 30;
        Add("FirstAidKitBig", Category.FirstAidKit, 60, 0).addHealth = 70;
        Add("Grenade", Category.Item, 40, 0);
        Add("Drink", Category.Invisible, 100, 0);
        Add("Defibrillator", Category.Invisible, 0, 5);
        Item box = Add("LootBox", Category.LootBox, 0, 3);
        // The string literals convert to ObscuredString. Each listed name is an item registered
        // above.
        box.gameObject.AddComponent<LootBox>().data = new CodeStage.AntiCheat.ObscuredTypes.ObscuredString[] { "Pistol", "Helmet", "Jacket", "Shotgun", "FirstAidKit" };
        // Quest items cost neither money nor gems. They are told apart only by itemQuestType.
        Add("Fuel", Category.Quest, 0, 0).itemQuestType = GlobalManager.ItemQuestType.Fuel;
        Add("Backpack", Category.Quest, 0, 0).itemQuestType = GlobalManager.ItemQuestType.Backpack;
    }

    // An item prefab, registered for Resources.Load("Prefabs/" + name); texts are localization keys.
    static Item Add(string name, Category category, int price, int gemPrice)
    {
        // The text fields get localization keys derived from the name. "FirstAidKitBig" gives
        // "item_firstaidkitbig", "item_firstaidkitbig_desc" and "item_firstaidkitbig_more", and
        // the prefab is registered as "Prefabs/FirstAidKitBig". The item is returned so callers
        // can set one more field in the same statement.
        GameObject go = Engine.Prefab(name);
        Item item = go.AddComponent<Item>();
        item.name = name;
        item.category = category;
        item.price = price;
        item.gemPrice = gemPrice;
        item.spriteItem = Make.Sprite(name);
        item.title = "item_" + name.ToLower();
        item.desc1 = item.title + "_desc";
        item.desc2 = item.title + "_more";
        Resources.Register("Prefabs/" + name, go);
        items[name] = item;
        return item;
    }

    static Item Cloth(string name, Category category, int armor, int price)
    {
        Item item = Add(name, category, price, 0);
        item.armor = armor;
        return item;
    }

    static Item Gun(string name, int price, int gemPrice, int damage, float rateOfFire, Item.BulletType type,
        GlobalManager.AnimActionId idle, GlobalManager.AnimActionId attack)
    {
        // Every weapon starts with range 20. Callers adjust it afterwards.
        Item item = Add(name, Category.Weapon, price, gemPrice);
        item.damage = damage;
        item.rateOfFire = rateOfFire;
        item.bulletType = type;
        item.animIdleId = idle;
        item.animAttackId = attack;
        item.range = 20;
        return item;
    }

    // The weapon model held in the hand: Weapon (or the projectile kind) with the item's data, named like the item.
    public static Weapon WeaponModel(string name, Transform hand)
    {
        // The model sits 0.4 forward of the hand. An unknown name throws KeyNotFoundException from
        // items. Only the fields listed below are copied, so gemPrice, armor, addHealth and the
        // description keys keep their defaults on the model.
        GameObject go = Make.Go(name, hand, 0, 0, 0.4f);
        Item from = items[name];
        Item item = go.AddComponent<Item>();
        item.name = from.name;
        item.category = from.category;
        item.spriteItem = from.spriteItem;
        item.title = from.title;
        item.damage = from.damage;
        item.range = from.range;
        item.burstBulletCount = from.burstBulletCount;
        item.rateOfFire = from.rateOfFire;
        item.bulletSpeed = from.bulletSpeed;
        item.spreadAngle = from.spreadAngle;
        item.animIdleId = from.animIdleId;
        item.animAttackId = from.animAttackId;
        item.infiniteAmmo = from.infiniteAmmo;
        item.shootingThrough = from.shootingThrough;
        item.bulletType = from.bulletType;
        item.price = from.price;

        go.AddComponent<AudioSource>();
        // RocketLauncher and PlasmaGun, the two Rocket-type items, get WeaponWithBigProjectile.
        // Every other weapon gets the plain Weapon.
        Weapon weapon = from.bulletType == Item.BulletType.Rocket ? go.AddComponent<WeaponWithBigProjectile>() : go.AddComponent<Weapon>();
        weapon.sndShoot = Make.Clip("Shoot" + name);
        // Muzzle and bullet start are one child 0.5 ahead of the model, 0.9 ahead of the hand in
        // all.
        weapon.muzzlePos = weapon.bulletStartPos = Make.Go("Muzzle", go.transform, 0, 0, 0.5f).transform;
        // The melee Bat gets neither a muzzle effect nor a bullet. Tracer, rocket and plasma must
        // already exist, so Register has to have run before any model is built.
        if (from.bulletType != Item.BulletType.Melee)
            weapon.muzzleEffect = muzzleFlash;
        if (from.bulletType == Item.BulletType.StandartBullet)
            weapon.bullet = tracer.GetComponent<Bullet>();
        else if (from.bulletType == Item.BulletType.Rocket)
            weapon.bullet = name == "PlasmaGun" ? plasma.GetComponent<Bullet>() : rocket.GetComponent<Bullet>();
        return weapon;
    }

    // ---- Effects, projectiles, pickups ----

    static GameObject Effect(string name)
    {
        // Each call makes a separate prefab, each with its own particle system and audio source.
        GameObject go = Engine.Prefab(name);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<AudioSource>();
        return go;
    }

    static void Projectiles()
    {
        // The tracer has no collider. It is only a line plus the Bullet script.
        tracer = Engine.Prefab("Tracer");
        tracer.AddComponent<LineRenderer>();
        tracer.AddComponent<Bullet>();

        rocket = Engine.Prefab("Rocket");
        // Both projectiles use a 0.3 trigger sphere. The rocket's blast reaches 3 units and the
        // plasma's 2.
        Make.Trigger<SphereCollider>(rocket, 0.3f);
        Rocket r = rocket.AddComponent<Rocket>();
        r.damageRadius = 3;
        r.explosion = Effect("RocketExplosion").GetComponent<ParticleSystem>();
        r.sndExplosion = Make.Clip("RocketExplosion");

        plasma = Engine.Prefab("PlasmaBall");
        Make.Trigger<SphereCollider>(plasma, 0.3f);
        plasma.AddComponent<ParticleSystem>();
        Plasma p = plasma.AddComponent<Plasma>();
        p.damageRadius = 2;
        p.explosion = Effect("PlasmaExplosion").GetComponent<ParticleSystem>();

        // The grenade gets no collider here. Its damage 5, speed 10 and radius 4 are all on the
        // script.
        grenade = Engine.Prefab("GrenadeProjectile");
        Grenade g = grenade.AddComponent<Grenade>();
        g.damage = 5;
        g.speed = 10;
        g.radius = 4;

        mine = Engine.Prefab("Mine");
        // The same builder serves scene mines, which is why Mine is public.
        Mine(mine);
    }

    // A mine: hidden until the player comes near, then it shows and blows up on the next touch.
    public static Mine Mine(GameObject go)
    {
        // The trigger sphere has radius 4. "Explosion" and "Halo" are children of the mine itself,
        // not separate prefabs. The explosion child carries its own AudioSource apart from the
        // mine's, so the blast sound and the click/beep sounds have separate sources.
        go.AddComponent<MeshRenderer>();
        Mine m = go.AddComponent<Mine>();
        m.col = Make.Trigger<SphereCollider>(go, 4);
        m.audioSrc = go.AddComponent<AudioSource>();
        m.explosionPrefab = Make.Go("Explosion", go.transform);
        m.exploAudioSrc = m.explosionPrefab.AddComponent<AudioSource>();
        m.halo = Make.Go("Halo", go.transform);
        m.sndExplosion = Make.Clip("MineExplosion");
        m.sndClick = Make.Clip("MineClick");
        m.sndBip = Make.Clip("MineBeep");
        return m;
    }

    static void Pickups()
    {
        // Amounts per pickup: 10 money, 1 gem, 20 bullets. Item drops give 1 of the named item.
        dropMoney = Drop(Engine.Prefab("DropMoney"), ItemDropType.Money, 10, null);
        dropGem = Drop(Engine.Prefab("DropGem"), ItemDropType.Gem, 1, null);
        dropAmmo = Drop(Engine.Prefab("DropAmmo"), ItemDropType.Bullet, 20, null);
        dropKit = Drop(Engine.Prefab("DropKit"), ItemDropType.Item, 1, "FirstAidKit");
        lootBoxDrop = Drop(Engine.Prefab("DropLootBox"), ItemDropType.Item, 1, "LootBox");
    }

    // A pickup lying on the ground: a trigger the player walks into.
    public static GameObject Drop(GameObject go, ItemDropType type, int count, string item)
    {
        // item must be a name registered in items, so Items must have run. Null leaves itemPrefab
        // null, which is the case for money, gem and ammo drops.
        Make.Trigger<SphereCollider>(go, 0.8f);
        ItemDrop drop = go.AddComponent<ItemDrop>();
        drop.dropItem = type;
        drop.count = count;
        drop.itemPrefab = item != null ? items[item].gameObject : null;
        drop.sndPickup = Make.Clip("Pickup");
        return go;
    }

    // ---- Zombies ----

    static void Zombies()
    {
        // Arguments after the type are health, speed and damage: the walker has 300 hp, moves at
        // 2.5 and hits for 10.
        walker = Zombie(Engine.Prefab("ZombieWalker"), GlobalManager.MobsType.Zombie1, 300, 2.5f, 10);
        runner = Zombie(Engine.Prefab("ZombieRunner"), GlobalManager.MobsType.ZombieFast1, 200, 4.5f, 8);
        runner.isRuner = true;
        jumper = Zombie(Engine.Prefab("ZombieBig"), GlobalManager.MobsType.ZombieBig1, 1000, 2f, 20);
        jumper.isJumpAttack = true;
        jumper.distannceJump = 5;
        jumper.damageJump = 25;
        // Only the jumper overrides the None start animation that Zombie sets. This makes it the
        // one kind built here to begin with the StandUp2 idle.
        jumper.startIdleAnim = GlobalManager.ZombieStartIdleAnimId.StandUp2;
        jumper.cracksEffect = Make.Go("Cracks", jumper.transform);
        spitter = Zombie(Engine.Prefab("ZombieSpitter"), GlobalManager.MobsType.Zombie2, 300, 2f, 10);
        spitter.isRangeAttack = true;
        // The spit range of 8 is set apart from meleeAttackDistance, which Zombie fixes at 1.5.
        spitter.distanceAttack = 8;
        spitter.speedBullet = 8;
        spitter.bulletPrefab = Spit();
        spitter.sndShoot = Make.Clip("Spit");
        bomber = Zombie(Engine.Prefab("ZombieFat"), GlobalManager.MobsType.ZombieFat, 400, 3f, 30);
        bomber.isKamikadze = true;
        // Its fuse: a trigger on the body itself, so touching the player reaches ZombieMover.OnTriggerEnter.
        SphereCollider fuse = bomber.gameObject.AddComponent<SphereCollider>();
        // The fuse is added directly rather than through Make.Trigger, so the body keeps its
        // layer. It sits at chest height (y 1) with radius 0.6, a little wider than the 0.4 body
        // capsule.
        fuse.isTrigger = true;
        fuse.center = new Vector3(0, 1, 0);
        fuse.radius = 0.6f;
        bomber.explosionPrefab = explosion;
        bomber.sndExplosion = Make.Clip("ZombieExplosion");
    }

    // A zombie (a prefab or a scene object): collider tagged Mob, agent, animator with its clips, health bar,
    // hit effect, attack and shoot points, and the aggro trigger. It stands in the chase, no stand-up idle.
    public static ZombieMover Zombie(GameObject go, GlobalManager.MobsType type, int health, float speed, int damage)
    {
        // The capsule is centred 1 unit up with radius 0.4. The agent's stopping distance of 0.5
        // is inside the 1.5 melee reach, so the zombie halts close enough to hit.
        go.tag = GameManager.TAG_MOB;
        CapsuleCollider body = go.AddComponent<CapsuleCollider>();
        body.center = new Vector3(0, 1, 0);
        body.radius = 0.4f;
        ZombieClips(go.AddComponent<Animator>());
        go.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
        go.AddComponent<AudioSource>();
        ZombieMover z = go.AddComponent<ZombieMover>();
        z.nameMob = type;
        z.health = health;
        z.speed = speed;
        z.damage = damage;
        // The wandering speed and radius are filled in even though isPromenade is off. A scene
        // that turns wandering on then has values to use.
        z.speedPromenade = 1;
        z.radiusPromenade = 4;
        z.meleeAttackDistance = 1.5f;
        z.startIdleAnim = GlobalManager.ZombieStartIdleAnimId.None;
        z.isPromenade = false;
        z.damageEffect = Make.Go("DamageEffect", go.transform, 0, 1, 0);
        z.meleeAttackPoint = Make.Go("AttackPoint", go.transform, 0, 1, 0.3f).transform;
        z.shootPoint = Make.Go("ShootPoint", go.transform, 0, 1.5f, 0.5f).transform;
        z.shootPoint.gameObject.AddComponent<SupportShootPoint>();
        z.zombieHealthBar = HealthBar(go.transform);
        // The aggro trigger lives on its own child, so the 7-unit sphere and its ignore-raycast
        // layer leave the body's collider and layer untouched.
        GameObject agra = Make.Go("Agra", go.transform);
        agra.AddComponent<ZombieAgra>();
        z.collAgra = Make.Trigger<SphereCollider>(agra, 7);
        z.sndGetHit = Make.Clip("ZombieHit");
        // Each zombie gets two death clips in an array.
        z.sndDie = new[] { Make.Clip("ZombieDie1"), Make.Clip("ZombieDie2") };
        z.sndAttack = Make.Clip("ZombieAttack");
        z.goreExplosionPrefab = goreExplosion;
        z.sndGoreExplosion = Make.Clip("Gore");
        return z;
    }

    // The floating bar: the empty frame first, then the fill.
    public static ZombieHealthBar HealthBar(Transform parent)
    {
        // The bar floats 2.3 above the zombie's origin, above the top of the capsule.
        GameObject go = Make.Go("HealthBar", parent, 0, 2.3f, 0);
        Make.Image(go.transform, "Empty");
        Make.Image(go.transform, "Fill");
        return go.AddComponent<ZombieHealthBar>();
    }

    static GameObject Spit()
    {
        // Each call builds a new spit prefab, with a 0.3 trigger and splash and trail children.
        GameObject go = Engine.Prefab("ZombieSpit");
        Make.Trigger<SphereCollider>(go, 0.3f);
        ZombieBullet b = go.AddComponent<ZombieBullet>();
        b.effectEnd = Make.Go("Splash", go.transform);
        b.bulletEffect = Make.Go("Trail", go.transform);
        return go;
    }

    // ---- Clip tables (length, then the animation events at their times) ----

    // The player's melee clips (bare-hand kick and weapon swings) and the stand-up after resurrection.
    public static void PlayerClips(Animator a)
    {
        // The four clips are named by the enum's integer value, as "ActionId=" plus the number.
        // Each is 0.7 s long, with the hit at 0.3 s, the end at 0.55 s and the reset to idle at
        // 0.6 s.
        foreach (GlobalManager.AnimActionId id in new[] { GlobalManager.AnimActionId.Punch, GlobalManager.AnimActionId.MeleeAttack1,
            GlobalManager.AnimActionId.MeleeAttack2, GlobalManager.AnimActionId.MeleeAttack3 })
        {
            a.AddClip("ActionId=" + (int)id, 0.7f, (0.3f, "OnMeleeAttackHit"), (0.55f, "OnMeleeAnimationEnd"), (0.6f, "OnResetAnimationEventToIdle"));
        }
        // The stand-up clip lasts 2.5 s and reports its end at 2 s.
        a.AddClip("Resurrect", 2.5f, (2f, "OnResurrectAnimationEnd"));
    }

    public static void ZombieClips(Animator a)
    {
        // Attack marks the damage moment and StopAttack the end. AttackShoot fires earlier in its
        // clip (0.4 of 1.2 s) than Attack2 does (0.6 of 1.2 s).
        a.AddClip("Attack1", 1f, (0.5f, "Attack"), (0.9f, "StopAttack"));
        a.AddClip("Attack2", 1.2f, (0.6f, "Attack"), (1.1f, "StopAttack"));
        a.AddClip("AttackShoot", 1.2f, (0.4f, "Attack"), (1.1f, "StopAttack"));
        // The jump starts moving at 0.2 s, lands its damage at 1.35 s and stops at 1.6 s of 1.8 s.
        a.AddClip("JumpAttack", 1.8f, (0.2f, "StartMoveJump"), (1.35f, "AttackJump"), (1.6f, "StopMoveJump"));
        // Three stand-up clips, "StartIdleAnim=1" to "StartIdleAnim=3", share one 2.2 s timing.
        for (int i = 1; i <= 3; i++)
            a.AddClip("StartIdleAnim=" + i, 2.2f, (0.1f, "OnStartIdleAnimation"), (2f, "OnEndIdleAnimation"));
        // Both hit reactions end their damage state at 0.4 of 0.5 s.
        a.AddClip("Damage1", 0.5f, (0.4f, "StopDamage"));
        a.AddClip("Damage2", 0.5f, (0.4f, "StopDamage"));
    }
}
