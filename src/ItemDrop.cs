/*
 * A pickup in the level that registers with the player's target arrow and hands its contents over
 * on contact. Start forces count to one for non-stackable items and for drop types other than
 * money, gems and bullets. On contact, quest items are collected at once and regular items go into
 * the level inventory. Money, gems and bullets are added to an ObscuredPrefs counter. Each
 * successful pickup plays a sound, deactivates the root object and posts a notification.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemDrop : MonoBehaviour
{
    public AudioClip sndPickup;

    public ItemDropType dropItem;
    public GameObject itemPrefab;
    public int count;

    [HideInInspector] public Item item;
    [HideInInspector] public Transform _selfTrans;


    private ArrowToTarget arrow;

    void Start()
    {
        if (arrow == null)
        {
            arrow = PlayerClass.instance.arrowToTarget;
        }
        // Guards against listing the same drop twice on the arrow.
        if (!arrow.items.Contains(this))
        {
            arrow.items.Add(this);
        }
        _selfTrans = transform;

        if (dropItem == ItemDropType.Item && itemPrefab != null)
        {
            item = itemPrefab.GetComponent<Item>();

            // Non-stackable categories always drop a single unit, whatever count was set.
            if (item != null && !GlobalManager.IsStackableCategory(item.category))
            {
                count = 1;
            }
        }
        else if (dropItem != ItemDropType.Money && dropItem != ItemDropType.Gem && dropItem != ItemDropType.Bullet)
        {
            count = 1;
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag != "Player")
        {
            return;
        }

        if (item != null)
        {
            // A quest item is collected without going through the inventory, and the method
            // returns before the arrow list is updated.
            if (item.category == Category.Quest && dropItem == ItemDropType.Item)
            {
                if (count == 0)
                {
                    count = 1;
                }
                DestroyItem();
                return;
            }
        }

        if (dropItem == ItemDropType.Item)
        {
            // When the inventory refuses, a full-inventory message appears and the drop stays in
            // place and on the arrow list, so the player can try again.
            if(!LevelController.Instance.inventory.AddItem(item, count))
            {
                LevelController.Instance.smd.SetText(Localization.Get("full_inventory"));
                return;
            }
            DestroyItem();
        }
        else if (dropItem == ItemDropType.Money || dropItem == ItemDropType.Gem || dropItem == ItemDropType.Bullet)
        {
            AddTokenOrGem();
        }

        if (arrow.items.Contains(this))
        {
            arrow.items.Remove(this);
        }
    }


    private void AddTokenOrGem()
    {
        // The counter key is the enum name, e.g. Money, and the stored value grows by count.
        ObscuredPrefs.SetInt(dropItem.ToString(), ObscuredPrefs.GetInt(dropItem.ToString()) + count);
        ObscuredPrefs.Save();

        if (dropItem == ItemDropType.Bullet)
        {
            PlayerClass.instance.GetPlayerShoot().SetBullet(0);
        }

        DestroyItem();
    }

    void DestroyItem()
    {
        GameManager.Instance.PlaySound(PlayerClass.instance.GetAudioSource(), sndPickup);
        // Deactivates the root of the hierarchy, not just this object, so any parents of the drop
        // disappear with it.
        transform.root.gameObject.SetActive(false);
        NotificationCenter.postNotification("Подобрали предмет", this);
    }

}
