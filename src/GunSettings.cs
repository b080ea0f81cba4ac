/// <summary>
/// Value bundle for one gun: pooled projectile, damage per bullet, fire rate, repress rules, bullet
/// speed and shake values. It also holds four preset configurations.
/// </summary>
public struct GunSettings
{
	public GunSettings(Resource projectile, int damagePerBullet, float bulletsPerSecond, bool requiresRepress, bool canRepressAsFastAsYouWant, float bulletSpeed, float shakeStrength, float shakeDuration)
	{
		this.projectile = projectile;
		this.damagePerBullet = damagePerBullet;
		this.bulletsPerSecond = bulletsPerSecond;
		this.requiresRepress = requiresRepress;
		this.canRepressAsFastAsYouWant = canRepressAsFastAsYouWant;
		this.bulletSpeed = bulletSpeed;
		this.shakeStrength = shakeStrength;
		this.shakeDuration = shakeDuration;
	}

	/// <summary>
	/// Fires once per press at most once a second, with slower 20-unit bullets.
	/// </summary>
	public static readonly GunSettings assassin = new GunSettings(Resource.EnemyBullet, 10, 1f, true, true, 20f, 0.01f, 0.1f);

	/// <summary>
	/// 10 shots per second gives a 0.1 s cooldown while the trigger is held.
	/// </summary>
	public static readonly GunSettings machineGunSettings = new GunSettings(Resource.Bullet, 10, 10f, false, false, 60f, 0.05f, 0.1f);

	/// <summary>
	/// Like every preset with canRepressAsFastAsYouWant, this one also sets requiresRepress, which
	/// SetGunSettings demands.
	/// </summary>
	public static readonly GunSettings pistolGunSettings = new GunSettings(Resource.Bullet, 100, 1f, true, true, 60f, 0.05f, 0.1f);

	/// <summary>
	/// 0.2 shots per second gives a 1 / 0.2 = 5 s cooldown in GunControl.
	/// </summary>
	public static readonly GunSettings enemyRaceCarGunSettings = new GunSettings(Resource.Bullet, 10, 0.2f, false, false, 60f, 0.05f, 0.1f);

	public Resource projectile;

	public int damagePerBullet;

	public float bulletsPerSecond;

	public bool requiresRepress;

	public bool canRepressAsFastAsYouWant;

	public float bulletSpeed;

	public float shakeStrength;

	public float shakeDuration;
}
