/*
 * UI crosshair that pops in and out by scaling its RectTransform and switches to the lock-on
 * sprite with a quick punch. Show and Hide are guarded by visible, and LockOn and LockOff by
 * state, so repeated calls do nothing. lockOnFinished becomes true only when the lock-on tween
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;


public class Crosshair : MonoBehaviour
{
	public AeButton button;
	public ObjectFollowUI objectFollow;
	public PoolReference reference;

	public Image image;
	public Image upperLevelImage;
	public Sprite[] crosshairs;

	public AudioSource audiosource;

	private Vector3 initialScale;

	public State state;
	public bool lockOnFinished;

    public enum State {Target, LockOn};

	private bool visible;

	public RectTransform rectTransform;

	void Start()
	{
		// When the pool is about to release this object, WillRelease clears the follow target.
		reference.willReleaseHandler = WillRelease;
	}

	void OnEnable()
	{
		// Starting at scale zero keeps the crosshair invisible until Show grows it.
		rectTransform.localScale = Vector3.zero;
	}

	public void Reset()
	{
		lockOnFinished = false;
		visible = false;
		rectTransform.anchoredPosition = Vector2.zero;
		// Anchors at -0.2 lie outside the parent's 0 to 1 range, which puts the crosshair outside
		// the parent rect until it is positioned again.
		rectTransform.anchorMin = rectTransform.anchorMax = new Vector2 (-0.2f, -0.2f);

		image.sprite = crosshairs [0];


		state = State.Target;
        button.onDown.RemoveAllListeners();
	}

	public void Show()
	{
		if (visible == true)
			return;

		visible = true;
		image.enabled = true;
		upperLevelImage.enabled = true;
    
		LeanTween.cancel (gameObject);

		LeanTween.scale(gameObject, new Vector3 (0.8f, 0.8f, 0.8f), 0.8f).setEase(LeanTweenType.easeOutElastic);
	}

	public void Hide()
	{
		if (visible == false)
			return;

		visible = false;
		image.enabled = false;
		upperLevelImage.enabled = false;
		LeanTween.cancel (gameObject);
		LeanTween.scale(gameObject, Vector3.zero, 0.4f).setEase(LeanTweenType.easeOutElastic);
	}

	private void WillRelease()
	{
		objectFollow.followTarget = null;
	}

	private void LockOnFinished()
	{
		lockOnFinished = true;
	}

	public void LockOn()
	{
		if (state == State.LockOn)
			return;

		state = State.LockOn;
		lockOnFinished = false;
		image.sprite = crosshairs [1];
		LeanTween.cancel (gameObject);
		// Scales up to 1.3 over 0.1 s, then back to 0.8 after a 0.1 s delay, so lockOnFinished is
		// set about 0.2 s after the call.
		LeanTween.scale(gameObject, Vector3.one * 1.3f, 0.1f).setEase(LeanTweenType.easeOutQuint);
		LeanTween.scale(gameObject, new Vector3(0.8f, 0.8f, 0.8f), 0.1f).setEase(LeanTweenType.easeInOutQuint).setDelay (0.1f).setOnComplete (LockOnFinished);

		audiosource.Play ();
	}

	public void LockOff()
	{
		if (state == State.Target)
			return;

		state = State.Target;
		image.sprite = crosshairs [0];
		// The scale snaps to zero so the target sprite grows back in from nothing.
		transform.localScale = Vector3.zero;
		LeanTween.cancel (gameObject);
		LeanTween.scale(gameObject, new Vector3(0.8f, 0.8f, 0.8f), 0.8f).setEase(LeanTweenType.easeOutElastic);
	}
}
