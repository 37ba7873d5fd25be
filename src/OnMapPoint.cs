/*
 * Map trigger: when the player enters, it opens level selection and releases the joystick. isStay
 * blocks repeated calls until the player leaves.
 */
using UnityEngine;

public class OnMapPoint : MonoBehaviour {

    private bool isStay;    

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player" && !isStay)
        {
            isStay = true;
            LevelController.Instance.OnLevelSelect();
            PlayerClass.instance.GetPlayerMove().joystick.Release();
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "Player")
        {
            isStay = false;
        }
    }
}
