using UnityEngine;

/// <summary>
/// Fires pooled projectiles that deal their own damage, in place of hit-scan rays.
/// </summary>
public class WeaponWithBigProjectile : Weapon 
{
    public override void Init()
    {
        base.Init();
        // Ten rockets in the pool; the eleventh shot reuses the first even if it is still flying.
        bullets = new Rocket[10];
        for (int i = 0; i < bullets.Length; i++)
        {
            bullets[i] = Instantiate(bullet);
            bullets[i].Init();
        }
    }

    /// <summary>
    /// Shoot the specified start and forward.
    /// </summary>
    /// <param name="start">Start.</param>
    /// <param name="forward">Forward.</param>
    /// <param name="bulletSpeed">Bullet speed.</param>
    /// <param name="bulletDamage">Bullet damage.</param>
    /// <param name="inRange">Bullet range.</param>
    public override void Shoot(Vector3 start, Vector3 forward, float bulletSpeed, int bulletDamage, float inRange, bool shootingThrough, float rateOfFire)
    {
        if (bullets.Length > 0)
        {
            // Play the firing sounds
            GameManager.Instance.PlaySound(audioSrc, sndShoot);

            // Play the particle effect of a muzzle
            if (muzzleEffect != null)
            {
                StartCoroutine(MuzzleEffect(0.2f));
            }

            // The end point is passed as zero because the rocket needs no target point, and
            // shootingThrough and rateOfFire have no effect here.
            bullets[bulletIndex].StartFly(muzzlePos.position, Vector3.zero, forward, bulletSpeed, bulletDamage, inRange);

            bulletIndex++;
            if (bulletIndex >= bullets.Length)
            {
                bulletIndex = 0;
            }
        }
    }
}
