/*
 * Logs how many Transform components FindObjectsOfType returns when FindObj is called.
 */
using UnityEngine;

public class FindObjectsOnScene : MonoBehaviour
{
	void Start ()
	{
	}

    public void FindObj()
    {
        Transform[] trans = FindObjectsOfType<Transform>();
        Debug.Log(trans.Length);
    }
}
