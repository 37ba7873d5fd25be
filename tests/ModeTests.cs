/*
 * Starts a fresh game for each check, loads scenes through GameManager LoadSceneManager or the
 * tutorial start, and scripts clicks, keys and waits with Play.Do. Asserts read scene objects,
 * time scale, saved prefs and texts from Localization.Get. Play.Do also returns the logged text,
 * which is matched for game mode events and the object count.
 */
using System.Linq;
using System.Threading.Tasks;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Game modes, the tutorials, localized texts and the small parts.
public class ModeTests
{
    /// <summary>
    /// Positions count as equal within 5 cm.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.05f; }

    [Fact]
    public void ModeWindowOffersThreeModesWithRewardsAndTheClickedOneIsTheRule()
    {
        Play.Boot();
        Play.Do("call GameManager LoadSceneManager Level1", "wait 1");
        LevelController lc = LevelController.Instance;
        Assert.True(lc.gameModeWindow.activeInHierarchy);
        // Time stays at zero while the mode window is open.
        Assert.Equal(0, Time.timeScale);

        GameModeData[] all = lc.GetComponentsInChildren<GameModeData>();
        // Each button's name is the number of its mode.
        int[] shown = lc.GameModeButton.Select(b => int.Parse(b.name)).ToArray();
        Assert.Equal(3, shown.Distinct().Count());
        for (int i = 0; i < 3; i++)
        {
            // Single requires exactly one GameModeData for each shown mode.
            GameModeData data = all.Single(d => (int)d.mode == shown[i]);
            Assert.Equal(Localization.Get("game_mode_" + shown[i]), lc.GameModeDesc[i].text);
            // The money reward is truncated to an int before it is shown, so 150.7 would read
            // "150".
            Assert.Equal(((int)data.moneyReward).ToString(), lc.GameModeMoneyAwardText[i].text);
            // The gem icon shows only when there is a gem reward.
            Assert.Equal(data.gemReward > 0, lc.GameModeGemAwardIcon[i].activeSelf);
        }

        GameMode picked = (GameMode)shown[1];
        // The click's log line names the chosen mode, and that mode becomes the rule.
        Assert.Contains("SELECT_GAME_MODE GameMode=" + picked, Play.Do("click GameModeWindow/" + shown[1]));
        Assert.Equal(picked, lc.gameMode);
        Assert.False(lc.gameModeWindow.activeInHierarchy);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EscapeKeepsTheModeAndCloseReportsNone()
    {
        Play.Boot();
        Play.Do("call GameManager LoadSceneManager Level1", "wait 1");
        LevelController.Instance.gameMode = GameMode.Hard;
        // Escape closes the window but keeps the mode already set, and logs it.
        Assert.Contains("GameMode=Hard", Play.Do("key Escape"));
        Assert.Equal(GameMode.Hard, LevelController.Instance.gameMode);
        Assert.False(LevelController.Instance.gameModeWindow.activeInHierarchy);

        Play.Do("call GameManager LoadSceneManager Level2", "wait 1");
        // Closing without a choice logs None and sets the mode to None.
        Assert.Contains("SELECT_GAME_MODE GameMode=None", Play.Do("click GameModeWindow/CloseButton"));
        Assert.Equal(GameMode.None, LevelController.Instance.gameMode);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ScriptedTutorialPlaysItsScenesAndCameraMovesToTheCamp()
    {
        Play.Boot();
        // The scripted tutorial opens with a 6.6 s intro before its first dialog.
        Play.Do("tutorial scripted", "wait 6.6");
        Assert.NotNull(Play.Find<Tutorial>("Tutorial"));
        Text dialog = Play.Find<Text>("DialogText");
        Transform cam = Camera.main.transform;
        PlayerClass player = PlayerClass.instance;
        // The camera offset that the player mover keeps from the player.
        Vector3 toCam = player.GetPlayerMove()._distToCam;

        Play.Do("click DialogButton", "click DialogButton", "hold W", "wait 0.8", "release W", "wait 2.5",
            "hold Space", "wait 2", "release Space", "wait 1.5");
        Assert.Equal("That was close.", dialog.text);
        Play.Do("click DialogButton", "wait 7.8");
        // The camera moves to the camp point while keeping the same offset, and a second later
        // follows the player again.
        Assert.True(Near(cam.position, Program.Find("CamCamp").transform.position + toCam));
        Play.Do("wait 1");
        Assert.Equal(Localization.Get("tut_go_on"), dialog.text);
        Assert.True(Near(cam.position, player.transform.position + toCam));

        Play.Do("click DialogButton", "goto Radio");
        Assert.Equal(Localization.Get("tut_radio_call"), dialog.text);
        Play.Do("click DialogButton", "wait 2.5");
        Assert.True(Near(cam.position, Program.Find("CamHorde").transform.position + toCam));
        // Integer division: a healthMax of 100 leaves the player at 50.
        Assert.Equal((int)player.healthMax / 2, (int)player.health);
        Play.Do("wait 3");
        Assert.Equal(Localization.Get("tut_wounded"), dialog.text);

        Play.Do("click DialogButton", "goto CampCall", "click DialogButton");
        Assert.True(Program.Find("NicknameInput").activeInHierarchy);
        Play.Do("type NicknameInput Zack", "click OkButton");
        // The typed nickname is placed into the welcome line.
        Assert.Equal("Welcome to the camp, Zack. You are safe here.", dialog.text);
        Play.Do("click DialogButton", "wait 1");
        Assert.Equal("Camp", SceneManager.GetActiveScene().name);
        Assert.Equal(1, ObscuredPrefs.GetInt("Progress"));
    }

    [Fact]
    public void OnlyTheFinalDialogAsksTheNameAndAnEmptyNameIsNotTaken()
    {
        Play.Boot();
        // A plain boot opens the tutorial, where the first trigger on the road shows no name
        // field.
        Play.Do("wait 6.6", "click DialogButton", "click DialogButton", "goto DialogTrigger1");
        Assert.Equal(Localization.Get("tut_road"), Play.Find<Text>("DialogText").text);
        Assert.False(Program.Find("NicknameInput").activeInHierarchy);

        Play.Do("click DialogButton", "goto FinalDialog", "click DialogButton");
        Assert.True(Program.Find("NicknameInput").activeInHierarchy);
        Play.Do("click OkButton", "wait 1");
        // An empty name neither leaves the tutorial nor saves a nickname.
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        Assert.True(string.IsNullOrEmpty(ObscuredPrefs.GetString("Nickname")));
        Play.Do("type NicknameInput Zack", "click OkButton", "wait 1");
        Assert.Equal("Camp", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DialogGoesLineByLineAndTheLastClickCloses()
    {
        Play.Boot();
        Play.Do("wait 6.6", "click DialogButton", "click DialogButton");
        Text text = Play.Find<Text>("DialogText");
        LevelController.Instance.OnDialog(new[] { "quest1_talk1", "quest1_talk2", "quest1_hint" },
            new[] { Sprite.Create("a"), Sprite.Create("b"), Sprite.Create("c") });
        Assert.Equal(0, Time.timeScale);
        // The line is formatted with an empty name because no nickname has been set.
        Assert.Equal(string.Format(Localization.Get("quest1_talk1"), ""), text.text);   // no nickname yet
        Play.Do("click DialogButton");
        Assert.Equal(Localization.Get("quest1_talk2"), text.text);
        Play.Do("click DialogButton");
        Assert.Equal(Localization.Get("quest1_hint"), text.text);
        // Sprites follow the lines by index: the third line shows the third sprite.
        Assert.Equal("c", LevelController.Instance.dialogCharacter.sprite.name);
        Play.Do("click DialogButton");
        Assert.False(LevelController.Instance.dialogTable.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, GameManager.Instance.questData.quest[LevelController.Instance.FindQuest()].shownDescription);
    }

    [Fact]
    public void LabelsShowTheirTextFromTheTableInEveryScene()
    {
        Play.Boot();
        foreach (string scene in new[] { "Start", "Tutorial", "Camp", "Level1" })
        {
            if (scene != "Start")
                Play.Do("call GameManager LoadSceneManager " + scene, "wait 1");
            foreach (GameObject root in Make.roots.Where(r => r != null))
                foreach (UILocalize label in root.GetComponentsInChildren<UILocalize>(true))
                {
                    // Every label key must have a table entry; Get returns an unknown key
                    // unchanged, as checked below.
                    Assert.NotEqual(label.key, Localization.Get(label.key));
                    // Only active labels are checked for their shown text.
                    if (label.gameObject.activeInHierarchy)
                        Assert.Equal(Localization.Get(label.key), label.GetComponent<Text>().text);
                }
        }

        // A language without a column of its own gets English; an unknown key comes back as it is.
        Localization.language = "German";
        try
        {
            Play.Do("call GameManager LoadSceneManager Camp", "wait 1");
            Assert.Equal("Shop", Play.Find<Text>("ButtonShop/Label").text);
            Assert.Equal("no_such_key", Localization.Get("no_such_key"));
        }
        finally
        {
            // English is restored even if an assert fails, so later tests see the usual language.
            Localization.language = "English";
        }
    }

    [Fact]
    public void SmallPartsWorkInTheCampAndTheDemo()
    {
        Play.Boot();
        bool ran = false;
        // An action queued from a worker thread queues another; both run within one 0.04 s wait.
        Task.Run(() => DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
            DoOnMainThread.ExecuteOnMainThread.Enqueue(() => ran = true))).Wait();
        Play.Do("wait 0.04");
        Assert.True(ran);

        Play.Do("call GameManager SetPlayerProgress 2", "call GameManager LoadSceneManager Camp", "wait 2.5");
        // At progress 2 the camp shows the Workshop and Villager2 but not the Watchtower.
        Assert.Equal("FPS: 30", Play.Find<Text>("FPSText").text);
        Assert.True(Program.Find("Workshop").activeSelf);
        Assert.False(Program.Find("Watchtower").activeSelf);
        Assert.True(Program.Find("Villager2").activeSelf);
        int objects = Object.FindObjectsOfType<Transform>().Length;
        // The logged reply begins with the number of transforms, followed by a newline.
        Assert.StartsWith(objects + "\n", Play.Do("click CountObjectsButton"));

        Play.Do("goto ShootingRange");
        Assert.True(Program.Find("ShootingModeWindow").activeInHierarchy);
        // The shooting mode window pauses time until a mode is picked.
        Assert.Equal(0, Time.timeScale);
        Play.Do("click ManualButton");
        // Manual mode is saved as true, and time resumes.
        Assert.True(ObscuredPrefs.GetBool("ShootingMode"));
        Assert.Equal(1, Time.timeScale);

        Play.Do("call GameManager LoadSceneManager ExploTest", "wait 0.5");
        GameObject explosion = Program.Find("ZombieModel/Explosion");
        SkinnedMeshRenderer mesh = Play.Find<SkinnedMeshRenderer>("ZombieModel");
        float start = Time.time;
        // Polls in 0.03 s steps and gives up after 3 s.
        while (!explosion.activeSelf && Time.time < start + 3)
            Play.Do("wait 0.03");
        Assert.InRange(Time.time - start, 1.5f, 2f);   // 2 s after the scene started
        Assert.True(mesh.enabled);
        Play.Do("wait 0.2");
        // The mesh hides within 0.2 s after the explosion appears.
        Assert.False(mesh.enabled);
    }
}
