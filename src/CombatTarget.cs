/*
 * Tracks one combatant's health, crashed state and aggro toward the player, and announces each
 * change through its events. Damage lowers health, raises OnDamageEvent, and calls Crash once
 * health reaches zero. Crash sets the crashed flag and raises OnCrashEvent only the first time. A
 * trigger contact with the player car can switch aggro on. Aggro turns off again when the
 * combatant crashes, when it drops off screen if set to, or when the menu state reaches CheckPoint
 * or Finish. OnEnable clears all of this, so a reused object starts fresh.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CombatTarget : MonoBehaviour {

    public bool aggroOnTrigger;
    public bool aggro;
    public bool deaggroOffScreen;
    public bool aggroOnScreen;
    public bool inCombatWithPlayer;
    public Transform aggroTarget;
    private bool _crashed;

    public bool crashed {
        get {
            return _crashed;
        }
    }

    public ObscuredInt initialHealth = 100;
    public ObscuredInt health = 100;

    public delegate void OnTargetTrigger(GameObject trigger);
    public event OnTargetTrigger OnTargetTriggerEvent;
    public delegate void OnAggroTrigger(GameObject trigger);
    public event OnAggroTrigger OnAggroTriggerEvent;
    public delegate void OnCrash(DamageSource source);
    public event OnCrash OnCrashEvent;
    public delegate void OnDamage(int damage, int remainingHealth, DamageSource source);
    public event OnDamage OnDamageEvent;
    public delegate void OnRestoreHealth(int healthRestored);
    public event OnRestoreHealth OnRestoreHealthEvent;
    public delegate void OnLeaveBattle();
    public event OnLeaveBattle OnLeaveBattleEvent;

    /// <summary>
    /// Runs only while immune is set. The trigger action assigned in Awake clears immunity and
    /// rewinds the timer for the next hit.
    /// </summary>
    TimedVariable immuneTimer = new TimedVariable(0.5f);

    void Awake()
    {
        immuneTimer.triggerAction = delegate {
            immune = false;
            immuneTimer.Reset();
        };
    }

    /// <summary>
    /// Clears flags before RestoreHealth, so OnRestoreHealthEvent listeners see an uncrashed
    /// target.
    /// </summary>
    void OnEnable() {
        _crashed = false;
        aggro = false;
        inCombatWithPlayer = false;
        RestoreHealth();
    }

    void FixedUpdate()
    {
        if (immune)
        {
            immuneTimer.Step(Time.fixedDeltaTime);
        }
    }

    public void Targetted(GameObject go) {
        if (OnTargetTriggerEvent != null)
        {
            OnTargetTriggerEvent(go);
        }
    }

    public void LeftBattle()
    {
        if (OnLeaveBattleEvent != null)
        {
            OnLeaveBattleEvent();
        }
    }

    public ParticleSystem warningSystem;
    bool immune;
    [EnumFlags]
    public DamageSource temporaryImmunitySources;

    bool _onScreen;
    public bool onScreen {
        get {
            return _onScreen;
        }
    }

    void Update() {
        Vector3 viewportPoint = Camera.main.WorldToViewportPoint(transform.position);
        // The point must be in front of the camera and strictly inside the viewport on both axes;
        // a point exactly on an edge counts as off screen.
        _onScreen = viewportPoint.z > 0 && viewportPoint.x > 0 && viewportPoint.x < 1 && viewportPoint.y > 0 && viewportPoint.y < 1;
        // Off-screen deaggro applies only to targets that gain aggro by trigger and have
        // deaggroOffScreen set.
        if (aggroOnTrigger && !_onScreen && aggro && deaggroOffScreen) {
            aggro = false;
        }
        if (aggro) {
            if (Game.singleton.menuState == MenuState.CheckPoint || Game.singleton.menuState == MenuState.Finish) {
                aggro = false;
            }
        } 
    }

    /// <summary>
    /// With the default health of 100, a ground hit of 60 leaves 40 and a second leaves -20, which
    /// crashes. OnDamageEvent still fires for a zero-damage hit.
    /// </summary>
    public void Damage(int damage, DamageSource source)
    {
        if (crashed || immune)
        {
            return;
        }
        health = (int)health - damage;
        if (OnDamageEvent != null)
        {
            OnDamageEvent(damage, health, source);
        }
        if (health <= 0)
        {
            Crash(source);
        }
        // Immunity starts after the damage is applied, so the hit that grants it still counts in
        // full.
        if (temporaryImmunitySources.IsFlagSet(source)) {
            immune = true;
        }
    }

    /// <summary>
    /// Returns early on repeat calls, so OnCrashEvent fires once per life until RestoreHealth or
    /// OnEnable clears the flag.
    /// </summary>
    public void Crash(DamageSource source)
    {
        if (crashed)
        {
            return;
        }
        _crashed = true;
        aggro = false;
        if (OnCrashEvent != null)
        {
            OnCrashEvent(source);
        }
    }

    public void RestoreHealth()
    {
        health = initialHealth;
        _crashed = false;
        if (OnRestoreHealthEvent != null)
        {
            OnRestoreHealthEvent(initialHealth);
        }
    }

    /// <summary>
    /// Only the player's car can start aggro, and only while this target is alive, not already
    /// aggroed, and the game is outside CheckPoint.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider) {
        if (crashed) {
            return;
        }
        CarControl carControl = collider.gameObject.GetComponentInParent<CarControl>();
        if (carControl != null && carControl.isPlayer && aggroOnTrigger && !aggro && Game.singleton.menuState != MenuState.CheckPoint) {
            if (aggroOnScreen && !_onScreen) {
                return;
            }
            // The fire target is the player's body transform, which the computer driver later
            // reads as the position to aim at.
            aggroTarget = carControl.body.transform;
            warningSystem.Emit(1);
            aggro = true;
            if (OnAggroTriggerEvent != null) {
                OnAggroTriggerEvent(collider.gameObject);
            }
        }
    }
}
