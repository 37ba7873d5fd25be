/*
 * Hides the explosion object, shows it two seconds later, and hides the skinned mesh 0.15 seconds
 * after that.
 */
using UnityEngine;
using System.Collections;

public class ExploTest : MonoBehaviour
{

    public SkinnedMeshRenderer sk;
    public GameObject explo;

	void Start ()
	{
	    explo.SetActive(false);
        StartCoroutine(Explo());
	}
	
	void Update ()
	{
	
	}

    IEnumerator Explo()
    {
        yield return new WaitForSeconds(2f);
        explo.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        sk.enabled = false;
    }
}
