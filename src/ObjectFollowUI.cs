/*
 * Pins a UI element to the screen point of a world-space followTarget in LateUpdate, using the
 * same offset and axis options as the world follower. The goal position is projected through
 * Camera.main, divided by the screen size, and written to both anchors so the element tracks that
 * point. Rotation can be copied or eased toward the target's rotation.
 */
using UnityEngine;

public class ObjectFollowUI : MonoBehaviour {
    public Transform followTarget;
    public float distance = 3.0f;
    public bool keepCurrentOffset;
    public Vector3 currentOffset = Vector3.zero;
    public bool position = true;
    public bool xOnly;
    public bool yOnly;
    public float lerpSpeed = .1f;
    public float rotationLerpSpeed = .2f;

    public bool rotation;
    public bool lerpPosition;
    public bool lerpRotation;

    /// <summary>
    /// Cached in Awake. LateUpdate writes its anchors, so the object must have a RectTransform.
    /// </summary>
    private RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void SaveCurrentOffset()
    {
        if (!followTarget)
            return;
		
        // Only world positions are used here; this component has no local-space mode.
        currentOffset = followTarget.transform.position - transform.position;
    }

    void LateUpdate()
    {
        if (!followTarget)
            return;

        var targetPosition = followTarget.position;
        targetPosition.z -= distance;

        if (keepCurrentOffset)
            targetPosition -= currentOffset;
		
        // As in the world follower, setting both axis flags leaves only y following, because the
        // yOnly step rebuilds from the current position.
        if (xOnly)
        {
            var pos = transform.position;
            pos.x = targetPosition.x;
            targetPosition = pos;
        }
		
        if (yOnly)
        {
            var pos = transform.position;
            pos.y = targetPosition.y;
            targetPosition = pos;
        }

        if (position)
        {
            if (lerpPosition)
            {
                // Eases the anchor toward the target's screen point, as the else branch sets it.
                var screenPoint = Camera.main.WorldToScreenPoint(targetPosition);
                rectTransform.anchorMin = rectTransform.anchorMax = Vector2.Lerp(rectTransform.anchorMin, new Vector2(screenPoint.x / Screen.width, screenPoint.y / Screen.height), lerpSpeed);
            }
            else
            {
                var screenPoint = Camera.main.WorldToScreenPoint(targetPosition);
                // The anchors are screen fractions. For example, screen point (540, 960) on a
                // 1080x1920 screen gives (0.5, 0.5). Setting min and max to the same value pins
                // the rect to that point.
                rectTransform.anchorMin = rectTransform.anchorMax = new Vector2(screenPoint.x / Screen.width, screenPoint.y / Screen.height);
            }
        }

        if (rotation)
        {
            if (lerpRotation)
                transform.rotation = Quaternion.Slerp(transform.rotation, followTarget.rotation, rotationLerpSpeed);
            else
                transform.rotation = followTarget.rotation;
        }
    }
}
