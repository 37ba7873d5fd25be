/*
 * At start, fills this object's Text with the localized string for key; UpdateLocalize can be
 * called again to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocalize : MonoBehaviour
{
	public string key;
	private Text text;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text> ();
		UpdateLocalize ();
	}

	public void UpdateLocalize()
	{
		text.enabled = false;
		text.text = Localization.Get(key);
		text.enabled = true;
	}

	void OnDestroy()
	{
	}
}
