/*
 * Runs the MyQuest steps on its GameObject stage by stage in priority order and pays the reward
 * once all are done. current is the next priority to start; StartQuest starts every incomplete
 * step at that priority and then advances it. Each finished step calls QuestComplete, which waits
 * until the running stage (current - 1) is done, then starts the next one or, with no steps left,
 * grants the reward once.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class QuestManager : MonoBehaviour
{
    /// <summary>
    /// Filled in Start from the MyQuest components on this GameObject and sorted by ascending
    /// priority.
    /// </summary>
    [NonSerialized]
    public MyQuest[] quest;
    public GlobalManager.QuestName questName;
    [NonSerialized]
    public bool questComplete;
    [NonSerialized]
    public bool isOnQuestManager;
    /// <summary>
    /// Priority of the next stage to start; once a stage is running, current is one ahead of it.
    /// </summary>
    [NonSerialized]
    public int current;
    /// <summary>
    /// Marks the manager whose steps drive the HUD counters and whose completion calls OnVictory;
    /// other managers pay the fixed additional reward.
    /// </summary>
    public bool isMain;

    /// <summary>
    /// Fixed reward for non-main managers, held in an ObscuredInt from the anti-cheat library.
    /// </summary>
    ObscuredInt additionalQuestReward = 25;

    void Start()
    {
        quest = GetComponents<MyQuest>();

        // Adjacent-swap bubble sort by ascending priority; equal priorities are never swapped, so
        // they keep their component order. Example: priorities 2, 0, 1 become 0, 1, 2.
        for (int i = 0; i < quest.Length - 1; i++) //сортировка по приоритетности
        {
            for(int j = 0; j < quest.Length - 1; j++)
            {
                if (quest[j + 1].priority < quest[j].priority)
                {
                    MyQuest temp = quest[j];
                    quest[j] = quest[j + 1];
                    quest[j + 1] = temp;
                }
            }
        }

        // The first stage starts 0.1 s later, after the steps' Start methods have subscribed their
        // callbacks.
        Invoke("StartQuestManager", 0.1f);
    }

    public void StartQuestManager()
    {
        isOnQuestManager = true;
        StartQuest();
    }

    /// <summary>
    /// Starts every incomplete step of priority current, then advances current even if none
    /// matched.
    /// </summary>
    private void StartQuest() //начало выполнения квестов
    {
        for (int i = 0; i < quest.Length; i++)
        {
            if (!quest[i].isComplete && current == quest[i].priority)
            {
                quest[i].StartQuest();
            }
        }
        current++;
    }
    void Update()
    {
        // Pressing G runs StartQuestManager again, starting the stage at current and advancing it.
        if (Input.GetKeyDown(KeyCode.G))
        {
            StartQuestManager();
        }
    }

    public void QuestLose()
    {
    }
    /// <summary>
    /// Priorities must run consecutively from 0: with steps 0 and 2, finishing stage 0 leaves
    /// current at 1, the second loop finds nothing, and the third returns on the unfinished step 2.
    /// </summary>
    public void QuestComplete()
    {
        for (int i = 0; i < quest.Length; i++) //если еще есть квесты, то продолжить начинать все
        {
            if (quest[i].priority == current - 1 && !quest[i].isComplete)
            {
                return;
            }
        }

        // The running stage is done; starting the next one increments current, so later calls wait
        // on that stage.
        for (int i = 0; i < quest.Length; i++) //если есть квест, стартануть его и не идти дальше
        {
            if (quest[i].priority == current && !quest[i].isComplete)
            {
                StartQuest();
                return;
            }
        }

        for (int i = 0; i < quest.Length; i++) //если все квесты выполнены, начать финал
        {
            if (!quest[i].isComplete)
            {
                return;
            }
        }

        // questComplete ensures Reward runs at most once for this manager.
        if (!questComplete)
        {
            questComplete = true;

            if(!isMain)
            {
                LevelController.Instance.smd.SetText(Localization.Get("additional_completed"));
            }

            Reward();
        }
    }


    void Reward()
    {
        // Tutorials give no reward and leave quest progress untouched.
        if(LevelController.Instance.IsTutorial())
            return;

        Quest givenQuest = null;

        // Uses the quest chosen in GameManager when its index is in range, otherwise the index
        // returned by LevelController.FindQuest.
        if (GameManager.Instance.currentQuestIndex >= 0 && GameManager.Instance.currentQuestIndex < GameManager.Instance.questData.quest.Length)
        {
            givenQuest = GameManager.Instance.questData.quest[GameManager.Instance.currentQuestIndex];
        }
        else
        {
            givenQuest = GameManager.Instance.questData.quest[LevelController.Instance.FindQuest()];
        }

        if (isMain)
        {
            LevelController.Instance.AddReward(givenQuest.money, givenQuest.premiumMoney, true);
            LevelController.Instance.OnVictory();
            PlayerClass.instance.arrowToTarget.enabled = false;
        }
        else //доп квесты имеют фиксированную примитивную награду
        {
            LevelController.Instance.AddReward(additionalQuestReward, 0, false);
        }

        // The Quest record is marked complete only when it belongs to this manager, so finishing
        // an additional quest does not complete the chosen quest unless the names match.
        if (givenQuest.questName == questName)
        {
            givenQuest.isComplete = true;
            GameManager.Instance.UpdatePlayerProgress();
        }
    }
}
