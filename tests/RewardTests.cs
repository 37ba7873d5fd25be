/*
 * Checks energy, settings, rewarded videos, victory, defeat and the loot-box lottery for a
 * returning player. Launch writes the saves in one boot and reads them in a second boot on the
 * same folder. EnterLevel1 carries the player from Camp into Level1. Die and Win take a level to
 * its defeat or victory window by standing in the spawn zone. Energy and video tests compare saved
 * stamps with ones made from the local clock by Now.
 */
using System;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using MobileLocalNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Energy, settings, rewarded videos, victory and defeat, the loot-box lottery.
public class RewardTests
{
    /// <summary>
    /// Seconds since 1970 by the local clock, the unit these tests use to write and compare
    /// EnergyRecoveryTime.
    /// </summary>
    static double Now() { return (DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds; }
    static int Pref(string key) { return ObscuredPrefs.GetInt(key); }
    static bool Shown(string name) { return Program.Find(name).activeInHierarchy; }
    static string Text(string name) { return Play.Find<Text>(name).text; }

    // A returning player (tutorial done, a rifle and bullets) launches the game with the saves changed by set.
    static void Launch(Action set = null, string to = "wait 2")
    {
        Play.Boot();
        // Reset drops the game the first boot started, and pointing PlayerPrefs at the same folder
        // makes these writes land where the second boot reads them; Save has to come before that
        // boot.
        Engine.Reset();
        PlayerPrefs.SetSaveFolder(Play.folder);
        ObscuredPrefs.SetInt("Progress", 1);
        ObscuredPrefs.SetString("Weapon", "Rifle_1");
        ObscuredPrefs.SetInt("Bullet", 500);
        set?.Invoke();
        ObscuredPrefs.Save();
        Play.Boot(Play.folder);
        Play.Do(to);
    }

    // From Camp into Level1, choosing a game mode whose rule leaves the fight as it is.
    static GameMode EnterLevel1()
    {
        Play.Do("goto MapPoint", "click LevelButton1", "click StartButton", "wait 1");
        // Mode buttons are named by the mode's number; the first of four modes that leave the
        // fight as it is gets picked, and its number sets the victory bonus, 20 + 10 times that
        // number.
        GameObject button = LevelController.Instance.GameModeButton.First(b =>
            new[] { GameMode.NoMedicine, GameMode.Tired, GameMode.NoArrow, GameMode.LootBox }.Contains((GameMode)int.Parse(b.name)));
        Play.Do("click GameModeWindow/" + button.name, "goto PointA");
        return (GameMode)int.Parse(button.name);
    }

    // Stands in the spawn zone, unarmed in effect, until the zombies kill him.
    static void Die()
    {
        Play.Do("goto SpawnZone");
        // At most 80 half-second waits, 40 seconds of game time, for the zombies to finish him.
        for (int i = 0; i < 80 && !PlayerClass.instance.isDie; i++)
            Play.Do("wait 0.5");
        Assert.True(Shown("LooseWindow"));
    }

    // Shoots the zombies of the main quest and walks to the survivor: the lottery opens.
    static void Win()
    {
        QuestManager main = Play.Find<QuestManager>("MainQuest");
        Play.Do("goto SpawnZone", "hold Space");
        // Holding Space fires from inside the spawn zone until the main quest's current step
        // reaches 3, again within 40 seconds; after that the survivor is reached.
        for (int i = 0; i < 80 && main.current < 3; i++)
            Play.Do("wait 0.5");
        Play.Do("release Space", "goto Survivor", "wait 0.2");
        Assert.True(Shown("LootBoxWindow"));
    }

    [Fact]
    public void EnergyComesBackPaysForALevelAndRefillsByDrinkAndVideo()
    {
        // Energy 2 with a stamp 11 minutes old comes back as 4: two whole five-minute periods,
        // with the leftover minute not counted.
        Launch(() => { ObscuredPrefs.SetInt("Energy", 2); ObscuredPrefs.SetDouble("EnergyRecoveryTime", Now() - 11 * 60); });
        Assert.Equal(4, Pref("Energy"));

        Play.Do("goto MapPoint", "click LevelButton1", "click StartButton");
        Assert.True(Shown("NoEnergyWindow"));
        Assert.Equal("1", Text("DrinkCount"));
        // Drinking sets energy straight to 100 rather than adding to it, uses up the only drink
        // and returns to the level's details.
        Play.Do("click DrinkButton");
        Assert.Equal(100, Pref("Energy"));
        Assert.Equal(0, Pref("Drink"));
        Assert.True(Shown("QuestDetailsWindow"));

        ObscuredPrefs.SetInt("Energy", 0);
        Play.Do("click StartButton");
        // With no drinks left the count shows "+"; a video adds 15 energy and counts one video
        // watched.
        Assert.Equal("+", Text("DrinkCount"));
        Play.Do("click NoEnergyWindow/VideoButton", "wait 1.5");
        Assert.Equal(15, Pref("Energy"));
        Assert.Equal(1, Pref("EnergyVideoRewardCount"));
        Assert.Equal("15", Text("Map/EnergyText"));

        Play.Do("click StartButton", "wait 1");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        // Starting Level1 costs 5, taking energy from 15 to 10; at shutdown the one notification
        // is set 3060 seconds ahead, (20 - 10) * 300 + 60.
        Assert.Equal(10, Pref("Energy"));
        Engine.Shutdown();
        Assert.Equal((20 - 10) * 300 + 60, LocalNotificationsManager.notifications.Single().delaySeconds);
    }

    [Fact]
    public void SettingsRateUsAndEscapeClosingTheTopmostWindowUpToQuit()
    {
        Launch(() => ObscuredPrefs.SetInt("LevelsEnd", 5));
        // With LevelsEnd at 5 the rating panel shows at launch; rating opens the store page,
        // closes the panel and saves isRateUs.
        Assert.True(Shown("RateUsPanel"));
        Assert.Contains("OpenURL https://play.google.com", Play.Do("click Rate1"));
        Assert.False(Shown("RateUsPanel"));
        Assert.True(ObscuredPrefs.GetBool("isRateUs"));

        // Sound and music are toggles: one click sets the volume pref to 0, disables the matching
        // audio sources and greys the button; a second click brings music back at volume 0.7 with
        // a white button.
        Play.Do("click ButtonSettings", "click SoundButton", "click MusicButton");
        Assert.Equal(0f, ObscuredPrefs.GetFloat("SoundVolume"));
        Assert.False(Play.Find<AudioSource>("AmbientWind").enabled);
        Assert.False(Play.Find<AudioSource>("AudioManager").enabled);
        Assert.Equal(Color.gray, Play.Find<Image>("MusicButton").color);
        Play.Do("click SoundButton", "click MusicButton");
        Assert.Equal(0.7f, ObscuredPrefs.GetFloat("MusicVolume"));
        Assert.True(Play.Find<AudioSource>("AmbientWind").enabled);
        Assert.Equal(Color.white, Play.Find<Image>("SoundButton").color);

        Play.Do("click AimButton");
        Assert.True(ObscuredPrefs.GetBool("ShootingMode"));
        Assert.Equal("Auto aim", Text("AimText"));
        Assert.True(Shown("AimJoystick") && !Shown("FireButton"));
        string links = Play.Do("click PrivacyButton", "click TermsButton");
        Assert.Contains("OpenURL http://studio.example/policy", links);
        Assert.Contains("OpenURL http://studio.example/terms", links);

        Play.Do("click QuitButton");
        Assert.True(Shown("ConfirmExitWindow") && !Shown("SettingsWindow"));
        // Escape closes one window at a time, topmost first: the exit prompt, then the level
        // details with the map left open, then the map; only with nothing else open does it bring
        // up the exit prompt.
        Play.Do("key Escape", "goto MapPoint", "click LevelButton1", "key Escape");
        Assert.True(Shown("Map") && !Shown("QuestDetailsWindow") && !Shown("ConfirmExitWindow"));
        Play.Do("key Escape", "key Escape");
        Assert.True(Shown("ConfirmExitWindow") && !Shown("Map"));
        Play.Do("click ConfirmExitWindow/YesButton", "wait 1.2");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void VideosResurrectOnceALevelAddABoxDoubleTheBonusAndNeedTheInternet()
    {
        Launch();
        GameMode mode = EnterLevel1();
        Die();
        // A video revives him in about six seconds without spending the saved defibrillator; at
        // the second death the video button is gone, so the resurrect button is used.
        Play.Do("click LooseWindow/VideoButton", "wait 6.2");
        Assert.False(PlayerClass.instance.isDie);
        Assert.Equal(1, Pref("Defibrillator"));
        Die();
        Assert.False(Shown("LooseWindow/VideoButton"));
        Play.Do("click ResurrectButton", "wait 5.2");

        Win();
        // One more try adds a fourth box to open, so the counter reads 0/4.
        Play.Do("click OneMoreTryButton", "wait 1.2");
        Assert.Equal("0/4", Text("CountOpenBox"));
        Play.Do("click LootBoxWindow/CloseButton");
        int money = Pref("Money");
        // Doubling pays the mode bonus, 20 + 10 * mode, once more on top of what closing the loot
        // box paid, and then returns to Camp.
        Play.Do("click DoubleRewardButton", "wait 1.2", "wait 1");
        Assert.Equal(money + 20 + 10 * (int)mode, Pref("Money"));
        Assert.Equal("Camp", SceneManager.GetActiveScene().name);

        ObscuredPrefs.SetInt("Energy", 0);
        Play.Do("goto MapPoint", "click LevelButton1", "click StartButton", "net off", "click NoEnergyWindow/VideoButton");
        Assert.True(Shown("NoInternetWindow"));
        Assert.Equal(0, Pref("Energy"));
    }

    [Fact]
    public void DefeatResurrectsWithADefibrillatorAndVictoryPaysQuestAndMode()
    {
        Launch();
        GameMode mode = EnterLevel1();
        Die();
        Assert.Equal("1", Text("DefibrillatorCount"));
        // The resurrect button spends the one defibrillator, and zombies within 10 units switch to
        // promenade; after 5.2 seconds he stands at full health and some of them have stopped.
        Play.Do("click ResurrectButton");
        Assert.Equal(0, Pref("Defibrillator"));
        ZombieMover[] near = UnityEngine.Object.FindObjectsOfType<ZombieMover>().Where(z => !z.isDie
            && Vector3.Distance(z.transform.position, PlayerClass.instance.transform.position) < 10).ToArray();
        Assert.All(near, z => Assert.True(z.isPromenade));     // they walk away from the body
        Play.Do("wait 5.2");
        Assert.False(PlayerClass.instance.isDie);
        Assert.Equal(PlayerClass.instance.healthMax, PlayerClass.instance.health);
        Assert.Contains(near, z => !z.isPromenade);            // and come back when he stands up

        Win();
        int money = Pref("Money"), bonus = 20 + 10 * (int)mode;
        Play.Do("click LootBoxWindow/CloseButton");
        Assert.True(Shown("WinWindow"));
        // The window shows the quest's 75 with the mode bonus in brackets; both are added to
        // Money, and LevelsEnd counts this first win.
        Assert.Equal("x 75(+" + bonus + ")", Text("CoinReward/Value"));
        Assert.Equal(money + 75 + bonus, Pref("Money"));
        Assert.Equal(1, Pref("LevelsEnd"));
        Play.Do("click WinWindow/CampButton", "wait 1");
        Assert.Equal("Camp", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LotteryHidesFourPrizesInTwelveBoxesAndPaysThreeOpens()
    {
        Launch();
        EnterLevel1();
        Win();
        LootBoxPanel panel = Play.Find<LootBoxPanel>("Boxes");
        // The prize table is read from LootBoxPanel's private gifts field: 12 boxes, 4 of them
        // holding a prize written as a name, an underscore and a value.
        string[] gifts = (string[])typeof(LootBoxPanel).GetField("gifts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        Assert.Equal(12, gifts.Length);
        Assert.Equal(4, gifts.Count(g => g != null));

        string[] counters = { "Money", "Gem", "Bullet", "Drink", "Defibrillator" };
        int[] before = counters.Select(Pref).ToArray();
        int[] boxes = Enumerable.Range(0, 12).Where(i => gifts[i] != null).ToArray();
        // Boxes are clicked in index order, so only the first three prize boxes are paid and the
        // fourth click is one open too many.
        Play.Do("click Boxes/" + boxes[0]);     // an opened box pays once: a second tap does nothing
        foreach (int box in boxes)
            Play.Do("click Boxes/" + box);
        Assert.Equal("3/3", Text("CountOpenBox"));

        for (int i = 0; i < counters.Length; i++)
        {
            int expected = before[i];
            // Drink and Defibrillator add 1 whatever value their prize carries; the other counters
            // add the parsed value.
            foreach (string gift in boxes.Take(3).Select(b => gifts[b].Split('_')).Where(g => g[0] == counters[i]).Select(g => g[1]))
                expected += counters[i] == "Drink" || counters[i] == "Defibrillator" ? 1 : int.Parse(gift);
            Assert.Equal(expected, Pref(counters[i]));
        }
        // A prize whose name matches none of the counters is gear, and it must appear in one of
        // the 12 item slots as the name followed by _1.
        foreach (string gear in boxes.Take(3).Select(b => gifts[b].Split('_')[0]).Except(counters))
            Assert.Contains(Enumerable.Range(0, 12), i => ObscuredPrefs.GetString("item" + i) == gear + "_1");
    }

    [Fact]
    public void EnergyComesBackOnePointPerWholeFiveMinutesUpToAHundred()
    {
        // Each case is energy, minutes since the stamp, expected energy and whether it was
        // restamped: 3 and 17 minutes gives 3 + 3 = 6; 4 minutes adds nothing and keeps the stamp;
        // 98 caps at 100; a full 100 is still restamped.
        foreach (var (energy, minutesAgo, after, restamped) in new[] { (3, 17, 6, true), (3, 4, 3, false), (98, 60, 100, true), (100, 60, 100, true) })
        {
            double stamp = Now() - minutesAgo * 60;
            Launch(() => { ObscuredPrefs.SetInt("Energy", energy); ObscuredPrefs.SetDouble("EnergyRecoveryTime", stamp); }, "wait 0");
            Assert.Equal(after, Pref("Energy"));
            // Restamped means the saved stamp moved more than a minute past the old one.
            Assert.Equal(restamped, ObscuredPrefs.GetDouble("EnergyRecoveryTime") > stamp + 60);
        }
    }

    [Fact]
    public void EnergyVideosAreFiveADayAndTheCountStartsAgainNextDay()
    {
        Launch();
        LevelController lc = LevelController.Instance;
        int today = lc.GetCurrentDayFromFirst();
        ObscuredPrefs.SetInt("EnergyVideoRewardCount", 5);
        ObscuredPrefs.SetInt("EnergyVideoRewardTimeInDays", today);
        // Five videos on the stored day hide the video button; when the stored day is the day
        // before, the button shows again and the count goes back to 0.
        lc.OnEnergyMissing();
        Assert.False(lc.noEnergyPanelVideoButton.gameObject.activeSelf);

        ObscuredPrefs.SetInt("EnergyVideoRewardTimeInDays", today - 1);
        lc.OnEnergyMissing();
        Assert.True(lc.noEnergyPanelVideoButton.gameObject.activeSelf);
        Assert.Equal(0, Pref("EnergyVideoRewardCount"));
    }
}
