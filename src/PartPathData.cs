/*
 * Describes one car part: id, prefab and image paths, part type, rarity (Common by default) and
 * optional stats.
 */
using System.IO;

public class PartPathData
{
	public PartPathData()
	{
	}

	public PartPathData(string prefabPath, string imagePath, string id, PartType type, Rarity rarity = Rarity.Common, CarStats stats = null)
	{
		this.prefabPath = prefabPath;
		this.imagePath = imagePath;
		this.id = id;
		this.type = type;
		this.rarity = rarity;
		this.stats = stats;
	}

	public string filename
	{
		get
		{
			// The path "Parts/Wheels/Big.prefab" gives "Big.prefab", extension kept.
			return Path.GetFileName(this.prefabPath);
		}
	}

	public string id;

	public string prefabPath;

	public string imagePath;

	public PartType type;

	public CarStats stats;

	public Rarity rarity;
}
