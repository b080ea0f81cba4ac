/*
 * Coin pickup used both for coins placed on a generated track and for coins thrown out by a
 * CoinExplosion. Each enable chooses the banana sprite or the coin animation and switches physics
 * off. When a car that can pick up coins touches it, CoinPickup runs, the coin is removed from its
 * parent track or explosion, and it is returned to the pool.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
	public Animator animator;

    public Rigidbody2D body;
    public CircleCollider2D physicsCollider;

    public int index;

    void OnEnable()
	{
		if (UserData.SecretBananaMode == true) {
			animator.enabled = false;
			GetComponent<SpriteRenderer> ().sprite = ResourceSystem.singleton.banana;
		} else {
			animator.enabled = true;
			// A random normalized start time keeps neighbouring coins from spinning in step.
			animator.Play ("Coin", -1, UnityEngine.Random.Range (0f, 1f));
		}

        EnablePhysics(false);
	}

    void OnTriggerEnter2D(Collider2D collider)
	{
		CarControl carControl = collider.gameObject.GetComponentInParent<CarControl> ();

		if (carControl == null)
			return;

		if (carControl.canPickupCoins) {
			GeneratedTrack track = GetComponentInParent<GeneratedTrack>();
			if (track != null)
			{
				carControl.CoinPickup();
				if (Game.singleton != null && !Game.singleton.tutorial) {
					// The index tells the track generator which placed coin was taken; this is
					// skipped in the tutorial.
					Game.singleton.gameTrackGen.CollectCoin (index);
				}
				track.RemovePooledObject (gameObject);
				PoolSystem.singleton.Release (gameObject);
			}

            CoinExplosion coinExplosion = GetComponentInParent<CoinExplosion>();
            if (coinExplosion != null)
            {
                carControl.CoinPickup();
                coinExplosion.RemoveCoin(this);
                PoolSystem.singleton.Release(gameObject);
            }
		}
	}

    public void EnablePhysics(bool enable)
    {
        // Clearing both velocities stops a reused pooled coin from carrying motion from its last
        // use; gravity and the physics collider then switch on or off together.
        body.velocity = Vector2.zero;
        body.angularVelocity = 0f;

        body.gravityScale = enable ? 1 : 0;

        if (physicsCollider.enabled != enable)
        {
            physicsCollider.enabled = enable;
        }
    }
}
