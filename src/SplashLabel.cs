/*
 * Shows a short text splash over an ink graphic through a static SplashText call, which uses the
 * most recent instance to run Awake. Each call picks jittering or waving text and restarts the
 * splash coroutine, stopping one that is still running. The coroutine sweeps the ink in, shows the
 * message for two seconds, then shrinks the ink and hides the label.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SplashLabel : MonoBehaviour
{

    public ParticleSystem inkSpots;
    public ParticleSystem Shine;
    public GameObject inkImage;
    public Image inkUI;
    public TextMeshProUGUI textLabel;

    Coroutine previousSplash;

    Vector3 inkImageScale;

    /// <summary>
    /// Set in Awake, so SplashText can only be used after some instance has awoken.
    /// </summary>
    static SplashLabel singleton;

    public VertexJitter jitter;
    public VertexWave wave;

    private void Awake()
    {
        singleton = this;
    }

    void Start()
    {
        // The authored scale is stored before the ink is collapsed, so that inkSplash can restore
        // it on every splash.
        inkImageScale = inkImage.transform.localScale;
        inkImage.transform.localScale = new Vector3(0f, 0f, 0f);
    }

    public static void SplashText(string message, bool wave)
    {
        singleton.jitter.enabled = !wave;
        singleton.wave.enabled = wave;

        singleton.textLabel.gameObject.SetActive(true);

        //alway reset position of inkimge
        singleton.inkImage.transform.localPosition = new Vector3(248.8f, 64.15f, 0);

        // Stopping the earlier coroutine keeps its delayed clear and hide from cutting off the new
        // message.
        if (singleton.previousSplash != null)
            singleton.StopCoroutine(singleton.previousSplash);

        singleton.previousSplash = singleton.StartCoroutine(singleton.inkSplash(message));
    }

    IEnumerator inkSplash(string message)
    {

        

        inkImage.transform.localScale = inkImageScale;

        // Clears a shrink or colour tween left over from a previous splash so it can't override
        // this one.
        LeanTween.cancel(inkImage);
        LeanTween.cancel(inkUI.gameObject);

        inkUI.color = Color.white;

        LeanTween.color(inkUI.rectTransform, Color.black, 0.5f);
        LeanTween.moveLocal(inkImage, new Vector2(124.4f, 64.15f), 0.25f).setEase(LeanTweenType.easeOutQuint);

        Shine.Emit(1);

        yield return new WaitForSeconds(0.1f);

        inkSpots.Emit(5);
        inkSpots.SetEmissionRate(10);

        textLabel.text = message;

        yield return new WaitForSeconds(2.0f);

        textLabel.text = string.Empty;
        inkSpots.SetEmissionRate(0);
        LeanTween.scale(inkImage, new Vector3(0f, 0f, 0f), 0.4f).setEase(LeanTweenType.easeInOutQuint);

        // The label hides 0.1 s into the 0.4 s shrink, while the ink is still scaling down.
        yield return new WaitForSeconds(0.1f);

        textLabel.gameObject.SetActive(false);
    }
}
