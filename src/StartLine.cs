/*
 * Tells the parent entry track the start line was crossed, but only for the player's car.
 */
using UnityEngine;

public class StartLine : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D collider) {
        CarControl car = collider.gameObject.GetComponentInParent<CarControl>();

        if(car != null && car.isPlayer) {
            gameObject.GetComponentInParent<EntryTrack>().StartLineTriggered();
        }
    }
}
