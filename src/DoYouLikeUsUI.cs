/*
 * Runs the rate-us popup. It limits how often the prompt appears, records each attempt in saved
 * user data, and logs an analytics event for every show and every answer. The event name ends with
 * the attempt count, starting at 1 because the count is raised before the first event is logged.
 * Liking raises the count to 3, which stops any further prompts.
 */
using UnityEngine;

public class DoYouLikeUsUI : MonoBehaviour {

	public DimmerPanel dimmerPanel;
	public MenuScaleTween[] menuItems;

	bool visible = false;

	void Awake () {
		Disable();
	}

	void Update() {

		// Escape closes the popup only while it is marked visible.
		if (visible) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				Dismiss();
			}
		}
	}
	
	public void ShowReview() {
		visible = true;
		Enable();
		foreach ( MenuScaleTween m in menuItems ) {
			m.startTween();
		}

		if (dimmerPanel != null)
			dimmerPanel.Dim (0.4f);

		UserData.ReviewAttempt++;
		UserData.LastReviewRequestDate = System.DateTime.UtcNow.ToBinary ();
		CustomAnalytics.singleton.LogEvent ("rate_us_popup_show_" + UserData.ReviewAttempt);
	}

	public void HideReview() {

		// Closing needs at least three menu items, since items 0 and 2 drive the completion
		// callbacks.
		if (!visible) return;

		foreach ( MenuScaleTween m in menuItems ) {
			m.reverseTween();
		}

		// The visible flag stays true until item 0 has finished reversing, and the object is
		// deactivated after item 2 finishes.
		menuItems [0].reverseTween ().setOnComplete (() => {
			visible = false;
		});

		menuItems [2].reverseTween ().setOnComplete (Disable);

		if (dimmerPanel != null)
			dimmerPanel.Dim (0f);
	}

	/// <summary>
	/// Returns true only with fewer than 3 attempts and more than 24 hours since the last request;
	/// for example, 2 attempts with the last one 25 hours ago returns true.
	/// </summary>
	public bool TimeToAskForReview() {
		return UserData.ReviewAttempt < 3 && System.DateTime.UtcNow > System.DateTime.FromBinary (UserData.LastReviewRequestDate).AddHours (24);

	}

	public void Dismiss() {
		CustomAnalytics.singleton.LogEvent ("rate_us_popup_skip_" + UserData.ReviewAttempt);
		HideReview ();
	}

	public void MeLike() {
		Application.OpenURL(GameValues.googlePlayURL);
		HideReview ();
		CustomAnalytics.singleton.LogEvent ("rate_us_popup_like_" + UserData.ReviewAttempt);
		UserData.ReviewAttempt = 3;
	}

	public void NoLike() {

		UM_ShareUtility.SendMail (Localisation.StringForKey (LocaleKey.FeedbackEmailTitle), string.Empty, "support@studio.example, support@partner.example");

		HideReview ();
		CustomAnalytics.singleton.LogEvent ("rate_us_popup_dislike_" + UserData.ReviewAttempt);
	}

	void Disable () {
		gameObject.SetActive (false);
	}
	
	void Enable () {
		gameObject.SetActive (true);
	}
}
