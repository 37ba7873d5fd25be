/*
 * Checks start-up and early play through the Play and Engine harness: default save values on first
 * boot, Progress read back as the level number, a manager found from another script's Awake,
 * rocket damage falling off with distance, and a new player's path from the start screen to
 * Level1. Play.folder carries the save across resets and reboots.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLaunchWritesDefaultsAndTheNextReadsProgress()
    {
        Play.Boot();
        // Resetting and pointing PlayerPrefs back at Play.folder makes the reads below come from
        // what the first boot wrote to that folder.
        Engine.Reset();
        PlayerPrefs.SetSaveFolder(Play.folder);
        Assert.Equal(0, ObscuredPrefs.GetInt("Money"));
        Assert.Equal(5, ObscuredPrefs.GetInt("Gem"));
        Assert.Equal(100, ObscuredPrefs.GetInt("Energy"));
        Assert.Equal(1, ObscuredPrefs.GetInt("Defibrillator"));
        Assert.Equal("SantaHat_1", ObscuredPrefs.GetString("Head"));
        Assert.Equal(0.8f, ObscuredPrefs.GetFloat("SoundVolume"));

        ObscuredPrefs.SetInt("Progress", 3);
        // Saved before the reboot so Progress 3 is in the folder Play.Boot(Play.folder) loads, and
        // levelNumber must then equal it.
        ObscuredPrefs.Save();
        Play.Boot(Play.folder);
        Assert.Equal(3, (int)GameManager.Instance.levelNumber);

        // A script that asks for the manager before its Awake leaves it standing and started.
        Engine.Reset();
        PlayerPrefs.SetSaveFolder(Play.folder);
        // The reader is added ahead of the GameManager object, so its Awake asks for the instance
        // before the manager's own Awake.
        SceneManager.RegisterScene("Early", () => { new GameObject("Reader").AddComponent<EarlyReader>(); new GameObject("GameManager").AddComponent<GameManager>(); });
        SceneManager.LoadScene("Early");
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        Assert.NotNull(GameManager.Instance.myIAP);
    }

    class EarlyReader : MonoBehaviour
    {
        void Awake() { Assert.NotNull(GameManager.Instance); }
    }

    [Fact]
    public void RocketHurtsZombieAndBarrelByDistance()
    {
        Play.Boot();
        SceneManager.LoadScene("Level1");
        Play.Do("wait 0.5", "click GameModeWindow/CloseButton");
        ZombieMover zombie = Play.Find<ZombieMover>("Wanderer");
        BarrelExplosive barrel = Play.Find<BarrelExplosive>("Barrel1");
        zombie.health = 1000;
        barrel.health = 100;
        zombie.transform.position = new Vector3(0, 0, 30);
        barrel.transform.position = new Vector3(2, 0, 30);

        Rocket rocket = Object.Instantiate(Prefabs.rocket).GetComponent<Rocket>();
        rocket.Init();
        // Launched from z 29.7, one unit up, and the distances below are measured from there:
        // sqrt(1 + 0.09) ≈ 1.04 to the zombie, sqrt(4 + 1 + 0.09) ≈ 2.26 to the barrel.
        rocket.StartFly(new Vector3(0, 1, 29.7f), Vector3.zero, Vector3.forward, 0, 10, 50);
        Play.Do("wait 0.1");

        Assert.False(rocket.gameObject.activeSelf);
        // The factors drop linearly over the radius 3: 1 - 1.04 / 3 ≈ 0.65 and 1 - 2.26 / 3 ≈
        // 0.25.
        Assert.Equal(1000 - 6 * 100, zombie.health);   // 1.04 of radius 3 away: (int)(10 * 0.65)
        Assert.Equal(100 - 2, barrel.health);          // 2.26 away: (int)(10 * 0.25)
    }

    [Fact]
    public void NewPlayerGoesFromStartThroughTutorialToCampAndALevel()
    {
        Play.Boot();
        Assert.Contains("v. 1.0", Play.Do("show StartCanvas"));
        Assert.Contains("[scene LoadedScene]", Play.Do("wait 1.6"));
        Assert.Contains("[scene Tutorial]", Play.Do("wait 5"));

        Play.Do("click DialogButton", "click DialogButton", "hold W", "wait 0.8", "release W", "wait 2.5",
            "hold Space", "wait 2", "release Space");
        Assert.True(Play.Find<ZombieMover>("FirstZombie").isDie);

        Play.Do("wait 2", "click DialogButton", "hold W", "wait 3", "click DialogButton", "wait 3", "release W");
        Assert.True(Play.Find<InputField>("NicknameInput").gameObject.activeInHierarchy);
        Play.Do("type NicknameInput Zack", "click OkButton", "wait 1");
        Assert.Equal("Camp", SceneManager.GetActiveScene().name);
        Assert.Equal("Zack", ObscuredPrefs.GetString("Nickname"));

        Play.Do("goto MapPoint");
        Assert.True(Program.Find("Map").activeInHierarchy);
        Play.Do("click LevelButton1", "click StartButton", "wait 1");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        // Energy starts at 100, as the first test reads, so starting a level takes 5.
        Assert.Equal(95, ObscuredPrefs.GetInt("Energy"));
        Assert.True(Program.Find("GameModeWindow").activeInHierarchy);

        Engine.Shutdown();
        // A relaunch on the same save goes to Camp after 2 s instead of the start-to-tutorial path
        // of a new player.
        Play.Boot(Play.folder);
        Play.Do("wait 2");
        Assert.Equal("Camp", SceneManager.GetActiveScene().name);
    }
}
