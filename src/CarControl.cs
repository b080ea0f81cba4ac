/*
 * Drives a 2D physics car. FixedUpdate turns throttle, tilt, jump and boost state into wheel-joint
 * motor speed, angular velocity and impulses, and it applies its own gravity, because Awake and
 * the wheel setters set gravityScale to zero. Update picks engine clips, latches jump input and
 * runs FlipRewardUpdate, which counts airborne rotations and turns them into a Boost call on
 * landing. Boost arms a charge that becomes boost time and a one-off impulse 0.3 s later.
 * CombatTarget events drive the damage flash, the smoke and Crash, which spawns debris, hides
 * sprites and turns off simulation until Respawn restores it. allCarSprites and colliders are
 * filled only by Sort, so HideCarGraphics and ShowCarGraphics rely on Sort having run first.
 */
using System;
using UnityEngine;

/// <summary>
/// Records which clip engineSource was last set up with, so each sound method restarts playback
/// only when the state changes.
/// </summary>
public enum EngineSound
{
    None,
    Start,
    Continue,
    NoThrottle,
    Idle,
}

public class CarControl : MonoBehaviour
{
    /// <summary>
    /// Seconds of boosted motor speed once a charge fires; boosterFX is given 0.25 s less than
    /// this.
    /// </summary>
    public static readonly float boostDuration = 2.25f;

    public CombatTarget combatTarget;

    public AudioSource audioSource;
    public AudioSource boosterAudio;

    public AudioSource engineSource;
    private EngineSound playingSound = EngineSound.None;

    /// <summary>
    /// True from a Boost call until its delayed block fires. StopBoost clears it, so a pending
    /// block then does nothing.
    /// </summary>
    private bool hasBoostCharge;

    /// <summary>
    /// Shared by every car. Each Sort call lowers it by 10, so a car sorted later draws behind the
    /// cars sorted before it.
    /// </summary>
    public static int currentzOrder = 0;

    public GameObject parentCamera;
    private Transform corpse;
    public Transform targetTransform;
    /// <summary>
    /// Time.time at the moment throttleInput rises from zero or below to above zero.
    /// </summary>
    public float throttleHoldTime;

    public Assembler assembler;

    private float previousThrottleInput;

    [HideInInspector]
    private float throttleInput;
    [HideInInspector]
    public float tiltInput;
    [HideInInspector]
    public bool jumpInput;
    /// <summary>
    /// Latched copy of jumpInput. The next FixedUpdate consumes it whether or not the car is
    /// grounded.
    /// </summary>
    private bool _jumpInput;
    [HideInInspector]
    public bool fireInput;

    private bool performBoostImpulse;

    /// <summary>
    /// Set when a jump is applied. jumpCooldown clears it after 0.3 s of FixedUpdate time, and
    /// until then new jump input is not latched.
    /// </summary>
    private bool justJumped;

    public bool disableBoostBuildUp;

    public Rigidbody2D body;

    public Rigidbody2D backWheel;
    public Rigidbody2D frontWheel;

    [HideInInspector]
    public bool wallDriving;

    public WheelJoint2D frontWheelJoint;
    public WheelJoint2D backWheelJoint;

    public SpriteRenderer driver;

    public GroundHitCheck backWheelGroundCheck;

    private CrashCheck crashCheck;

    private bool _physicsDisabled;
    public float gearTime = 3;
    /// <summary>
    /// Motor speed is scaled by gearTimeProgress / gearTime. With gearTime 3 and progress 1.5, the
    /// wheels get half the commanded speed.
    /// </summary>
    public float gearTimeProgress;

    private int currentBoostLevel;
    public float currentBoostTime;

    /// <summary>
    /// Copied into throttleInput each physics step in normal play, when there is no targetTransform
    /// and the engine is enabled.
    /// </summary>
    public float throttleHold = 1;
    public float motorspeedValue = (float)GameValues.CAR_MOTOR_START_SPEED;

    public bool overridingMotorSpeed;
    public float overrideMotorSpeed;

    /// <summary>
    /// Seconds left during which normal-play throttle is held at 0. FixedUpdate counts it down.
    /// </summary>
    float temporarilyDisableCar;

    public float tiltSpeed = (float)GameValues.CAR_TILTSPEED;

    TimedVariable jumpCooldown = new TimedVariable(0.3f);

    public bool motorEnabled = true;

    SpriteRenderer[] allCarSprites;
    public BoosterFX boosterFX;
    public ParticleSystem coinPickupFX;
    public ParticleSystem landFX;
    public ParticleSystem jumpFX;
    public ParticleSystem dustFX;
    public ParticleSystem rubbleFX;
    public ParticleSystem RingFX;
    public ParticleSystem smokoeFX;
    public ParticleSystem slingshotFX;
    public FlipIndicator flipIndicator;

    public Collider2D[] colliders;

