/*
 * When the player enters this trigger, pauses the game and opens the shooting-mode window with the
 * dark panel.
 */
using UnityEngine;

public class SupportShootingModeChoose : MonoBehaviour 
{
	void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "Player")
		{
			Time.timeScale = 0;
			LevelController.Instance.windowsManager.SetActive (true);
			LevelController.Instance.windowsManager.shootingModeWindow.SetActive (true);
		}
	}
}
