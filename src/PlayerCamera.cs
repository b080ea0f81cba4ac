/*
 * Connects a car's body to the ObjectFollow and CarFollowCamera components and records the
 * starting follow offset. It then tweens that offset between a centred zoom and the recorded
 * value. It can also move the main camera under another parent and back.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    public ObjectFollow cameraObjectFollow;
    public CarFollowCamera carFollowCamera;
    public Camera cam;

    public GameObject kickbackTarget;
    public CarControl carToFollow;
    public Camera uiCamera;

    private Vector3 initialFollowOffset;

    public Transform mainCameraGameParent;

    #region MonoBehaviour
    /// <summary>
    /// As Awake, this sets rigidbodyToFollow before CarFollowCamera's Start reads it. Follow
    /// distance is scaled by target aspect over window aspect, e.g. 1.78/1.33 on a 4:3 screen gives
    /// ×1.33.
    /// </summary>
    void Awake()
    {
        cameraObjectFollow.followTarget = carToFollow.body.transform;
        carFollowCamera.rigidbodyToFollow = carToFollow.body;

        initialFollowOffset = cameraObjectFollow.currentOffset;

        float targetAspect = 19.2f / 10.8f;
        float windowaspect = Camera.main.aspect;
        if (!Mathf.Approximately(targetAspect, windowaspect))
        {
            float scalewidth = targetAspect / windowaspect;

            cameraObjectFollow.distance *= scalewidth;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Cancels any running tween on this object, then eases the offset to (0, 0, zoom). speed is
    /// the duration in seconds.
    /// </summary>
    public void Center(float zoom, float speed = 2f)
    {
        LeanTween.cancel(this.gameObject);
        LeanTween.value(this.gameObject, cameraObjectFollow.currentOffset, new Vector3(0f, 0f, zoom), speed).setEase(LeanTweenType.easeInOutSine).setOnUpdate((Vector3 val) =>
        {
            cameraObjectFollow.currentOffset = val;
        });
    }

    /// <summary>
    /// Tweens back to the offset recorded in Awake, with no easing set.
    /// </summary>
    public void Follow(float speed = 0.5f)
    {
        LeanTween.cancel(this.gameObject);
        LeanTween.value(this.gameObject, cameraObjectFollow.currentOffset, initialFollowOffset, speed).setOnUpdate((Vector3 val) =>
        {
            cameraObjectFollow.currentOffset = val;
        });
    }

    public void ReparentMainCamera(Transform parent)
    {
        Camera.main.transform.parent = parent;
    }

    /// <summary>
    /// Puts the main camera back under mainCameraGameParent.
    /// </summary>
    public void RestoreCameraParent()
    {
        Camera.main.transform.parent = mainCameraGameParent;
    }
    #endregion
}
