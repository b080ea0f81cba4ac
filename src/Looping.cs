/*
 * Turns a loop's two edge colliders on and off per car from trigger callbacks. Entering keeps the
 * entrance edge solid and ignores the exit edge, exiting does the reverse, and LockInside makes
 * both solid. Each change applies to every Collider2D under the car's root object.
 */
using System;
using UnityEngine;

public class Looping : MonoBehaviour
{
    public EdgeCollider2D entranceEdgeCollider;
    public EdgeCollider2D exitEdgeCollider;

    public bool juggleEntrance;
    public GameObject trigger1;
    public GameObject trigger2;

    public float editorRadiusScript = 5;

    public void EntranceTriggered(Collider2D collider) {
        bool entrance = true;
        // fix by triggering again if car was at too steep of angle going on the ramp
        if (juggleEntrance) {
            // Range with ints excludes the upper bound, so this is 0 or 1 with even odds; false
            // makes the call act like ExitTriggered.
            int i = UnityEngine.Random.Range(0, 2);
            entrance = i == 0;
        }
        IgnoreProperCollisions(collider, entrance);
    }

    public void LockInside(Collider2D collider) {
        IgnoreProperCollisions(collider, false, true);
    }

    public void ExitTriggered(Collider2D collider) {
        IgnoreProperCollisions(collider, false);
    }
    
    private void IgnoreProperCollisions(Collider2D collider, bool entrance, bool same = false) {
        // Ignore each wheel individually
        var car = collider.transform.root.gameObject;
        
        var colliders = car.GetComponentsInChildren<Collider2D>();
        foreach (var wheelCollider in colliders) {
            if (same) {
                // Here entrance is the ignore flag itself, and LockInside passes false.
                Physics2D.IgnoreCollision (wheelCollider, entranceEdgeCollider, entrance);
                Physics2D.IgnoreCollision (wheelCollider, exitEdgeCollider, entrance);
            } else {
                Physics2D.IgnoreCollision (wheelCollider, entranceEdgeCollider, !entrance);
                Physics2D.IgnoreCollision (wheelCollider, exitEdgeCollider, entrance);
            }
        }
    }
    
}
