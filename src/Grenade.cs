using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grenade : MonoBehaviour
{
//↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑ Переменные ↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑

    public int damage;
    public float speed;
    public float radius;

    private Vector3 targetPos;
    /// <summary>
    /// One dictionary is cleared and reused for every hit, so receivers must not keep a reference
    /// to it.
    /// </summary>
    private Dictionary<string, object> damageData = new Dictionary<string, object>();
//↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑ Параметры  ↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑
    
    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
        
    }

    /// <summary>
    /// Летит к цели, без цели - прямо вперёд на расстояние броска (speed за секунду).
    /// </summary>
    public void ActivateGrenade(Transform _target)
    {
        // Without a target, the grenade lands speed units ahead of the player's body, which takes
        // about one second.
        if (_target != null)
            targetPos = _target.position;
        else
            targetPos = transform.position + PlayerClass.instance.bodyTrans.forward * speed;
        StartCoroutine(MoveGrenade());
    }

    private IEnumerator MoveGrenade()
    {
        while(true)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            // Exact comparison works because MoveTowards returns the target itself once it is
            // within one step.
            if (transform.position == targetPos)
            {
                Explosion();
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Урон по радиусу с линейным спадом, как у мины и ракеты, декаль взрыва, граната исчезает.
    /// </summary>
    private void Explosion()
    {
        Collider[] colliders = Physics.OverlapSphere(targetPos, radius);
        for (int i = 0; i < colliders.Length; i++)
        {
            // Untagged colliders take no damage.
            if (colliders[i].tag != "Untagged")
            {
                Vector3 p = colliders[i].transform.position;
                // The clamp keeps damage between 0 and full. For example, damage 100, radius 4 and
                // distance 1 give 75. Distance is measured to the collider's transform, not its
                // surface.
                float distance = Mathf.Clamp(Vector3.Distance(targetPos, p), 0, radius);
                damageData.Clear();
                damageData.Add("Damage", (int)(damage * (1.0f - (distance / radius))));
                damageData.Add("DamageType", DamageType.Explosion);
                damageData.Add("Direction", (p - targetPos).normalized);
                colliders[i].SendMessage("SetDamage", damageData, SendMessageOptions.DontRequireReceiver);
            }
        }
        LevelController.Instance.MakeExploDecal(targetPos + new Vector3(0.0f, 0.1f, 0.0f), radius);
        Destroy(gameObject);
    }
}
