/*
 * An NPC that offers a quest. Start looks up its quest names in GameManager's QuestData and, for a
 * quest on the current level that is neither started nor complete, shows the quest icon and effect
 * and flags the use button. AddQuest marks that quest as started, restores the normal look and
 * shows the quest description as dialogue.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestNPC : MonoBehaviour
{
    public GlobalManager.QuestName[] questName;
    Quest quest;
    [HideInInspector]
    public Image questImage;
    Quaternion rotationToCamera;
    ActivateButtonUse useButton;
    public Image storeImage;
    public GameObject effectQuest;
    [HideInInspector]
    public bool isShowQuest;

    public int startLevelNumber = 1;

    void Start()
    {
        useButton = GetComponent<ActivateButtonUse>();
        questImage = GetComponentInChildren<Image>();
        // Captured once; FixedUpdate reapplies it so the icons keep facing the camera's starting
        // orientation.
        rotationToCamera = Camera.main.transform.rotation;
        questImage.enabled = false;
        effectQuest.SetActive(false);
        if (storeImage != null)
        {
            storeImage.gameObject.SetActive(true);
        }

        // If several names match, the last match stays in quest, since each ShowQuest call
        // overwrites it.
        QuestData questData = GameManager.Instance.GetComponent<QuestData>();
        for(int i = 0; i < questName.Length; i ++)
        {
            for (int j = 0; j < questData.quest.Length; j ++)
            {
                if (questData.quest[j].questName == questName[i] && !questData.quest[j].isComplete && !questData.quest[j].isStart && GameManager.Instance.levelNumber == questData.quest[j].levelNumber)
                {
                    ShowQuest(questData.quest[j]);
                }
            }
        }

        // NPCs for later levels are hidden only after the quest scan has run.
        if(startLevelNumber > GameManager.Instance.levelNumber)
        {
            gameObject.SetActive(false);
        }
    }
    
    private void FixedUpdate()
    {
        questImage.transform.rotation = rotationToCamera;
        if (storeImage != null)
        {
            storeImage.transform.rotation = rotationToCamera;
        }
    }

    void ShowQuest(Quest q)
    {
        quest = q;
        questImage.enabled = true;
        effectQuest.SetActive(true);
        if (storeImage != null)
        {
            storeImage.gameObject.SetActive(false);
        }
        useButton.hasQuest = true;
    }

    /// <summary>
    /// Setting isStart on the shared Quest stops this NPC or any other from offering it again on a
    /// later Start.
    /// </summary>
    public void AddQuest()
    {
        if (quest != null)
        {
            quest.isStart = true;
            questImage.enabled = false;
            effectQuest.SetActive(false);
            if (storeImage != null)
            {
                storeImage.gameObject.SetActive(true);
            }
            useButton.hasQuest = false;

            LevelController.Instance.OnDialog(quest.description, quest.image, 0);

        }
    }
}
