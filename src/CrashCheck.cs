/*
 * Watches the player's car for contacts that should damage it and for stalls. A contact whose
 * normal is turned against the car's up or right direction deals damage: obstacles deal full
 * health, and ground deals 60. A stall below speed 4 steps a timer whose action boosts the car.
 * CPU cars and crashed cars are skipped by the stall check.
 */
using UnityEngine;

public class CrashCheck : MonoBehaviour
{
    public LayerMask targetRayCast;

    CarControl car;
    TimedVariable crashWhenStillTimedVariable;
    public bool timedCrashEnabled = true;

    void Awake()
    {
        car = GetComponentInParent<CarControl>();
        crashWhenStillTimedVariable = new TimedVariable(0.6f);
        // When the stall timer triggers, the action boosts the car and rewinds the timer, so a
        // long stall gets repeated boosts.
        crashWhenStillTimedVariable.triggerAction = delegate {
            car.Boost(1, false, true);
            crashWhenStillTimedVariable.Reset();
        };
    }

    void FixedUpdate()
    {
        if (car.combatTarget.crashed || car.isCPU) {
            return;
        }
        if (timedCrashEnabled)
        {
            if (car.body.velocity.magnitude < 4f)
            {
                crashWhenStillTimedVariable.Step(Time.fixedDeltaTime);
            }
            else
            {
                crashWhenStillTimedVariable.Reset();
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (!coll.enabled) {
            return;
        }
        if (R.Layer.BulletsMask.IsInLayerMask(coll.gameObject)) {
            return;
        }
        Vector2 componentProducts = _Utils_Vector.Multiply(coll.contacts[0].normal, (Vector2)car.body.transform.up);
        // The sum of the component products is the dot product, so this is the angle between the
        // contact normal and the car's up. Above 90 degrees means the normal points against up.
        float angleFromUp = Mathf.Acos(componentProducts.x + componentProducts.y) * Mathf.Rad2Deg;
        if (angleFromUp > 90f && angleFromUp < 180f)
        {
            DestroyCar(coll);
            return;
        }
        // An angle of 120 to 180 degrees means the normal points largely against the car's right
        // direction.
        float angle = Vector2.Angle(coll.contacts[0].normal, car.body.transform.right);
        if (angle > 120f && angle < 180f)
        {
            DestroyCar(coll);
        }
    }

    void DestroyCar(Collision2D coll)
    {
        if (R.Layer.ObstacleMask.IsInLayerMask(coll.gameObject))
        {
            if (!car.isCPU) {
                coll.transform.parent.GetComponentInChildren<Obstacle>().Break();
            }
            car.combatTarget.Damage((int)GameValues.PLAYER_HEALTH_MAX, DamageSource.Obstacle);
        }
        else
        {
            car.combatTarget.Damage(60, DamageSource.Ground);
        }
    }

    public void Reset()
    {
        crashWhenStillTimedVariable.Reset();
    }
}
