/*
 * Pushes an enemy bike forward with physics forces on every step. Once the player's car touches
 * its trigger, it chases that car, switching between a random strong engine and a weak 10
 * depending on how far ahead the target is, and makes random impulse jumps.
 */
using UnityEngine;

public class BikerEnemy : MonoBehaviour
{
	public Rigidbody2D bike;
	public float engine;
	public bool aggro;

	public ParticleSystem smoke;
	public ParticleSystem boost;

	public float padding;

	private Transform target;
	private float engineSTR;
	private int airJumps;
	private int jumpRNG;

	public Transform groundCheck;
	public LayerMask groundLayer;
	public bool grounded;

	void Awake()
	{
		// Setting the centre of mass half a unit below the body's origin makes the bike harder to
		// tip over.
		bike.centerOfMass = new Vector2 (0f, -0.5f);
	}

	void FixedUpdate ()
	{
		bike.AddRelativeForce (new Vector2 (0.05f, -0.05f) * engine);
		bike.AddForce (new Vector2 (1f, 0f) * engine);

		grounded = Physics2D.OverlapArea ((Vector2)transform.position, (Vector2)groundCheck.position, groundLayer);

		if (aggro && grounded) {
			smoke.SetEmissionRate (10f);
			// Example: with padding 3, target at x 20 and bike at x 15, 20 > 18, so the full
			// engineSTR applies; with the bike at x 18 the engine drops to 10.
			if (target.position.x > transform.position.x + padding)
				engine = engineSTR;
			else
				engine = 10f;
			
			if (grounded)
				airJumps = 0;
		}
		if (aggro) {
			jumpRNG = UnityEngine.Random.Range (0, 100);
			// Roughly a 1-in-100 chance per physics step; airJumps caps it at two jumps before the bike
			// lands again.
			if (jumpRNG > 98 && airJumps < 2) {
				airJumps++;
				bike.AddForce (new Vector2 (0.1f, UnityEngine.Random.Range (2.5f, 4f)), ForceMode2D.Impulse);
				boost.Emit (1);
			}
		}
	}

	/// <summary>
	/// Stores the chase target, picks a strength between 22 and 27, and wakes the body. It does not
	/// set aggro, so OnTriggerEnter2D sets that flag before calling it.
	/// </summary>
	public void Aggro(Transform followTarget)
	{
		target = followTarget;
		engineSTR = UnityEngine.Random.Range (22f, 27f);
		bike.WakeUp();
	}


	void OnTriggerEnter2D(Collider2D collider)
	{
		if (aggro)
			return;

		CarControl carControl = collider.gameObject.GetComponentInParent<CarControl> ();
		Transform hit = collider.gameObject.transform;

		if (carControl != null && carControl.isPlayer && !aggro) {
			aggro = true;
			Aggro (hit);
		}

	}
}
