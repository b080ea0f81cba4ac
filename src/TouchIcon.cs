/*
 * Bobs an icon along a sine path around its starting position and grows or shrinks it according to
 * isActive. A cooldown flag, which Invoke clears after each tween's duration, restarts the scale
 * tween at most once per second while active, or every half second while inactive. A change to
 * isActive only takes effect once the current cooldown has ended.
 */
using UnityEngine;

public class TouchIcon : MonoBehaviour {


    public bool isActive = false;
    bool cd = false;

    public float horizontal;
    public float vertical;
    public float speed;

    Vector3 origin;

    // Use this for initialization
    void Start () {
        origin = gameObject.transform.position;
        gameObject.transform.localScale=new Vector3(0f, 0f, 0f);
    }
	
	// Update is called once per frame
	void Update () {

        // Both axes use the same sine value, so the icon moves back and forth along a straight
        // line with slope vertical/horizontal.
        transform.position = new Vector3(origin.x+Mathf.Sin(Time.time * speed) * horizontal, origin.y+ Mathf.Sin(Time.time * speed) * vertical, origin.z);

        if (isActive && !cd)
        {
            cd = true;
            Invoke("Cooldown", 1.0f);
            LeanTween.scale(gameObject, new Vector3(2f, 2f, 2f), 1.0f).setEase(LeanTweenType.easeOutElastic);
        }
             
        if (!isActive && !cd)
        {
            cd = true;
            Invoke("Cooldown", 0.5f);
            LeanTween.scale(gameObject, new Vector3(0f, 0f, 0f), 0.5f).setEase(LeanTweenType.easeInBack);

        }

    }

    void Cooldown()
    {
        cd = false;
    }

}
