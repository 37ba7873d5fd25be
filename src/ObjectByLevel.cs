/*
 * Deactivates its object at start when the current level number is below startLevelNumber.
 */
using UnityEngine;

public class ObjectByLevel : MonoBehaviour
{
    public int startLevelNumber;

    private void Start()
    {
        if (startLevelNumber > GameManager.Instance.levelNumber)
        {
            gameObject.SetActive(false);
        }
    }
}
