/*
 * Sets a particle system's emission rate each frame to the parent car's horizontal velocity times
 * a multiplier.
 */
using UnityEngine;

public class CarPartFX : MonoBehaviour
{
    public ParticleSystem particles;
    public float particleMultiplier;

    void Update()
    {
        if (particles != null)
        {
            var velocity = GetComponentInParent<CarControl>().body.velocity.x;
            particles.SetEmissionRate(velocity * particleMultiplier);
        }
    }
}
