using UnityEngine;

//Класс повешать на все DOT-ы, которые могут наносить урон игроку.

public class TriggerDOT : MonoBehaviour 
{
	void OnTriggerEnter(Collider other)//Вход в дот
	{
		// Any entering object may receive this; a missing receiver raises no error.
		other.SendMessage ("SetDOTDamage", SendMessageOptions.DontRequireReceiver);
	}
}
