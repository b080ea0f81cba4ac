/*
 * Maps trophies to XP and coin rewards, with gold worth twice silver and silver twice bronze. It
 * pairs ten trophy-count thresholds with ten car parts by index. Unlocking grants every part whose
 * threshold the user's total has reached, so calling it again simply unlocks those parts again.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public static class TrophyExtensions 
{
	public static int XPReward(this Trophy trophy)
	{
		switch (trophy)
		{
			case Trophy.Bronze: return 50;
			case Trophy.Silver: return 100;
			case Trophy.Gold: return 200;
			default: return 0;
		}
	}
	public static int CoinsReward(this Trophy trophy)
	{
		switch (trophy)
		{
			case Trophy.Bronze: return 100;
			case Trophy.Silver: return 200;
			case Trophy.Gold: return 400;
			default: return 0;
		}
	}
}

public class TrophyUnlocks
{
	static public readonly List<int> trophyLevels = new List<int>() 
	{ 2, 5, 9, 14, 19, 24, 29, 34, 39, 44 
		};

	static public readonly List<PartPathData> trophyLevelRewards = new List<PartPathData>()
	{ 
		Parts.Middle.Throne,
		Parts.Wheel.HoverPad,
		Parts.Front.Unicorn,
		Parts.Back.Copter,
		Parts.Middle.Ufo,
		Parts.Front.Drill,
		Parts.Back.Furnace,
		Parts.Wheel.FlamingWheels,
		Parts.Back.Turret,
		Parts.Middle.Tank,
	};

	/// <summary>
	/// Indexed from 1: level 1 gives the first part, and 0 or anything above 10 throws.
	/// </summary>
	public static PartPathData RewardForLevel(int i)
	{
		return trophyLevelRewards[i-1];
	}

    public static void UnlockTrophies()
    {
        for (int i = 0; i < trophyLevels.Count; i++)
        {
            var level = trophyLevels[i];

			var reward = trophyLevelRewards[i];
			
			if (UserData.TotalTrophies >= level) //achieved
			{
				Unlocked.UnlockPart(reward);
			}
        }
    }

	/// <summary>
	/// Returns the first threshold strictly above the given count. For example, 5 trophies returns
	/// 9, and 44 or more returns -1.
	/// </summary>
	public static int TrophiesRequiredForCurrentLevel(int fromTrophies)
	{
		for (int i = 0; i < trophyLevels.Count; i++)
		{
			var levelTrophyQuantity = trophyLevels[i];

			if (levelTrophyQuantity > fromTrophies)
			{
				return levelTrophyQuantity;
			}
		}

		return -1;
	}
}
