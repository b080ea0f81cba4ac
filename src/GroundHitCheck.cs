/*
 * Detects the frame on which the car lands and passes Landed the velocity from the last frame it
 * was in the air.
 */
using UnityEngine;

public class GroundHitCheck : MonoBehaviour
{
    [HideInInspector]
    public bool isGrounded;
    public LayerMask groundLayers;

    CarControl car;

    public CircleCollider2D circleCollider;

    Vector2 preLandVelocity;

    void Awake()
    {
        car = GetComponentInParent<CarControl>();
        circleCollider = GetComponent<CircleCollider2D>();
    }

    void LateUpdate()
    {
        // The ray covers the circle's diameter, downward along the car body's orientation, not
        // world down.
        RaycastHit2D groundCast = Physics2D.Raycast(circleCollider.transform.position, car.body.transform.down(), circleCollider.radius * 2, (int)R.Layer.GroundMask);
        Debug.DrawLine(circleCollider.transform.position, circleCollider.transform.position + car.body.transform.down() * (circleCollider.radius * 2), Color.green);
        bool newIsGrounded = groundCast.collider != null;
        if (!newIsGrounded)
        {
            // Updated only in the air, so contact on the landing frame cannot change the reported
            // velocity.
            preLandVelocity = car.body.velocity;
        }
        if (newIsGrounded && !isGrounded)
        {
            car.Landed(preLandVelocity);
        }
        isGrounded = newIsGrounded;
    }
}
