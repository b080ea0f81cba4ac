/*
 * Drives one pooled projectile. It flies along its own right axis at speed and damages the car or
 * combat target it hits. It goes back to the pool on a hit or after 5 seconds, and waits there
 * hidden and without physics.
 */
using System;
using UnityEngine;

public class BulletControl : MonoBehaviour
{
	private void OnDisable()
	{
		// Drops the pending timeout so that a reused bullet does not carry it over.
		base.CancelInvoke();
	}

	private void OnEnable()
	{
		base.Invoke("Remove", 5f);
		this.willBeRemoved = false;
		this.spriteRenderer.enabled = true;
		this.body.simulated = true;
	}

	private void FixedUpdate()
	{
		this.body.velocity = this.speed * base.transform.right;
	}

	private void Remove()
	{
		this.spriteRenderer.enabled = false;
		this.body.simulated = false;
		// Both the timeout and a hit can call Remove, and this flag keeps it to one release. The
		// delay is trail.time × 5, so a 0.3 s trail gives 1.5 s.
		if (!this.willBeRemoved)
		{
			this.willBeRemoved = true;
			if (this.trail != null)
			{
				PoolSystem.singleton.Release(base.gameObject, this.trail.time * 5f);
			}
			else
			{
				PoolSystem.singleton.Release(base.gameObject, 0.5f);
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (this.willBeRemoved)
		{
			return;
		}
		if (R.Layer.CarMask.IsInLayerMask(other.gameObject))
		{
			CarControl car = other.gameObject.GetComponentInParent<CarControl>();
			car.combatTarget.Damage(this.damage, DamageSource.Bullet);
			if (car.combatTarget.crashed && car.isCPU)
			{
				Game.battleSystem.Kill(car);
			}
		}
		else if (R.Layer.CombatTargetColliderMask.IsInLayerMask(other.gameObject))
		{
			CombatTarget target = other.gameObject.GetComponentInParent<CombatTarget>();
			target.Damage(this.damage, DamageSource.Bullet);
		}
		else
		{
			this.OnImpact(other.gameObject);
			ResourceSystem.singleton.bulletImpact.Show(other);
		}
		this.Remove();
	}

	public virtual void OnImpact(GameObject other)
	{
	}

	[NonSerialized]
	public float speed;

	[NonSerialized]
	public int damage;

	public Resource projectile;

	[NonSerialized]
	public bool willBeRemoved;

	public Rigidbody2D body;

	public SpriteRenderer spriteRenderer;

	public TrailRenderer trail;
}
