using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

//В этом классе лежат ссылки на все окна показывающиеся в Canvas.

[Serializable]

public class SupportCanvasWindows : MonoBehaviour
{
	public GameObject winWindow;
	public GameObject looseWindow;
	public GameObject settingsWindow;
	public GameObject questLogWindow;
	public GameObject noEnergyWindow;
	public GameObject questDetailsWindow;
	public GameObject shopWindow;
	public GameObject shootingModeWindow;
	public GameObject lootBoxWindow;
	public GameObject darkPanel;

	//Внутренние переменные
	private QuestManager[] quests;//Менеджеры квестов которые включены.
	private Text[] texts;//Текст с информацией на панели квеста.
	private Text[] winTexts;//Текст с информацией по квестам в окне выигрыша. 
	public Image questIcon;
	public Text questName;
	private Text coinReward;
	private Text gemReward;
	public Image coinRewardImg;
	public Image gemRewardImg;

	void Start()
	{
		quests = GameObject.FindObjectsOfType<QuestManager>();//Берём все менеджеры квестов в сцене
		texts = questLogWindow.GetComponentsInChildren<Text> (true);//Берём всё текстовые окна с информахией по зафилдам на панели квеста в игре.
		winTexts = winWindow.GetComponentsInChildren<Text> (true);//Берём все текстовые окна с информацией по квестам на панели выигрыша.
		coinReward = coinRewardImg.GetComponentInChildren<Text> (true);
		gemReward = gemRewardImg.GetComponentInChildren<Text> (true);
		coinRewardImg.gameObject.SetActive (false);
		gemRewardImg.gameObject.SetActive (false);
		// Needs at least three Text children in both the quest log and the win window.
		for (int i = 0; i < 3; i++) {
			texts [i].gameObject.SetActive (false);
			winTexts [i].gameObject.SetActive (false);
		}
		// Only the first main quest found is swapped to slot 0, so slot 0 drives the quest name,
		// icon and first message.
		for (int j = 0; j < quests.Length; j++) {//Если в рассматриваемых в сцене квестов есть основной, то делаем его первым во всех массивах с квестами.
			if (quests [j].isMain) {
				QuestManager tmpQMng = quests [0];
				quests [0] = quests [j];
				quests [j] = tmpQMng;
				break;
			}
		}
		// texts[j] belongs to quests[j]; there must be at least as many Texts as quest managers.
		for (int j = 0; j < quests.Length; j++)
		{
			// Uses the first MyQuest component on the manager.
			MyQuest myQ = quests [j].GetComponents<MyQuest> () [0];
			texts [j].text = GetText (myQ);
			texts[j].gameObject.SetActive(true);//Включаем всё панели с квестами в игре.
		}
		if (quests != null && quests.Length > 0)
		{
			// The quest is looked up in questData by matching questName.
			for (int i = 0;i < GameManager.Instance.questData.quest.Length;i++)
			{
				if (quests [0].questName == GameManager.Instance.questData.quest [i].questName)
				{
					questName.text = Localization.Get (GameManager.Instance.questData.quest [i].nameId);
					questIcon.sprite = GameManager.Instance.questData.quest [i].questIcon;
					break;
				}
			}
		}
		
		//Выключаем все меню
		winWindow.SetActive(false);
		looseWindow.SetActive(false);
		settingsWindow.SetActive(false);
		questLogWindow.SetActive(false);
		noEnergyWindow.SetActive(false);
		questDetailsWindow.SetActive(false);
		shopWindow.SetActive(false);
		lootBoxWindow.SetActive(false);

		// The first quest's text is flashed only outside Camp and Tutorial.
		if (SceneManager.GetActiveScene ().name != "Camp") {//Если сейчас уровень отличается от левелл о.
			if (SceneManager.GetActiveScene ().name != "Tutorial") {
				//Выводим текст первого квеста.
				LevelController.Instance.smd.SetText(texts[0].text);
			}
		}
		
		// Paired with removeCallback in OnDestroy, so a destroyed window gets no callbacks.
		NotificationCenter.addCallback ("Закончился квест", QuestEnd);//Подписываем на событие конца квеста.
	}

	//Обновление цифр по квестам для вывода на панели управления
	public void UpdateDigits()
	{
		for (int i = 0; i < quests.Length; i++)
		{
			// Reads a running step of the active priority current - 1 (the last one once all are
			// done), none before the manager has started; only counter-based quest types are refreshed.
			MyQuest myQ = null;
			foreach (MyQuest q in quests [i].quest)
				if (q.priority == quests [i].current - 1 && (myQ == null || myQ.isComplete))
					myQ = q;
			if (myQ != null && (myQ.questType == GlobalManager.QuestType.KillMobType || myQ.questType == GlobalManager.QuestType.ItemType || myQ.questType == GlobalManager.QuestType.RescueSurvivor))
			{
				texts[i].text = GetText (myQ);
			}
		}
	}

