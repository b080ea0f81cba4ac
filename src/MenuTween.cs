/*
 * Base menu animation that moves the object in local space: startTween moves it to endPosition and
 * reverseTween moves it back to startPosition. Each call first cancels every LeanTween on the
 * object so two directions never overlap. The started flag records the last direction requested,
 * and estimated time keeps the tweens running independently of the game's time scale.
 */
using UnityEngine;

public class MenuTween : MonoBehaviour {

	public LeanTweenType easingType;

	public LeanTweenType easingTypeReverse;

	public float duration;
	public float backDuration;

	public float delay;
	public float delayBack;

	public Vector3 startPosition;
	public Vector3 endPosition;

	public bool started = false;

	public virtual LTDescr startTween(){

		started = true;

		LeanTween.cancel( gameObject );

		return LeanTween.moveLocal(this.gameObject, endPosition, duration).setDelay(delay).setEase(easingType).setUseEstimatedTime( true );
	}

	public virtual LTDescr reverseTween(){
		started = false;

		LeanTween.cancel(gameObject);

		return LeanTween.moveLocal(this.gameObject, startPosition, backDuration).setDelay(delayBack).setEase(easingTypeReverse).setUseEstimatedTime( true );
	}

	public void CancelTween () {
		LeanTween.cancel(gameObject);
	}
}
