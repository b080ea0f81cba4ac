/*
 * Moves this object's local position each frame to follow a car's Rigidbody2D. The vertical offset
 * comes from the car's velocity or from a downward ground ray, and the z zoom comes from speed
 * scaled by height above ground. While the car is grounded, rays cast from a point ahead of the
 * car correct the height. Start looks up the car and caches two view distances, so
 * rigidbodyToFollow has to be assigned before Start runs. LateUpdate then eases toward the
 * computed target.
 */
using UnityEngine;

public class CarFollowCamera : MonoBehaviour
{
    public Rigidbody2D rigidbodyToFollow;

    private CarControl car;
    public LayerMask heightRaycastLayers;

    #region Private Properties
    /// <summary>
    /// Horizontal distance from the car to the world point at screen pixel (0.5, 1) at the car's
    /// depth. It is used as the forward offset of the probe point in LateUpdate.
    /// </summary>
    private float cameraWidth;
    /// <summary>
    /// Vertical distance from the car to the world point at screen pixel (0.5, 0). It bounds the
    /// height correction to ±this value.
    /// </summary>
    private float cameraHeight;
    #endregion

    #region MonoBehaviour
    void Start()
    {
        car = rigidbodyToFollow.GetComponentInParent<CarControl>();

        cameraWidth = car.position.x - Camera.main.ScreenToWorldPoint(new Vector3(0.5f, 1f, car.transform.position.z - Camera.main.transform.position.z)).x;
        cameraHeight = car.position.y - Camera.main.ScreenToWorldPoint(new Vector3(0.5f, 0f, car.transform.position.z - Camera.main.transform.position.z)).y;
    }

    /// <summary>
    /// Builds the view rectangle of a perspective camera at distance z, centred on center. The
    /// height is 2·z·tan(fov/2); for example fov 60 and z 10 give about 11.55, and the width is
    /// that height times the aspect ratio.
    /// </summary>
    Rect RectForDistance(float z, Vector2 center)
    {
        var height = 2.0f * z * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
        var width = height * Camera.main.aspect;

        return new Rect(new Vector2(center.x - width / 2, center.y - height / 2), new Vector2(width, height));
    }

    void LateUpdate()
    {
        if (rigidbodyToFollow == null) return;

        Vector3 velocityRelativeToCamera = transform.InverseTransformDirection(rigidbodyToFollow.velocity);

        Vector3 newPosition = transform.localPosition;
        float inclinationOfCar = 0.18f;
        // The camera-space vertical speed times 0.162 sets the height. For example, 10 units/s
        // upward gives 1.62.
        newPosition.y = velocityRelativeToCamera.y * inclinationOfCar * 0.9f;

        float zoomMultiplier = 0f;

        RaycastHit2D hit = Physics2D.Raycast(car.body.transform.position, Vector2.down, 1000f, heightRaycastLayers);

        if (hit.collider != null)
        {
            // Zoom grows with height above ground: 50 units up gives a multiplier of 2. With no
            // ground hit the multiplier stays 0, so z stays 0.
            zoomMultiplier += (hit.distance / 25f);
            // A ground hit replaces the velocity-based height and aims at the midpoint between the
            // car and the ground, as an offset from the parent (this object's own offset left out).
            newPosition.y = -(transform.parent.position.y - Vector2.Lerp(car.body.transform.position, hit.point, 0.5f).y);
        }
        // z is speed times multiplier, kept between -5 and 0. For example, speed 3 with multiplier
        // 2 gives -6, which is clamped to -5.
        newPosition.z = Mathf.Clamp(-Mathf.Abs(velocityRelativeToCamera.magnitude) * zoomMultiplier, -5f, 0);

        if (car.isGrounded)
        {
            // The probe point sits cameraWidth to the right of the car.
            Vector2 raycastPosition = car.position + new Vector2(cameraWidth, 0);

            bool obstructed = ObstructedVisionToCarFromPosition(raycastPosition);
            RaycastHit2D hitUp = Physics2D.Raycast(raycastPosition, Vector2.up, 100f, heightRaycastLayers);
            // If the line of sight is blocked and there is something above the probe, the distance
            // is negative. The height then moves 40% of the way toward raising the camera.
            if (hitUp.collider != null && obstructed == true)
            {
                float distance = Mathf.Clamp((raycastPosition.y - hitUp.point.y), -cameraHeight, cameraHeight);
                newPosition.y = Mathf.Lerp(newPosition.y, -distance, 0.4f);
            }
            else
            {
                RaycastHit2D hitDown = Physics2D.Raycast(raycastPosition, Vector2.down, 100f, heightRaycastLayers);
                // With a clear view and ground below, the positive distance pulls the height 40%
                // toward lowering the camera.
                if (hitDown.collider != null && obstructed == false)
                {
                    float distance = Mathf.Clamp((raycastPosition.y - hitDown.point.y), -cameraHeight, cameraHeight);
                    newPosition.y = Mathf.Lerp(newPosition.y, -distance, 0.4f);
                }
            }
        }

        // Closes 10% of the remaining gap each frame instead of jumping.
        transform.localPosition = Vector3.Lerp(transform.localPosition, newPosition, 0.1f);
    }

    /// <summary>
    /// Casts from the car toward position, as long as the gap between them, on the same layers. Any
    /// hit counts as blocked. The line is drawn green for the Scene view.
    /// </summary>
    bool ObstructedVisionToCarFromPosition(Vector2 position)
    {
        float distance = Vector2.Distance(position, car.position);
        Vector2 direction = (position - car.position).normalized;
        RaycastHit2D hit = Physics2D.Raycast(car.position, direction, distance, heightRaycastLayers);

        Debug.DrawLine(car.position, car.position + (direction * distance), Color.green);

        return hit.collider != null;
    }
    #endregion
}
