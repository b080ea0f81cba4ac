/*
 * A rock that breaks when a car marked to break rocks enters its trigger. It hides its sprite and
 * collider, plays effects, and hands its parent back to the pool after a delay. OnEnable resets it
 * for reuse.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {
    public Collider2D actualCollider;
    public AudioSource audioSource;
    public SpriteRenderer spriteRenderer;

    private bool broken;

    private void OnTriggerEnter2D(Collider2D coll) {
        CarControl car = coll.gameObject.GetComponentInParent<CarControl>();
        if (car == null) return;

        if (car.breaksRock) {
            Break();

            if (!car.isCPU) SplashLabel.SplashText(Localisation.StringForKey(LocaleKey.SplashLabelBreaksRock), false);
        }
    }

    public void Break() {
        // The flag makes any further calls during the half-second release delay do nothing.
        if (broken) return;

        broken = true;

        spriteRenderer.enabled = false;
        actualCollider.enabled = false;

        audioSource.PlayOneShot(ResourceSystem.singleton.RockBreakClip);

        Shakr.Shake(0.05f, 0.1f, 5.0f, 0.2f);

		PoolSystem.resource(Resource.RockBreaking, new PoolSpawnInfo(transform.position));

        gameObject.GetComponentInParent<GeneratedTrack>().RemovePooledObject(transform.parent.gameObject);

        PoolSystem.singleton.Release(transform.parent.gameObject, 0.5f);
    }

	void OnEnable () {
		actualCollider.enabled = true;
        broken = false;
        spriteRenderer.enabled = true;
	}
}
