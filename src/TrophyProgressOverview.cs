/*
 * Shows a modal timeline of trophy-level rewards with a bar that grows from the old trophy count
 * to the new one. Positions scale linearly: each trophy takes spaceBetweenRewards units, so 12
 * trophies at 10 units make a 120-wide bar. ShowTrophyOverview rebuilds the reward panels; after
 * 1.5 s it tweens the bar and reveals the first newly reached reward, and after 3.5 s it hides
 * itself and calls the done callback. Update scrolls once to the starting position on each
 * showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System;

public class TrophyProgressOverview : MonoBehaviour {
	[Header("Panels etc")]
	public RectTransform timelinePanel;
	public RectTransform barFill;
	public ScrollRectTweener scrollRectTween;
	public GameObject rewardPanelPrefab;
	public int spaceBetweenRewards;

	[Header("Stats")]
	int totalRewards;
	float initialBarWidth;
	int totalTrophies, fromTrophies, toTrophies;
	public ScrollRect scrollRect;

	[Header("tweens")]
	public MenuScaleTween[] menuItems;

	public DimmerPanel dimmerPanel;

	public AudioSource barSound;
	public AudioSource windowSound;
	bool visible;
	TrophyRewardPanel nextReward;
	Action doneHandler;
	bool startPos;

	void Awake () 
	{
		// init components
		Disable();
	}

	/// <summary>
	/// The sound, dimmer and done handler are set before the visible check, so a repeat call while
	/// shown replays the sound and swaps the callback without rebuilding.
	/// </summary>
	public void ShowTrophyOverview(int fromTrophies, int toTrophies, Action done) 
	{
		Enable();

		doneHandler = done;

		// show dimmer panel behind modal and animate progress modal
		dimmerPanel.Dim(0.8f);

		windowSound.Play();

		if (visible)
			return;

		visible = true;
		// Update scrolls to the starting position again for this showing.
		startPos = false;

		this.fromTrophies = fromTrophies;
		this.toTrophies = toTrophies;

		scrollRectTween.ScrollHorizontal(0, 0.1f);

		totalRewards = TrophyUnlocks.trophyLevels.Count;

		// The last level's requirement is the end of the timeline, so trophyLevels must not be
		// empty.
		totalTrophies = TrophyUnlocks.trophyLevels[totalRewards - 1];

		
		initialBarWidth = fromTrophies * spaceBetweenRewards;

		barFill.sizeDelta = new Vector2(initialBarWidth, 16f);

		// Panels sit at trophies times spacing plus 20, and the extra 50 leaves room after the
		// last one.
		timelinePanel.sizeDelta = new Vector2(totalTrophies * spaceBetweenRewards + 50, 60f);

		// The panels of an earlier showing are removed, and its picked reward with them.
		foreach (TrophyRewardPanel oldPanel in timelinePanel.GetComponentsInChildren<TrophyRewardPanel>())
			Destroy(oldPanel.gameObject);
		nextReward = null;

		for (int i = 0; i < totalRewards; i++) 
		{
			int trophiesRequired = TrophyUnlocks.trophyLevels[i];

			TrophyRewardPanel rewardPanel = Instantiate(rewardPanelPrefab, timelinePanel).GetComponent<TrophyRewardPanel>();

			rewardPanel.SetReward(new Vector2((TrophyUnlocks.trophyLevels[i] * spaceBetweenRewards) + 20, 35), TrophyUnlocks.trophyLevelRewards[i], trophiesRequired, fromTrophies, i * 0.03f);
		
			// With levels 5, 10 and 15 going from 7 to 12, the first panel is already revealed and
			// the second becomes nextReward.
			if (!rewardPanel.revealed && nextReward == null && toTrophies >= trophiesRequired) 
			{
				nextReward = rewardPanel;
			}
		}

		foreach(MenuScaleTween item in menuItems)
		{
			item.startTween();
		}

		Utils.DelayedBlock(() =>
		{
			int targetBarWidth = toTrophies * spaceBetweenRewards;
			SetBar(targetBarWidth, initialBarWidth);

			barSound.Play();
		}, 1.5f);

		Utils.DelayedBlock(() =>
		{
			HideTrophyReveal();

			doneHandler();
		}, 3.5f);
	}

	/// <summary>
	/// The scroll to the starting position happens on the first frame after each showing becomes
	/// visible, after the 0.1s scroll to 0 requested in ShowTrophyOverview.
	/// </summary>
	void Update() 
	{
		if (!startPos && visible) 
		{
			startPos = true;
			// Going from 30 of 60 trophies scrolls to 0.5.
			float scrollPosition = fromTrophies / (float) totalTrophies;
			scrollRectTween.ScrollHorizontal(scrollPosition, 0.1f);
		}
	}

	/// <summary>
	/// The bar grows over 0.5 s; 0.3 s in, the view scrolls to the new count over 1 s and the
	/// chosen reward is revealed and popped.
	/// </summary>
	void SetBar(float targetWidth, float initialWidth)
	{
		LeanTween.value(gameObject, AnimateBar, initialWidth, targetWidth, 0.5f).setEase(LeanTweenType.easeInOutQuad);

		Utils.DelayedBlock(() =>
		{
			float scrollPosition = toTrophies * 1f / (totalTrophies * 1f);
			scrollRectTween.ScrollHorizontal(scrollPosition, 1f);

			if (nextReward != null) 
			{
				nextReward.RevealPart();
				nextReward.PopOut();
			}
		}, 0.3f);
	}

	 void AnimateBar (float val, float ratio)
	 {
		barFill.sizeDelta = new Vector2(val, 16f);
	 }

	/// <summary>
	/// Fades the dimmer out, reverses the tweens and deactivates 0.6 s later.
	/// </summary>
	void HideTrophyReveal()
	{
		if (!visible)
			return;

		visible = false;

		dimmerPanel.Dim(0f);

		foreach(MenuScaleTween item in menuItems)
		{
			item.reverseTween();
		}

		Utils.DelayedBlock(() =>
		{
			Disable();
		}, 0.6f);
	}

	void Disable()
	{
		this.gameObject.SetActive(false);
	}

	void Enable()
	{
		this.gameObject.SetActive(true);
	}
}