    /// <summary>
    /// Grounded state from the previous FlipRewardUpdate, used to catch the frame of takeoff.
    /// </summary>
    bool prevGrounded = true;

    public event OnJump OnJumpEvent;
    public event OnLand OnLandEvent;
    public event OnBoost OnBoostEvent;
    public event OnGainFlip OnGainFlipEvent;

    public delegate void OnJump();
    public delegate void OnLand(Vector2 preLandVelocity);
    public delegate void OnBoost(int boostLevel, bool frontFlip, bool freeBoost);
    public delegate void OnGainFlip(int flipCount);

    /// <summary>
    /// Looks up the component on every access. The same holds for isPlayer.
    /// </summary>
    public bool isCPU
    {
        get
        {
            return GetComponent<ComputerControl>().enabled;
        }
    }

    public bool isPlayer
    {
        get
        {
            return GetComponent<PlayerControl>().enabled;
        }
    }

    public bool shouldShowSpeedLines
    {
        get
        {
            return !combatTarget.crashed && currentBoostTime > 0;
        }
    }

    public bool canPickupCoins
    {
        get
        {
            return !isCPU && !combatTarget.crashed;
        }
    }

    public Vector2 position
    {
        get
        {
            return body.transform.position;
        }
    }

    public Quaternion rotation
    {
        get
        {
            return body.transform.rotation;
        }
    }

    public Transform followTarget
    {
        get
        {
            return combatTarget.crashed ? corpse : body.transform;
        }
    }

    public bool isGrounded
    {
        get
        {
            return backWheelGroundCheck.isGrounded;
        }
    }

    /// <summary>
    /// True only for player cars, and only while boosting, holding a pending charge, holding queued
    /// flips, or during a battle.
    /// </summary>
    public bool breaksRock
    {
        get
        {
            return (currentBoostTime > 0 || hasBoostCharge || flipQueue > 0 || Game.battleSystem.inBattle) && isPlayer;
        }
    }

    public bool physicsDisabled
    {
        get
        {
            return _physicsDisabled;
        }
    }

    /// <summary>
    /// Gravity scale is zeroed because FixedUpdate adds gravity by hand, scaled by speed and
    /// grounded state.
    /// </summary>
    void Awake()
    {
        crashCheck = GetComponentInChildren<CrashCheck>();

        body.gravityScale = 0;

        body.centerOfMass = Vector2.zero;

        combatTarget.OnDamageEvent += OnDamage;
        combatTarget.OnCrashEvent += OnCrash;

        combatTarget.OnRestoreHealthEvent += OnRestoreHealth;
    }

    /// <summary>
    /// Smoke rises with health lost. With initialHealth 4 and remainingHealth 1, the rate is 30 ×
    /// (1 − 0.25) = 22.5. Damage from the ground also kicks the car with 1.5 times the jump impulse
    /// and cancels any boost.
    /// </summary>
    void OnDamage(int damage, int remainingHealth, DamageSource source)
    {
        DamageFlash();
        var value = 30f * (1f - (float)remainingHealth / (int)combatTarget.initialHealth);
        smokoeFX.SetEmissionRate(value);

        if (source == DamageSource.Ground)
        {
            body.AddForce((Vector2)GameValues.CAR_JUMP_FORCE * 1.5f, ForceMode2D.Impulse);
            StopBoost();
        }
    }

    void OnCrash(DamageSource source)
    {
        Crash(body.velocity);
    }

    void OnRestoreHealth(int healthRestored)
    {
        smokoeFX.SetEmissionRate(0);
    }

    /// <summary>
    /// The cooldown action clears justJumped and resets the timer so it can fire again on the next
    /// jump. The engine sound delay is 0 s when a checkpoint is saved, and otherwise 4 s or 12 s
    /// depending on whether this seed was played last round.
    /// </summary>
    void Start()
    {
        jumpCooldown.triggerAction = () =>
        {
            justJumped = false;
            jumpCooldown.Reset();
        };

        if (Game.singleton != null)
        {
            if (UserData.SavedCheckpoint != null)
            {
                noEngineSoundStartVariable = new TimedVariable(0);
            }
            else
            {
                noEngineSoundStartVariable = new TimedVariable(Game.singleton.PlayedThisSeedLastRound() ? 4 : 12);
            }
        }
    }

	public void DisableEngine(float duration)
    {
        temporarilyDisableCar = duration;
    }

