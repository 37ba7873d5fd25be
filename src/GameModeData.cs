/*
 * Describes one game mode with its money and gem rewards, icon and player level, attached as
 * components under the level controller. The static helpers search that hierarchy to pick modes at
 * random or to find one by type.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameModeData : MonoBehaviour {

	public GameMode	mode;
	public ObscuredInt moneyReward = 0;
	public ObscuredInt gemReward = 0;
	public Sprite		icon;
	public int			playerLevel;

	/// <summary>
	/// Fills modes[0] to modes[2] with three different entries drawn at random. Each pick is
	/// removed from the pool, so no mode repeats. The level controller needs at least three such
	/// children, and modes must hold at least three entries.
	/// </summary>
	public static void FillGameModes(GameModeData[] modes)
	{
		List<GameModeData>	allModes = new List<GameModeData>();

		GameModeData[] dataArray = LevelController.Instance.GetComponentsInChildren<GameModeData>();

		for(int i = 0; i < dataArray.Length; i++)
		{
			allModes.Add(dataArray[i]);
		}

		// Random.Range with ints excludes the upper bound, so the index is always valid for the
		// current pool.
		int	randomIndex	= Random.Range(0,allModes.Count);
		int arrayIndex	= 0;


		modes[arrayIndex] = allModes[randomIndex];
		allModes.RemoveAt(randomIndex);
		arrayIndex++;


		randomIndex	= Random.Range(0, allModes.Count);
		modes[arrayIndex] = allModes[randomIndex];
		allModes.RemoveAt(randomIndex);
		arrayIndex++;



		randomIndex	= Random.Range(0, allModes.Count);
		modes[arrayIndex] = allModes[randomIndex];
		allModes.RemoveAt(randomIndex);
		
	}

	public static GameModeData GetGameModeByType(GameMode type)
	{
		// Returns the first match in hierarchy order, or null when none matches.
		GameModeData[] dataArray = LevelController.Instance.GetComponentsInChildren<GameModeData>();
		
		for(int i = 0; i < dataArray.Length; i++)
		{
			if(dataArray[i].mode == type)
			{
				return dataArray[i];
			}
		}
		
		return null;
	}

}
