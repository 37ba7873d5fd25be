/*
 * Rolls a loot-box prize: one roll in 100 returns a uniformly chosen data entry, the rest an empty
 * string.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LootBox : MonoBehaviour 
{

	public ObscuredString[] data;
	private ObscuredInt chance = 1;

	public ObscuredString GetRandomItem()
	{
		if (Random.Range(0, 100) < chance)
		{
			return data[ Random.Range(0, data.Length) ];
		}

		return string.Empty;
	}
}
