/*
 * Places one impact particle at the first collision contact, with its up axis turned along the
 * contact normal.
 */
using UnityEngine;

public class BulletImpact : MonoBehaviour
{
	public void Show(Collision2D collision)
	{
		base.transform.position = collision.contacts[0].point;
		base.transform.rotation = Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal);
		this.particles.Emit(1);
	}

	public ParticleSystem particles;
}
