/*
 * Shakes the attached transform: static Shake calls add strength to the one registered instance,
 * and each LateUpdate decays that strength, picks a random sign per axis and writes the offset and
 * a Z tilt scaled by time scale. ImpactDelay briefly slows game time.
 */
using UnityEngine;

public class Shakr : MonoBehaviour
{
    public float shakeStrenghtX;
    public float shakeStrenghtY;
    public float shakeDuration; // The duration of which the camera would shake
    public float lerpSpeed; // How slowly or quickly the camera stops shaking
    public float rotationMultiplier;
    float randomSwitch;
    float multiplierx;
    float multipliery;
    static Shakr singleton;
    private void Awake()
    {
        // The last instance to wake receives every Shake call.
        singleton = this;
    }
    private void Start()
    {
        // Shake stays idle until Shake is called.
        lerpSpeed = 0;
        shakeStrenghtX = 0;
        shakeStrenghtY = 0;
    }
    private void LateUpdate()
    {
        // With strength 1, speed 5 and deltaTime 0.02, t is 0.1, giving 0.9; a speed of 0 never
        // decays.
        shakeStrenghtX = Mathf.Lerp(shakeStrenghtX, 0, Time.deltaTime * lerpSpeed);
        shakeStrenghtY = Mathf.Lerp(shakeStrenghtY, 0, Time.deltaTime * lerpSpeed);
        randomSwitch = Random.Range(0f, 1f);
        if (randomSwitch < 0.5f)
            multiplierx = -1;
        if (randomSwitch >= 0.5f)
            multiplierx = 1;

        randomSwitch = Random.Range(0f, 1f);
        if (randomSwitch < 0.5f)
            multipliery = -1;
        if (randomSwitch >= 0.5f)
            multipliery = 1;

        // Scaling by timeScale shrinks the shake while time is slowed, to 2% during ImpactDelay.
        transform.localPosition = new Vector3((shakeStrenghtX * multiplierx) * Time.timeScale, (shakeStrenghtY * multipliery) * Time.timeScale, 0);
        // The tilt uses the Y strength with the X sign.
        transform.localEulerAngles = new Vector3(0, 0, shakeStrenghtY * multiplierx * rotationMultiplier * 100 * Time.timeScale);
	}

    public static void ImpactDelay()
    {
        Game.singleton.SetTimeScale(0.02f, 0f);
        Utils.DelayedBlock(() => {
            Game.singleton.RestorePreviousTimeScale(0.5f);
        }, 0.005f);
    }

    public static void Shake(float Xstrenght, float Ystrenght, float speed, float rotationStrength)
    {
		if(singleton == null)
        {
            return;
        }
        // Strengths add up across calls, while speed and rotation take the latest values.
        singleton.shakeStrenghtX += Xstrenght;
        singleton.shakeStrenghtY += Ystrenght;
        singleton.lerpSpeed = speed;
        singleton.rotationMultiplier = rotationStrength;
    }
}
