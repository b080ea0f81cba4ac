/*
 * Holds a burst of pooled coins flung out from one point. From the second enable onward it
 * schedules Release after 10 seconds, which returns every coin still tracked and then itself to
 * the pool; coins picked up earlier call RemoveCoin so they are not released twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinExplosion : MonoBehaviour
{
	private bool first = true;

	private List<Collectable> coins = new List<Collectable>();

	void OnEnable()
	{
		if (first) {
			first = false;
			return;
		}
		Invoke ("Release", 10f);
	}

	private void Release()
	{
		foreach (Collectable coin in coins) {
			PoolSystem.singleton.Release (coin.gameObject);
		}
		coins.Clear ();

		PoolSystem.singleton.Release (gameObject);
	}

	public void RemoveCoin(Collectable coin)
	{
		if (coins.Contains (coin))
			coins.Remove (coin);
	}

	public void SpawnCoins(int numberOfCoins, Vector2 direction)
	{
		for (; numberOfCoins > 0; numberOfCoins--) {
			Collectable coin = PoolSystem.resource (Resource.Coin, new PoolSpawnInfo (transform, true)).GetComponent<Collectable> ();
			coin.transform.rotation = Quaternion.identity;
			coin.EnablePhysics (true);
			coins.Add (coin);

			// direction.y keeps growing across iterations. Starting from (1, 0), the first impulse
			// is about (2, 0.6) and the second about (2, 1.2), so later coins fly steeper.
			direction.y += UnityEngine.Random.Range(0.2f, 0.4f);

			coin.body.AddForce (direction * 2, ForceMode2D.Impulse);
		}
	}
}
