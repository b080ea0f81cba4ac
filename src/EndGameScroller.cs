/*
 * Tweens a ScrollRect's vertical position over one second: Scroll goes from the top (1) to 0.6,
 * SecondScroll from 0.6 to 0.2.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameScroller : MonoBehaviour {
	public RectTransform rect;
	public ScrollRect scroll;

	public void Scroll()
	{
		LeanTween.value(gameObject, ScrollThing, 1f, 0.6f, 1f).setEase(LeanTweenType.easeInOutQuint);
	}

	public void SecondScroll()
	{
		LeanTween.value(gameObject, ScrollThing, 0.6f, 0.2f, 1f).setEase(LeanTweenType.easeInOutQuint);
	}

	void ScrollThing(float val, float ratio)
	{
		scroll.verticalNormalizedPosition = val;
	}
}
