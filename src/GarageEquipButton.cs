/*
 * Tweens an equip button in or out, using alreadyShowing to ignore repeated calls. Tweens still
 * running on the object are cancelled first so opposite animations don't overlap.
 */
using UnityEngine;

public class GarageEquipButton : MonoBehaviour {

	public MenuTween myTween;
	public GameObject frontButton;
	public bool frontAndBack;

	public bool alreadyShowing;

	public void ShowEquip() {
		if (alreadyShowing)
			return;

		alreadyShowing = true;

		LeanTween.cancel (gameObject);

		myTween.startTween ();
	}
	
	public void HideEquip() {
		if (!alreadyShowing)
			return;

		alreadyShowing = false;

		LeanTween.cancel (gameObject);

		myTween.reverseTween ();
	}
}
