/*
 * Deactivates its object three seconds after its first Update; a value of zero means no deadline
 * has been set yet.
 */
using UnityEngine;

public class SupportBarrelExplosionEffect : MonoBehaviour
{
    [System.NonSerialized]
    public float autoDeactivate = 0f;

    void Update()
    {
        if (autoDeactivate == 0f)
            autoDeactivate = Time.time + 3f;
        else if (autoDeactivate < Time.time)
            gameObject.SetActive(false);
    }
}
