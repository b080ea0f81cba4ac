/*
 * Animates a RectTransform's edge offsets rather than its position. It overrides the base start
 * and reverse with two parallel LeanTween value tweens: one drives offsetMin from the left-bottom
 * vectors and the other drives offsetMax from the right-top vectors. Only the right-top descriptor
 * is returned, so callers' callbacks attach to that tween. The RectTransform is cached in Start
 * and must exist before any tween runs.
 */
using UnityEngine;

public class MenuSizeRectTransformTween : MenuTween {

	public Vector2 fromLeftBottom;
	public Vector2 fromRightTop;

	public Vector2 toLeftBottom;
	public Vector2 toRightTop;

	RectTransform rectTransform;

	// Use this for initialization
	void Start () {
		rectTransform = GetComponent<RectTransform>();
	}

	public override LTDescr startTween(){
		started = true;

		LeanTween.cancel( gameObject );

		LeanTween.value(this.gameObject, AnimateLeftBottom, fromLeftBottom, toLeftBottom, duration).setDelay(delay).setEase(easingType).setUseEstimatedTime( true );
		return LeanTween.value(this.gameObject, AnimateRightTop, fromRightTop, toRightTop, duration).setDelay(delay).setEase(easingType).setUseEstimatedTime( true );
	}

	public override LTDescr reverseTween(){
		started = false;

		LeanTween.cancel( gameObject );

		LeanTween.value(this.gameObject, AnimateLeftBottom, toLeftBottom, fromLeftBottom, duration).setDelay(delayBack).setEase(easingTypeReverse).setUseEstimatedTime( true ) ;
		return LeanTween.value(this.gameObject, AnimateRightTop, toRightTop, fromRightTop, duration).setDelay(delayBack).setEase(easingTypeReverse).setUseEstimatedTime( true ) ;
	}

	void AnimateLeftBottom(Vector2 val){
		rectTransform.offsetMin = new Vector2(val.x, val.y);
	}

	void AnimateRightTop(Vector2 val){
		// Right-top values are inward distances, so they are negated. For example, (10, 20)
		// becomes offsetMax (-10, -20), which pulls the right and top edges in.
		rectTransform.offsetMax = new Vector2(-val.x, -val.y);
	}
}
