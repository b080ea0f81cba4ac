/*
 * Drives a computer-controlled car and its gun from per-car random traits. Setup seeds the random
 * source and sets aggressiveness, skill and cleverness, so it must run before Update or
 * TriggerBattleEncounter draw numbers. Each frame, Update compares the car's x position with the
 * player's. A car that falls behind off screen is released. A car that is ahead off screen is
 * released or parked, depending on releaseWhenAhead. On screen, Update sets throttle, then steers
 * in the air, including an optional flip, or decides jumps on the ground. FixedUpdate fires at the
 * combat target once aggro has lasted for the startFiring timer.
 */
using UnityEngine;
using System;

public class ComputerControl : MonoBehaviour 
{
	public CarControl		car;
	GunControl 				gun;

	float				    jumpCoolDown;

	float				    targetAngle;
	float				    currentAngle;

	FlipState				flipState = FlipState.None;

	float				speed;
	[HideInInspector]
	public float 		overallDifficulty = 0.98f;
	System.Random		rng;
	[HideInInspector]
	public float		aggressiveness = 1f;
	[HideInInspector]
	public float		skill = 1f;
	[HideInInspector]
	public float		cleverness = 1f;
	public bool 		dropsCoins;
	float 				difficulty;
	bool				firstEnable = true;

	bool				released;
	public bool 		releaseWhenAhead;

	public bool 		firstBoost = true;
	TimedVariable 		startFiring = new TimedVariable(0.5f);

	/// <summary>
	/// Keeps a trait within 0.1 to 1.9. With the default overallDifficulty of 0.98, a raw draw of
	/// 0.5 to 1.5 becomes 0.49 to 1.47, so the clamp only bites if overallDifficulty is changed.
	/// </summary>
	float ClampSetting02(float i) {
		if (i < 0.1f) {
			return 0.1f;
		}
		if (i > 1.9f) {
			return 1.9f;
		}
		return i;
	}

	void Awake() 
	{
		car 		= GetComponent<CarControl>();
		gun 		= GetComponentInChildren<GunControl>();
	}

	void Start()
	{
		car.combatTarget.OnCrashEvent += HandleOnCrashEvent;
		car.combatTarget.OnAggroTriggerEvent += (GameObject go) => {
			startFiring.Reset();
		};
		gun.colliders = car.colliders;
	}

	/// <summary>
	/// The first enable skips Respawn; every later enable respawns the car before the other state
	/// is reset.
	/// </summary>
	void OnEnable() 
	{
		if (!firstEnable) {
			car.Respawn();
		}

		firstEnable = false;
		released = false;

		gun.SetGunSettings(GunSettings.enemyRaceCarGunSettings);
		gun.isPlayer = false;

		releaseWhenAhead = false;

		startFiring.Reset();

		// Motor speed is derived from the player's car, so CPU cars scale with the player's
		// upgrades.
		car.motorspeedValue = Game.singleton.playerCar.motorspeedValue * (float)GameValues.CAR_CPU_MOTORSPEED_MULTIPLIER;

		firstBoost = true;
	}

	/// <summary>
	/// The draw spans 0 to 10, but cleverness is at most 1.9. With cleverness 1.0, only draws below
	/// 1 make the car jump, and the jump comes 5 to 50 ms later.
	/// </summary>
	public void TriggerBattleEncounter(CarControl enemyCarControl) {
		if (RandomExtensions.NextFloat(rng, 0f, 10f) < cleverness) {
			Utils.DelayedBlock(delegate
				{
					car.jumpInput = true;
				}
				, RandomExtensions.NextFloat(rng, 0.005f, 0.05f)
			);
		}
	}

	void HandleOnCrashEvent (DamageSource source)
	{
		if (Game.singleton != null && !Game.singleton.tutorial && dropsCoins)
		{
			GameObject coinExplosion = PoolSystem.resource(Resource.CoinExplosion, new PoolSpawnInfo(car.body.transform));
			CoinExplosion ce = coinExplosion.GetComponent<CoinExplosion>();
			// System.Random.Next excludes its upper bound, so 6 to 12 coins spawn, moving at half
			// the car's velocity.
			ce.SpawnCoins(rng.Next(6, 13), car.body.velocity * 0.5f);
		}
	}

	/// <summary>
	/// The same seed and difficulty give the same car only if the draws happen in this order.
	/// Outside play mode, the driver and assembler draws are skipped, so the trait values differ
	/// for the same seed.
	/// </summary>
	public void Setup(int seed, float difficulty)
	{
        this.difficulty = difficulty;
        rng = new System.Random(seed);
        if (Application.isPlaying)
        {
            // Only cars above difficulty 0.5 can gain aggro from trigger contact.
            car.combatTarget.aggroOnTrigger = difficulty > 0.5f;
            car.combatTarget.deaggroOffScreen = true;

            car.driver.sprite = ResourceSystem.randomDriver(rng);
            car.assembler.Randomize(rng, true);
        }

		aggressiveness 	= ClampSetting02(RandomExtensions.NextFloat(rng, 0.5f, 1.5f) * overallDifficulty);
		skill 			= ClampSetting02(RandomExtensions.NextFloat(rng, 0.5f, 1.5f) * overallDifficulty);
		cleverness 		= ClampSetting02(RandomExtensions.NextFloat(rng, 0.5f, 1.5f) * overallDifficulty);
	}

