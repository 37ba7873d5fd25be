/*
 * A Rocket variant. Init caches the particle system and deactivates the object; StartFly runs
 * Rocket's launch logic first, then plays the effect and its child effects.
 */
using UnityEngine;

public class Plasma : Rocket {

    private ParticleSystem effect;

    public override void Init()
    {
        effect = GetComponent<ParticleSystem>();
        gameObject.SetActive(false);
    }

    public override void StartFly(Vector3 start, Vector3 end, Vector3 dir, float inSpeed, int inDamage, float inRange)
    {
        base.StartFly(start, end, dir, inSpeed, inDamage, inRange);
        if (effect != null)
        {
            effect.Play(true);
        }
    }
}
