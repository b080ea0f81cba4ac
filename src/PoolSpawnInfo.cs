/*
 * Optional placement for an object taken from the pool. It can hold a position, a rotation or
 * both, each with a flag telling Get whether to apply it. It can also hold a transform whose pose
 * is copied when the info is built.
 */
using UnityEngine;

public class PoolSpawnInfo
{
	public PoolSpawnInfo(Vector3 position)
	{
		this.position = position;
		this.hasPosition = true;
	}

	public PoolSpawnInfo(Quaternion rotation)
	{
		this.rotation = rotation;
		this.hasRotation = true;
	}

	public PoolSpawnInfo(Vector3 position, Quaternion rotation)
	{
		this.position = position;
		this.hasPosition = true;
		this.rotation = rotation;
		this.hasRotation = true;
	}

	public PoolSpawnInfo(Transform transform)
	{
		this.transform = transform;
		this.position = transform.position;
		this.hasPosition = true;
		this.rotation = transform.rotation;
		this.hasRotation = true;
	}

	/// <summary>
	/// With parent true, Get reparents the object under transform before placing it. The
	/// one-argument transform form only copies the pose.
	/// </summary>
	public PoolSpawnInfo(Transform transform, bool parent)
	{
		this.transform = transform;
		this.parent = parent;
		this.position = transform.position;
		this.hasPosition = true;
		this.rotation = transform.rotation;
		this.hasRotation = true;
	}

	public Vector3 position;

	public Quaternion rotation;

	public Transform transform;

	public bool hasPosition;

	public bool hasRotation;

	public bool parent;
}
