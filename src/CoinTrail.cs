/*
 * Stretches and rotates one randomly chosen animated trail so it points from its own position to
 * the screen's top-left corner on the near clip plane. The trail's length scales with the distance
 * to that corner.
 */
using UnityEngine;

public class CoinTrail : MonoBehaviour
{
    public Animator[] allTrails;
    public float offset;
    public float scaleAdjust;
    public ObjectFollow followScript;

    private int trailIndex;

    private Vector3 target;
    private Vector3 origin;
    private float distance;
    private float angle;
    private float randomScale;

    void OnEnable()
    {
        // The trail and its thickness are picked once per enable and then stay fixed while the
        // object is active.
        trailIndex = Random.Range(0, allTrails.Length);
        randomScale = Random.Range(0.22f, 0.5f);

        var anim = allTrails[trailIndex];

        anim.Play("coinTrail1", -1, 0);
    }

    void Update()
    {
        origin = transform.position;
        origin.z = Camera.main.nearClipPlane;

        // Screen point (0, pixelHeight) is the top-left corner, because Unity screen coordinates
        // start at the bottom-left.
        target = Camera.main.ScreenToWorldPoint(new Vector3(0, Camera.main.pixelHeight, Camera.main.nearClipPlane));

        // The signed angle, in degrees, of the direction from the trail to that corner.
        angle = Mathf.Atan2(target.y - origin.y, target.x - origin.x) * Mathf.Rad2Deg + offset;
        distance = Vector3.Distance(transform.position, target);

        transform.eulerAngles = new Vector3(0, 0, angle);
        // X scale is the distance divided by scaleAdjust; for example, a distance of 10 with
        // scaleAdjust 5 gives an x scale of 2.
        transform.localScale = new Vector3(distance / scaleAdjust, randomScale, 0.46f);
    }
}
