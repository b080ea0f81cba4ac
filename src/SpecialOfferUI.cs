/*
 * Shows a time-limited offer panel with a live countdown. Awake starts a once-per-second timer,
 * and it hides the panel if it should start disabled or if the offer product is already purchased;
 * in the purchased case, ShowModal never shows it. ShowModal reloads the stored start date,
 * activates the panel, tweens items in and dims the screen. HideModal tweens the items out and
 * deactivates the panel once they finish.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using TMPro;

public class SpecialOfferUI : MonoBehaviour {

	public DimmerPanel dimmerPanel;
	public MenuScaleTween[] menuItems;

	bool visible = false;

	public TextMeshProUGUI countdownLabel;

	DateTime startDate;

	public bool disableOnStart = true;
	bool willNeverShow;

	public bool IsVisible { get { return visible; } }

	void Awake () {
		InvokeRepeating("ReloadOfferOverTimer", 0, 1.0f);
		startDate = DateTime.FromBinary(UserData.LimitedOfferStartDate);
		willNeverShow = UM_InAppPurchaseManager.Client.IsProductPurchased(InAppPurchase.FreeCheckpoints24Offer.id ());
		if (disableOnStart || willNeverShow)
			Disable ();
	}

	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && IsVisible == true){
			Close();
		}
	}

	void ReloadOfferOverTimer()
	{
		// The timer keeps running while the panel is inactive, so this check skips updates until
		// the panel is shown.
		if (!gameObject.activeSelf) return;

		// Time left is the start time plus the offer hours minus now, computed here as its
		// negation. For example, with a 24 h offer started 23 h 30 min ago, offerOver is -30 min,
		// the label shows 00:30:00, and once the value turns positive the panel is disabled.
		TimeSpan offerOver =  DateTime.UtcNow.AddHours(-GameValues.AD_CHECKPOINTS_BONUS_LIMITED_OFFER_IN_HOURS) - startDate;
		countdownLabel.text = string.Format("{0:00}:{1:00}:{2:00}", -offerOver.Hours, -offerOver.Minutes, -offerOver.Seconds);

		if (-offerOver.TotalSeconds < 0)
		{
			Disable();
		}
	}

	public void Close(){
		HideModal();
	}

	public void ShowModal() {
		if (visible || willNeverShow)
			return;
		
		visible = true;
		startDate = DateTime.FromBinary( UserData.LimitedOfferStartDate );
		Enable ();

		foreach(var menuItem in menuItems){
			menuItem.startTween();
		}
		if (dimmerPanel != null)
			dimmerPanel.Dim(0.4f);
	}

	public void HideModal() {
		if (!visible)
			return;

		foreach(var menuItem in menuItems){
			menuItem.reverseTween().setOnComplete(Disable);
		}

		// visible is cleared only when this tween completes, so ShowModal stays blocked until the
		// first item has tweened out.
		menuItems[0].reverseTween().setOnComplete(delegate {
			visible = false;
		});

		if (dimmerPanel != null)
			dimmerPanel.Dim(0);
	}

	void Disable()
	{
		gameObject.SetActive (false);
	}

	void Enable()
	{
		gameObject.SetActive (true);
	}
}