	enum FlipState {
		None,
		MoveUpsideDown,
		ReturnToNormal,
		Done
	}

	/// <summary>
	/// A good spot needs three things: fast ground driving, no ground along the forward-up ray, and
	/// three downward probes at 0, 10 and 20 units ahead that all hit. The first probe must find a
	/// 1 to 10 degree slope and the next two flat ground, which describes a small ramp before a
	/// flat run.
	/// </summary>
	bool isGoodJumpSpot() 
	{
		if (car.wallDriving)
		{
			return false;
		}

		if (speed < 12.5f)
		{
			return false;
		}

		RaycastHit2D frontCast = Physics2D.Raycast(car.body.transform.position + car.body.transform.up * 1.5f, 2 * Vector2.right + Vector2.up, 40, (int)R.Layer.GroundMask);
		// A zero distance is read as no hit, so any ground found along this ray rejects the spot.
		if (frontCast.distance > 0)
		{
			return false;
		}

		RaycastHit2D cast1 = Physics2D.Raycast((Vector2)car.body.transform.position + Vector2.up * 15, - Vector2.up, 20, (int)R.Layer.GroundMask);
		RaycastHit2D cast2 = Physics2D.Raycast((Vector2)car.body.transform.position + Vector2.right * 10 + Vector2.up * 15, - Vector2.up, 20, (int)R.Layer.GroundMask);
		RaycastHit2D cast3 = Physics2D.Raycast((Vector2)car.body.transform.position + Vector2.right * 20 + Vector2.up * 15, - Vector2.up, 20, (int)R.Layer.GroundMask);

		if (cast1.distance == 0 || cast2.distance == 0 || cast3.distance == 0)
		{
			return false;
		}

		float angle1 = MathUtils.Vector2RealAngle(Vector2.up, cast1.normal);
		float angle2 = MathUtils.Vector2RealAngle(Vector2.up, cast2.normal);
		float angle3 = MathUtils.Vector2RealAngle(Vector2.up, cast3.normal);

		return angle1 > 1 && angle1 < 10 && angle2 < 0.1f && angle3 < 0.1f;
	}

	/// <summary>
	/// Guards against returning the object to the pool more than once before OnEnable clears the
	/// flag.
	/// </summary>
	void Release() {
		if (released) {
			return;
		}
		released = true;
		PoolSystem.singleton.Release(gameObject);
	}

