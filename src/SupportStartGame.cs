using UnityEngine;
using System.Collections;
using UnityEngine.UI;

//На стартовом окне запускает загрузку игровой сцены и делает какие-то другие манипуляции.

public class SupportStartGame : MonoBehaviour 
{
	private int progress;
	public Text version;

	void Start()
	{
		// Any Progress above zero opens Camp; zero, including an unset key, opens Tutorial.
		progress = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("Progress");
		StartCoroutine ("LoadScene");//Грузим сцену с паузой.
		version.text = "v. " + Application.version;//Отображаем версию игры.
	}

	//Задержка перед запуском игры
	IEnumerator LoadScene()
	{
		// Scaled time, so this delay does not run out while timeScale is 0.
		yield return new WaitForSeconds (1.5f);
		if (progress > 0) {
			GameManager.Instance.LoadSceneManager("Camp");//Грузим игровую сцену.
		} else {
			GameManager.Instance.LoadSceneManager("Tutorial");//Грузим сцену обучения.
		}

	}
}
