/*
 * Tags a pooled object with its prefab key and a one-shot release callback.
 */
using System;
using UnityEngine;

public class PoolReference : MonoBehaviour
{
	public GameObject prefabReference;

	public Action willReleaseHandler = delegate()
	{
	};
}
