/*
 * Scales this object between startScale and endScale using separate easing, duration and delay for
 * each direction, ignoring the time scale. started records the last direction requested. With
 * dontPlayIfAlreadyThere set, a repeated request in the same direction returns null instead of a
 * tween, so callers chaining on the result must expect null.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class MenuScaleTween : MonoBehaviour
{
    public LeanTweenType easingType;
    public LeanTweenType easingTypeReverse;
    public float duration;
    public float backDuration;
    public float delay;
    public float delayBack;
    public Boolean startAtZeroScale = false;

    public Boolean started;

	public Vector3 startScale;
    public Vector3 endScale;

    public Boolean dontPlayIfAlreadyThere = false;

    void Awake()
    {
        if (startAtZeroScale) {
            ScaleInit();
        }
    }

    public void ScaleInit()
    {
        gameObject.transform.localScale = startScale;
    }

    public LTDescr startTween()
    {
        if (dontPlayIfAlreadyThere && started)
            return null;
        
        started = true;
        // Snapping to startScale first makes every forward run begin from the same scale.
        gameObject.transform.localScale = startScale;

        return LeanTween.scale(gameObject, endScale, duration).setDelay(delay).setEase(easingType).setUseEstimatedTime(true);
    }

    public LTDescr reverseTween()
    {
        if (dontPlayIfAlreadyThere && !started)
            return null;
        
        started = false;
        // Cancels every tween on this object, including a forward one still running, so the two
        // cannot fight over the scale.
        LeanTween.cancel(gameObject);

        return LeanTween.scale(gameObject, startScale, backDuration).setDelay(delayBack).setEase(easingTypeReverse).setUseEstimatedTime(true);
    }

    public void CancelTween()
    {
        LeanTween.cancel(gameObject);
    }
}
