/*
 * Pairs a part's upgrade level with its path data. Each total adds the same upgrade level to one
 * base stat, so speed 2 at level 3 gives 5, and a missing unlocked part adds 0.
 */
using UnityEngine;

public class UnlockedPart
{
	public readonly string id;
	public int upgradeLevel;

	public UnlockedPart(string id)
	{
		this.id = id;
		upgradeLevel = 0;
	}
}

public class UnlockedPartData
{
	public readonly UnlockedPart unlockedPart;
	public readonly PartPathData partData;

	public UnlockedPartData(UnlockedPart unlockedPart, PartPathData partData)
	{
		this.unlockedPart = unlockedPart;
		this.partData = partData;
	}

	public int totalSpeed
	{
		get
		{
			return partData.stats.speed + (unlockedPart == null ? 0 : unlockedPart.upgradeLevel);
		}
	}

	public int totalArmor
	{
		get
		{
			return partData.stats.armor + (unlockedPart == null ? 0 : unlockedPart.upgradeLevel);
		}
	}

	public int totalFlip
	{
		get
		{
			return partData.stats.flip + (unlockedPart == null ? 0 : unlockedPart.upgradeLevel);
		}
	}
}
