/*
 * A trigger that shows hint dialogue once the player enters it while the matching QuestManager is
 * running, then deactivates itself so the hint appears only once.
 */
using UnityEngine;

public class QuestHintDialog : MonoBehaviour
{
    public GlobalManager.QuestName questName;
    public string [] description;

    QuestManager questManager;
    Quest quest;


    void Start()
    {
        QuestManager[] questManagers; 
        questManagers = FindObjectsOfType<QuestManager>();
        // The loop does not stop at a match, so when several managers share questName the last one
        // found is used; the quest lookup below works the same way.
        for(int i = 0; i < questManagers.Length; i ++)
        {
            if(questName == questManagers[i].questName)
            {
                questManager = questManagers[i];
            }
        }

        QuestData questData = FindObjectOfType<QuestData>();

        for(int i = 0; i < questData.quest.Length; i ++)
        {
            if(questData.quest[i].questName == questName)
            {
                quest = questData.quest[i];
            }
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        if(coll.tag == "Player" && questManager.isOnQuestManager)
        {
           // Uses this component's own description text but the quest's images.
           LevelController.Instance.OnDialog(description, quest.image, 0);
           gameObject.SetActive(false);
        }
    }
}
