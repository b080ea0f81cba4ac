/*
 * Fades a full-screen CanvasGroup to a target opacity, blocking input whenever that target is not
 * zero and deactivating itself once a fade to zero completes.
 */
using UnityEngine;

public class DimmerPanel : MonoBehaviour {
	public CanvasGroup dimmer;
	public UnityEngine.UI.Image pattern;

	void Awake () 
	{
		// init components
		Disable();
	}

	void Disable()
	{
		this.gameObject.SetActive(false);
	}

	void Enable()
	{
		this.gameObject.SetActive(true);
	}

	public void Dim(float opacity)
	{
		bool zero = Mathf.Approximately(opacity, 0f);
		// Input is released at once on a fade to zero, so clicks pass through during the 0.8 s
		// fade-out; other targets fade in 0.2 s.
		pattern.raycastTarget = dimmer.blocksRaycasts = !zero;

		// if its going directly to 0
		LeanTween.cancel(dimmer.gameObject);
		var tween = LeanTween.alphaCanvas(dimmer, opacity, !zero ? 0.2f : 0.8f).setEase(LeanTweenType.easeInOutQuad).setUseEstimatedTime(true);

		if (zero) {
			tween.setOnComplete(() => { Disable(); });
		}
		else {
			Enable();
		}
	}
}
