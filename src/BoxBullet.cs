/*
 * An ammo pickup that sends count to the player as bullet or grenade ammo, depending on type.
 */
using UnityEngine;

public class BoxBullet : Bonus
{
    public Item.BulletType type;
    public int count = 50;

    protected override void AddBonusToPlayer(Collider coll)
    {
        if (type == Item.BulletType.StandartBullet)
        {
            coll.SendMessage("AddBulletAmmo", count, SendMessageOptions.DontRequireReceiver);
        }
        else if (type == Item.BulletType.Rocket)
        {
            coll.SendMessage("AddGrenadeAmmo", count, SendMessageOptions.DontRequireReceiver);
        }

        // Runs for any type, so a box of some other bullet type is consumed without granting ammo.
        base.AddBonusToPlayer(coll);
    }
}