    /// <summary>
    /// Gives descending sorting orders from front to back: wheel sprites, front wheel backings,
    /// decorations, front part, middle part, driver, rear part, hydraulics, behind-wheel backings,
    /// guns. Renderers that share a step share a value.
    /// </summary>
    public void Sort()
    {
        var f = frontWheel.GetComponentInParent<Wheel>();
        var r = backWheel.GetComponentInParent<Wheel>();

        r.sprite.sortingOrder = currentzOrder;
        f.sprite.sortingOrder = currentzOrder;
        currentzOrder--;

        r.frontWheelBacking.sortingOrder = currentzOrder;
        f.frontWheelBacking.sortingOrder = currentzOrder;
        currentzOrder--;

        var decorations = gameObject.FindComponentsInChildrenWithTag<SpriteRenderer>("Decoration");
        foreach (var d in decorations)
        {
            d.sortingOrder = currentzOrder;
        }
        currentzOrder--;

        var a = GetComponentInChildren<Assembler>();
        a.frontPart.GetComponent<SpriteRenderer>().sortingOrder = currentzOrder;
        currentzOrder--;
        a.middlePart.GetComponent<SpriteRenderer>().sortingOrder = currentzOrder;
        currentzOrder--;

        var driver = gameObject.FindComponentInChildWithTag<SpriteRenderer>("Driver");
        driver.sortingOrder = currentzOrder;
        currentzOrder--;

        a.rearPart.GetComponent<SpriteRenderer>().sortingOrder = currentzOrder;
        currentzOrder--;

        r.hydraulics.sortingOrder = currentzOrder;
        f.hydraulics.sortingOrder = currentzOrder;
        currentzOrder--;

        r.behindWheelBacking.sortingOrder = currentzOrder;
        f.behindWheelBacking.sortingOrder = currentzOrder;
        currentzOrder--;

        var gun = gameObject.FindComponentsInChildrenWithTag<SpriteRenderer>("Gun");
        foreach (var g in gun)
        {
            g.sortingOrder = currentzOrder;
        }
        currentzOrder--;

        // These arrays are gathered here and nowhere else in this class.
        colliders = GetComponentsInChildren<Collider2D>();
        allCarSprites = GetComponentsInChildren<SpriteRenderer>();
    }

    void DamageFlash()
    {
        // Ping-pongs the _Flash material value between 0 and 1 on the three body parts, 0.05 s per
        // leg.
        LeanTween.value(gameObject, 0f, 1f, 0.05f).setLoopPingPong(1).setOnUpdate((float val) =>
        {
            assembler.rearPart.GetComponent<SpriteRenderer>().material.SetFloat("_Flash", val);
            assembler.middlePart.GetComponent<SpriteRenderer>().material.SetFloat("_Flash", val);
            assembler.frontPart.GetComponent<SpriteRenderer>().material.SetFloat("_Flash", val);
        });
    }

	void IdleSound()
    {
        // Loops the idle clip from its start. Pitch is left as the last clip set it.
        if (playingSound != EngineSound.Idle)
        {
            playingSound = EngineSound.Idle;
            engineSource.clip = ResourceSystem.singleton.engineClips[3];
            engineSource.time = 0;
            engineSource.loop = true;
            engineSource.volume = 0.2f;
            engineSource.Play();
        }
    }

    void NoThrottleSound()
    {
        // Plays the no-throttle clip once, at a random pitch between 0.8 and 1.2.
        if (playingSound != EngineSound.NoThrottle)
        {
            playingSound = EngineSound.NoThrottle;
            engineSource.clip = ResourceSystem.singleton.engineClips[4];
            engineSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            engineSource.time = 0;
            engineSource.loop = false;
            engineSource.volume = 0.18f;
            engineSource.Play();
        }
    }

    void StartSound()
    {
        if (playingSound != EngineSound.Start)
        {
            playingSound = EngineSound.Start;
            engineSource.clip = ResourceSystem.singleton.engineClips[0];
            engineSource.time = 0;
            engineSource.loop = false;
            engineSource.volume = 0.2f;
            engineSource.Play();
        }
    }

    void ContinueSound()
    {
        if (playingSound != EngineSound.Continue)
        {
            playingSound = EngineSound.Continue;
            engineSource.clip = ResourceSystem.singleton.engineClips[2];
            engineSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            // Starts at a random point in the looping clip, kept 0.01 s short of its end so the
            // time stays inside the clip.
            engineSource.time = Mathf.Min(engineSource.clip.length * UnityEngine.Random.value, engineSource.clip.length - 0.01f);
            engineSource.loop = true;
            engineSource.volume = 0.2f;
            engineSource.Play();
        }
    }

    /// <summary>
    /// Counts down, in FixedUpdate, the delay before engine sounds may start. It is created only
    /// when Game.singleton exists.
    /// </summary>
    TimedVariable noEngineSoundStartVariable;

