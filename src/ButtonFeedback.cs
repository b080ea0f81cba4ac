/*
 * On click, plays the shared button-press clip and squashes the object 0.3 wider and 0.2 shorter
 * than its Start scale. It then springs back elastically over one second in real time, so the
 * spring also runs while the time scale is zero.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ButtonFeedback : MonoBehaviour
{
    Vector3 startSize;
    public AudioSource audioSource;

    void Start()
    {
        startSize = transform.localScale;
    }

    public void ClickMe()
    {
        audioSource.PlayOneShot(ResourceSystem.singleton.buttonPressClip);

        transform.localScale = new Vector3(startSize.x + 0.3f, startSize.y - 0.2f, startSize.z);
        LeanTween.scale(gameObject, startSize, 1.0f).setEase(LeanTweenType.easeOutElastic).setUseEstimatedTime(true);
    }
}
