/*
 * Plays Level1 and Camp through the harness to check how the world behaves: zombie aggro, bites,
 * deaths and the mob pool, spawn zones, barrels, mines, fire and loot boxes, pickups, companions,
 * special zombie kinds, level-up scaling and game modes. Level and Spawn are the shared setup for
 * most tests: Level boots a new save with a given Experience, loads Level1, picks a game mode and
 * sets the player's health, and Spawn sets a pooled mob chasing from a point on the z axis.
 * Results are read from player health, ObscuredPrefs and scene objects, with the expected numbers
 * worked out beside the asserts.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    // Level1 from a new save, its game-mode window closed (or the button of that mode pressed), a tough player.
    static PlayerClass Level(int mode = 0, ulong experience = 0, int health = 1000)
    {
        Play.Boot();
        // Written after boot and before Level1 loads, so the level starts with this Experience;
        // the level-up test depends on it.
        ObscuredPrefs.SetULong("Experience", experience);
        SceneManager.LoadScene("Level1");
        Play.Do("wait 0.5");
        // Mode 0 closes the window, while any other number goes straight to OnSelectGameMode on an
        // object whose name is that number.
        if (mode == 0)
            Play.Do("click GameModeWindow/CloseButton");
        else
            LevelController.Instance.OnSelectGameMode(new GameObject(mode.ToString()));
        Play.Do("wait 1");
        PlayerClass p = PlayerClass.instance;
        // Every health assert in these tests subtracts from the value set here.
        p.healthMax = health;
        p.health = health;
        return p;
    }

    // A mob out of the pool onto the chase, as Spawner.Spawn puts one out.
    static ZombieMover Spawn(GlobalManager.MobsType type, float z)
    {
        ZombieMover mob = LevelController.Instance.PoolInstantiateMob(type);
        mob.transform.position = new Vector3(0, 0, z);
        mob.gameObject.SetActive(true);
        mob.DefaultSettings(false, true);
        return mob;
    }

    /// <summary>
    /// Used to check that a death or a blast leaves a decal.
    /// </summary>
    static int Decals() { return Object.FindObjectOfType<FastDecalsAtlasRenderer>().decals.Count; }

    [Fact]
    public void WandererAggroesBitesAndDiesIntoThePoolForExperience()
    {
        PlayerClass p = Level();
        ZombieMover z = Play.Find<ZombieMover>("Wanderer");
        Vector3 from = z.transform.position;
        Play.Do("wait 2");
        // Left alone, the wanderer strolls away from where it stood.
        Assert.True(z.isPromenade);
        Assert.NotEqual(from, z.transform.position);

        Play.Do("goto Wanderer", "hold S", "wait 0.4", "release S", "wait 1.5");
        // Backing into it ends the stroll and turns off its aggro collider.
        Assert.False(z.isPromenade);
        Assert.False(z.collAgra.enabled);
        Assert.Equal(1000 - 2 * 10, (int)p.health);     // two bites

        ulong exp = ObscuredPrefs.GetULong("Experience");
        Play.Do("hold Space", "wait 0.7", "release Space");
        Assert.True(z.isDie);
        Assert.Equal(0, Play.Find<Image>("Wanderer/HealthBar/Fill").fillAmount);
        // A kill adds 10 Experience; the decal and the return to the pool about 6 s later follow
        // from the same death.
        Assert.Equal(exp + 10, ObscuredPrefs.GetULong("Experience"));
        Assert.Equal(1, Decals());
        Play.Do("wait 6.2");
        Assert.False(z.gameObject.activeSelf);
    }

    [Fact]
    public void SpawnZoneStartsItsSpawnersOnlyAwayFromThePlayer()
    {
        Level();
        TriggerSpawn zone = Play.Find<TriggerSpawn>("SpawnZone");
        ZombieMover[] east = { Prefabs.walker, Prefabs.runner };
        Play.Do("goto SpawnZone", "wait 2.2");
        Assert.False(zone.GetComponent<Collider>().enabled);
        Assert.Equal(2, zone.mobsPool.Count);
        // On entering the zone only two mobs come out, just one of them a walker or runner.
        Assert.Single(zone.mobsPool.Cast<ZombieMover>(), m => east.Any(e => e.nameMob == m.nameMob));

        Play.Do("goto SpawnerEast", "wait 4.2");
        // At SpawnerEast the pool grows by two, yet the east kinds stay at one, so the spawner
        // beside the player adds none.
        Assert.Equal(4, zone.mobsPool.Count);
        Assert.Single(zone.mobsPool.Cast<ZombieMover>(), m => east.Any(e => e.nameMob == m.nameMob));

        // Once the pre-filled walkers are all out, a new one is made.
        ZombieMover[] taken = Enumerable.Range(0, 71).Select(i => LevelController.Instance.PoolInstantiateMob(GlobalManager.MobsType.Zombie1)).ToArray();
        Assert.NotNull(taken[70]);
    }

    [Fact]
    public void BarrelsChainAMineBlowsFireBurnsAndBoxesBreakIntoLoot()
    {
        PlayerClass p = Level();
        GameObject[] boxes = Play.Find<BoxesGenerator>("BoxGenerator").boxes;
        Assert.Equal(7, boxes.Count(b => b.activeSelf));
        Assert.True(boxes[8].activeSelf);       // the last one can be picked too

        // Striking Barrel1 sets off Barrel3 in a chain, each blast leaving a decal.
        Play.Do("goto Barrel1", "hold Space", "wait 0.7", "release Space");
        Assert.False(Program.Find("Barrel1").activeSelf);
        Assert.False(Program.Find("Barrel3").activeSelf);
        Assert.Equal(1000 - 30 - 11, (int)p.health);    // on the spot, then 3.6 away from the second
        Assert.Equal(2, Decals());

        MeshRenderer mine = Play.Find<MeshRenderer>("Mine");
        Play.Do("goto Mine");
        Assert.True(mine.enabled && mine.gameObject.activeSelf);     // shown at 4, clicked at 2, blows in 0.5 s
        Play.Do("wait 0.6");
        Assert.False(mine.gameObject.activeSelf);
        // 959 is 1000 - 30 - 11 from the barrels; the mine takes 60 more.
        Assert.Equal(959 - 60, (int)p.health);

        Play.Do("goto FireZone", "wait 3.5");
        // 899 is 959 after the mine.
        Assert.Equal(899 - 6 * 2, (int)p.health);       // 2 every half second for 3 s

        Play.Do("goto Box", "hold Space", "wait 0.7", "release Space");
        Assert.False(Program.Find("Box").activeSelf);
        // The broken box drops a first-aid kit, which lands in the first item slot because the
        // player stands on it.
        Assert.Equal("FirstAidKit_1", ObscuredPrefs.GetString("item0"));    // dropped at his feet
    }

    [Fact]
    public void PickupsFillThePocketsAndTheSideQuest()
    {
        PlayerClass p = Level();
        Play.Do("goto Money", "goto Gem", "goto Ammo", "goto Kit", "goto AmmoBox", "goto GrenadeBox", "goto Fuel1", "wait 0.2");
        // Money 15 and one gem on top of the default 5 come from the two coin pickups.
        Assert.Equal(15, ObscuredPrefs.GetInt("Money"));
        Assert.Equal(5 + 1, ObscuredPrefs.GetInt("Gem"));
        Assert.Equal(30 + 50, ObscuredPrefs.GetInt("Bullet"));
        // Prefs and the ammo text must agree on 80, and the ammo box is gone once picked.
        Assert.Equal("80", p.GetPlayerShoot().bulletText.text);
        Assert.Null(Object.FindObjectOfType<BoxBullet>());
        Assert.Equal("FirstAidKit_2", ObscuredPrefs.GetString("item0"));    // the kit drop holds two
        Assert.Equal("Grenade_3", ObscuredPrefs.GetString("item1"));
        // The grenade box fills the second slot with three, shown on the counter.
        Assert.Equal("3", p.GetPlayerShoot().countGrenade.text);
        Assert.False(ObscuredPrefs.HasKey("item2"));     // the fuel goes to the quest only
        // One fuel of two counts toward the side quest.
        Assert.Equal("1/2", Play.Find<Text>("CountItems").text);
    }

    [Fact]
    public void SurvivorFollowsAndShootsGuideWalksAfterTheTalkVillagersWander()
    {
        PlayerClass p = Level();
        Transform guide = Program.Find("Guide").transform;
        Play.Do("goto PointA", "wait 2");
        // Still at its start point after 2 s, as the player is not near.
        Assert.Equal(new Vector3(5, 0, 0), guide.position);      // waits for the player to come near
        Play.Do("goto Guide", "goto GuidePoint1", "wait 3");
        Assert.True(guide.position.z > 10);
        Play.Do("goto GuidePoint2", "wait 3");
        // After the talk it walks on to about (2, 0, 20).
        Assert.True(Vector3.Distance(guide.position, new Vector3(2, 0, 20)) < 0.5f);

        Transform survivor = Program.Find("Survivor").transform;
        survivor.gameObject.SetActive(true);            // the main quest would show him after its kills
        Play.Do("goto Survivor", "wait 2.5", "goto SpawnZone", "wait 8");
        Assert.True(survivor.position.z < 35);          // came after the player
        // The kill count can rise only by the survivor's shots, as the player never attacks here.
        Assert.True(LevelController.Instance.levelZombieKilled > 0);   // all his: the player never struck

        SceneManager.LoadScene("Camp");
        Play.Do("wait 25");
        // After 25 s in Camp Villager1 has left its start point, and Villager2 stays hidden.
        Assert.NotEqual(new Vector3(9, 0, -4), Program.Find("Villager1").transform.position);
        Assert.False(Program.Find("Villager2").activeSelf);          // one for a later level
    }

    [Fact]
    public void BigOneStandsUpOnAggroAndJumpsSpitterShootsFatOneBlowsUp()
    {
        PlayerClass p = Level();
        ZombieMover big = Spawn(GlobalManager.MobsType.ZombieBig1, 12);
        Play.Do("wait 1");
        // With the anim speed at 0 and z still 12, the big one has not stood up.
        Assert.Equal(0, big._anim.speed);               // held in its stand-up until the player comes near
        Assert.Equal(12, big.transform.position.z);
        // Walking forward 1.2 s brings the player near enough to wake it; startIdleAnim becomes
        // None.
        Play.Do("hold W", "wait 1.2", "release W", "wait 4");
        Assert.Equal(GlobalManager.ZombieStartIdleAnimId.None, big.startIdleAnim);
        Assert.Equal(1000 - 25, (int)p.health);         // one jump

        p = Level();
        Spawn(GlobalManager.MobsType.Zombie2, 7);
        Play.Do("wait 2");
        // The spitter at z 7 hits once in 2 s for 10.
        Assert.Equal(1000 - 10, (int)p.health);         // one spit

        p = Level();
        ZombieMover fat = Spawn(GlobalManager.MobsType.ZombieFat, 6);
        Play.Do("wait 2.5");
        // The fat one at z 6 blows up and is gone, taking 30 from the player.
        Assert.False(fat.gameObject.activeSelf);
        Assert.Equal(1000 - 30, (int)p.health);
        Assert.Equal(0, LevelController.Instance.levelZombieKilled);    // no kill, no experience
        Assert.Equal(0ul, ObscuredPrefs.GetULong("Experience"));
    }

    [Fact]
    public void MobsGrowWithLevelUpsAndBackOffWhileThePlayerIsDown()
    {
        PlayerClass p = Level(0, 3000);       // two level-ups: x1.21
        ZombieMover big = Spawn(GlobalManager.MobsType.ZombieBig1, 40);
        // Each level-up is x1.1, so two give 1.21; the 25 jump of the test above becomes 25 × 1.21
        // = 30.25, held as 30.
        Assert.Equal((1210, 24, 30), (big.health, big.damage, big.damageJump));

        ZombieMover w = Spawn(GlobalManager.MobsType.Zombie1, 6);
        Play.Do("wait 2");
        // Within 2 s the walker closes to under 2 units of the player.
        Assert.True(Vector3.Distance(w.transform.position, p.transform.position) < 2);
        p.health = 1;
        Play.Do("wait 1.5");
        // At 1 health one bite kills him.
        Assert.True(p.isDie);
        Play.Do("click ResurrectButton", "wait 2.5");   // he lies 5 s more: the mob walks back where it came out
        Assert.True(w.isPromenade);
        // While he lies down the walker strolls back to within 1.5 of its spawn point at z 6.
        Assert.True(Vector3.Distance(w.transform.position, new Vector3(0, 0, 6)) < 1.5f);
        Play.Do("wait 3");
        Assert.False(p.isDie);
        // Once he is up again the walker chases again.
        Assert.False(w.isPromenade);
    }

    [Fact]
    public void GameModesHardDoublesBitesNoTimeDrainsAndHealsBlowItExplodesMinefieldsMines()
    {
        PlayerClass p = Level(6);
        Spawn(GlobalManager.MobsType.Zombie1, 6);
        Play.Do("wait 2.5");
        // Hard mode: one 10 bite costs 20.
        Assert.Equal(1000 - 2 * 10, (int)p.health);     // one bite, twice as hard

        p = Level(7, 0, 100);
        Play.Do("wait 3.5");
        // Mode 7 drains 2 over 3.5 s from 100 health.
        Assert.Equal(100 - 2, (int)p.health);
        p.health = 50;
        Play.Do("goto Wanderer", "hold Space", "wait 0.7", "release Space");
        Assert.Equal(50 + 5, (int)p.health);          // the kill gives 5 back

        p = Level(10);
        Assert.Contains("Text \"0:3\"", Play.Do("show BlowItTimer"));     // standing still: 3, 2, 1, boom
        Play.Do("wait 4");
        // Blow It shows 0:3 standing still and kills the player within 4 s.
        Assert.True(p.isDie);

        Level(9);
        // Minefield adds 2 to 4 mines to the one the level already has.
        Assert.InRange(Object.FindObjectsOfType<Mine>().Length, 1 + 2, 1 + 4);
    }
}
