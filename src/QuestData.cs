/*
 * Holds the list of Quest records that other components look up, either by questName or by index
 * into quest. Quest is a serializable record of level, name, rewards, texts, images and the
 * runtime start and complete flags.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Stores;

public class QuestData : MonoBehaviour
{
    /// <summary>
    /// Searched by questName in QuestHintDialog and QuestNPC, and indexed in QuestManager.Reward
    /// and QuestMapButton.
    /// </summary>
    public Quest[] quest;

    public void QuestComplete(Quest _quest)
    {
    }
}

[System.Serializable]
public class Quest
{
    public int levelNumber;
    public GlobalManager.QuestName questName;
    public int money = 75;
    public int premiumMoney;
    public string nameId;
    public Sprite questIcon;
    public string[] description;
    public string descriptionLong;
    [HideInInspector]
    public int shownDescription;
    public Sprite[] image;
    [HideInInspector]
    public bool isComplete;
    public string[] hintDialog;
    [HideInInspector]
    public bool isStart;
}
