/*
 * Releases its object to the pool after delay seconds on each enable except the first.
 */
using UnityEngine;

public class PoolRelease : MonoBehaviour
{
	private void OnEnable()
	{
		if (this.firstEnable)
		{
			this.firstEnable = false;
			return;
		}
		PoolSystem.singleton.Release(base.gameObject, this.delay);
	}

	public float delay = 2f;

	private bool firstEnable = true;
}
