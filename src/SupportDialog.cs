using UnityEngine;

public class SupportDialog : MonoBehaviour
{
	public string[] description;
	public Sprite[] sprites;
	public bool finalDialog;//Если не истина, то неважно инициализирован ли tutor.
	[System.NonSerialized]
	public TutorialNew tutor;
	[System.NonSerialized]
	public Tutorial tutorial;
	public bool showCanvas;
	void Awake()
	{
		tutor = FindObjectOfType<TutorialNew> ();
		tutorial = FindObjectOfType<Tutorial> ();
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			// Turned off first so the player triggers this dialog only once.
			gameObject.SetActive (false);
			LevelController.Instance.OnDialog (description, sprites, 0);
			// The tutorial ends only from the dialog marked final.
			if (tutor != null && finalDialog) {
				tutor.TutorialEnd ();
			}
			// The scripted tutorial goes on to its next step with each dialog the player meets.
			if (tutorial != null) {
				tutorial.currentIteration++;
			}
		}
	}
}
