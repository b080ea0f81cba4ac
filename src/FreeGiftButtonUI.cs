/*
 * Shows a gift button that plays an ad for 100 coins, then counts down ten seconds before the gift
 * can be claimed again. giftAvailable starts false and timeUntilGift at zero, so the first Update
 * makes the gift available. ShowGiftButton replays the available animation if needed before
 * tweening the button in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class FreeGiftButtonUI : MonoBehaviour {
	public SuperTextMesh giftText;

	bool visible;
	public MenuTween[] menuItems;

	public GameObject adIcon;
	public GameObject giftTextObj;

	bool giftAvailable;
	float timeUntilGift;

	static Action rewardAction;

	public void ShowGiftButton()
	{
		if (visible)
			return;

		if (giftAvailable)
			MakeGiftAvailable();

		visible = true;

		foreach(MenuTween item in menuItems)
		{
			item.startTween();	
		}
	}

	public void HideGiftButton()
	{
		if (!visible)
			return;

		visible = false;

		foreach(MenuTween item in menuItems)
		{
			item.reverseTween();	
		}
	}

	public void MakeGiftAvailable()
	{
		giftAvailable = true;
		giftText.Text = string.Empty;
		LeanTween.scale(giftTextObj, new Vector3(0f, 0f, 0f), 0.4f).setEase(LeanTweenType.easeInBack);
		LeanTween.scale(adIcon, new Vector3(1f, 1f, 1f), 0.8f).setEase(LeanTweenType.easeOutElastic);
	}

	public void MakeGiftUnavailable()
	{
		HeyZapInit.singleton.ShowAd(() => {
			// reward the player
			Game.singleton.inGameUI.piggyBankUI.AddGiftCoins(100);
		});

		giftAvailable = false;
		// An absolute deadline in Time.time seconds, compared against the clock on every frame in
		// Update.
		timeUntilGift = Time.time + 10;

		LeanTween.scale(giftTextObj, new Vector3(1f, 1f, 1f), 0.8f).setEase(LeanTweenType.easeOutElastic).setDelay(0.4f);
		LeanTween.scale(adIcon, new Vector3(0f, 0f, 0f), 0.4f).setEase(LeanTweenType.easeInBack);
	}

	void Update()
	{
		// With the deadline at 25.3 and Time.time at 20, the label shows 5s; at zero or below the
		// gift becomes available.
		if (!giftAvailable && (timeUntilGift - Time.time) <= 0)
			MakeGiftAvailable();
		else if (!giftAvailable)
			giftText.Text = "<w=slow>" + Mathf.Floor(timeUntilGift - Time.time) + "s";
	}
}
