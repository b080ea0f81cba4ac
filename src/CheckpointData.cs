/*
 * Snapshot of a run at a checkpoint, written and read through the .NET ISerializable pattern.
 * Obscured values are saved in their encrypted form and rebuilt with FromEncrypted, so the stored
 * values are the encrypted ones. The two priority pools travel as JSON strings: SetInteractivePool
 * and SetTrackPartPool convert a pool to text, GetObjectData writes that text, and the
 * deserializing constructor parses it back into the read-only pool properties.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

[System.Serializable]
public class CheckpointData : System.Runtime.Serialization.ISerializable
{
	public ObscuredInt index { get; set; }
	public ObscuredInt randomIndex { get; set; }
	public ObscuredVector2 checkpointStartPosition { get; set; }
	public ObscuredFloat checkPointTime { get; set; }
	public ObscuredInt savedMaxX { get; set; }
	public ObscuredInt coinIndex { get; set; }
	public ObscuredString seed { get; set; }
	public ObscuredInt revivesUsed { get; set; }
	/// <summary>
	/// These are get-only, so only the deserializing constructor fills them; on an instance built
	/// with the parameterless constructor they stay null.
	/// </summary>
	public PriorityPool<Interactive> interactivePool { get; }
	public PriorityPool<TrackPart> trackPartPool { get; }
	/// <summary>
	/// Written and read as a plain long array, unlike the obscured fields above.
	/// </summary>
	public long[] splitTimes;

	/// <summary>
	/// JSON text of the pools, kept so GetObjectData can write it; null until the matching Set
	/// method runs or deserialization reads it.
	/// </summary>
	private string serializedInteractivePool;
	private string serializedTrackPartPool;

	public CheckpointData()
	{
	}

	// Deserialization constructor: reads back the keys GetObjectData writes.
	CheckpointData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		index = ObscuredInt.FromEncrypted(info.GetInt32(indexKey));
		randomIndex = ObscuredInt.FromEncrypted(info.GetInt32(randomIndexKey));
		checkpointStartPosition = ObscuredVector2.FromEncrypted((ObscuredVector2.RawEncryptedVector2)info.GetValue(checkpointStartPositionKey, typeof(ObscuredVector2.RawEncryptedVector2)));
		checkPointTime = ObscuredFloat.FromEncrypted(info.GetInt32(checkpointTimeKey));
		savedMaxX = ObscuredInt.FromEncrypted(info.GetInt32(savedMaxXKey));
		coinIndex = ObscuredInt.FromEncrypted(info.GetInt32(coinIndexKey));
		seed = ObscuredString.FromEncrypted(info.GetString(seedKey));
		revivesUsed = ObscuredInt.FromEncrypted(info.GetInt32(revivesUsedKey));

		serializedInteractivePool = info.GetString(interactivePoolKey);
		serializedTrackPartPool = info.GetString(trackPartPoolKey);
		interactivePool = JsonConvert.DeserializeObject<PriorityPool<Interactive>>(serializedInteractivePool);
		trackPartPool = JsonConvert.DeserializeObject<PriorityPool<TrackPart>>(serializedTrackPartPool);

		splitTimes = (long[])info.GetValue(splitTimesKey, typeof(long[]));
	}

	/// <summary>
	/// Each key must match the one the deserializing constructor reads; renaming or dropping one
	/// breaks loading of data saved earlier.
	/// </summary>
	public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		info.AddValue(indexKey, index.GetEncrypted());
		info.AddValue(randomIndexKey, randomIndex.GetEncrypted());
		info.AddValue(checkpointStartPositionKey, checkpointStartPosition.GetEncrypted());
		info.AddValue(checkpointTimeKey, checkPointTime.GetEncrypted());
		info.AddValue(savedMaxXKey, savedMaxX.GetEncrypted());
		info.AddValue(coinIndexKey, coinIndex.GetEncrypted());
		info.AddValue(seedKey, seed.GetEncrypted());
		info.AddValue(revivesUsedKey, revivesUsed.GetEncrypted());

		info.AddValue(interactivePoolKey, serializedInteractivePool);
		info.AddValue(trackPartPoolKey, serializedTrackPartPool);

		info.AddValue(splitTimesKey, splitTimes);
	}

	/// <summary>
	/// Only the JSON text is stored; the interactivePool property is not changed.
	/// </summary>
	public void SetInteractivePool(PriorityPool<Interactive> interactivePool)
	{
		serializedInteractivePool = JsonConvert.SerializeObject(interactivePool);
	}

	public void SetTrackPartPool(PriorityPool<TrackPart> trackPartPool)
	{
		serializedTrackPartPool = JsonConvert.SerializeObject(trackPartPool);
	}

	/// <summary>
	/// Key names shared by GetObjectData and the deserializing constructor.
	/// </summary>
	const string indexKey = "index";
	const string randomIndexKey = "randomIndex";
	const string checkpointStartPositionKey = "checkpointStartPosition";
	const string checkpointTimeKey = "checkPointTime";
	const string savedMaxXKey = "savedMaxX";
	const string coinIndexKey = "coinIndex";
	const string seedKey = "seed";
	const string revivesUsedKey = "revivesUsed";
	const string interactivePoolKey = "interactivePool";
	const string trackPartPoolKey = "trackPartPool";
	const string splitTimesKey = "splitTimes";
}
