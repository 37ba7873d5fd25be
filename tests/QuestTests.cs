/*
 * Checks loading, quest steps, quest givers, dialogs and the level map. Each test boots a fresh
 * game through Play, drives it with command lines, and then reads scene objects, on-screen texts
 * and saved prefs. Most tests go through Enter, which sets the saved progress and loads a scene.
 * Quest steps start only once the game-mode window is closed, so tests click its close button
 * first. Kill and Spawn act on zombies directly, which lets a test change kill counts without
 * aiming. Every test begins with its own Boot, since the engine, the console capture and the
 * singletons are shared statics.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Start and loading, quests, quest givers and dialogs, the map.
public class QuestTests
{
    // A saved game at that progress, playing the scene.
    static void Enter(int progress, string scene)
    {
        // Boot with no folder creates a new temporary save folder, so nothing saved by an earlier
        // test carries over; the progress is written after the boot and before the scene load, and
        // one second of game time follows the load call.
        Play.Boot();
        GameManager.Instance.SetPlayerProgress(progress);
        Play.Do("call GameManager LoadSceneManager " + scene, "wait 1");
    }

    static ZombieMover Kill(ZombieMover z)
    {
        // A single 100-damage hit, passed in the dictionary form SetDamage takes, is what these
        // tests rely on to kill any zombie they use; returning the zombie lets Kill wrap Spawn.
        z.SetDamage(new Dictionary<string, object> { { "Damage", 100 } });
        return z;
    }

    // A zombie of that prefab, far off, after its first frame.
    static ZombieMover Spawn(ZombieMover prefab)
    {
        GameObject go = Object.Instantiate(prefab.gameObject, new Vector3(30, 0, 30), Quaternion.identity);
        Play.Do("wait 0.05");
        return go.GetComponent<ZombieMover>();
    }

    static Text Text(string name) { return Play.Find<Text>(name); }

    [Fact]
    public void LoadingRunsTheBarAndEveryFifthLoadShowsAnAdFirst()
    {
        // With no saved progress the boot's own load ends in the Tutorial scene, and it counts as
        // the first load.
        Play.Boot();
        Play.Do("wait 1.6");
        // At 1.6 seconds the bar's anchored x lies between 100 and 1600, so it has moved but the
        // load is not over; the scene line appears 0.2 seconds later.
        Assert.InRange(Play.Find<Image>("ProgressBar").rectTransform.anchoredPosition.x, 100, 1600);
        Assert.Contains("[scene Tutorial]", Play.Do("wait 0.2"));
        // Loads two to four print no ad line, which makes the fifth the first to show a video; the
        // sixth shows none again, so the ad comes back every fifth load.
        for (int load = 2; load <= 4; load++)
            Assert.DoesNotContain("[ads]", Play.Do("key L", "wait 0.5"));

        Assert.Contains("[ads] showing video", Play.Do("key L", "wait 0.5"));
        // While the video plays, the active scene is still the intermediate LoadedScene; the
        // target scene, Camp here, is entered only a second later.
        Assert.Equal("LoadedScene", SceneManager.GetActiveScene().name);
        Assert.Contains("[scene Camp]", Play.Do("wait 1"));
        Assert.DoesNotContain("[ads]", Play.Do("key L", "wait 0.5"));
    }

    [Fact]
    public void MainQuestGoesPointKillRescueToVictoryAndSideQuestPays()
    {
        Enter(1, "Level1");
        Play.Do("wait 0.1", "click ButtonMap");     // the log opens before the quests have started
        Assert.True(Program.Find("QuestLogWindow").activeInHierarchy);
        // Closing the game-mode window is what starts the quests; 0.2 seconds later the first
        // step, reaching PointA, owns both the arrow and the first log line.
        Play.Do("click QuestLogWindow/CloseButton", "click GameModeWindow/CloseButton", "wait 0.2");
        ArrowToTarget arrow = PlayerClass.instance.arrowToTarget;
        Assert.Equal("PointA", arrow._target.name);
        Assert.Equal("Reach the marked place", Text("QuestLogWindow/Line0").text);

        Play.Find<QuestManager>("MainQuest").quest[1].timer = 60;     // the kills within a minute, on the HUD
        // Fuel1 and Kit are picked up on the way, and reaching PointA ends the first step and
        // starts the timed kill step; the visit to the still hidden Survivor does not count.
        Play.Do("goto Fuel1", "goto Kit", "goto PointA", "goto Survivor");
        Assert.True(Program.Find("TimerText").activeSelf);
        Assert.False(Program.Find("Survivor").activeSelf);      // he shows up only after the kills
        Assert.Equal("Kill 4 zombies (0/4)", Text("Menu/Message").text);
        Assert.Equal("0/4", Text("CountZombie").text);
        Assert.Equal("Wanderer", arrow._target.name);
        // Fuel2 finishes a side quest; its 25 coins wait in rewardCoins and reach Money only when
        // the level's rewards are paid at the end.
        Play.Do("goto Fuel2");
        Assert.Equal("Side quest completed!", Text("Menu/Message").text);
        Assert.Equal(25, LevelController.Instance.rewardCoins);

        Kill(Play.Find<ZombieMover>("Wanderer"));
        Assert.Equal("1/4", Text("CountZombie").text);
        Play.Do("click ButtonMap");
        Assert.Equal("Kill 4 zombies (1/4)", Text("QuestLogWindow/Line0").text);
        Play.Do("click QuestLogWindow/CloseButton");
        // Walker, runner and spitter all count for the kill step, so with Wanderer the count
        // reaches 4 of 4.
        Kill(Spawn(Prefabs.walker));
        Kill(Spawn(Prefabs.runner));
        Kill(Spawn(Prefabs.spitter));
        // After a short wait the rescue step has started: its message shows, the survivor appears
        // and the arrow points at him.
        Play.Do("wait 0.1");
        Assert.Equal("Rescue 1 survivors (0/1)", Text("Menu/Message").text);
        Assert.True(Program.Find("Survivor").activeSelf);
        Assert.Equal("Survivor", arrow._target.name);

        Play.Do("goto Survivor");
        Assert.Equal("1/1", Text("SurvivorText").text);
        Assert.True(Program.Find("LootBoxWindow").activeInHierarchy);
        // Reaching the survivor ends the main quest: 75 coins go into rewardCoinsMain, the loot
        // box opens, and the saved progress goes from 1 to 2.
        Assert.Equal(75, LevelController.Instance.rewardCoinsMain);
        Assert.Equal(2, ObscuredPrefs.GetInt("Progress"));
        Play.Find<QuestManager>("MainQuest").QuestComplete();   // a late second report pays nothing more
        Assert.Equal(2, ObscuredPrefs.GetInt("Progress"));

        int money = ObscuredPrefs.GetInt("Money");
        Play.Do("click LootBoxWindow/CloseButton");
        Assert.Equal("Rescue 1 survivors ", Text("WinWindow/Line0").text);
        Assert.True(Program.Find("WinWindow/Line0/Tick").activeSelf);
        // Closing the loot box pays both held amounts at once: 75 from the main quest plus 25 from
        // the side quest.
        Assert.Equal(money + 75 + 25, ObscuredPrefs.GetInt("Money"));
    }

    [Fact]
    public void QuestGiverTalksThroughItsQuestAndTheLevelHintsAndFades()
    {
        Play.Boot();
        GameManager.Instance.SetPlayerProgress(1);
        ObscuredPrefs.SetString("Nickname", "Zack");
        Play.Do("call GameManager LoadSceneManager Camp", "wait 1");
        Assert.True(Play.Find<Image>("QuestGiver/QuestIcon").enabled);
        Play.Do("goto QuestGiver", "click ButtonUse");
        Assert.Equal("Zack, a survivor is hiding at the gas station.", Text("DialogText").text);
        // A dialog stops game time (timeScale 0) until its last page is clicked away, and then
        // timeScale goes back to 1.
        Assert.Equal(0, Time.timeScale);
        Play.Do("click DialogButton");
        Assert.Equal("Get there before the zombies do. Open the map at the camp gate.", Text("DialogText").text);
        Play.Do("click DialogButton");
        Assert.False(Program.Find("Dialog").activeSelf);
        Assert.Equal(1, Time.timeScale);
        // Talking through the dialog hides the giver's icon and marks its quest as started in
        // GameManager's quest data.
        Assert.False(Play.Find<Image>("QuestGiver/QuestIcon").enabled);
        Assert.True(GameManager.Instance.questData.quest[0].isStart);

        Play.Do("call GameManager LoadSceneManager Level1", "wait 1", "click GameModeWindow/CloseButton", "wait 0.2");
        Text message = Text("Menu/Message");
        Assert.Equal("Reach the marked place", message.text);
        Assert.True(message.gameObject.activeSelf);
        // The step's message stays up for two seconds; after that it is hidden with its alpha at
        // 0.
        Play.Do("wait 2");
        Assert.False(message.gameObject.activeSelf);
        Assert.Equal(0, message.color.a);
        LevelController.Instance.smd.SetText("one");
        Play.Do("wait 1");
        LevelController.Instance.smd.SetText("two");    // a new message gets its own two seconds
        Play.Do("wait 1.5");
        Assert.True(message.gameObject.activeSelf);
        // Walking onto Hint opens its dialog; once the dialog is closed, the Hint object is hidden
        // as well.
        Play.Do("goto Hint");
        Assert.Equal("The gas station is straight ahead.", Text("DialogText").text);
        Play.Do("click DialogButton");
        Assert.False(Program.Find("Dialog").activeSelf);
        Assert.False(Program.Find("Hint").activeSelf);
    }

    [Fact]
    public void MapOffersThePlayersLevelAndStartsItWithEnergyOnly()
    {
        Enter(2, "Camp");
        Play.Do("goto MapPoint");
        // With progress 2 only the second level's button is enabled; the first and third stay
        // disabled.
        Assert.True(Play.Find<Image>("LevelButton2").enabled);
        Assert.False(Play.Find<Image>("LevelButton1").enabled || Play.Find<Image>("LevelButton3").enabled);

        Play.Do("click LevelButton2");
        Assert.Equal("The farm", Text("QuestDetailsWindow/QuestName").text);
        Assert.Equal("5", Text("QuestDetailsWindow/Energy").text);
        // The level costs 5 energy: with 4 the start button swaps the details window for
        // NoEnergyWindow, and with 5 it loads Level2 and leaves 0.
        ObscuredPrefs.SetInt("Energy", 4);
        Play.Do("click StartButton");
        Assert.True(Program.Find("NoEnergyWindow").activeInHierarchy);
        Assert.False(Program.Find("QuestDetailsWindow").activeSelf);
        Play.Do("click NoEnergyWindow/CloseButton");
        ObscuredPrefs.SetInt("Energy", 5);
        Play.Do("click StartButton", "wait 1");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(0, ObscuredPrefs.GetInt("Energy"));
    }

    // Steps of one priority start together; the next priority starts when all of them are done.
    [Fact]
    public void StepsStartByPriority()
    {
        Enter(1, "Level1");
        Play.Do("click GameModeWindow/CloseButton");
        // A quest manager built at runtime from three steps, added in the order rescue, boss,
        // point; only the rescue gets a priority, 1.
        GameObject go = new GameObject("TestQuest");
        QuestManager manager = go.AddComponent<QuestManager>();
        manager.questName = GlobalManager.QuestName.additional;
        MyQuest rescue = go.AddComponent<MyQuest>();
        rescue.questType = GlobalManager.QuestType.RescueSurvivor;
        rescue.priority = 1;
        rescue.count = 1;
        MyQuest boss = go.AddComponent<MyQuest>();
        boss.questType = GlobalManager.QuestType.KillMobName;
        boss.mobName = new[] { Play.Find<ZombieMover>("Wanderer") };
        MyQuest point = go.AddComponent<MyQuest>();
        point.questType = GlobalManager.QuestType.GoToPoint;
        point.questPoint = Play.Find<QuestPoint>("PointA");
        point.timer = 30;                               // a time limit: reached in time, it is done
        Play.Do("wait 0.2");
        // After a short wait the steps are sorted: the two left at their default priority come
        // first, in the order they were added, and the priority-1 rescue comes last.
        Assert.Equal(new[] { boss, point, rescue }, manager.quest);

        Play.Do("goto PointA");
        Assert.True(point.isComplete);
        // PointA finishes the point step within its time; current moves to 1 while the boss step,
        // of the same priority, is still open.
        Assert.Equal(1, manager.current);
        Program.Find("Survivor").SetActive(true);      // the main quest would show him after its kills
        Play.Do("goto Fuel2", "goto Survivor");         // found before his step has started
        Assert.False(rescue.isComplete);
        // Killing the boss finishes the first priority and current becomes 2; the rescue step then
        // starts and completes from the earlier find, which also completes the whole manager.
        Kill(boss.mobName[0]);
        Play.Do("wait 0.1");
        Assert.True(boss.isComplete);
        Assert.Equal(2, manager.current);
        Assert.True(rescue.isComplete && manager.questComplete);
        Assert.Equal(25, LevelController.Instance.rewardCoins);

        // A main quest that begins with the rescue points the arrow at the survivor at once.
        Enter(1, "Level1");
        MyQuest[] main = Play.Find<QuestManager>("MainQuest").quest;
        // Swapping priorities puts the main quest's rescue step first and the point step last, so
        // with the survivor visible the arrow points at him as soon as the quests start.
        main[0].priority = 2;
        main[2].priority = 0;
        Program.Find("Survivor").SetActive(true);
        Play.Do("click GameModeWindow/CloseButton", "wait 0.2");
        Assert.NotNull(PlayerClass.instance.arrowToTarget._target.GetComponent<Survivor>());
    }

    // Level 2: the held point finishes when its time is up; the named mob's step hides and shows objects and
    // talks; the named item is then taken. With NoArrow the arrow stays hidden.
    [Fact]
    public void HeldPointNamedMobAndNamedItem()
    {
        Enter(2, "Level2");
        // NoArrow is set before the game-mode window closes; the arrow still gets a target, but
        // its sprite stays disabled.
        LevelController.Instance.gameMode = GameMode.NoArrow;
        Play.Do("click GameModeWindow/CloseButton", "wait 0.2", "goto PointA", "wait 10");
        MyQuest[] steps = Play.Find<QuestManager>("MainQuest").quest;
        Assert.False(steps[0].isComplete);
        // After ten seconds on the point the step is still open and the timer reads 0:09; after
        // twenty seconds the step is done and the barricade is hidden.
        Assert.Equal("0:09", Text("TimerText").text);
        Play.Do("wait 10");
        Assert.True(steps[0].isComplete);
        Assert.False(Program.Find("Barricade").activeSelf);
        Assert.Equal("Wanderer", PlayerClass.instance.arrowToTarget._target.name);
        Assert.False(Play.Find<SpriteRenderer>("ArrowToTarget/Arrow").enabled);

        Assert.False(Program.Find("Backpack").activeSelf);
        // The Wanderer kill finishes the named-mob step at once, with no wait: the backpack
        // appears and a dialog line is shown.
        Kill(Play.Find<ZombieMover>("Wanderer"));
        Assert.True(steps[1].isComplete);
        Assert.True(Program.Find("Backpack").activeSelf);
        Assert.Equal("The big one is down. He was guarding something, a backpack.", Text("DialogText").text);
        // The dialog is closed before walking; Kit and Fuel1 are picked up on the way, and taking
        // the backpack finishes the item step and starts the rescue.
        Play.Do("click DialogButton", "goto Kit", "goto Fuel1", "goto Backpack");
        Assert.True(steps[2].isComplete);
        Assert.Equal("Rescue 1 survivors (0/1)", Text("Menu/Message").text);
        Assert.True(Program.Find("Survivor").activeSelf);
    }

    // Level 3's hunt counts runners only, within its minute; once lost, runners no longer count.
    [Fact]
    public void TimedHuntCountsItsTypeAndIsLostWhenTimeRunsOut()
    {
        Enter(3, "Level3");
        Play.Do("click GameModeWindow/CloseButton", "wait 0.2");
        MyQuest hunt = Play.Find<MyQuest>("RunnerQuest");
        // A walker leaves countDone at 0 and a runner raises it to 1; after 60 seconds the step is
        // lost, and a further runner changes nothing.
        Kill(Spawn(Prefabs.walker));
        Assert.Equal(0, hunt.countDone);
        Kill(Spawn(Prefabs.runner));
        Assert.Equal(1, hunt.countDone);
        Play.Do("wait 60");
        Kill(Spawn(Prefabs.runner));
        Assert.Equal(1, hunt.countDone);
        Assert.False(hunt.isComplete);
    }

    // Farm points shown: the level minus one, at most three; a farm's victory pays its quest, not progress.
    [Fact]
    public void FarmPointsFollowTheLevelAndAFarmKeepsTheProgress()
    {
        Enter(3, "Camp");
        Play.Do("goto MapPoint");
        // Only farm buttons are collected, and for each level the visible ones are counted after
        // InstantiateFarmPointToMap: levels 1, 2, 3, 4 and 9 give 0, 1, 2, 3 and 3.
        QuestMapButton[] farms = Object.FindObjectsOfType<QuestMapButton>().Where(b => b.isFarm).ToArray();
        foreach (int level in new[] { 1, 2, 3, 4, 9 })
        {
            GameManager.Instance.levelNumber = level;
            LevelController.Instance.InstantiateFarmPointToMap();
            Assert.Equal(System.Math.Min(level - 1, 3), farms.Count(b => b.imageButton.enabled));
        }

        GameManager.Instance.levelNumber = 3;
        Play.Do("click FarmButton1", "click StartButton", "wait 1", "click GameModeWindow/CloseButton", "wait 0.2");
        Assert.Equal("Farm1", SceneManager.GetActiveScene().name);
        for (int i = 0; i < 4; i++)
            Kill(Spawn(Prefabs.walker));
        // Four walkers end the farm's quest: 30 coins are held for it, and the saved progress
        // stays at 3.
        Assert.Equal(30, LevelController.Instance.rewardCoinsMain);
        Assert.Equal(3, ObscuredPrefs.GetInt("Progress"));
    }
}
