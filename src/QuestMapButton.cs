/*
 * A map button that shows the quest point for the player's current level, or a random point for
 * farm buttons. Clicking opens the level details for the quest of the first point, and StartLevel
 * loads the scene stored for the chosen point.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestMapButton : MonoBehaviour
{
    public QuestPointOnMap[] questPoint;
    [HideInInspector]
    public Image imageButton, imageIcon;
    [HideInInspector]
    public int x;
    private string curentLevel;
    public bool isFarm;

    /// <summary>
    /// GetComponentsInChildren returns this object's own Image first, then children, so the button
    /// needs at least two Images.
    /// </summary>
    private void Awake()
    {
        Image[] images = GetComponentsInChildren<Image>();
        imageButton = images[0];
        imageIcon = images[1];
    }

    private void OnEnable()
    {

        Button btn = GetComponent<Button>();

        // Listeners are cleared before one is added, so re-enabling the button does not stack
        // click handlers.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(delegate { OnClicked(); });

            // Farm buttons pick a new random point on each enable and leave the images' enabled
            // state to VisibleFarmScene.
            if (isFarm)
            {
                // The int Random.Range excludes the upper bound, so every point can be chosen,
                // and a single-entry array always gives index 0.
                x = Random.Range(0, questPoint.Length);
                imageIcon.sprite = questPoint[x].imageLevel;
                curentLevel = questPoint[x].level;
                return;
            }

            // Other buttons show the first point matching the player's level number and hide
            // themselves if none matches.
            for (int i = 0; i < questPoint.Length; i++)
            {
                if (questPoint[i].levelNumber == GameManager.Instance.levelNumber)
                {
                    imageButton.enabled = true;
                    imageIcon.enabled = true;
                    imageIcon.sprite = questPoint[i].imageLevel;
                    curentLevel = questPoint[i].level;

                    return;
                }
            }

        InVisible();
    }

    public void OnClicked()
    {
        if(questPoint.Length <= 0) return;

        // The details always use the first point's questName, even when a farm button picked
        // another point for its scene.
        int qn = LevelController.Instance.FindQuestByName(questPoint[0].questName);
        Quest quest = GameManager.Instance.questData.quest[qn];

        LevelController.Instance.OnLevelSelectDetails(quest, this, imageButton, qn);
    }

    public void StartLevel()
    {
        GameManager.Instance.LoadSceneManager(curentLevel);
    }

    public void InVisible()
    {
        imageButton.enabled = false;
        imageIcon.enabled = false;
    }

    public void VisibleFarmScene()
    {
        imageButton.enabled = true;
        imageIcon.enabled = true;
    }
}

[System.Serializable]
public class QuestPointOnMap
{
    public int levelNumber;
    public GlobalManager.QuestName questName;
    public string level;
    public Sprite imageLevel;
}
