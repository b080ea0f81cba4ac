/*
 * Drives a tutorial hand pointer on a canvas. ShowHand pops the hand in with an elastic scale
 * tween and plays a tap or hold animation; the hand can sit at a given anchor or follow a world
 * transform, which LateUpdate tracks each frame. HideHand shrinks the hand away. ForceButton dims
 * the screen, lays a copy of a button over the original, points the hand at the copy and yields
 * until it is tapped. FakeButtonPressed then removes the copy and runs the original's click
 * handlers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TouchIcons : MonoBehaviour {
	public Animator animator;
	public RectTransform myRectum;

	Button fakeButton;
	Button fakeOriginalButton;

	bool visible = false;
	float initialScale;

	Transform followTransform = null;

	public DimmerPanel dimmerPanel;

	public TextMeshProUGUI optionalLabel;

	void Awake(){
		// The authored scale is saved as ShowHand's target before scaling to zero, so the hand
		// starts hidden.
		initialScale = myRectum.transform.localScale.x;
		myRectum.transform.localScale = Vector3.zero;
	}

	void LateUpdate(){
		if(followTransform != null){
			Vector3 positionInScreenCoordinates = Camera.main.WorldToScreenPoint(followTransform.position);
			// The screen point becomes a fraction of the screen, raised by 3% of the height. For
			// example, x = 540 on a 1080-wide screen gives an anchor x of 0.5.
			myRectum.anchorMin = myRectum.anchorMax = new Vector2(positionInScreenCoordinates.x / Screen.width, positionInScreenCoordinates.y / Screen.height + 0.03f);
		}
	}
	Button _forcedButton;
	bool forceButtonTapped = false;
	//Makes the hand tap on a specific button.
	public IEnumerator ForceButton(Button button){
		forceButtonTapped = false;
		dimmerPanel.Dim(0.4f);

		_forcedButton = button;
		RectTransform rtFrom = button.rectTransform();

		fakeOriginalButton = button;
		//Reposition tapping finger to the center of the selected button
		fakeButton = Instantiate<Button>(_forcedButton).GetComponent<Button>();

		fakeButton.transform.SetParent(this.transform, false);
		fakeButton.rectTransform().SetSiblingIndex(myRectum.GetSiblingIndex());

		// The copy gets a new click event without the listeners cloned from the original (those
		// wired in the editor too), so a tap runs the original's handlers only once, through
		// FakeButtonPressed.
		fakeButton.onClick = new Button.ButtonClickedEvent();
		fakeButton.onClick.AddListener(FakeButtonPressed);

		var worldCorners = new Vector3[4];
		rtFrom.GetWorldCorners(worldCorners);

		RectTransform rt = fakeButton.rectTransform();

		var canvas = GetComponentInParent<Canvas>();

		for (int i = 0; i < worldCorners.Length; i++)
		{
			// GetWorldCorners fills the array as bottom-left, top-left, top-right, bottom-right;
			// the canvas camera converts each corner to screen pixels.
			worldCorners[i] = canvas.worldCamera.WorldToScreenPoint(worldCorners[i]);
		}
		var bottomLeft = worldCorners[0];
		var topLeft = worldCorners[1];
		var bottomRight = worldCorners[3];

		// The button's pixel center divided by the canvas pixel size gives a normalized anchor.
		// For example, a center of (540, 960) on a 1080x1920 canvas at scale 1 gives (0.5, 0.5).
		var anchor = new Vector2(

			(bottomLeft.x + bottomRight.x) / 2 / (canvas.rectTransform().sizeDelta.x * canvas.scaleFactor),
			(bottomLeft.y + topLeft.y) / 2 / (canvas.rectTransform().sizeDelta.y * canvas.scaleFactor));
		rt.anchorMin = rt.anchorMax = anchor;

		// With matching anchors and zero offset, the copy's pivot sits exactly on the original's
		// center.
		rt.anchoredPosition = Vector2.zero;
		rt.rotation = rtFrom.rotation;

		// ShowHand ignores calls while the hand is visible, so any current hand is hidden before
		// the hand is shown at the copy's anchor.
		HideHand ();
		ShowHand (HandType.Tap, rt.anchorMax);

		//Wait until the button is pressed inside its own logic so that we can follow it.
		yield return new WaitUntil ( () => forceButtonTapped);
	}

	public void FakeButtonPressed(){
		forceButtonTapped = true;
		dimmerPanel.Dim(0);

		HideHand ();
		Destroy(fakeButton.gameObject);
		// forceButtonTapped is set first, so the waiting coroutine resumes after the original's
		// listeners run.
		fakeOriginalButton.onClick.Invoke ();
	}

	public void ShowHand(HandType type, float delay = 0f, string text = null) {
		if(visible == true)
			return;
		
		visible = true;

		LeanTween.cancel( myRectum.gameObject );

		// The pop-in lasts 1 s on estimated time, so it still plays while the game's time scale is
		// changed.
		var easingTween = LeanTween.scale(myRectum.gameObject,  new Vector3(initialScale,initialScale,initialScale), 1).setEase(LeanTweenType.easeOutElastic).setUseEstimatedTime(true);
		if(delay > 0)
		{
			easingTween.setDelay (delay);
		}

		switch (type) {
		case HandType.Tap:
			animator.Play ("TapAnimation", -1, 0);
			if (optionalLabel != null) {
				optionalLabel.text = null;
			}
			break;
		case HandType.Hold:
			animator.Play ("HoldAnimation", -1, 0);
			if (optionalLabel != null) {
				// Hold shows the given text or falls back to the localized hold message, while Tap
				// clears the label.
				if (text != null) {
					optionalLabel.text = text;
				} else {
					optionalLabel.text = Localisation.StringForKey(LocaleKey.TutorialHoldTouchMessage);
				}				
			}
			break;
		}
	}

	public void ShowHand(HandType type, Vector2 position, float delay = 0.0f, string text = null){
		RectTransform myTransform = this.myRectum;
		myTransform.anchorMin = myTransform.anchorMax = position;
		ShowHand(type, delay, text);
	}

	public void ShowHand(HandType type, Transform followTransform){
		// LateUpdate keeps the hand on this transform until HideHand clears it.
		this.followTransform = followTransform;
		ShowHand (type);
	}

	public void HideHand() {
		if(visible == false)
			return;
		visible = false;
		followTransform = null;
		LeanTween.cancel( myRectum.gameObject );

		LeanTween.scale(myRectum.gameObject,  new Vector3(0,0,0), .2f).setEase(LeanTweenType.easeInBack).setUseEstimatedTime(true);
	}
}
