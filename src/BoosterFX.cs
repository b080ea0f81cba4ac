/*
 * Shows booster flames at a given level for a set duration. Enable first clears the current
 * flames, then after 0.3 seconds turns on that level's particles and the ground flames, with
 * kickback and shake only for non-CPU cars. It then schedules Disable to run after the duration.
 */
using UnityEngine;

public class BoosterFX : MonoBehaviour
{
    public GameObject[] boosterFlameLvls;
    public GameObject groundBoosterFlames;

    public int firingLevel = 0;
    Coroutine pendingDisable;

    void Awake()
    {
        Disable();
    }

    public void Enable(CarControl car, float duration, int level)
    {
        Disable();

        // Stored so that the later Disable turns off the same level; the earlier level was already
        // turned off by the Disable call above.
        firingLevel = level;

        Utils.DelayedBlock(() =>
        {
            if (!car.isCPU)
            {
                Kickback.Kick(car, 4f);
                Shakr.Shake(0.5f, 0.035f, 7f, 0.01f);
            }

            EnableBoosterFlameLvl(firingLevel, true);
            groundBoosterFlames.SetActive(true);
        }, 0.3f);

        // A new boost's duration replaces the earlier one's pending disable.
        if (pendingDisable != null) Utils.StopDelayedBlock(pendingDisable);
        pendingDisable = Utils.DelayedBlock(() => { Disable(); }, duration);
    }

    public void Disable()
    {
        LeanTween.cancel(gameObject);

        EnableBoosterFlameLvl(firingLevel, false);

        groundBoosterFlames.SetActive(false);
    }

    void EnableBoosterFlameLvl(int level, bool enable)
    {
        // The level indexes boosterFlameLvls and must be within its bounds.
        var particles = boosterFlameLvls[level].GetComponentsInChildren<ParticleSystem>();
        foreach (var ps in particles)
            if (enable)
                ps.EnableEmission();
            else
                ps.DisableEmission();
    }
}
