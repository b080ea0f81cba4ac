/*
 * Drives speed line particles from a car. Emission scales with speed while the car asks for speed
 * lines. The effect turns smoothly toward the car's velocity direction.
 */
using UnityEngine;

public class SpeedLines : MonoBehaviour
{
    public ParticleSystem speedlines;
    public CarControl car;

    private float emissionRate;

    void Start()
    {
        // The rate set in the inspector is saved as the base before emission is zeroed.
        emissionRate = speedlines.emission.rateOverTime.constantMax;

        speedlines.SetEmissionRate(0f);
    }

    void Update()
    {
        if (car.shouldShowSpeedLines)
            speedlines.SetEmissionRate(emissionRate * car.body.velocity.magnitude * 0.1f);
        else
            speedlines.SetEmissionRate(0f);
    }

    private void LateUpdate()
    {
        if (car == null)
            return;

        var newDir = car.body.velocity;
        var angle = Mathf.Atan2(newDir.y, newDir.x) * Mathf.Rad2Deg;

        // Each frame the rotation moves a fraction of the remaining angle, about 3 times
        // deltaTime.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward),
            3f * Time.deltaTime);
    }
}
