/*
 * Pins the object with a hinge to a point just above the ground below it, holding it in place
 * until Release removes the hinge.
 */
using UnityEngine;

public class HandBrakeStart : MonoBehaviour
{
    HingeJoint2D hinge;
    bool released;

    void Start()
    {
        if (hinge == null && !released)
        {
            RaycastHit2D cast = Physics2D.Raycast(transform.position, -Vector3.up, 100, 1 << LayerMask.NameToLayer("Ground"));
            if (cast.collider != null)
            {
                hinge = gameObject.AddComponent<HingeJoint2D>();
                hinge.autoConfigureConnectedAnchor = false;
                // The anchor sits one collider radius plus 0.03 above the hit point.
                hinge.connectedAnchor = cast.point + new Vector2(0, GetComponent<CircleCollider2D>().radius + 0.03f);
            }
        }
    }

    public void Release()
    {
        released = true;
        // With no ground under the spawn point, Start made no hinge.
        if (hinge == null) return;
        Destroy(hinge);
        hinge.enabled = false;
    }
}
