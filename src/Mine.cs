using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mine : MonoBehaviour
{
    public GameObject explosionPrefab;//Префаб взрыва
    public AudioSource audioSrc;
    public AudioSource exploAudioSrc;
    public AudioClip sndExplosion;
    public AudioClip sndClick;
    public AudioClip sndBip;
    public float damageRadius = 1.5f;
    public int damage = 60;
    public SphereCollider col;
    public GameObject halo;

    private bool isVisible;
    private Dictionary<string, object> damageData = new Dictionary<string, object>();
    private float t;

    /// <summary>
    /// Заносим трансформ в переменную, чтобы не дёргать его очень часто через gameObject.transform
    /// </summary>
    private Transform selfTransform;

    private void Start()
    {
        selfTransform = transform;//Инициализируем трансформ
        explosionPrefab.SetActive(false);//Выключаем визуал взрыва
        isVisible = false;
        GetComponent<MeshRenderer>().enabled = false;
        // The 4-unit trigger only detects the player. The first entry reveals the mine and shrinks
        // the trigger to 2, and only a later entry arms it.
        col.radius = 4.0f;
        halo.SetActive(false);
    }

    private void FixedUpdate()
    {
        // While visible, the halo toggles every 0.5 s. t starts at 0, so the first toggle comes on
        // the first tick.
        if (Time.time - t > 0.5f && isVisible)
        {
            t = Time.time;
            halo.SetActive(!halo.activeSelf);
        }

    }

    /// <summary>
    /// Этот метод вызывается движком автоматом при пересечении с коллайдером
    /// </summary>
    /// <param name="other"> с кем пересеклись </param>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !isVisible)
        {
            isVisible = true;
            GetComponent<MeshRenderer>().enabled = true;
            col.radius = 2.0f;
            GameManager.Instance.PlaySound(audioSrc, sndBip, false);            
        }
        else if (other.gameObject.tag == "Player" && isVisible)
        {//если в нас вошёл игрок
            // The collider is disabled so the player cannot click or start a second explosion
            // during the 0.5 s delay.
            col.enabled = false;
            GameManager.Instance.PlaySound(audioSrc, sndClick, false);
            StartCoroutine(StartExplosion());
        }
    }

    private void Explosion()
    {
        LevelController.Instance.MakeExploDecal(selfTransform.position + new Vector3(0.0f, 0.1f, 0.0f), Random.Range(2.0f, 3f));        
        explosionPrefab.SetActive(true);//Включаем визуал взрыва
        // The explosion visual is detached so it stays active when the mine object is deactivated
        // below.
        explosionPrefab.transform.SetParent(null);//отсоединяем от родителя
        GameManager.Instance.PlaySound(exploAudioSrc, sndExplosion, false);

        // Receiving all colliders in radius of exposion
        Collider[] colliders = Physics.OverlapSphere(selfTransform.position, damageRadius);

        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].tag != "Untagged")
            {
                Vector3 p = colliders[i].transform.position;
                float distance = Vector3.Distance(selfTransform.position, p);
                distance = Mathf.Clamp(distance, 0, damageRadius);//Не хотим чтобы урон был выше чем  damage или меньше нуля
                // Linear falloff: with damage 60 and radius 1.5, a target 0.75 away takes 30, and
                // one at the edge takes 0.
                int destroyDamage = (int)(damage * (1.0f - (distance / damageRadius)));//Вычисляем урон
                Vector3 direction = (p - selfTransform.position).normalized;//Чтобы не использовать этот метод несколько раз в других классах, 
                                                                            //Передаём его в этот лист
                damageData.Clear();
                damageData.Add("Damage", destroyDamage);
                damageData.Add("DamageType", DamageType.Explosion);
                damageData.Add("Direction", direction);

                colliders[i].SendMessage("SetDamage", damageData, SendMessageOptions.DontRequireReceiver); //Отправляем урон
            }
        }

        //Выключаем мину
        gameObject.SetActive(false);
    }

    private IEnumerator StartExplosion()
    {
        // Gives 0.5 s between the click sound and the blast.
        yield return new WaitForSeconds(0.5f);
        Explosion();
    }
}
