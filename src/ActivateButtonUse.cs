using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On an NPC: while the player stands in its trigger the use button is shown; pressing it starts
/// the NPC's quest when it has one, otherwise its market.
/// </summary>
public class ActivateButtonUse : MonoBehaviour
{
	public Button useButton; //Кнопка "Использовать" на экране

	[HideInInspector]
	public bool hasQuest; //Выставляет QuestNPC

	void Start()
	{
		useButton.gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "Player")
		{
			// The button may be shared by several NPCs, so it is wired to this one on entry.
			useButton.onClick.RemoveAllListeners();
			useButton.onClick.AddListener(OnUse);
			useButton.gameObject.SetActive(true);
		}
	}

	void OnTriggerExit(Collider coll)
	{
		if (coll.tag == "Player")
		{
			useButton.onClick.RemoveAllListeners();
			useButton.gameObject.SetActive(false);
		}
	}

	void OnUse()
	{
		if (hasQuest)
		{
			GetComponent<QuestNPC>().AddQuest();
		}
		else
		{
			MarketNpc market = GetComponent<MarketNpc>();
			if (market != null)
				market.StartMarket();
		}
	}
}
