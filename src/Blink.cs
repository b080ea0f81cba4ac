/*
 * Blinks the Graphic on this object: each time accumulated frame time passes blinkTime, it sets
 * enabled from visible, then flips visible and resets the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blink : MonoBehaviour
{
    float timer;
    Graphic text;
    public float blinkTime = 0.1f;
    bool visible = true;

    void Start()
    {
        text = GetComponent<Graphic>();
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer > blinkTime) {
            text.enabled = visible;
            visible = !visible;
            timer = 0f;
        }
    }

}