	//Формирование текста для квеста по его данным
	public string GetText(MyQuest q)
	{
		switch (q.questType) {
		case GlobalManager.QuestType.KillMobType:
			// The counter is appended after localization, e.g. countDone 3 and count 10 give "
			// (3/10)"; count also fills {0}.
			return string.Format (Localization.Get("quest_kill") + " (" + q.countDone + "/" + q.count + ")", q.count);
		case GlobalManager.QuestType.RescueSurvivor:
			return string.Format (Localization.Get("quest_survivor_rescue_count") + " (" + q.countDone + "/" + q.count + ")", q.count);
		case GlobalManager.QuestType.KillMobName:
		case GlobalManager.QuestType.GoToPoint:
			// A timer above 0.1 shows the defense text with the time left; otherwise the plain
			// point text.
			if (q.questPoint != null && q.questPoint.timer > 0.1f) {
				return string.Format (Localization.Get("quest_defense"), q.questPoint.timer);
			} else {
				return Localization.Get("quest_point");
			}
		case GlobalManager.QuestType.ItemType:
			return string.Format (Localization.Get("quest_item_type") + " (" + q.countDone + "/" + q.count + ")", q.count, Localization.Get(q.itemType.ToString().ToLower()));
		case GlobalManager.QuestType.ItemName:
			// Reads itemName[0], so the array must not be empty; all titles are joined with ", ".
			if (q.itemName[0] != null) {
				string itemNames = Localization.Get (q.itemName [0].itemPrefab.GetComponent<Item> ().title);
				if (q.itemName.Length > 1) {
					for (int i = 1; i < q.itemName.Length; i++) {
						itemNames = itemNames + ", " + Localization.Get (q.itemName [i].itemPrefab.GetComponent<Item> ().title);
					}
				}
				return Localization.Get("quest_item_name") + " " + itemNames;
			}
			break;
		}

		// Returned for unlisted types or when the first item name is null.
		return "Error";
	}

	//Включение и выключение сетки
	public void SetActive(bool x)
	{
		darkPanel.SetActive (x);
	}

	//Закончился квест.
	private void QuestEnd(object obj)
	{
		MyQuest tmpQuest = obj as MyQuest;
		if (tmpQuest != null) {
			QuestManager qm = tmpQuest.gameObject.GetComponentInParent<QuestManager> ();
			for (int i = 0; i < quests.Length; i++) {
				if (qm == quests [i]) {
					// A manager counts as finished when current reaches the step count or
					// questComplete is set.
					if (qm.current == qm.quest.Length || qm.questComplete) {
						// The tick is the second Image under the text, inactive ones included.
						texts [i].GetComponentsInChildren<Image> (true) [1].gameObject.SetActive (true);//Ставим галочку, что квест выполнен.
						return;
					} else {
						MyQuest[] tmpMyQs = qm.GetComponents<MyQuest> ();
						texts [i].text = GetText (tmpMyQs [qm.current]);
						// The new step is announced only if the step just finished has
						// soundEnabled.
						if (qm.current > 0 && tmpMyQs [qm.current-1].soundEnabled == true) {
							LevelController.Instance.smd.SetText (texts [i].text);
						}
						return;
					}
				}
			}
		}
	}
		

	//Событие вызываемое при выигрышной ситуации
	public void Victory(int coins, int gems, int coinsMain, int gemsMain)
	{
		// Ends equal to quests.Length, so the game-mode line takes the next free slot.
		int index = 0;
		for (int i = 0; i < quests.Length; i++)
		{
			winTexts[i].text = texts[i].text;//Присваиваем текстовой информации по квесту данные из панели квеста.
			winTexts[i].gameObject.SetActive(true);//Делаем видимой выигрышную панель с информацией по квесту.
			if (quests [i].questComplete) {
				winTexts[i].GetComponentsInChildren<Image>(true)[1].gameObject.SetActive (true);//Ставим галочку, что квест выполнен.
			}
			// Cuts the counter off, e.g. "Kill (3/10)" keeps "Kill "; a bracket at position 0 is
			// left alone.
			if (winTexts[i].text.IndexOf('(') > 0)//Обрезаем у текста квеста его счётчик, если счёьчик есть.
			{
				winTexts [i].text = winTexts [i].text.Substring (0, winTexts [i].text.IndexOf('('));
			}
			index++;
		}

		if (LevelController.Instance.gameMode != GameMode.None && index < winTexts.Length)//Если мы играем в режиме квеста, то отрисовываем галочку на выполнение.
		{
			winTexts[index].text = Localization.Get("game_mode_quest");
			winTexts [index].gameObject.SetActive (true);
			winTexts[index].GetComponentsInChildren<Image>(true)[1].gameObject.SetActive(true);
		}

		if (coins > 0 || coinsMain > 0) {
			coinRewardImg.gameObject.SetActive (true);
			if (coins > 0) {
				// coinsMain 50 and coins 20 show "x 50(+20)"; both amounts are added to Money.
				coinReward.text = "x " + coinsMain.ToString () + "(+" + coins.ToString () + ")";
			} else {
				coinReward.text = "x " + coinsMain.ToString ();
			}
			// Every call adds to the saved total again, so a victory must be reported once.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("Money", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("Money") + coins + coinsMain);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save ();
		}

		if (gems > 0 || gemsMain > 0) {
			gemRewardImg.gameObject.SetActive (true);
			if (gems > 0) {
				if (gemsMain > 0) {
					// gemsMain 0 and gems 5 show "x 5"; both gems amounts are added to Gem.
					gemReward.text = "x " + gemsMain.ToString () + "(+" + gems.ToString () + ")";
				} else {
					gemReward.text = "x " + gems.ToString ();
				}
			} else {
				gemReward.text = "x " + gemsMain.ToString ();
			}
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("Gem", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("Gem") + gems + gemsMain);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save ();
		}
	}

	void OnDestroy()
	{
		NotificationCenter.removeCallback ("Закончился квест", QuestEnd);//Отписываемся от события конца квеста.
	}
}