	void Update() 
	{
		speed = car.body.velocity.magnitude;

		if (!Game.singleton.tutorial) {
			car.gearTimeProgress = car.gearTime;
		}

		float xCoordMe = car.body.transform.position.x;
		float xCoordPlayer = Game.singleton.playerCar.followTarget.position.x;
		// A positive distance means this car is ahead of the player.
		float distance = xCoordMe - xCoordPlayer;

		Vector3 fromMainCamera = Camera.main.WorldToViewportPoint(car.body.transform.position);
        // Counts as on screen up to half a viewport past the right edge, with no vertical test,
        // and photo mode keeps every car active.
        bool onScreen = Game.singleton.menuState == MenuState.PhotoMode || (fromMainCamera.z > 0 && fromMainCamera.x > 0 && fromMainCamera.x < 1.5f);
        if (distance < -30 && !onScreen) {
			Release();
		} else if (distance > 0 && !onScreen) {
			if (releaseWhenAhead) {
				Release();
			} else {
				car.DisablePhysics(disable : true);
			}
		} else {
			// Between 4 and 8 units ahead, the previous throttle is kept. This gap keeps the
			// throttle from switching every frame.
			if (distance > 8) {
				car.throttleHold = 0.7f;
			} else if (distance < 4) {
				car.throttleHold = 1f;
			}
			if (difficulty > 0.8f) {
				car.throttleHold = 1f;
			}
			car.DisablePhysics(disable : false);
			// The launch speed is applied once, the first time the car becomes active after
			// OnEnable.
			if (firstBoost) {
				firstBoost = false;
				car.RedirectVelocityAlongTrackWithSpeed(car.motorspeedValue / 400f);
			}
		}

		// Checked after the distance logic, so a crashed car is released even if the branch above
		// parked it.
		if (car.combatTarget.crashed) {
			Release();
			return;
		} else if (released || car.physicsDisabled) {
			return;
		}

		car.tiltInput = 0f;
		currentAngle = car.body.transform.eulerAngles.z;

		if (!car.isGrounded)
		{
			// The flip holds full negative tilt until the car's angle enters 180 to 220 degrees,
			// then keeps tilting until it is within 45 degrees of upright, and then marks the flip
			// Done.
			if (flipState == FlipState.MoveUpsideDown || flipState == FlipState.ReturnToNormal) {
				car.tiltInput = -1;
				if (flipState == FlipState.MoveUpsideDown) {
					if (car.body.transform.eulerAngles.z > 180 && car.body.transform.eulerAngles.z < 220) {
						flipState = FlipState.ReturnToNormal;
					}
				} 
				if (flipState == FlipState.ReturnToNormal) {
					if (car.body.transform.eulerAngles.z > (360.0f - 45.0f) || car.body.transform.eulerAngles.z < 45.0f) {
						flipState = FlipState.Done;
					}
				} 
				return;
			} else {
				RaycastHit2D backLong = Physics2D.Raycast(car.body.transform.position, (1f * Vector2.right - 1.2f * Vector2.up), 100, (int)R.Layer.GroundMask);
				RaycastHit2D frontLong = Physics2D.Raycast(car.body.transform.position, (- 1f * Vector2.up), 100, (int)R.Layer.GroundMask);
				// Flips are only tried at difficulty over 0.7, with a long drop below and no boost
				// running; the result is decided once per airtime.
				if (car.currentBoostTime <= 0 && speed > 5 && flipState == FlipState.None && backLong.distance > 10 && frontLong.distance > 10 && difficulty > 0.7f) {
					if (RandomExtensions.NextFloat(rng, 0f, 1f) < cleverness) {
						flipState = FlipState.MoveUpsideDown;
					} else {
						flipState = FlipState.Done;
					}
					return;
				}
			}

			RaycastHit2D frontCast = Physics2D.Raycast(this.car.body.transform.position - Vector3.right * 0.5f, - Vector2.up, 20, (int)R.Layer.GroundMask);
			RaycastHit2D backCast = Physics2D.Raycast(this.car.body.transform.position + Vector3.right * 0.5f, - Vector2.up, 20, (int)R.Layer.GroundMask);

			// Probes half a unit behind and ahead; when both are hit, the target angle follows the
			// ground line between them.
			if (backCast.distance - frontCast.distance < 10f) {
				if (frontCast.distance == 0 || backCast.distance == 0) {
					targetAngle = 0;
				} else {
					// The offset is 5·(2−skill) degrees, so skill 1.0 aims 5 degrees past the
					// slope and skill 1.9 aims 0.5 degrees past it.
					targetAngle = Mathf.Repeat(MathUtils.Vector2RealAngle(Vector2.right, backCast.point - frontCast.point), 360) + 5.0f * (2-skill);
				}
				// The difference is wrapped into −180 to 180, so the car turns the short way. For
				// a difference of 10 degrees, newAngle is −0.5, and the Lerp from the zero set
				// above gives a tilt of −0.45.
				float relativeAngleDiff = Mathf.Repeat(targetAngle - currentAngle, 360);
				if (relativeAngleDiff > 180) {
					relativeAngleDiff -= 360;
				}
				float newAngle = Mathf.Clamp(   - 0.05f * relativeAngleDiff, - 1, 1);
				car.tiltInput = Mathf.Lerp(car.tiltInput, newAngle, 0.9f);
			}
		}
		else 
		{	
			// Back on the ground, the next airtime decides its flip afresh.
			flipState = FlipState.None;
			bool needJump = false;

			if (isGoodJumpSpot() && speed > 12.5f && jumpCoolDown <= 0) 
			{
				// The cooldown restarts whenever a good spot is seen, whether or not this roll
				// produces a jump.
				jumpCoolDown = RandomExtensions.NextFloat(rng, 2.5f, 5f);
				if (RandomExtensions.NextFloat(rng, 0f, 10f) < aggressiveness) {
					needJump = true;
				}
			}

			jumpCoolDown -= Time.deltaTime;

			RaycastHit2D hit = Physics2D.Raycast(car.body.transform.position, car.body.velocity, 40f, (int)R.Layer.ObstacleMask);
			// Speed is in units per second, so this jumps for obstacles the car would reach within
			// about one second.
			if (hit.distance > 0 && hit.distance < speed) {
				needJump = true;
			}

			if (needJump) {
				car.jumpInput = true;
			}
		}
	}

	void FixedUpdate()
	{
		if (car.combatTarget.aggro) {
			startFiring.Step(Time.fixedDeltaTime);
		}

		// The gun fires only after aggro has lasted through startFiring, which the aggro event and
		// OnEnable reset. It holds fire when the target is within 2 units.
		if (car.combatTarget.aggro && startFiring.finished) {
			gun.locationSet = true;
			gun.fireLocation = car.combatTarget.aggroTarget.position;
			if (Vector2.Distance(gun.fireLocation, car.position) < 2) {
				gun.fireInput = false;
			} else {
				gun.fireInput = true;
			}
		} else {
			gun.fireInput = false;
		}
	}
}
