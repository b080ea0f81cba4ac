/*
 * Plays the speed booster sound when a collider belonging to a car not flagged as CPU enters this
 * trigger.
 */
using UnityEngine;

public class CarAreaAffector : MonoBehaviour
{
    public AudioSource speedBoosterSound;

    private void OnTriggerEnter2D(Collider2D other)
    {
        CarControl c = other.GetComponentInParent<CarControl>();
        if (c != null && !c.isCPU)
        {
            speedBoosterSound.Play();
        }

    }

}
