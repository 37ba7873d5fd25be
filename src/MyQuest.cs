/*
 * Tracks one step of a quest as a component beside the QuestManager that sequences it. Start
 * subscribes handlers for mob deaths, point entry, item pickups and found survivors. Each handler
 * acts only when questType matches, and all but the survivor handler also need isStart.
 * QuestManager calls StartQuest when its stage counter reaches this step's priority; StartQuest
 * resets progress, sets up the shared HUD for a main quest and may start the StartTimer countdown.
 * QuestComplete marks the step done, swaps the appearing and hiding objects, and reports to
 * QuestManager.QuestComplete so the next stage can begin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MyQuest : MonoBehaviour
{
    /// <summary>
    /// Selects which handler counts progress: KillMobType or KillMobName, ItemType or ItemName,
    /// GoToPoint or RescueSurvivor.
    /// </summary>
    public GlobalManager.QuestType questType;
    /// <summary>
    /// Specific mob instances to kill for KillMobName; each entry is set to null when that instance
    /// dies, so the array is used up during play.
    /// </summary>
    public ZombieMover[] mobName;
    public GlobalManager.MobsType mobType;
    /// <summary>
    /// Used up the same way as mobName, but for ItemName pickups, matched by reference against the
    /// posted ItemDrop.
    /// </summary>
    public ItemDrop[] itemName;
    public GlobalManager.ItemQuestType itemType;
    /// <summary>
    /// Zone for GoToPoint steps; its isHere flag and timer decide when EnterToPoint completes, and
    /// a timer above 0.1 also drives the countdown started in StartQuest.
    /// </summary>
    public QuestPoint questPoint;
    public float timerPoint;
    public Sprite imgTypeIcon;
    /// <summary>
    /// Target for counted steps; kills and items complete only when countDone equals it exactly,
    /// while survivors use count &lt;= countDone.
    /// </summary>
    public int count;
    /// <summary>
    /// Progress shown as countDone/count on the HUD; StartQuest does not reset it, so survivors
    /// found earlier still count.
    /// </summary>
    public int countDone;
    [Tooltip("Если меньше 0.1f то таймера нет")]
    public float timer;
    /// <summary>
    /// Stage index: QuestManager starts every incomplete step whose priority equals its counter, so
    /// steps sharing a priority run at the same time.
    /// </summary>
    public int priority;
    [HideInInspector]
    public bool isComplete;
    /// <summary>
    /// Set by StartQuest and cleared by QuestComplete; the kill, item and point handlers ignore
    /// events while it is false.
    /// </summary>
    bool isStart;
    QuestManager questManager;
    /// <summary>
    /// Handle of the running StartTimer, kept so QuestComplete can stop it.
    /// </summary>
    Coroutine timerCor;
    int currentCount;
    /// <summary>
    /// appearingObjects are hidden when the step starts and shown when it completes; hidingObjects
    /// are hidden on completion.
    /// </summary>
    public GameObject[] appearingObjects, hidingObjects;
    /// <summary>
    /// Passed to LevelController.OnDialog on every QuestComplete call, with dialogueSprite as the
    /// images.
    /// </summary>
    public string[] dialogues;
    public Sprite[] dialogueSprite;
    public bool soundEnabled = true;
    /// <summary>
    /// Countdown left in StartTimer; EnterToPoint only accepts a timed quest point once this has
    /// dropped below 0.1, so a held point cannot finish early.
    /// </summary>
    float timerForPoint;

    /// <summary>
    /// Needs the QuestManager on the same GameObject, since that manager gathers its steps with
    /// GetComponents.
    /// </summary>
    void Awake()
    {
        questManager = GetComponent<QuestManager>();
    }

    void Start()
    {
        // Subscribed for the component's whole life, so events before StartQuest still reach the
        // handlers; their own checks decide whether those events count.
        NotificationCenter.addCallback("Моб умер", MobsDie);
        NotificationCenter.addCallback("Игрок вошёл в нужную точку", EnterToPoint);
        NotificationCenter.addCallback("Подобрали предмет", ItemDrop);
        NotificationCenter.addCallback("Нашли выжившего", SurvivorFound);
    }

    public void StartQuest()
    {
        // Called from QuestManager.StartQuest before that method increments current, so current
        // still equals this step's priority in the check below. A step's own timer takes
        // precedence over the quest point's timer, and only one countdown runs.
        if (timer > 0.1f)
        {
            timerCor = StartCoroutine(StartTimer(timer));
        }
        else if(questPoint != null && questPoint.timer > 0.1f && questManager.current == priority)
        {
            timerCor = StartCoroutine(StartTimer(questPoint.timer));
            if (questManager.isMain)
            {
                LevelController.Instance.timerText.gameObject.SetActive(true);
            }

        }
        isStart = true;
        currentCount = 0;
        // The main quest owns the shared HUD: all counters are hidden first, then only the one
        // matching this step's type (and its timer) is shown again.
        if (questManager.isMain)
        {
                NotificationCenter.postNotification("Стартовал очередной MyQuest", this);
                LevelController.Instance.countZombie.gameObject.SetActive(false);
                LevelController.Instance.timerText.gameObject.SetActive(false);
                LevelController.Instance.countItems.gameObject.SetActive(false);
                LevelController.Instance.survivorText.gameObject.SetActive(false);
            if ((questType == GlobalManager.QuestType.KillMobType || questType == GlobalManager.QuestType.KillMobName) &&
                    !LevelController.Instance.countZombie.gameObject.activeSelf)
            {
                LevelController.Instance.countZombie.gameObject.SetActive(true);
                LevelController.Instance.countZombie.text = countDone + "/" + count;
            }
            else if (questType == GlobalManager.QuestType.RescueSurvivor && !LevelController.Instance.survivorText.gameObject.activeSelf)
            {
                LevelController.Instance.survivorText.gameObject.SetActive(true);
                LevelController.Instance.survivorText.text = countDone + "/" + count;
            }
            else
            {
                LevelController.Instance.countZombie.gameObject.SetActive(false);

                if (questType == GlobalManager.QuestType.ItemType)
                {
                    LevelController.Instance.countItems.gameObject.SetActive(true);
                    LevelController.Instance.countItems.text = countDone + "/" + count;
                    LevelController.Instance.countItemsImg.sprite = imgTypeIcon;
                }
                else if (questType == GlobalManager.QuestType.GoToPoint && questPoint != null && questPoint.timer > 0.1f)
                {
                    LevelController.Instance.timerText.gameObject.SetActive(true);
                }
            }
            // A step's own timer is shown whatever its type.
            if (timer > 0.1f)
            {
                LevelController.Instance.timerText.gameObject.SetActive(true);
            }
        }

        // Hidden here and shown again in QuestComplete, so these objects stay hidden while the
        // step is in progress and reappear when it finishes.
        if(appearingObjects != null)
        for(int i = 0; i < appearingObjects.Length; i++)
        {
            appearingObjects[i].SetActive(false);
        }

        // Survivors all found before this step started complete it once the manager has moved on.
        if (questType == GlobalManager.QuestType.RescueSurvivor && count <= countDone)
        {
            Invoke("QuestComplete", 0);
        }
    }

    void OnDestroy()
    {
        UnSubscribe();
    }

    /// <summary>
    /// Removes the same four callbacks added in Start; runs on destroy and on losing, after which
    /// no handler counts progress.
    /// </summary>
    void UnSubscribe()
    {
        NotificationCenter.removeCallback("Моб умер", MobsDie);
        NotificationCenter.removeCallback("Игрок вошёл в нужную точку", EnterToPoint);
        NotificationCenter.removeCallback("Подобрали предмет", ItemDrop);
        NotificationCenter.removeCallback("Нашли выжившего", SurvivorFound);
    }

    /// <summary>
    /// isStart is cleared and the sound and dialogue play on every call, but the state changes
    /// below run only the first time, guarded by isComplete.
    /// </summary>
    void QuestComplete()
    {
        isStart = false;

        if(soundEnabled)
            GameManager.Instance.PlaySound(LevelController.Instance.audioSrc, LevelController.Instance.UISounds[(int)GameManager.UISoundType.Notification_Quest], false);

        if (dialogues != null && dialogues.Length > 0)
            LevelController.Instance.OnDialog(dialogues, dialogueSprite, 0);

        if (!isComplete)
        {
            // Set before QuestManager.QuestComplete is called, because the manager reads
            // isComplete on every step to decide whether the stage is finished.
            isComplete = true;
            NotificationCenter.postNotification("Закончился квест", this);
            if (appearingObjects != null)
                for (int i = 0; i < appearingObjects.Length; i++)
                {
                    appearingObjects[i].SetActive(true);
                }
            questManager.QuestComplete();
            // Stopping the countdown keeps it from later reaching QuestLose for a step that is
            // already finished.
            if (timerCor != null)
            {
                StopCoroutine(timerCor);

                if (questManager.isMain && questType == GlobalManager.QuestType.GoToPoint)
                {
                    LevelController.Instance.timerText.gameObject.SetActive(false);
                }
            }

            if (questManager.isMain)
            {
                LevelController.Instance.countItems.gameObject.SetActive(false);
            }

            if (hidingObjects != null)
            for (int i = 0; i < hidingObjects.Length; i++)
            {
                hidingObjects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unsubscribes so the failed step stops counting, then hides the countdown text.
    /// </summary>
    void QuestLose()
    {
        UnSubscribe();

        questManager.QuestLose();
        LevelController.Instance.timerText.enabled = false;
        LevelController.Instance.timerText.gameObject.SetActive(false);
    }

    /// <summary>
    /// The posted object is not used; success depends on this step's own questPoint reporting
    /// isHere, so a notification from any point triggers the check.
    /// </summary>
    private void EnterToPoint(object obj)
    {
        if (questType == GlobalManager.QuestType.GoToPoint)
        {
            // For a timed quest point this only succeeds after StartTimer has counted down, because
            // timerForPoint stays above 0.1 until then; a step's own timer is a time limit.
            if (isStart && questPoint.isHere && (timerForPoint < 0.1f || questPoint.timer <= 0.1f))
            {
                // A disabled collider stops the point from raising further enter, stay and exit
                // events.
                questPoint.GetComponent<Collider>().enabled = false;

                QuestComplete();
            }
        }
    }

    /// <summary>
    /// Expects obj to be the picked-up ItemDrop; only items whose prefab's Item has category Quest
    /// are considered.
    /// </summary>
    void ItemDrop(object obj)
    {
        if (questType == GlobalManager.QuestType.ItemName || questType == GlobalManager.QuestType.ItemType)
        {
            if (isStart)
            {
                if (!isComplete)
                {
                    ItemDrop ide = obj as ItemDrop;
                    Item item;

                    if (ide.itemPrefab != null)
                    {
                        item = ide.itemPrefab.GetComponent<Item>();

                        if (item.category != Category.Quest)
                        {
                            return;
                        }
                        if (questType == GlobalManager.QuestType.ItemType)
                        {
                            // Example: with count 3, the third pickup of the matching
                            // itemQuestType completes the step; other quest items are ignored.
                            if (item != null && item.itemQuestType == itemType)
                            {
                                currentCount++;
                                countDone++;
                                LevelController.Instance.countItems.text = countDone + "/" + count;
                            }
                            if (count == countDone)
                            {
                                QuestComplete();
                                return;
                            }
                        }
                        if (questType == GlobalManager.QuestType.ItemName)
                        {
                            // Matches by reference, not by type, and nulls the slot so a repeated
                            // event for the same drop does not count twice.
                            for (int i = 0; i < itemName.Length; i++)
                            {
                                if (ide == itemName[i])
                                {
                                    itemName[i] = null;
                                }
                            }
                            // Completes only when every slot is null, so an itemName array that
                            // starts empty completes on the first quest item picked up.
                            for (int i = 0; i < itemName.Length; i++)
                            {
                                if (itemName[i] != null)
                                {
                                    return;
                                }
                            }
                            QuestComplete();
                        }
                    }
                }
            }
        }
    }
    void MobsDie(object obj)
    {
        if (questType == GlobalManager.QuestType.KillMobName || questType == GlobalManager.QuestType.KillMobType)
        {
            if (isStart)
            {
                if (!isComplete)
                {
                    // Expects obj to be the ZombieMover that died.
                    ZombieMover zm = obj as ZombieMover;
                    if (questType == GlobalManager.QuestType.KillMobType)
                    {
                        // MobsType.Default counts every mob death. Example: count 5 and five matching
                        // kills completes on the fifth.
                        if (zm.nameMob == mobType || mobType == GlobalManager.MobsType.Default)
                        {
                            countDone++;
                        }

                        if (count == countDone)
                        {
                            QuestComplete();
                        }
                    }
                    if (questType == GlobalManager.QuestType.KillMobName)
                    {
                        // Uses the same reference matching as ItemDrop: each named mob's slot is
                        // cleared and the step completes once none remain, or on the first death
                        // if the array starts empty.
                        for (int i = 0; i < mobName.Length; i++)
                        {
                            if (zm == mobName[i])
                            {
                                mobName[i] = null;
                            }
                        }
                        for (int i = 0; i < mobName.Length; i++)
                        {
                            if (mobName[i] != null)
                            {
                                return;
                            }
                        }
                        QuestComplete();
                    }

                    // Refreshes the kill counter only for a main quest, whose steps own the HUD;
                    // for KillMobName, countDone does not change here.
                    if (questManager.isMain)
                    {
                        LevelController.Instance.countZombie.text = countDone + "/" + count;
                    }
                }
            }
        }
    }

    void SurvivorFound(object obj)
    {
        // Counts survivors even before the step has started; completion then waits for StartQuest.
        // Uses <= so extra finds past count still finish it.
        if (questType != GlobalManager.QuestType.RescueSurvivor) return;

        countDone++;
        // Writes to the survivor counter even for non-main managers and before the step starts.
        LevelController.Instance.survivorText.text = countDone + "/" + count;

        if (count <= countDone && isStart)
        {
            QuestComplete();
        }
    }

    /// <summary>
    /// Counts down in frame time, pauses while the player is dead, and writes minutes and seconds
    /// to the HUD. Example: 125 seconds shows 2:05, because 125 / 60 gives 2 and 125 % 60 gives 5.
    /// </summary>
    IEnumerator StartTimer(float _timer)
    {
        timerForPoint = _timer;

        LevelController.Instance.timerText.enabled = true;
        while (timerForPoint > 0)
        {
            if (PlayerClass.instance.isDie == false)
            {
                timerForPoint -= Time.deltaTime;
                LevelController.Instance.timerText.text = (int)(timerForPoint / 60) + ":" + string.Format("{0:00}", (int)(timerForPoint % 60));
            }
            yield return null;
        }

        // An expired countdown completes a GoToPoint step whose quest point is timed; every other
        // step fails through QuestLose.
        if (questType == GlobalManager.QuestType.GoToPoint && questPoint != null && questPoint.timer > 0.1f)
        {
            LevelController.Instance.timerText.text = string.Empty;
            QuestComplete();
        }
        else
        {
            QuestLose();
        }
    }

    IEnumerator StartTimerPoint(float _timer)
    {
        yield return new WaitForSeconds(_timer);

        QuestComplete();
    }
}
