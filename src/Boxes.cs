/*
 * A breakable container, or a loot drop attached to a zombie, that spawns items when it dies.
 * Without a ZombieMover it tracks its own health and breaks when damage drains it. With one, it
 * breaks only if the zombie's health is already at or below zero when a hit arrives. Die spawns an
 * effect, then either a fixed prefab or a random drop limited by the level's
 * ZombieBoxesBonusLimit, and deactivates the object only when no zombie is attached.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// chance is the width of this item's slice on the 0 to 100 roll in Die.
/// </summary>
[System.Serializable]
public class ItemMass
{
    public GameObject item;
    public float chance;
}

public class Boxes : MonoBehaviour
{
    public int health = 1;
    public GameObject itemPrefab;
    public GameObject effectPrefab;
    public bool isRanom;
    public ItemMass[] itemsMass;
    [HideInInspector]
    public ZombieMover zombie;

    public void Start()
    {
        zombie = GetComponent<ZombieMover>();
    }

    public void SetDamage(Dictionary<string, object> data)
    {
        if (zombie == null)
        {
            // Damage is multiplied by 100, so with the default health of 1 any hit of 1 or more
            // breaks the box.
            health -= (int)data["Damage"]*100;
            if (health <= 0)
            {
                Die();
            }
        }
        else
        {
            if(zombie.health <= 0)
                Die();
        }
    }

    void Die()
    {

          if (effectPrefab != null) {
              LevelController.Instance.PoolInstantiateEffect(effectPrefab, transform.position, 2f);
          }
        if (!isRanom)
        {
            if (itemPrefab != null)
            {
                Instantiate(itemPrefab, transform.position, Quaternion.identity);
            }

            if (zombie == null)
            {
                gameObject.SetActive(false);
            }
        }
        else if (isRanom)
        {
			// Random drops stop once the level has produced 50, but the object is still
			// deactivated below.
			if (LevelController.Instance.ZombieBoxesBonusLimit < 50) 
			{
                if (LevelController.Instance.gameMode == GameMode.LootBox) {
                    // In loot box mode a roll of 0 to 19 out of 0 to 99, a 20 percent chance,
                    // spawns the level's loot box instead of an itemsMass entry.
                    if(UnityEngine.Random.Range(0, 100) < 20)
                    {
                        LevelController.Instance.ZombieBoxesBonusLimit++;
                        Instantiate(LevelController.Instance.lootBoxPrefab, transform.position, Quaternion.identity);
                    } 
                }
                else
                {
                    float rand = UnityEngine.Random.Range(0f, 100f);

                    float randTotal = 0f;

                    for (int i = 0; i < itemsMass.Length; i++)
                    {
                        // Slices are laid end to end: with chances 30 and 50, a roll of 45 falls
                        // in the second slice [30,80), and a roll at or above the total spawns
                        // nothing.
                        if (randTotal <= rand && rand < randTotal + itemsMass[i].chance)
                        {
                            // An entry with no item still uses up the roll and does not count
                            // toward the limit.
                            if (itemsMass[i].item != null)
                            {
                                LevelController.Instance.ZombieBoxesBonusLimit++;
                                Instantiate(itemsMass[i].item, transform.position, Quaternion.identity);
                            }

                            if (zombie == null)
                            {
                                gameObject.SetActive(false);
                            }

                            // Returns because the object has already been handled; a roll that
                            // misses every slice falls through to the deactivation after the loop.
                            return;
                        }

                        randTotal += itemsMass[i].chance;
                    }
                }
			}

			if (zombie == null) {
				gameObject.SetActive (false);
			}
           

        }
    }
}
