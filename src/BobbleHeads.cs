/*
 * Gives the object a dip and wobble: over 0.4 s it sinks 0.1 units and tilts to a random angle
 * within ±90°, then springs back over 1 s to its rest position and upright rotation.
 */
using UnityEngine;

public class BobbleHeads : MonoBehaviour
{
	private Vector2 initialPosition;

	void Awake()
	{
		initialPosition = transform.localPosition;
	}

	public void Bobble()
	{
		// Cancelling first makes a repeated call restart the motion instead of layering it on
		// tweens that are still running.
		LeanTween.cancel (gameObject);
    	LeanTween.moveLocalY(gameObject, initialPosition.y - 0.1f, 0.4f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.rotateLocal (gameObject, new Vector3 (0f, 0f, UnityEngine.Random.Range (-90f, 90f)), 0.4f).setEase (LeanTweenType.easeOutQuad);
		LeanTween.moveLocalY(gameObject, initialPosition.y, 1f).setEase(LeanTweenType.easeOutElastic).setDelay(0.4f);
		LeanTween.rotateLocal (gameObject, new Vector3 (0f, 0f, 0f), 1f).setEase (LeanTweenType.easeOutElastic).setDelay(0.4f);
	}
}
