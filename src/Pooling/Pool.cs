/*
 * Object pooling keyed by prefab. Register builds a GameObjectPool that makes inactive copies
 * under a holder inside a shared PoolSystem object. Get pops a copy, marks it in use, places it
 * and activates it, growing by growStepSize when the stack is empty. Release finds the pool
 * through the object's PoolReference, runs its callback, then deactivates, detaches and stacks it.
 * Delayed releases run as coroutines on Game.singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pooling
{
	public class Pool
	{
		public static void Clear()
		{
			Pool.sets.Clear();
			// Pooled GameObjects are not destroyed here; only the registry is emptied.
			Pool.sets = new Dictionary<GameObject, Pool.GameObjectPool>();
		}

		public static GameObject Register(GameObject prefab, int initialSize, int growStepSize)
		{
			Pool.GameObjectPool gameObjectPool = new Pool.GameObjectPool(prefab, initialSize, growStepSize);
			// Dictionary.Add throws ArgumentException on a second registration of the same prefab.
			Pool.sets.Add(prefab, gameObjectPool);
			return gameObjectPool.prefab;
		}

		public static void Grow(GameObject prefab, int numberOfObjects)
		{
			Pool.sets[prefab].GrowPool(numberOfObjects);
		}

		public static GameObject Get(GameObject prefab)
		{
			return Pool.Get(prefab, null);
		}

		public static GameObject Get(GameObject prefab, PoolSpawnInfo info)
		{
			// An unregistered prefab throws KeyNotFoundException.
			return Pool.sets[prefab].Get(info);
		}

		public static void Release(GameObject obj)
		{
			// GrowPool sets this key on every copy, so only pool-made objects resolve to a pool.
			Pool.GameObjectPool gameObjectPool = Pool.sets[obj.GetComponent<PoolReference>().prefabReference];
			gameObjectPool.Release(obj);
		}

		public static void Release(GameObject obj, float delay)
		{
			Pool.GameObjectPool gameObjectPool = Pool.sets[obj.GetComponent<PoolReference>().prefabReference];
			gameObjectPool.Release(obj, delay);
		}

		public static void ReleaseAll(GameObject prefab)
		{
			Pool.GameObjectPool gameObjectPool = Pool.sets[prefab];
			gameObjectPool.ReleaseAll();
		}

		public static void ReleaseAll()
		{
			// Iterating the keys works because ReleaseAll changes each pool's own collections, not
			// this dictionary.
			foreach (GameObject key in Pool.sets.Keys)
			{
				Pool.sets[key].ReleaseAll();
			}
		}

		public static bool IsManagedByPool(GameObject obj)
		{
			foreach (Pool.GameObjectPool gameObjectPool in Pool.sets.Values)
			{
				if (gameObjectPool.Contains(obj))
				{
					return true;
				}
			}
			return false;
		}

		private static Dictionary<GameObject, Pool.GameObjectPool> sets = new Dictionary<GameObject, Pool.GameObjectPool>();

		public class GameObjectPool
		{
			public GameObjectPool(GameObject prefab, int initialSize, int growStepSize)
			{
				this.growStepSize = growStepSize;
				this.prefab = prefab;
				// A prefab without a PoolReference throws here.
				this.prefab.GetComponent<PoolReference>().prefabReference = prefab;
				// All pools share one PoolSystem root, found by name or created on first use.
				GameObject poolSystem = GameObject.Find("PoolSystem");
				if (poolSystem == null)
				{
					poolSystem = new GameObject("PoolSystem");
				}
				this.parent = new GameObject(prefab.name).transform;
				this.parent.SetParent(poolSystem.transform);
				if (!prefab)
				{
					Debug.LogError("ERROR! Could not load " + prefab.name + ".");
				}
				this.GrowPool(initialSize);
			}

			public void GrowPool()
			{
				this.GrowPool(this.growStepSize);
			}

			public void GrowPool(int numberOfObjects)
			{
				// A zero or negative count adds nothing.
				while (numberOfObjects > 0)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.prefab);
					gameObject.GetComponent<PoolReference>().prefabReference = this.prefab;
					gameObject.transform.SetParent(this.parent);
					gameObject.SetActive(false);
					this.available.Push(gameObject);
					numberOfObjects--;
				}
			}

			public GameObject Get(PoolSpawnInfo info = null)
			{
				GameObject gameObject = null;
				// The stack grows by growStepSize. With a step of 0, nothing is added and Pop
				// throws InvalidOperationException.
				if (this.available.Count < 1)
				{
					this.GrowPool();
				}
				gameObject = this.available.Pop();
				this.inUse.Add(gameObject);
				if (info != null)
				{
					if (info.parent)
					{
						// Position and rotation below are world-space, so reparenting first still
						// leaves the object on the given pose.
						gameObject.transform.parent = info.transform;
					}
					if (info.hasPosition)
					{
						gameObject.transform.position = info.position;
					}
					if (info.hasRotation)
					{
						gameObject.transform.rotation = info.rotation;
					}
				}
				if (gameObject == null)
				{
					Debug.LogError("Object " + this.prefab.name + " is destroyed but still in pool");
				}
				// Activating last means OnEnable handlers, such as BulletControl's, already see
				// the final pose.
				gameObject.SetActive(true);
				return gameObject;
			}

			public void Release(GameObject obj, float delay)
			{
				// If Game.singleton is disabled or destroyed before the delay ends, the coroutine
				// stops and the release never happens.
				Game.singleton.StartCoroutine(this.ReleaseDelayed(obj, delay));
			}

			public void ReleaseAll()
			{
				// Release removes from inUse, and a HashSet cannot change while it is being
				// enumerated, so a copy is iterated instead.
				List<GameObject> list = new List<GameObject>();
				foreach (GameObject item in this.inUse)
				{
					list.Add(item);
				}
				foreach (GameObject obj in list)
				{
					this.Release(obj);
				}
			}

			private IEnumerator ReleaseDelayed(GameObject obj, float delay)
			{
				// WaitForSeconds uses scaled time, so 0.5 s at timeScale 0.5 takes 1 real second.
				yield return new WaitForSeconds(delay);
				this.Release(obj);
				yield break;
			}

			public void Release(GameObject obj)
			{
				if (!this.inUse.Contains(obj) && !this.available.Contains(obj))
				{
					Debug.LogError(string.Concat(new object[]
					{
						"Gameobject ",
						obj,
						" is NOT managed by this (",
						this.prefab.name,
						") Pool! Invalid Release call."
					}));
					return;
				}
				// An object already back in the pool is not pushed again, so no two Gets hand it out.
				if (!this.inUse.Contains(obj))
				{
					return;
				}
				PoolReference poolReference = obj.GetComponent<PoolReference>();
				// Runs once, then is replaced with an empty callback so the next use starts clean.
				poolReference.willReleaseHandler();
				poolReference.willReleaseHandler = delegate()
				{
				};
				this.inUse.Remove(obj);
				if (obj != null)
				{
					obj.SetActive(false);
					// Released copies go to the scene root, not back under the pool's holder.
					obj.transform.SetParent(null);
				}
				this.available.Push(obj);
			}

			public bool Contains(GameObject obj)
			{
				return this.available.Contains(obj) || this.inUse.Contains(obj);
			}

			public GameObject prefab;

			/// <summary>
			/// The stack hands out the most recently released copy first.
			/// </summary>
			private Stack<GameObject> available = new Stack<GameObject>();

			private HashSet<GameObject> inUse = new HashSet<GameObject>();

			private int growStepSize;

			public Transform parent;
		}
	}
}