    bool engineSoundsStarted = false;
	/// <summary>
	/// When crashed, a player's engine is silenced and the rest of the frame is skipped, so
	/// throttle tracking, flip counting and jump latching all pause.
	/// </summary>
	void Update()
    {
        if (combatTarget.crashed)
        {
            if (isPlayer)
            {
                engineSource.Stop();
            }
            return;
        }

        if (isPlayer && engineSoundsStarted)
        {
            // Three sound modes: steering toward targetTransform, normal driving, and after the
            // game has finished. The first and last choose idle or no-throttle from throttleInput.
            if (targetTransform != null)
            {
                if (Mathf.Approximately(throttleInput, 0))
                {
                    IdleSound();
                }
                else
                {
                    NoThrottleSound();
                }
            }
            else if (motorEnabled)
            {
                // In the air, the no-throttle clip plays once any clip has played. On the ground,
                // the looping clip plays unless the start clip is still set.
                if (!isGrounded && playingSound != EngineSound.None)
                {
                    NoThrottleSound();
                }
                if (isGrounded && playingSound != EngineSound.Start)
                {
                    ContinueSound();
                }
            }
            else if (Game.singleton != null && Game.singleton.finished)
            {
                if (Mathf.Approximately(throttleInput, 0))
                {
                    IdleSound();
                }
                else
                {
                    NoThrottleSound();
                }
            }
        }

        if (throttleInput > 0 && previousThrottleInput <= 0)
        {
            throttleHoldTime = Time.time;
        }
        previousThrottleInput = throttleInput;

        if (!combatTarget.crashed)
        {
            FlipRewardUpdate();
        }

        // During the cooldown, jumpInput stays set and is latched once justJumped clears.
        if (jumpInput && !justJumped)
        {
            jumpInput = false;
            _jumpInput = true;
        }

        // Points the slingshot effect's parent along the direction of travel.
        var v = body.velocity;
        var angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
        slingshotFX.transform.parent.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    /// <summary>
    /// DisablePhysics refuses this many requests before acting, unless told to ignore the count.
    /// </summary>
    int numberOfHitsToIgnore = 1;

    /// <summary>
    /// Casts from the wheel toward a point 0.1 above its joint anchor. If ground lies between the
    /// two, the wheel is moved to that point, back on the body's side of the ground.
    /// </summary>
    void PreventWheel(WheelJoint2D wheelJoint, Rigidbody2D wheelBody)
    {
        var origin = (Vector2)wheelBody.transform.position;
        var target = (Vector2)wheelJoint.transform.TransformPoint(wheelJoint.anchor + new Vector2(0f, 0.1f));
        var distance = Vector2.Distance(origin, target);
        var direction = (target - origin).normalized;

        var hit = Physics2D.Raycast(origin, direction, distance, (int)R.Layer.GroundMask);
        Debug.DrawLine(origin, origin + direction * distance, Color.green);
        if (hit.collider != null)
        {
            wheelBody.transform.position = target;
        }
    }

    /// <summary>
    /// Clears every boost stage at once: active time, pending charge, queued flips, flip angle and
    /// the impulse flag.
    /// </summary>
    public void StopBoost()
    {
        currentBoostTime = 0;
        totalAngleTowardsBoostAward = 0;
        flipQueue = 0;
        flipIndicator.Hide();
        boosterFX.Disable();
        hasBoostCharge = false;
        performBoostImpulse = false;
    }

	public void Boost(int boostLevel, bool frontFlip = false, bool freeBoost = false)
    {
        // CPU cars, cars with the motor disabled and crashed cars get no boost.
        if (isCPU || !motorEnabled || combatTarget.crashed)
        {
            return;
        }

        hasBoostCharge = true;

        // Maps boostLevel to an index into the multiplier arrays, capped at 2. For example,
        // boostLevel 5 gives min(5, 3) − 1 = 2.
        int level = Math.Min(boostLevel, 3) - 1;

        // A new boost takes the new level. During an active boost the level can only rise.
        if (currentBoostTime <= 0f)
        {
            currentBoostLevel = level;
        }
        else
        {
            if (currentBoostLevel < level)
            {
                currentBoostLevel = level;
            }
        }

        if (OnBoostEvent != null)
        {
            OnBoostEvent(boostLevel, frontFlip, freeBoost);
        }

        // Each of levels 1 to 3 has its own clip. Higher levels play no clip.
        if (boostLevel == 1)
        {
            boosterAudio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            boosterAudio.PlayOneShot(ResourceSystem.singleton.boosterClip);
        }
        if (boostLevel == 2)
        {
            boosterAudio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            boosterAudio.PlayOneShot(ResourceSystem.singleton.boosterClip2);
        }
        if (boostLevel == 3)
        {
            boosterAudio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            boosterAudio.PlayOneShot(ResourceSystem.singleton.boosterClip3);
        }

        boosterFX.Enable(this, boostDuration - 0.25f, currentBoostLevel);

        // Each call schedules its own block. The first block to run consumes the charge, and the
        // later ones return at once.
        Utils.DelayedBlock(() =>
        {
            if (!hasBoostCharge) return;

            hasBoostCharge = false;
            currentBoostTime = boostDuration;
            performBoostImpulse = true;
        }, 0.3f);
    }

    /// <summary>
    /// Z angle from the last airborne frame. Per-frame DeltaAngle values are added up from it, so
    /// wrapping past 360 does not break the total.
    /// </summary>
    float prevAngle;
    float totalAngleTowardsBoostAward;
    /// <summary>
    /// While airborne, adds up the signed rotation. A flip counts once the total passes 170° (360°
    /// if a flip is already queued) and the sign of working, taken from world up minus the car's
    /// up, matches the total's sign. For example, +175° with working &gt; 0 queues flip 1 and
    /// resets the total. The next flip then needs more than +360°.
    /// </summary>
    void FlipRewardUpdate()
    {
        if (!isGrounded && prevGrounded)
        {
            prevAngle = body.transform.eulerAngles.z;
        }

        if (!isGrounded && !disableBoostBuildUp)
        {
            float angle = body.transform.eulerAngles.z;

            float delta = Mathf.DeltaAngle(prevAngle, angle);
            totalAngleTowardsBoostAward += delta;
    
            Vector2 difference = Vector2.up - (Vector2)body.transform.up;
            float working = Mathf.Atan2(difference.x, difference.y) * Mathf.Rad2Deg;
            var minAngle = 170;
            if (flipQueue > 0)
            {
                minAngle = 360;
            }
            if ((totalAngleTowardsBoostAward < -minAngle && working < 0) || (totalAngleTowardsBoostAward > minAngle && working > 0))
            {
                flipQueue++;
                flipIndicator.SetFlip(flipQueue);

                if (OnGainFlipEvent != null)
                {
                    OnGainFlipEvent(flipQueue);
                }

                totalAngleTowardsBoostAward = 0;
            }

            prevAngle = body.transform.eulerAngles.z;
        }

        prevGrounded = isGrounded;

        // On touching ground, queued flips are paid out and any partial rotation is discarded.
        if (isGrounded)
        {
            if (flipQueue > 0)
            {
                // On landing, every flip queued in the air becomes one boost whose level is the
                // flip count. Leftover clockwise (nose-down) rotation is passed on as frontFlip.
                Boost(flipQueue, totalAngleTowardsBoostAward < 0);
                flipQueue = 0;
                flipIndicator.Hide();
            }

            ResetFlipAngle();
        }
    }

    /// <summary>
    /// Setting this also resets crashCheck, but only while the application is playing.
    /// </summary>
    bool _timedCrashDisableOverride;
    public bool timedCrashDisableOverride
    {
        get
        {
            return _timedCrashDisableOverride; 
        }
        set
        {
            _timedCrashDisableOverride = value;
            if (Application.isPlaying)
            {
                crashCheck.Reset();
            }
        }
    }

    /// <summary>
    /// The order matters: throttle is chosen before motor speed is computed, crash zeroing
    /// overrides both, the latched jump and the boost impulse come after the motor, and manual
    /// gravity comes last.
    /// </summary>
    void FixedUpdate()
    {
#pragma warning disable 0162
        if (isPlayer && Game.singleton != null)
        {
            if(!noEngineSoundStartVariable.finished)
            {
                noEngineSoundStartVariable.Step(Time.fixedDeltaTime);
            }
            else
            {
                engineSoundsStarted = true;
            }
        }

        // Caps the body's speed at 40 units per second on every step.
        body.velocity = Vector2.ClampMagnitude(body.velocity, 40);

        // During a boost the gear ramp is filled, so the motor gets its full ratio at once.
        if (currentBoostTime > 0)
        {
            throttleInput = 1.0f;
            gearTimeProgress = gearTime;
        }

        // While flinging, the joint pulls toward a point offset by (0.5, 0.5) from the target, and
        // it lets go within 4 units.
        if (targetJoint.enabled)
        {
            targetJoint.target = flingTarget.transform.position + new Vector3(0.5f, 0.5f);

            float distance = Vector2.Distance(flingTarget.transform.position, body.transform.position);
            if (distance < 4)
            {
                StopFling();
            }
        }

        bool enableTimedCrash = false;
        // Steering toward targetTransform: speed above 10 is halved, and within ±0.4 in x the
        // throttle is 0. Otherwise the lerp factor is 1 − |delta|/20. At delta 10 that gives
        // Lerp(1, 0.2, 0.5) = 0.6. At 20 or more it is 1, because Lerp clamps.
        if (targetTransform != null)
        {
            if (body.velocity.magnitude > 10)
            {
                body.velocity = body.velocity * 0.5f;
            }

            float delta = targetTransform.position.x - position.x;

            if (delta < 0.4 && delta > -0.4)
            {
                throttleInput = 0f;
            }
            else
            {
                throttleInput = Mathf.Lerp(1f, 0.2f, 1f - Mathf.Abs(delta) / 20f);
                if (delta < 0)
                {
                    throttleInput = -throttleInput;
                }
            }
            enableTimedCrash = false;
        }
        else if (motorEnabled && temporarilyDisableCar <= 0)
        {
            // In normal play, throttleHold drives the motor, and the timed crash check is armed
            // only in this mode. DisableEngine holds the throttle at 0 until its time runs out.
            throttleInput = throttleHold;
            enableTimedCrash = true;
        }
        else
        {
            throttleInput = 0;
        }

        // The override turns off the timed crash check whatever mode was chosen above.
        if (timedCrashDisableOverride)
        {
            enableTimedCrash = false;
        }
        crashCheck.timedCrashEnabled = enableTimedCrash;

        if (isGrounded && !combatTarget.crashed)
        {
            dustFX.SetEmissionRate(body.velocity.magnitude * 0.5f);
        }
        if (!isGrounded)
        {
            dustFX.SetEmissionRate(0);
        }

        if (isGrounded && currentBoostTime > 0)
        {
            rubbleFX.SetEmissionRate(10);
        }

        if (!isGrounded || currentBoostTime <= 0)
        {
            rubbleFX.SetEmissionRate(0);
        }

        // A crashed car loses all input, whatever was set above.
        if (combatTarget.crashed)
        {
            tiltInput = 0;
            throttleInput = 0;
            jumpInput = false;

            dustFX.SetEmissionRate(0);
        }

        float speed = 0;

        if (overridingMotorSpeed)
        {
            speed = overrideMotorSpeed;
        }
        else
        {
            // The sign is negated, so positive throttle gives a negative joint motor speed. During
            // a boost the speed is multiplied by the level's multiplier, and the boost time runs
            // down here.
            if (Mathf.Abs(throttleInput) > 0)
            {
                speed = throttleInput * -motorspeedValue;
            }

            if (currentBoostTime > 0)
            {
                currentBoostTime -= Time.fixedDeltaTime;
                speed = throttleInput * -motorspeedValue * (float)GameValues.CAR_BOOST_MOTORSPEED_MULTIPLIER[currentBoostLevel];
            }
        }

        // The ramp grows while any speed is commanded and falls otherwise, clamped to 0..gearTime.
        float mag = Mathf.Abs(speed);
        if (mag > 0)
        {
            gearTimeProgress += Time.fixedDeltaTime;
        }
        else
        {
            gearTimeProgress -= Time.fixedDeltaTime;
        }

        gearTimeProgress = Mathf.Clamp(gearTimeProgress, 0, gearTime);

        // Both wheel joints get the same motor settings.
        var motor = backWheelJoint.motor;
        motor.motorSpeed = speed * gearTimeProgress / gearTime;
        backWheelJoint.motor = motor;
        frontWheelJoint.motor = motor;

        if (temporarilyDisableCar > 0)
        {
            temporarilyDisableCar -= Time.fixedDeltaTime;
        }

        // Any nonzero tilt replaces the body's angular velocity outright.
        if (Mathf.Abs(tiltInput) > 0)
        {
            body.angularVelocity = tiltInput * -tiltSpeed;
        }

        // A jump latched in the air is dropped, not saved for landing.
        if (_jumpInput && isGrounded)
        {
            _jumpInput = false;

            if (OnJumpEvent != null)
            {
                OnJumpEvent();
            }
            jumpFX.Emit(10);
            body.AddForce(GameValues.CAR_JUMP_FORCE, ForceMode2D.Impulse);

            justJumped = true;
        }
        else if (_jumpInput)
        {
            _jumpInput = false;
        }

        // Pushes along the ground under the body: the hit normal rotated −90°. With no ground
        // within 20 units, the impulse is lost.
        if (performBoostImpulse)
        {
            performBoostImpulse = false;
            var hit = Physics2D.Raycast(body.transform.position, body.transform.down(), 20, (int)R.Layer.GroundMask);
            if (hit.collider != null)
            {
                body.AddForce((Quaternion.Euler(0, 0, -90) * hit.normal) * motorspeedValue * (float)GameValues.CAR_BOOST_INITIAL_FORCE_MULTIPLIER[currentBoostLevel]  , ForceMode2D.Impulse);
            }
        }

        if (justJumped)
        {
            jumpCooldown.Step(Time.fixedDeltaTime);
        }

        // Local sideways speed sets the blend. At 16 or more, airborneNormal is 1: world gravity
        // is fully off, and the whole pull is along the ground check's up, scaled by gravity.y ×
        // 1.82. At zero speed, only world gravity acts.
        var velocityLocal = body.transform.InverseTransformDirection(body.velocity);

        float horizontalVelocity = Mathf.Abs(velocityLocal.x);

        float onGroundNormal = Mathf.Min(horizontalVelocity / 16f, 1);
        float airborneNormal = TweenFunc.easeInSine(0f, 1f, onGroundNormal);
        float gravityNormalAirBorne = 1f - airborneNormal;

        // Reads the 3D physics gravity setting, not the 2D one.
        Vector2 gravity = Physics.gravity;

        wallDriving = false;
        if (isGrounded)
        {
            // Ground more than 80° from level counts as wall driving.
            if (Vector2.Angle(backWheelGroundCheck.transform.up, Vector2.up) > 80)
            {
                wallDriving = true;
            }

            Vector3 normalForce = (backWheelGroundCheck.transform.up) * gravity.y * 1.82f;
            body.AddForce((Vector2)normalForce * body.mass * airborneNormal);
            backWheel.AddForce((Vector2)normalForce * backWheel.mass * airborneNormal);
            // The front wheel gets 1.2 times the surface pull.
            frontWheel.AddForce((Vector2)normalForce * frontWheel.mass * airborneNormal * 1.2f);
        }
        else
        {
            // In the air, gravity uses the fixed NORMAL_GRAVITY factor instead of the speed blend.
            gravityNormalAirBorne = (float)GameValues.NORMAL_GRAVITY;
        }

        body.AddForce(gravity * body.mass * gravityNormalAirBorne);
        backWheel.AddForce(gravity * backWheel.mass * gravityNormalAirBorne);
        frontWheel.AddForce(gravity * frontWheel.mass * gravityNormalAirBorne);
    }

    void LateUpdate()
    {
        // An airborne boost locks the body's rotation.
        if (!isGrounded && currentBoostTime > 0)
        {
            body.angularVelocity = 0;
        }
        PreventWheel(backWheelJoint, backWheel);
        PreventWheel(frontWheelJoint, frontWheel);
    }

    /// <summary>
    /// Zeroes the wheel's gravity scale, since FixedUpdate applies wheel gravity by hand.
    /// </summary>
    public void SetFrontWheel(GameObject go)
    {
        frontWheel = go.GetComponentInChildren<Rigidbody2D>();
        frontWheelJoint.connectedBody = frontWheel;
        frontWheel.gravityScale = 0;
    }

    /// <summary>
    /// Also points the ground check at the new wheel's collider and makes it follow the wheel at
    /// −anchor, raised by the check's own radius.
    /// </summary>
    public void SetRearWheel(GameObject go)
    {
        backWheel = go.GetComponentInChildren<Rigidbody2D>();
        backWheel.gravityScale = 0;
        backWheelJoint.connectedBody = backWheel;

        backWheelGroundCheck.circleCollider = backWheel.GetComponent<CircleCollider2D>();

        var o = backWheelGroundCheck.GetComponent<ObjectFollow>();
        o.followTarget = backWheel.transform;

        var offset = -backWheelJoint.anchor;
        offset.y += backWheelGroundCheck.GetComponent<CircleCollider2D>().radius;
        o.currentOffset = offset;
    }

    /// <summary>
    /// Flips completed in the current airtime, paid out as one Boost on landing.
    /// </summary>
    int flipQueue;

    /// <summary>
    /// Counts requests that DisablePhysics has refused since it last acted.
    /// </summary>
    int cooldownCount;

    /// <summary>
    /// Sends the camera to the corpse debris for non-CPU cars, then asks to stop simulation and
    /// hides every car sprite.
    /// </summary>
    void Crash(Vector2 velocity)
    {
        flipQueue = 0;
        flipIndicator.Hide();

        smokoeFX.SetEmissionRate(0);

        StopBoost();

        var debris = PoolSystem.resource(Resource.Debris, new PoolSpawnInfo(body.transform.position)).GetComponent<CarDebris>();
        debris.body.AddForce((new Vector2(1f + velocity.x * UnityEngine.Random.Range(0.3f, 0.8f), UnityEngine.Random.Range(2f, 3.5f))) * 200, ForceMode2D.Impulse);
        debris.body.AddTorque(-200f * velocity.magnitude - 100f);

        debris.SetDriver(driver.sprite);

        corpse = debris.body.transform;
        if (!isCPU)
        {
            parentCamera.GetComponent<ObjectFollow>().followTarget = corpse.GetComponentInChildren<Rigidbody2D>().transform;
        }
        DisablePhysics(true);
        HideCarGraphics();

        Game.singleton.audioSystem.sfxPlayer.PlayOneShot(ResourceSystem.singleton.explosionClip);

        totalAngleTowardsBoostAward = 0;

        Vector3 explosionPosition = body.transform.position;
        body.AddForce((new Vector2(UnityEngine.Random.Range(1.2f, 2f), UnityEngine.Random.Range(1f, 1.5f))) * 8000f, ForceMode2D.Impulse);

        PoolSystem.resource(Resource.GroundExplosion, new PoolSpawnInfo(explosionPosition));

        PoolSystem.resource(Resource.Explosion, new PoolSpawnInfo(explosionPosition));

        // The int overload of Random.Range excludes the max, so 4 or 5 extra debris pieces spawn.
        for (int i = UnityEngine.Random.Range(4, 6); i > 0; --i)
        {
            var d = PoolSystem.resource(Resource.Debris, new PoolSpawnInfo(explosionPosition)).GetComponent<CarDebris>();
            d.body.AddForce((new Vector2(1f + velocity.x * UnityEngine.Random.Range(0.3f, 0.8f), UnityEngine.Random.Range(2f, 3.5f))) * 200, ForceMode2D.Impulse);
            d.body.AddTorque(-200f * velocity.magnitude - 100f);
        }
    }

    /// <summary>
    /// Respawns at the world origin, upright.
    /// </summary>
    public bool Respawn()
    {
        return Respawn(Vector2.zero, Quaternion.identity);
    }

    /// <summary>
    /// Places the body 0.2 above the given position along its new up and puts the wheels at their
    /// joint anchors, all at rest. The return value is false if physics was not disabled.
    /// </summary>
    public bool Respawn(Vector2 position, Quaternion rotation)
    {
        crashCheck.Reset();

        if (!isCPU)
        {
            parentCamera.GetComponent<ObjectFollow>().followTarget = body.transform;
        }

        body.transform.rotation = rotation;
        body.transform.position = position + (Vector2)body.transform.up * 0.2f;

        body.velocity = Vector2.zero;
        body.angularVelocity = 0;

        backWheel.velocity = Vector2.zero;
        backWheel.angularVelocity = 0;
        backWheel.transform.position = (Vector2)body.transform.position + backWheelJoint.anchor;

        frontWheel.velocity = Vector2.zero;
        frontWheel.angularVelocity = 0;
        frontWheel.transform.position = (Vector2)body.transform.position + frontWheelJoint.anchor;


        combatTarget.RestoreHealth();
        ShowCarGraphics();
        // ignorecd skips the refusal count, so a disabled car always becomes simulated again here.
        return DisablePhysics(false, true);
    }

    void HideCarGraphics()
    {
        foreach (var s in allCarSprites)
        {
            s.enabled = false;
        }
    }

    void ShowCarGraphics()
    {
        foreach (var s in allCarSprites)
        {
            s.enabled = true;
        }
    }

	/// <summary>
	/// Returns false when already in the requested state. Without ignorecd, the change waits on
	/// numberOfHitsToIgnore: with 1, the first request only raises cooldownCount and the next one
	/// is applied.
	/// </summary>
	public bool DisablePhysics(bool disable, bool ignorecd = false)
    {
        if ((disable && _physicsDisabled) || (!disable && !_physicsDisabled))
        {
            return false;
        }

        if (cooldownCount < numberOfHitsToIgnore && !ignorecd)
        {
            cooldownCount++;
            return false;
        }
        cooldownCount = 0;

        _physicsDisabled = disable;

        if (disable)
        {
            body.simulated = false;
            backWheel.simulated = false;
            frontWheel.simulated = false;
        }
        else
        {
            body.simulated = true;
            backWheel.simulated = true;
            frontWheel.simulated = true;
        }
        return true;
    }

    Transform flingTarget;
    public TargetJoint2D targetJoint;
    /// <summary>
    /// A grounded car gets an impulse scaled by distance/4, capped at 1. A target 2 units away
    /// gives half of FLING_FORCE.
    /// </summary>
    public void FlingTo(Transform target)
    {
        flingTarget = target;
        targetJoint.enabled = true;

        if (isGrounded)
        {
            float delta = Vector2.Distance(target.position, body.position);
            float percentCap = Mathf.Clamp(delta / 4f, 0, 1f);
            body.AddForce((Vector2)GameValues.FLING_FORCE * percentCap, ForceMode2D.Impulse);
        }

        slingshotFX.Emit(1);
    }

    public void StopFling()
    {
        slingshotFX.SetEmissionRate(0);
        targetJoint.enabled = false;
    }

    public void ResetFlipAngle()
    {
        totalAngleTowardsBoostAward = 0;
    }

    /// <summary>
    /// The first landing starts engine sound for a player car whose playingSound is still None.
    /// </summary>
    public void Landed(Vector2 velocityBeforeLanding)
    {
        if (OnLandEvent != null)
        {
            OnLandEvent(velocityBeforeLanding);
        }

        if (isPlayer && playingSound == EngineSound.None)
        {
            StartSound();
        }
    }

	/// <summary>
	/// Sets the body and both wheels to move along the ground under the body at the given speed.
	/// Nothing changes if no ground lies within 20 units.
	/// </summary>
	public void RedirectVelocityAlongTrackWithSpeed(float speed)
    {
        var hit = Physics2D.Raycast(body.transform.position, body.transform.down(), 20, (int)R.Layer.GroundMask);
        if(hit.collider != null)
        {
            body.velocity = (Quaternion.Euler(0, 0, -90) * (Vector3)hit.normal) * speed;

            backWheel.velocity = frontWheel.velocity = body.velocity;
        }
    }

    /// <summary>
    /// Plays the coin effects, adds one coin, and plays the coin clip at pitch 1 so it is not
    /// altered by earlier pitch changes on this source.
    /// </summary>
    public void CoinPickup()
    {
        coinPickupFX.Emit(1);
        RingFX.Emit(1);
        Game.singleton.GainCoin(1);
        audioSource.pitch = 1f;
        audioSource.PlayOneShot(ResourceSystem.singleton.coinClip);
    }
}
