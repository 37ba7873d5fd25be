/*
 * Shows a zombie health bar that appears on damage and fades out. It uses two child images: the
 * first is the empty background and the second the fill. `Update` pins the bar to the camera
 * rotation captured at `Start`. `SetDamageHealthBar` makes both images opaque and sets the fill.
 * It then starts `Damping`, which lowers alpha linearly over `timerInvisible` seconds from the
 * last hit and disables the images when alpha reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ZombieHealthBar : MonoBehaviour {

    Image healthBarImage;
    Image healthEmty;
    float _timerIn;
    float timerInvisible = 3f;
    Quaternion rotationToCamera;
    Transform selfTrans;
	// Use this for initialization
	void Start () {
        // Child order matters: index 0 is the background, index 1 the fill.
        healthEmty = GetComponentsInChildren<Image>()[0];
        healthBarImage = GetComponentsInChildren<Image>()[1];
        // Captured once, so later camera turns are not followed.
        rotationToCamera = Camera.main.transform.rotation;
        selfTrans = transform;
        healthBarImage.color = Color.white;
        healthEmty.color = Color.white;
        StartCoroutine(Damping());

        // `Start` leaves the bar transparent and disabled until the first hit.
        healthBarImage.color = Color.clear;
        healthEmty.color = Color.clear;
        healthBarImage.enabled = false;
        healthEmty.enabled = false;
    }

    void Update()
    {
        selfTrans.rotation = rotationToCamera;    
    }

    public void SetDamageHealthBar(float _filled)
    {
        healthBarImage.color = Color.white;
        healthEmty.color = Color.white;
        // A negative fill is clamped to 0 and returns without enabling the bar or restarting the
        // fade.
        if (_filled < 0)
        {
            _filled = 0;
            healthBarImage.fillAmount = _filled;
            return;
        }

        healthBarImage.fillAmount = _filled;
        _timerIn = Time.time;
        healthBarImage.enabled = true;
        healthEmty.enabled = true;
        // Each hit starts another `Damping`, but all of them read the same `_timerIn`, so they set
        // identical alpha.
        StartCoroutine(Damping());
    }

    IEnumerator Damping()
    {
        while (healthBarImage.color.a > 0)
        {
            yield return null;
            // For example, 1.5 s after a hit alpha is 0.5; at 3 s it reaches 0 and the loop ends.
            healthBarImage.color = new Color(healthBarImage.color.r, healthBarImage.color.g, healthBarImage.color.b, 1 - (Time.time - _timerIn)/timerInvisible);
            healthEmty.color = new Color(healthEmty.color.r, healthEmty.color.g, healthEmty.color.b, 1 - (Time.time - _timerIn) / timerInvisible);

        }
        healthBarImage.enabled = false;
        healthEmty.enabled = false;

    }
}
