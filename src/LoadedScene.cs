/*
 * Starts loading the scene named by GameManager when this object starts, unless the shared ad
 * counter has reached 4. In that case it resets the counter and shows an ad between levels, and
 * this method does not start the load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadedScene : MonoBehaviour {

	[HideInInspector]
	public string sceneName;				//Name of scene that should be loaded;
	public Image progresBarImage;			//components of UI for show progress
	AsyncOperation operation;				//operation of load
	
	void Start () {
		if(AdNetworkControl.instance.levelAdsCounter>=4) {
			AdNetworkControl.instance.levelAdsCounter=0;
			AdNetworkControl.instance.ShowAdBetweenLevels();
		}
		else {
			AdNetworkControl.instance.levelAdsCounter++;
			LoadNextScene();
		}
	}

	public IEnumerator LoadScene (string _sceneName){
		operation = SceneManager.LoadSceneAsync (_sceneName);
		while (operation.progress <= 0.9f) {
            // Maps load progress 0 to 0.9 onto an x offset of 0 to 1600, e.g. progress 0.45 gives
            // 0.5 * 1600 = 800.
            progresBarImage.rectTransform.anchoredPosition = new Vector2((operation.progress/0.9f) * 1600, 0);
			yield return null;
		}
	}

	public void LoadNextScene(){
		progresBarImage.rectTransform.anchoredPosition = Vector2.zero;
		StartCoroutine (LoadScene (GameManager.Instance.loadedSceneName));
	}
}
