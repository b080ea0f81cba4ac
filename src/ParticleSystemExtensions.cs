/*
 * Helpers that turn a particle system's emission on or off, or set a constant rate over time.
 */
using UnityEngine;

public static class ParticleSystemExtensions
{
    public static void DisableEmission(this ParticleSystem particleSystem)
    {
        // The emission module is a struct handle whose property setters write straight to the
        // particle system, so nothing is assigned back.
        var emission = particleSystem.emission;
        emission.enabled = false;
    }

    public static void EnableEmission(this ParticleSystem particleSystem)
    {
        var emission = particleSystem.emission;
        emission.enabled = true;
    }

    public static void SetEmissionRate(this ParticleSystem particleSystem, float rate)
    {
        var emission = particleSystem.emission;
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(rate);
    }
}
