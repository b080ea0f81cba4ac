/*
 * Aims and fires one gun from fields that other code sets. Each frame, a pending fireLocation
 * turns gunAnchor toward it once. Then fireInput fires once the cooldown of 1/bulletsPerSecond has
 * passed. Repress guns fire once per press and rearm when fireInput goes false. Fire plays
 * effects, spawns a pooled bullet that ignores the gun's own colliders, and ends with the OnFired
 * hook. The virtual steps let subclasses change them.
 */
using System;
using UnityEngine;

public class GunControl : MonoBehaviour
{
	private void Start()
	{
		// Backdates lastFireTime by one cooldown so the cooldown is already spent; at 10 shots per
		// second it sits 0.1 s in the past.
		this.lastFireTime = Time.time - 1f / this.gunSettings.bulletsPerSecond;
	}

	private void Update()
	{
		if (this.locationSet)
		{
			// A target straight above the anchor gives atan2(1, 0) = 90°, which turns the anchor's
			// right axis upward. Bullets fly along that axis.
			this.vectorToTarget = this.fireLocation - (Vector2)this.gunAnchor.transform.position;
			this.angle = Mathf.Atan2(this.vectorToTarget.y, this.vectorToTarget.x) * Mathf.Rad2Deg;
			this.gunAnchor.transform.rotation = Quaternion.AngleAxis(this.angle, Vector3.forward);
			this.locationSet = false;
		}
		// canRepressAsFastAsYouWant skips the cooldown, so only how fast fireInput toggles limits
		// the rate.
		if (this.fireInput && (Time.time - this.lastFireTime > 1f / this.gunSettings.bulletsPerSecond || this.gunSettings.canRepressAsFastAsYouWant))
		{
			if (this.gunSettings.requiresRepress && !this.waitingForRelease)
			{
				this.waitingForRelease = true;
				this.Fire();
			}
			if (!this.gunSettings.requiresRepress)
			{
				this.Fire();
			}
		}
		if (!this.fireInput)
		{
			this.waitingForRelease = false;
		}
	}

	public void SetGunSettings(GunSettings settings)
	{
		this.gunSettings = settings;
		// That combination would fire on every frame that fireInput is true, so it throws. The
		// settings are stored before the check.
		if (this.gunSettings.canRepressAsFastAsYouWant && !this.gunSettings.requiresRepress)
		{
			throw new Exception("Do not use canRepressAsFastAsYouWant without requiresRepress!!");
		}
	}

	public virtual void ShowMuzzleFlash()
	{
		GameObject muzzleFlash = PoolSystem.resource(Resource.MuzzleFlash, null);
		muzzleFlash.transform.SetParent(this.gunGraphic.transform);
		muzzleFlash.transform.localRotation = Quaternion.identity;
		muzzleFlash.transform.localScale = Vector3.one;
		muzzleFlash.transform.position = this.bulletSpawnPoint.transform.position;
	}

	public virtual void SpawnBullet()
	{
		// The bullet takes the spawn point's pose, so its right axis matches the barrel.
		BulletControl bullet = PoolSystem.resource(this.gunSettings.projectile, new PoolSpawnInfo(this.bulletSpawnPoint.transform)).GetComponent<BulletControl>();
		Collider2D bulletCollider = bullet.GetComponent<Collider2D>();
		foreach (Collider2D otherCollider in this.colliders)
		{
			Physics2D.IgnoreCollision(bulletCollider, otherCollider, true);
		}
		// Get has already activated the bullet, but speed is read only in FixedUpdate, so these
		// values are set before it moves.
		bullet.damage = this.gunSettings.damagePerBullet;
		bullet.speed = this.gunSettings.bulletSpeed;
	}

	public virtual void ShowRecoil()
	{
		// Below timeScale 1, the kick is 0.2 units over 0.03 s each way. At 1 it is 0.1 units over
		// 0.1 s. Other scales get no kick.
		if (Time.timeScale < 1f)
		{
			LeanTween.cancel(this.gunGraphic);
			this.gunGraphic.transform.localPosition = Vector3.zero;
			LeanTween.moveLocalX(this.gunGraphic, -0.2f, 0.03f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.moveLocalX(this.gunGraphic, 0f, 0.03f).setEase(LeanTweenType.easeInQuad).setDelay(0.03f);
		}
		if (Time.timeScale == 1f)
		{
			LeanTween.cancel(this.gunGraphic);
			this.gunGraphic.transform.localPosition = Vector3.zero;
			LeanTween.moveLocalX(this.gunGraphic, -0.1f, 0.1f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.moveLocalX(this.gunGraphic, 0f, 0.1f).setEase(LeanTweenType.easeInQuad).setDelay(0.1f);
		}
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
	}

	public virtual void OnFired()
	{
	}

	private void Fire()
	{
		this.shellCasingLauncher.Emit(1);
		this.audioSource.PlayOneShot(ResourceSystem.singleton.gunShotClip);
		this.lastFireTime = Time.time;
		this.ShowMuzzleFlash();
		this.SpawnBullet();
		this.ShowRecoil();
		if (this.isPlayer)
		{
			Shakr.Shake(0.05f, 0.1f, 5f, 0.2f);
		}
		this.OnFired();
	}

	public GameObject gunAnchor;

	public GameObject gunGraphic;

	public GameObject bulletSpawnPoint;

	public ParticleSystem shellCasingLauncher;

	public AudioSource audioSource;

	public float gunAccuracyOffset;

	private bool waitingForRelease;

	private float lastFireTime;

	private GunSettings gunSettings;

	[NonSerialized]
	public bool fireInput;

	public bool locationSet;

	public Vector2 fireLocation;

	public Collider2D[] colliders;

	public bool isPlayer;

	private Vector2 vectorToTarget;

	private float angle;
}
