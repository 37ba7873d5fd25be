/*
 * Shows a line of text on this object's Text component and fades it out, then hides it. Start
 * hides the text at once; SetText may run before Start, so it looks the component up itself when
 * needed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SupportMessageDialog : MonoBehaviour 
{
	[HideInInspector]
	public Text text;

	void Start()
	{
		text = GetComponent<Text> ();
		text.gameObject.SetActive (false);
	}

	public void SetText(string t)
	{
		if (text == null)
		{
			text = GetComponent<Text> ();
		}
		text.gameObject.SetActive (true);//Включаем
		text.text = t;//Присваиваем текст
		// Each call stops the earlier fade and starts its own.
		StopAllCoroutines ();
		StartCoroutine (FadeText(2f, text));//Растворяем текст
	}

	public IEnumerator FadeText(float t, Text tf)//Сглаживание текста.
	{
		tf.color = new Color(tf.color.r, tf.color.g, tf.color.b, 1);
		float start = Time.realtimeSinceStartup;//Время запуска.
		// Alpha falls by scaled frame time, but the limit uses real time, so with timeScale at
		// zero the fade still ends after t seconds.
		while (tf.color.a > 0.0f && Time.realtimeSinceStartup < start+t) {
			tf.color = new Color(tf.color.r, tf.color.g, tf.color.b, tf.color.a - (Time.deltaTime / t));
			yield return null;
		}
		// Forces full transparency, since either exit condition can leave some alpha.
		tf.color = new Color(tf.color.r, tf.color.g, tf.color.b, 0);
		tf.gameObject.SetActive(false);
	}
}
