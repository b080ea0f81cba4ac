/*
 * Turns touch input into driving and shooting commands for the CarControl on the same object, and
 * reacts to the car's events with sound, camera shake, haptics and achievements. Outside battle, a
 * touch start jumps and a held touch tilts; in battle, a touch start aims and fires the gun. While
 * the car is airborne and no touch is steering, Update turns the tilt toward the track slope found
 * by two raycasts, and FixedUpdate eases the tilt once easing is flagged. SetupCar builds the car
 * from the saved setup and turns part bonuses into motor speed, health and tilt speed.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using HedgehogTeam.EasyTouch;
using SA.Common.Pattern;

[RequireComponent(typeof(CarControl))]
public class PlayerControl : MonoBehaviour
{
	private CarControl car;
	private GunControl gun;
	public BobbleHeads bobbleHead;
	
	/// <summary>
	/// True when no touch is steering; cleared on touch start or hold, and set again on touch up,
	/// in battle and at checkpoints.
	/// </summary>
	private bool aiShouldTilt = true;

	private TimedVariable tiltEaseTimedVariable = new TimedVariable(0.3f);
	private TimedVariable tiltEaseJumpedTimedVariable = new TimedVariable(0.3f);
	/// <summary>
	/// Reset on each touch start and stepped while held or auto tilting, so tilt strength ramps up
	/// from zero over 0.15.
	/// </summary>
	private TimedVariable tapMeasureTimedVariable =  new TimedVariable(0.15f);
	private TimedVariable leaveBattleControlsCooldownTimedVariable = new TimedVariable(0.2f);
	public bool tiltEaseTimeShould;
	
	public new AudioSource audioSource;

	private bool controlsOnCooldown = false;

	// Boosts
	public bool initialBoost = false;

	public bool jumpEnabled;
	public bool tiltEnabled;

	public bool updateDisabled;

	public LayerMask autoTiltLayerMask;

	/// <summary>
	/// Frames left before battle controls take over; set to 5 on entering battle and lowered by one
	/// at the end of each Update that gets that far.
	/// </summary>
	private int justEnteredBattle = 0;

	private void Awake()
	{
		car = GetComponent<CarControl>();
		gun = GetComponentInChildren<GunControl>();
		tiltEaseTimedVariable.triggerAction = ResetTiltEasing;

		leaveBattleControlsCooldownTimedVariable.triggerAction = () =>
		{
			controlsOnCooldown = false;
		};

		// Battle events are hooked only when a Game instance exists; leaving battle blocks
		// controls until the 0.2 cooldown timer's trigger action clears the flag.
		if (Game.singleton != null)
		{
			Game.battleSystem.OnEnterBattleEvent += () =>
			{
				justEnteredBattle = 5;
				controlsOnCooldown = false;
			};

			Game.battleSystem.OnLeaveBattleEvent += () =>
			{
				leaveBattleControlsCooldownTimedVariable.Reset();
				controlsOnCooldown = true;
			};
		}
	}

	private void Start()
	{
		car.OnLandEvent += OnLand;
		car.OnGainFlipEvent += OnGainFlip;
		car.OnBoostEvent += OnBoost;
		car.OnJumpEvent += OnJump;
		car.combatTarget.OnCrashEvent += OnCrash;
		car.combatTarget.OnDamageEvent += OnDamage;
		car.driver.sprite = ResourceSystem.singleton.driverCluck;
		SetupCar();
	}

	private void OnEnable()
	{
		gun.SetGunSettings(GunSettings.pistolGunSettings);
		gun.isPlayer = true;
	}

	/// <summary>
	/// Only ground hits with health left play the hit sound and force the next landing to redirect
	/// velocity along the track.
	/// </summary>
	private void OnDamage(int damage, int remainingHealth, DamageSource source)
	{
		if (source == DamageSource.Ground)
		{
			Shakr.Shake(0.02f, 0.3f, 5f, 0.02f);

			if (remainingHealth > 0)
			{
				audioSource.pitch = Random.Range(0.8f, 1.2f);
				audioSource.PlayOneShot(ResourceSystem.singleton.carHitGround);
				nextForcedRedirect = true;
			}
		}
		else
		{
			Shakr.Shake(0.01f, 0.15f, 5f, 0.01f);
		}
	}

	private void Update()
	{
		if (updateDisabled)
		{
			return;
		}

		// Velocity magnitude times two at or above 88, so a speed of 44 or more, unlocks the
		// achievement while its progress is below 1.
		if ((car.body.velocity.magnitude * 2) >= 88f && Singleton<UM_GameServiceManager>.Instance.GetAchievementProgress(Achievements.REACH_FAST_SPEED) < 1)
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(Achievements.REACH_FAST_SPEED);
		}

		if (Game.singleton.menuState == MenuState.CheckPoint)
		{
			aiShouldTilt = true;
		}
		
		if (aiShouldTilt && !car.isGrounded)
		{
			// Calculate the angle that moves the car to the track
			float targetAngle = 0f;

			float carAngle = car.body.transform.eulerAngles.z;

			// Two rays start half a unit left and right of the body and point down and forward
			// along (0.5, -1) for up to 20 units; the segment between their hit points gives the
			// track slope.
			var rightHit = Physics2D.Raycast(car.body.transform.position + Vector3.right * 0.5f, new Vector2(0.5f, -1).normalized, 20, autoTiltLayerMask);
			var leftHit = Physics2D.Raycast(car.body.transform.position - Vector3.right * 0.5f, new Vector2(0.5f, -1).normalized, 20, autoTiltLayerMask);

			// A ray that hits nothing reports distance 0, so the car aims for level (0 degrees)
			// when either ray misses.
			if (leftHit.distance == 0 || rightHit.distance == 0)
			{
				targetAngle = 0;
			}
			else
			{
				targetAngle = Mathf.Repeat(MathUtils.Vector2RealAngle(Vector2.right, rightHit.point - leftHit.point), 360) + 5;
			}

			// Wraps the difference into -180 to 180 so the car turns the short way: a target of 10
			// with the car at 350 gives Repeat(-340, 360) = 20, and the force is clamp(-0.05 * 20)
			// = -1.
			float moveToAngle = Mathf.Repeat(targetAngle - carAngle, 360);
			if (moveToAngle > 180)
				moveToAngle -= 360;

			float force = Mathf.Clamp(-0.05f * moveToAngle, -1, 1);

			if (!tapMeasureTimedVariable.finished)
				tapMeasureTimedVariable.Step(Time.deltaTime);

			// Cancel it is we are close to the track angle
			if (Mathf.Abs(moveToAngle) < 15)
			{
				tiltEaseTimeShould = true;
			}
			else
			{
				car.tiltInput = TweenFunc.easeInQuad(0, force * 0.5f, tapMeasureTimedVariable.progress);
			}
		}
		else if (tiltEnabled)
			ResetTiltEasing();
		
		if (Game.singleton.menuState == MenuState.Game || Game.singleton.menuState == MenuState.Start)
		{
			Gesture gesture = EasyTouch.current;

			// Returning here also skips the grounded tilt reset and the battle frame countdown
			// below.
			if (gesture.isOverGui)
				return;
			
			if (controlsOnCooldown)
			{
				leaveBattleControlsCooldownTimedVariable.Step(Time.deltaTime);
				return;
			}

			// In battle, after the first five frames, a touch aims the gun at the touch point
			// projected to the car's depth, and jumping is held off.
			if (Game.battleSystem.inBattle && justEnteredBattle == 0)
			{
				car.jumpInput = false;
				aiShouldTilt = true;
				
				if (gesture.type == EasyTouch.EvtType.On_TouchStart)
				{
					gun.fireLocation = Camera.main.ScreenToWorldPoint(new Vector3(gesture.startPosition.x, gesture.startPosition.y, car.body.transform.position.z - Camera.main.transform.position.z));
					gun.locationSet = true;
					gun.fireInput = true;
				}
				if (gesture.type == EasyTouch.EvtType.On_TouchUp)
				{
					gun.fireInput = false;
				}
			}
			else
			{
				if (gesture.type == EasyTouch.EvtType.On_TouchStart)
				{
					if (jumpEnabled)
					{
						ResetTiltEasing();
						car.jumpInput = true;
					}
					tapMeasureTimedVariable.Reset();
					aiShouldTilt = false;
				}

				if (gesture.type == EasyTouch.EvtType.On_TouchDown)
				{
					aiShouldTilt = false;
					if (tiltEnabled)
					{
						if (!tapMeasureTimedVariable.finished)
							tapMeasureTimedVariable.Step(Time.deltaTime);
						// A held touch tilts toward -1 along the ease-in curve of the tap timer.
						car.tiltInput = TweenFunc.easeInQuad(0, -1, tapMeasureTimedVariable.progress);
					}
				}

				if (gesture.type == EasyTouch.EvtType.On_TouchUp)
					TouchUp();
			}

		}

		if (car.isGrounded)
			car.tiltInput = 0;

		if (!tiltEnabled && !car.isGrounded)
		{
			tiltEaseTimeShould = true;
		}

		if (justEnteredBattle > 0)
		{
			justEnteredBattle--;
		}
	}

	public void TouchUp()
	{
		car.jumpInput = false;
		aiShouldTilt = true;
	}

	/// <summary>
	/// Registered as the ease timer's trigger action and also called on jump, so easing stops and
	/// both timers restart.
	/// </summary>
	private void ResetTiltEasing()
	{
		tiltEaseTimeShould = false;
		tiltEaseTimedVariable.Reset();
		tiltEaseJumpedTimedVariable.Reset();
	}

	private void FixedUpdate()
	{
		if (tiltEaseTimeShould)
		{
			// Eases the current tilt toward 0.1 as the 0.3 ease timer advances in physics steps.
			car.tiltInput = TweenFunc.easeInSine(car.tiltInput, 0.1f, tiltEaseTimedVariable.progress);
			tiltEaseTimedVariable.Step(Time.fixedDeltaTime);
		}
	}

	private void OnCrash(DamageSource source)
	{
		Shakr.Shake(0.3f, 0.3f, 2, 0.05f);
	}

	/// <summary>
	/// Free boosts show no text; level 1 splashes with the flag true, levels 2 and 3 with false,
	/// and level 3 also unlocks the triple flip achievement.
	/// </summary>
	private void OnBoost(int boostLevel, bool frontFlip, bool freeBoost)
	{
		if (!freeBoost)
		{
			if (boostLevel == 1)
			{
				SplashLabel.SplashText(Localisation.StringForKey(LocaleKey.SplashLabelBoostLevel1), true);
			}
			else if (boostLevel == 2)
			{
				SplashLabel.SplashText(Localisation.StringForKey(LocaleKey.SplashLabelBoostLevel2), false);
			}
			else if (boostLevel == 3)
			{
				SplashLabel.SplashText(Localisation.StringForKey(LocaleKey.SplashLabelBoostLevel3), false);
				Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(Achievements.TRIPLE_FLIP);
			}
		}
	}

	public bool disabledRedirect = false;

	public void TempDisableRedirect()
	{
		disabledRedirect = true;
		Utils.DelayedBlock(() =>
		{
			disabledRedirect = false;
		}, 1);
	}

	public void SetupCar()
	{
		// Each stat maps the clamped bonus linearly between a start and a final value: a bonus
		// equal to MAX_UPGRADE gives the final value, zero gives the start, and a negative bonus
		// goes below the start.
		car.motorspeedValue = (float) GameValues.CAR_MOTOR_START_SPEED +
		                      CarSetup.totalBonusSpeed() *
		                      ((float) (GameValues.CAR_MOTOR_FINAL_SPEED - GameValues.CAR_MOTOR_START_SPEED) /
		                       (float) GameValues.MAX_UPGRADE);
		car.combatTarget.initialHealth =
			GameValues.PLAYER_HEALTH + CarSetup.totalBonusArmor() *
			((GameValues.PLAYER_HEALTH_MAX - GameValues.PLAYER_HEALTH) / GameValues.MAX_UPGRADE);
		car.combatTarget.RestoreHealth();
		car.tiltSpeed = (float) GameValues.CAR_TILTSPEED +
		                CarSetup.totalBonusFlip() *
		                ((float) (GameValues.CAR_TILTSPEED_FINAL - GameValues.CAR_TILTSPEED) /
		                 (float) GameValues.MAX_UPGRADE);

		car.assembler.SprayPaintId(UserData.CarSetup.paintId);
		
		// Each body part is built by a factory that loads the prefab path from its unlocked part
		// record, and it receives that slot's decoration data; the wheel passes true and no
		// decoration.
		car.assembler.SetPart(PartType.Back, () =>
		{
			return GameObject.Instantiate(Resources.Load<GameObject>(Unlocked.UnlockedPartForId(PartType.Back, UserData.CarSetup.backId).partData.prefabPath));
		}, false, Unlocked.UnlockedPartForId(PartType.Decoration, UserData.CarSetup.backDecorationId).partData);
		
		car.assembler.SetPart(PartType.Front, () =>
		{
			return GameObject.Instantiate(Resources.Load<GameObject>(Unlocked.UnlockedPartForId(PartType.Front, UserData.CarSetup.frontId).partData.prefabPath));
		}, false, Unlocked.UnlockedPartForId(PartType.Decoration, UserData.CarSetup.frontDecorationId).partData);
		
		car.assembler.SetPart(PartType.Middle, () =>
		{
			return GameObject.Instantiate(Resources.Load<GameObject>(Unlocked.UnlockedPartForId(PartType.Middle, UserData.CarSetup.midId).partData.prefabPath));
		}, false, Unlocked.UnlockedPartForId(PartType.Decoration, UserData.CarSetup.midDecorationId).partData);
		
		car.assembler.SetPart(PartType.Wheel, () =>
		{
			return GameObject.Instantiate(Resources.Load<GameObject>(Unlocked.UnlockedPartForId(PartType.Wheel, UserData.CarSetup.wheelId).partData.prefabPath));
		}, true, null);

		// The gun takes the car's colliders only after all parts are set and sorted.
		car.Sort();

		gun.colliders = car.colliders;
	}

	private void OnJump()
	{
		audioSource.pitch = Random.Range(0.8f, 1.2f);
		audioSource.PlayOneShot(ResourceSystem.singleton.carJumpClip);
	}

	/// <summary>
	/// Set by a ground hit; makes the next redirect happen even when the landing barely changes
	/// speed.
	/// </summary>
	private bool nextForcedRedirect = false;

	private bool skippedFirstRedirect = false;

	private void OnLand(Vector2 preLandVelocity)
	{
		bobbleHead.Bobble();

		audioSource.pitch = Random.Range(0.8f, 1.2f);
		audioSource.PlayOneShot(ResourceSystem.singleton.carLandClip);

		// The first landing never redirects. After that, a speed change above 0.2 (10 before and
		// 9.7 after gives 0.3) or a forced redirect pushes velocity along the track at the
		// pre-landing speed.
		if (!disabledRedirect && skippedFirstRedirect)
		{
			float speedChange = Mathf.Abs(preLandVelocity.magnitude - car.body.velocity.magnitude);
			if (speedChange > 0.2f || nextForcedRedirect)
			{
				nextForcedRedirect = false;
				car.RedirectVelocityAlongTrackWithSpeed(preLandVelocity.magnitude);
			}
		}

		skippedFirstRedirect = true;
		Shakr.Shake(0.01f, 0.15f, 5f, 0.01f);

		car.tiltInput = 0;

		// One-shot boost of level 2 on the first landing after initialBoost is set.
		if (initialBoost)
		{
			initialBoost = false;
			car.Boost(2, false, false);
		}
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
	}

	private void OnGainFlip(int flipCount)
	{
		// One to three flips map to light, medium and heavy haptics; other counts give none.
		switch (flipCount)
		{
			case 1:
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
				break;
			case 2:
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
				break;
			case 3:
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
				break;
		}
	}
}
