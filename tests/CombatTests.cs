/*
 * Drives combat through the running game and checks health, ammo, HUD text, tracers and spawned
 * effects. Launch seeds saved progress, weapon, bullets and bag items, then restarts the engine on
 * the same save folder so the game reads those values as it starts; Level skips the camp and loads
 * Level1 straight away. Input is scripted through Play.Do. Shoot and Take fire or switch weapons
 * by direct calls instead of key presses. Mobs places pooled zombies at chosen spots, and Near
 * lets vector asserts pass within a distance.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    // A player past the tutorial who holds the weapon (saved "Weapon") and the bullets, relaunched into the camp;
    // with toLevel he walks to the map and starts Level1, and closes the game-mode window.
    static PlayerShoot Launch(string weapon, int bullets, bool toLevel, params string[] items)
    {
        Play.Boot();
        ObscuredPrefs.SetInt("Progress", 1);
        if (weapon != null)
            ObscuredPrefs.SetString("Weapon", weapon + "_1");
        ObscuredPrefs.SetInt("Bullet", bullets);
        // Items are stored under item0, item1 and so on, in the given order; the grenade test
        // later reads these keys back to check the counts.
        for (int i = 0; i < items.Length; i++)
            ObscuredPrefs.SetString("item" + i, items[i]);
        // Writes the values out so they outlast the Shutdown below.
        ObscuredPrefs.Save();
        Engine.Shutdown();
        // Rebooting on Play.folder means the relaunched game starts from the prefs written above
        // rather than from an empty save.
        Play.Boot(Play.folder);
        Play.Do("wait 2");
        if (toLevel)
            Play.Do("goto MapPoint", "click LevelButton1", "click StartButton", "wait 1", "click GameModeWindow/CloseButton", "wait 1.1");
        return PlayerClass.instance.GetPlayerShoot();
    }

    // Level1 loaded at once, for the rules.
    static PlayerShoot Level(string weapon)
    {
        Play.Boot();
        ObscuredPrefs.SetString("Weapon", weapon + "_1");
        SceneManager.LoadScene("Level1");
        // The mode window opens with the level and holds time at zero until it is closed
        // (ModeTests checks this), so nothing would move without this click.
        Play.Do("wait 0.5", "click GameModeWindow/CloseButton");
        return PlayerClass.instance.GetPlayerShoot();
    }

    // Walkers taken from the level's pool the way a spawner takes them, at x, z pairs; with settle, put back there
    // after the second in which a new mob sets itself up (full health).
    static ZombieMover[] Mobs(bool settle, params float[] xz)
    {
        // One mob per x, z pair; an odd trailing value is dropped by integer division, so seven
        // values give three mobs.
        ZombieMover[] mobs = new ZombieMover[xz.Length / 2];
        for (int i = 0; i < mobs.Length; i++)
        {
            mobs[i] = LevelController.Instance.PoolInstantiateMob(GlobalManager.MobsType.Zombie1);
            mobs[i].transform.position = new Vector3(xz[2 * i], 0, xz[2 * i + 1]);
            mobs[i].gameObject.SetActive(true);
            mobs[i].DefaultSettings(false, true);
        }
        if (settle)
        {
            // Mobs move during their setup second, so without putting them back the shots and
            // blasts aimed at the given spots could miss.
            Play.Do("wait 1.1");
            for (int i = 0; i < mobs.Length; i++)
                mobs[i].transform.position = new Vector3(xz[2 * i], 0, xz[2 * i + 1]);
        }
        return mobs;
    }

    // Open ground from the start: no zombie, barrel or prop that way.
    static readonly Vector3 SouthEast = new Vector3(1, 0, -1).normalized;

    static void Shoot(Weapon w, Vector3 dir)
    {
        // Fires from one unit above the origin with the weapon item's own speed, damage, range,
        // pass-through and rate of fire, so no key input is involved.
        w.Shoot(new Vector3(0, 1, 0), dir, w.item.bulletSpeed, w.item.damage, w.item.range, w.item.shootingThrough, w.item.rateOfFire);
    }

    static Weapon Take(string weapon)
    {
        // Whatever weapon is current after this call is returned; the tests rely on it being the
        // named one.
        PlayerClass.instance.RemoveWeapon(Prefabs.items[weapon]);
        return PlayerClass.instance.GetPlayerShoot().currentWeapon;
    }

    // Explosion decals on the ground (blood pools are the others).
    static int Blasts() { return Object.FindObjectOfType<FastDecalsAtlasRenderer>().decals.Count(d => d.index == 4); }

    static string Hud(string name) { return Play.Find<Text>("Menu/" + name).text; }

    [Fact]
    public void StickAndKeysWalkTheCameraFollowsAndADialogLocksInput()
    {
        Launch(null, 0, false);
        Transform player = PlayerClass.instance.transform, cam = Camera.main.transform;
        Vector3 offset = cam.position - player.position;

        Play.Do("axis Horizontal 1", "wait 1", "axis Horizontal 0");
        // One second at full axis moves five units, so the walk speed is 5 per second.
        Assert.Equal(5f, player.position.x, 1);
        Play.Do("hold W", "hold D", "wait 1", "release W", "release D");
        // W and D together from (5, 0, 0) add 3.54 on each axis, which is 5 × 0.707: the diagonal
        // is normalized and still covers 5 units.
        Assert.Equal(new Vector3(8.54f, 0, 3.54f), player.position, new Near());
        // The camera keeps the offset it started with.
        Assert.Equal(player.position + offset, cam.position, new Near());

        Play.Do("goto QuestGiver", "click ButtonUse");
        Assert.True(Program.Find("Dialog").activeSelf);
        Vector3 at = player.position;
        Play.Do("hold S", "axis Vertical -1", "wait 0.5");
        // While the dialog is open, held keys and the axis move nothing.
        Assert.Equal(at, player.position);
        Play.Do("click DialogButton", "click DialogButton", "wait 0.5", "release S");
        Assert.False(Program.Find("Dialog").activeSelf);
        // S is still held when the dialog closes, so walking resumes; 0.5 s at speed 5 gives 2.5
        // units, more than the 2 required.
        Assert.True(player.position.z < at.z - 2);
    }

    [Fact]
    public void PistolShotsHitSpendSavedAmmoThenTheEmptyGunClicks()
    {
        PlayerShoot shoot = Launch("Pistol", 2, true);
        ZombieMover zombie = Play.Find<ZombieMover>("Wanderer");
        zombie.transform.position = new Vector3(0, 0, 5);
        // A 0.04 s hold is enough for exactly one shot.
        Play.Do("wait 0.1", "hold Space", "wait 0.04");

        // Full health is 300 and one pistol hit takes 100.
        Assert.Equal(300 - 100, zombie.health);
        LineRenderer tracer = Object.FindObjectsOfType<Bullet>().Single().GetComponent<LineRenderer>();
        Assert.Equal(shoot.currentWeapon.muzzlePos.position, tracer.GetPosition(0));
        // The tracer ends between z 4 and 5, at or just before the zombie placed at z 5.
        Assert.InRange(tracer.GetPosition(1).z, 4, 5);
        Assert.True(Program.Find("Pistol/Muzzle/MuzzleFlash(Clone)").activeSelf);
        Assert.Equal("1", Hud("BulletText"));

        // Within 1.5 s the second bullet lands, and the presses after it find no ammo.
        Play.Do("wait 1.5", "release Space");
        Assert.Equal(300 - 200, zombie.health);
        Assert.Equal("0", Hud("BulletText"));
        Assert.Equal("EmptyClick", shoot.currentWeapon.audioSrc.lastClip.name);
        Engine.Reset();
        // After the reset, prefs are read back from the save folder, which shows that the spent
        // ammo was saved and not only kept in memory.
        PlayerPrefs.SetSaveFolder(Play.folder);
        Assert.Equal(0, ObscuredPrefs.GetInt("Bullet"));
    }

    [Fact]
    public void ARocketFromThePoolBlastsSeveralZombies()
    {
        Launch("RocketLauncher", 2, true);
        // Three zombies 0.8 apart at z 6, all within one rocket blast.
        ZombieMover[] mobs = Mobs(true, -0.8f, 6, 0, 6, 0.8f, 6);
        Play.Do("wait 0.1", "hold Space", "wait 0.1", "release Space");
        Rocket rocket = Object.FindObjectsOfType<Rocket>().Single();
        Play.Do("wait 0.4");

        // The rocket is deactivated rather than destroyed, so it stays in the pool for reuse.
        Assert.False(rocket.gameObject.activeSelf);
        Assert.True(Program.Find("RocketExplosion(Clone)").activeSelf);
        Assert.All(mobs, m => Assert.True(m.health < 300));
        // Two rockets saved, one fired: one left.
        Assert.Equal("1", Hud("BulletText"));
    }

    [Fact]
    public void BatSwingAndBareHandKickHitAndMovementComesBack()
    {
        Launch("Bat", 0, true);
        Transform player = PlayerClass.instance.transform;
        ZombieMover zombie = Play.Find<ZombieMover>("Wanderer");
        zombie.transform.position = new Vector3(0, 0, 1.2f);
        // Space swings the bat, and S is held during the swing.
        Play.Do("wait 0.1", "key Space", "hold S", "wait 0.3");
        // The swing pins the player, so S moves him nowhere during those 0.3 s.
        Assert.Equal(0f, player.position.z);
        Assert.Equal(300 - 200, zombie.health);
        Play.Do("wait 0.5", "release S");
        Assert.True(player.position.z < -1);

        // The bat back into the bag: bare hands kick.
        Play.Do("click ButtonInventory", "click Inventory/PanelBody/Weapon", "click UseButton", "click Inventory/ButtonClose");
        // The id "None" means no weapon is equipped, and Space then kicks.
        Assert.Equal("None", PlayerClass.instance.GetPlayerShoot().GetCurrentWeaponId());
        zombie.transform.position = player.position + new Vector3(0, 0, 1.2f);
        Play.Do("wait 0.1", "key Space", "wait 1");
        Assert.True(zombie.isDie);
    }

    [Fact]
    public void GrenadesFromTheBagFlyToTheZombiesAndBlast()
    {
        Launch(null, 0, true, "Grenade_2", "FirstAidKit_2");
        // The count comes from the "_2" suffix of the saved "Grenade_2".
        Assert.Equal("2", Hud("ButtonGrenade/CountGrenade"));
        ZombieMover[] mobs = Mobs(true, -1, 7, 1, 7);
        Play.Do("wait 0.1", "click ButtonGrenade");
        Assert.NotNull(Object.FindObjectOfType<Grenade>());
        Play.Do("wait 1");

        Assert.Null(Object.FindObjectOfType<Grenade>());
        Assert.All(mobs, m => Assert.True(m.health < 300));
        Assert.Equal(1, Blasts());
        Assert.Equal("1", Hud("ButtonGrenade/CountGrenade"));
        // The remaining count is written back into the item's suffix.
        Assert.Equal("Grenade_1", ObscuredPrefs.GetString("item0"));

        // Only one grenade is left, so the second click does nothing: the blast count goes to two,
        // not three.
        Play.Do("click ButtonGrenade", "click ButtonGrenade", "wait 1");
        Assert.Equal("0", Hud("ButtonGrenade/CountGrenade"));
        // At zero the key is removed, and the first aid kit in item1 keeps its slot.
        Assert.False(ObscuredPrefs.HasKey("item0"));
        Assert.Equal("FirstAidKit_2", ObscuredPrefs.GetString("item1"));
        Assert.Equal(2, Blasts());
    }

    [Fact]
    public void BurstFansFromTheLeftAndShotsThroughZombiesWeakenAndStopAtAWall()
    {
        // Five pellets 7.5 degrees apart from -15 to 15 (south-east is heading 135).
        Shoot(Level("Shotgun").currentWeapon, SouthEast);
        // Atan2(x, z) gives the heading clockwise from +z, so (1, 0, -1) is 135; subtracting 135
        // and rounding to half degrees leaves each pellet's spread.
        Assert.Equal(new[] { -15f, -7.5f, 0f, 7.5f, 15f }, Object.FindObjectsOfType<Bullet>().Select(b => b.GetComponent<LineRenderer>())
            .Select(l => l.GetPosition(1) - l.GetPosition(0)).Select(v => Mathf.Round(2 * (Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg - 135)) / 2).OrderBy(a => a));

        ZombieMover[] line = Mobs(false, 0, 3, 0, 4.5f, 0, 6);
        Shoot(Take("Rifle"), Vector3.forward);
        // The rifle from the origin loses strength with each zombie it passes: 200 damage to the
        // first (100 left), 100 to the second (200 left), none to the third.
        Assert.Equal(new[] { 100, 200, 300 }, line.Select(m => m.health));

        // West: one zombie before the car, three side by side behind it.
        ZombieMover[] west = Mobs(false, -4, 0, -11.6f, -0.6f, -11.6f, 0, -11.6f, 0.6f);
        Shoot(Take("Rifle"), Vector3.left);
        // Only the zombie at x -4 is hit; the car stops the shot before the three at x -11.6.
        Assert.Equal(new[] { 100, 300, 300, 300 }, west.Select(m => m.health));
    }

    [Fact]
    public void ImpactEffectFollowsTheSurfaceTag()
    {
        Weapon pistol = Level("Pistol").currentWeapon;
        Shoot(pistol, Vector3.left);
        Shoot(pistol, Vector3.right);
        Shoot(pistol, Vector3.back);
        Shoot(pistol, new Vector3(-1, 0, -1).normalized);
        // The shot to the west strikes iron near x -9, at the muzzle height of 1.
        Assert.Equal(new Vector3(-9, 1, 0), Program.Find("ImpactIron(Clone)").transform.position, new Near(0.5f));
        Assert.True(Program.Find("ImpactRock(Clone)").activeSelf);
        Assert.True(Program.Find("ImpactWood(Clone)").activeSelf);
        Assert.True(Program.Find("ImpactCloth(Clone)").activeSelf);
        // The shot south strikes wood just before z -6.
        Assert.Equal(new Vector3(0, 1, -5.9f), Program.Find("ImpactWood(Clone)").transform.position, new Near(0.3f));
    }

    [Fact]
    public void FailureIsNotAnOptionCostsFiveForEachMissedPelletRocketAndSwing()
    {
        Weapon shotgun = Level("Shotgun").currentWeapon;
        LevelController.Instance.gameMode = GameMode.FailureIsNotAnOption;
        PlayerClass player = PlayerClass.instance;
        int health = player.health;

        Shoot(shotgun, SouthEast);
        // All five pellets miss on open ground: 5 × 5 = 25.
        Assert.Equal(health - 25, (int)player.health);
        Shoot(Take("Pistol"), Vector3.left);
        // The pistol to the west hits something, so nothing more is taken.
        Assert.Equal(health - 25, (int)player.health);
        Shoot(Take("RocketLauncher"), SouthEast);
        // The rocket is charged for its miss only after it has flown out.
        Play.Do("wait 1.2");
        Assert.Equal(health - 30, (int)player.health);
        Take("Bat");
        Play.Do("key Space", "wait 0.5");
        Assert.Equal(health - 35, (int)player.health);
    }

    [Fact]
    public void PlasmaNeedsNoAmmoAndItsPoolOfTenIsReused()
    {
        PlayerShoot shoot = Level("PlasmaGun");
        Play.Do("hold Space", "wait 0.1", "release Space");
        Assert.Single(Object.FindObjectsOfType<Plasma>());
        // The saved bullet count stays 0 after firing plasma.
        Assert.Equal(0, ObscuredPrefs.GetInt("Bullet"));
        for (int i = 0; i < 10; i++)
            Shoot(shoot.currentWeapon, SouthEast);
        // Eleven shots still leave ten objects: the pool is capped at ten and reused.
        Assert.Equal(10, Object.FindObjectsOfType<Plasma>().Length);
    }

    class Near : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        readonly float d;
        public Near(float d = 0.05f) { this.d = d; }
        public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude <= d; }
        /// <summary>
        /// A constant hash puts every vector in one bucket, so the comparison falls to Equals;
        /// nearby vectors that count as equal would otherwise get different hashes.
        /// </summary>
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
