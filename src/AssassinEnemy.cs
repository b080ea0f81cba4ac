/*
 * An enemy that, once its combat target is aggroed, follows a transform with noise-driven hover
 * offsets and fires at it on a randomized timer. After a countdown it eases off and returns itself
 * to the pool. Awake wires the aggro and crash events, and OnEnable resets state for pool reuse.
 * Setup must run before aggro, because FixedUpdate draws shot timing from the random generator it
 * creates.
 */
using UnityEngine;

public class AssassinEnemy : MonoBehaviour
{
    public ObjectFollow objectFollow;
    public float aggroRadius;

    public float hoverSpeed;
    public Vector2 movementScale;

    public GunControl pipa;
    public ParticleSystem[] boosters;
    public ParticleSystem muzzle;

    private int shotCounter = 0;
    private Vector2 randomOffset;

    public CombatTarget combatTarget;
    public Vector2 combatOffset;

    private System.Random random;

    void Awake()
    {
        combatTarget.OnAggroTriggerEvent += trigger =>
        {
            Aggro(trigger.transform);

            // The target is registered with the battle system only 3 seconds after aggro starts.
            Utils.DelayedBlock(() => { Game.battleSystem.RegisterTarget(combatTarget); }, 3f);
        };

        combatTarget.OnCrashEvent += Crash;

        pipa.SetGunSettings(GunSettings.assassin);
    }

    void Crash(DamageSource source)
    {
        NoAggro();
        Game.battleSystem.SignoffTarget(combatTarget);

        PoolSystem.resource(Resource.Explosion, new PoolSpawnInfo(transform.position));

        Game.battleSystem.Kill(null);
    }

    void OnEnable()
    {
        objectFollow.enabled = false;
        combatTarget.aggro = false;

        // Counts down by one per fixed step while aggroed, so the chase lasts about 2000 steps
        // before winding down.
        aggroRadius = 2000f;
        combatOffset.x = 0f;
    }

    public void Setup(int seed)
    {
        // The same seed reproduces the same System.Random sequence, and so the same scale and
        // offset.
        random = new System.Random(seed);
        movementScale = new Vector2(random.NextFloat(-12f, -16f), random.NextFloat(-2f, -4f));
        randomOffset = new Vector2(random.NextFloat(-0.5f, 0.5f), random.NextFloat(-0.3f, 0.3f));
    }

    public void Aggro(Transform followTarget)
    {
        objectFollow.enabled = true;
        objectFollow.followTarget = followTarget;

        boosters[0].SetEmissionRate(4f);
        boosters[1].SetEmissionRate(4f);
    }

    public void NoAggro()
    {
        objectFollow.enabled = false;

        PoolSystem.singleton.Release(gameObject, delay: 2f);
    }

    void FixedUpdate()
    {
        if (combatTarget.aggro)
        {
            // The follow speed ramps up by 0.001 per step. Starting from zero, it reaches the 0.1
            // cap after 100 steps.
            if (objectFollow.lerpSpeed < 0.1f && aggroRadius > 0)
                objectFollow.lerpSpeed += 0.001f;

            aggroRadius -= 1;

            if (combatTarget.inCombatWithPlayer)
                combatOffset = new Vector2(5f, 1f);
            else
                combatOffset = new Vector2(0f, 0f);

            pipa.fireLocation = objectFollow.followTarget.position;
            pipa.locationSet = true;

            if (shotCounter < 300)
            {
                // Next(1, 5) adds 1 to 4 per step, so reaching 300 takes between 75 and 300 steps.
                shotCounter += random.Next(1, 5);
                pipa.fireInput = false;
            }

            if (shotCounter >= 300)
            {
                // Fire input stays true for one step only, because the next step's branch above
                // sets it back to false.
                pipa.fireInput = true;
                shotCounter = 0;
                muzzle.Emit(1);
            }

            // Once the countdown passes zero, the follow speed decays by 0.001 per step, and the
            // enemy is released after it reaches zero.
            if (aggroRadius < 0)
            {
                if (objectFollow.lerpSpeed > 0f)
                    objectFollow.lerpSpeed -= 0.001f;
                if (objectFollow.lerpSpeed <= 0f)
                    NoAggro();
            }

            // The x offset is Perlin noise times movementScale.x, plus the random and combat
            // offsets. The y offset is the same, shifted down by 1. The z offset is fixed at -4.
            objectFollow.currentOffset = new Vector3(
                Mathf.PerlinNoise(Time.fixedTime * hoverSpeed + randomOffset.x * 20f, 0) * movementScale.x +
                randomOffset.x + combatOffset.x,
                Mathf.PerlinNoise(0, Time.fixedTime * hoverSpeed + randomOffset.y * 10f) * movementScale.y + -1 +
                randomOffset.y + combatOffset.y, -4f);
        }
    }
}
