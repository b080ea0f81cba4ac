/*
 * Loads pooled prefabs from Resources and hands out instances by Resource or PathSpriteType key.
 * ResetBasePrefabs must run before resource or pathSprite: it clears Pool and loads the general
 * prefabs plus those for one environment. It registers them with Pool only in play mode; outside
 * play mode the getters Instantiate a fresh copy. The static methods fall back to a scene search
 * when singleton is unset.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;
using Pooling;

[DisallowMultipleComponent]
public class PoolSystem : BaseBehavior
{
	public static PoolSystem singleton;

	/// <summary>
	/// The first two entries of each array are passed as the second and third arguments of
	/// Pool.Register.
	/// </summary>
	public Dictionary<Resource, int[]> generalResources;

	public Dictionary<TrackEnvironment, Dictionary<Resource, int[]>> environmentBasedResources;
	public Dictionary<TrackEnvironment, Dictionary<PathSpriteType, int[]>> environmentBasedPathSprites;

	private Dictionary<Resource, GameObject> resources = new Dictionary<Resource, GameObject>();
	private Dictionary<PathSpriteType, GameObject> pathSpritePool = new Dictionary<PathSpriteType, GameObject>();

	void Awake()
	{
		base.Awake();

		singleton = this;
	}

	public static void ResetBasePrefabs(TrackEnvironment environment)
	{
		var ps = singleton;

		if (singleton == null)
		{
			ps = FindObjectOfType<PoolSystem>();
		}

		Pool.Clear();

		foreach (var pair in ps.generalResources)
		{
			var go = Resources.Load("Prefabs/Pooled/" + pair.Key) as GameObject;

			// An environment entry with the same key overwrites the general prefab, because it is
			// assigned later.
			ps.resources[pair.Key] = go;

			if (Application.isPlaying)
			{
				Pool.Register(go, pair.Value[0], pair.Value[1]);
			}
		}

		foreach (var pair in ps.environmentBasedResources[environment])
		{
			// For example, Snow with IceObstacle loads "Prefabs/Pooled/_Snow/IceObstacle".
			var go = Resources.Load("Prefabs/Pooled/_" + environment + "/" + pair.Key) as GameObject;

			ps.resources[pair.Key] = go;

			if (Application.isPlaying)
			{
				Pool.Register(go, pair.Value[0], pair.Value[1]);
			}
		}

		foreach (var pair in ps.environmentBasedPathSprites[environment])
		{
			var go = Resources.Load("Prefabs/PathSprites/_" + environment + "/" + pair.Key) as GameObject;

			ps.pathSpritePool[pair.Key] = go;

			if (Application.isPlaying)
			{
				Pool.Register(go, pair.Value[0], pair.Value[1]);
			}
		}
	}

	public static GameObject resource(Resource resource, PoolSpawnInfo info = null)
	{
		var ps = singleton;

		if (singleton == null)
		{
			ps = FindObjectOfType<PoolSystem>();
		}

		if (Application.isPlaying)
		{
			// A key not loaded by the last ResetBasePrefabs throws KeyNotFoundException.
			return Pool.Get(ps.resources[resource], info);
		}
		else
		{
			return Instantiate(ps.resources[resource]);
		}
	}

	public static PathSprite pathSprite(PathSpriteType type)
	{
		var ps = singleton;

		if (singleton == null)
		{
			ps = FindObjectOfType<PoolSystem>();
		}

		if (Application.isPlaying)
		{
			return Pool.Get(ps.pathSpritePool[type]).GetComponent<PathSprite>();
		}
		else
		{
			return Instantiate(ps.pathSpritePool[type]).GetComponent<PathSprite>();
		}
	}

	public void Release(GameObject go)
	{
		Pool.Release(go);
	}

	public void Release(GameObject go, float delay)
	{
		Pool.Release(go, delay);
	}
}
