/*
 * Builds a month grid of day cells from RaceManager's data and lets the player step back one month
 * and pick a day. CalendarDay draws one cell: the trophy sprite and border colour, faded for
 * future days, plus a highlighted state for the selected cell. CalendarUI.ReloadData destroys and
 * re-creates every cell whenever the month changes; in interactive context it first points
 * RaceManager at the shown month, then restores the remembered selection. Clicking a cell updates
 * RaceManager's date and raises OnChangeDayEvent. ShowCalendar plays the intro tweens and may
 * award a trophy to today's cell and raise the trophy level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;

public class CalendarDay : MonoBehaviour
{
	public TextMeshProUGUI dayNumber;
	public Image graphic;
	public ParticleSystem thisDayFX;
	public ParticleSystem trophyGetFX;

	public Image border;
	public Button button;

	public AudioSource clickSound;
	public GameObject selected;

	Trophy trophy;
	/// <summary>
	/// False draws the trophy sprite at 20% alpha instead of full white.
	/// </summary>
	bool enabledStyle = false;

	/// <summary>
	/// Applies the default look right away, so a later Select starts from this cell's own style.
	/// </summary>
	public void SetDayInfo(int day, Trophy trophy, bool enabled)
	{
		this.trophy = trophy;
		this.enabledStyle = enabled;

		dayNumber.text = day.ToString();
		SetDefaultState();
	}

	/// <summary>
	/// The white graphic, red border, particles and sound appear either way; interactive only
	/// controls the extra selected marker.
	/// </summary>
	public void Select(bool interactive)
	{
		graphic.color = Color.white;
		thisDayFX.SetEmissionRate(10);
		border.color = Color.red;
		clickSound.Play();

		if (interactive)
			selected.SetActive(true);
	}

	public void Deselect()
	{
		SetDefaultState();
		selected.SetActive(false);
	}

	/// <summary>
	/// The Trophy value indexes both ResourceSystem arrays, so each value used needs an entry in
	/// trophyImages and in trophyColors.
	/// </summary>
	void SetDefaultState()
	{
		if (enabledStyle)
		{
			graphic.sprite = ResourceSystem.singleton.trophyImages[(int)trophy];
			graphic.color = Color.white;
		}
		else
		{
			graphic.sprite = ResourceSystem.singleton.trophyImages[(int)trophy];
			graphic.color = new Color(1f, 1f, 1f, 0.2f);
		}

		border.color = ResourceSystem.singleton.trophyColors[(int)trophy];
	}

	/// <summary>
	/// The stored trophy field is not changed, so a later SetDefaultState shows the trophy given to
	/// SetDayInfo again.
	/// </summary>
	public void AwardTrophy(Trophy trophy)
	{
		trophyGetFX.Emit(1);
		graphic.sprite = ResourceSystem.singleton.trophyImages[(int)trophy];
		border.color = ResourceSystem.singleton.trophyColors[(int)trophy];
	}
}

public class CalendarUI : MonoBehaviour {
	[Header("Calendar Objects")]
	public GameObject calendarDayPrefab;
	public GameObject calendarContainer;
	public Text calendarTitle;
	public GameObject giftPrefab;

	public MenuTween calendarTween;

	[Header("Tweens")]
	public MenuTween[] menuItems;

	bool visible;
	CalendarDay[] days;
	public Button previousButton, nextButton;
	/// <summary>
	/// 0 is the current month and -1 the previous one; PreviousMonth and NextMonth keep it in that
	/// range.
	/// </summary>
	int monthOffset;

	public bool interactiveContext = false;

	CalendarDay selectedDay;
	public delegate void OnChangeDay(bool today);
	public event OnChangeDay OnChangeDayEvent;

	/// <summary>
	/// -999 means nothing is remembered; ReloadData replaces it with today in the current month.
	/// </summary>
	int lastSelectedDay = -999;
	int lastSelectedMonthOffset = -999;

	/// <summary>
	/// The grid starts on the current month, so next is hidden; outside interactive context
	/// previous is hidden as well, so that calendar can't browse.
	/// </summary>
	void Start()
	{
		ReloadData();

		if (!interactiveContext)
			previousButton.gameObject.SetActive(false);
		
		
		nextButton.gameObject.SetActive(false);

		Disable();
	}

	void Disable()
	{
		this.gameObject.SetActive(false);
	}

	void Enable()
	{
		this.gameObject.SetActive(true);
	}

	public void PreviousMonth()
	{

		if (monthOffset == -1)
			return;

		monthOffset--;
		ReloadData();
		nextButton.gameObject.SetActive(true);

		if (monthOffset == -1)
			previousButton.gameObject.SetActive(false);
	}

	public void NextMonth()
	{
		if (monthOffset == 0)
			return;

		monthOffset++;
		ReloadData();
		previousButton.gameObject.SetActive(true);

		if (monthOffset == 0)
			nextButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clearing the remembered selection makes ReloadData select today again, and listeners are
	/// told the selection is today.
	/// </summary>
	public void ResetToToday()
	{
		
		monthOffset = 0;
		lastSelectedDay = -999;
		lastSelectedMonthOffset = -999;
		RaceManager.singleton.ResetDate();
		ReloadData();
		previousButton.gameObject.SetActive(true);

		nextButton.gameObject.SetActive(false);

		if (OnChangeDayEvent != null)
			OnChangeDayEvent(true);
	}

	void ReloadData()
	{
		if (interactiveContext)
		{
			// go back to last selected day, if it has a different month offset, select first day of the month
			if (monthOffset == lastSelectedMonthOffset)
				RaceManager.singleton.SetDate(monthOffset, lastSelectedDay);
			else
				RaceManager.singleton.SetDate(monthOffset, -1);
		}

		// Read after the interactive SetDate above, so the count, title and race data belong to
		// the shown month.
		int dayCount = RaceManager.singleton.MonthNumberOfDays();

		calendarTitle.text = $"{ RaceManager.singleton.MonthTitle() } { RaceManager.singleton.YearTitle() }";

		this.days = new CalendarDay[dayCount];

		RaceMonthData monthData = RaceManager.singleton.MonthRaceData();

		DateTime todayDate = RaceManager.singleton.TodaysDate();


		foreach (Transform child in calendarContainer.transform) 
		{
			Destroy(child.gameObject);
		}

		int today = RaceManager.singleton.Today();

		if (lastSelectedDay == -999) 
		{
			lastSelectedDay = today;
			lastSelectedMonthOffset = 0;
		}

		DateTime actualToday = RaceManager.singleton.AlwaysTodaysDate();

		foreach (int day in Enumerable.Range(1, dayCount))
		{
			CalendarDay dayScript = Instantiate(calendarDayPrefab, calendarContainer.transform).GetComponent<CalendarDay>();

			// the day is not after today
			bool notInFuture = !(todayDate.Month == actualToday.Month && todayDate.Year == actualToday.Year && day > actualToday.Day);

			if (notInFuture && this.interactiveContext) 
			{
				dayScript.button.onClick.RemoveAllListeners();
				// The handler reads monthOffset and the local today when clicked, and today may
				// have been set to -1 further down this loop.
				dayScript.button.onClick.AddListener(() => 
				{
					bool isToday = todayDate.Month == actualToday.Month && todayDate.Year == actualToday.Year && day == today;

					lastSelectedDay = day;
					lastSelectedMonthOffset = monthOffset;

					RaceManager.singleton.SetDate(monthOffset, day);

					if (selectedDay != null)
						selectedDay.Deselect();
					selectedDay = dayScript;

					selectedDay.Select(interactiveContext);

					if (OnChangeDayEvent != null)
						OnChangeDayEvent(isToday);
				});

			}

			// In the previous month no day should match today, so -1 keeps isToday false for its
			// cells.
			if (interactiveContext && monthOffset < 0)
				today = -1;

			dayScript.SetDayInfo(day, monthData.RaceDayDataForDay(day).trophy, notInFuture);

			// Re-highlights the remembered day only when its month is the one being shown.
			if (lastSelectedDay == day && lastSelectedMonthOffset == monthOffset)
			{
				selectedDay = dayScript;
				selectedDay.Select(interactiveContext);
			}

			this.days[day - 1] = dayScript;

			// make sure race manager date is back to what we had
			if (interactiveContext)
				RaceManager.singleton.SetDate(lastSelectedMonthOffset, lastSelectedDay);
		}
	}

	// Show the calendar tween and award the unlocked trophy if there is one.
	public void ShowCalendar(int fromTrophies, Trophy unlockedTrophy = Trophy.None)
	{
		if (visible)
			return;

		visible = true;
		Enable();

		foreach(MenuTween item in menuItems)
		{
			item.startTween();
		}

		// The award runs only for Trophy values whose integer is above 1.
		if ((int)unlockedTrophy > 1)
		{
			Utils.DelayedBlock(() =>
			{
				int today = RaceManager.singleton.Today();
				// Indexes today's cell, so the grid is expected to show the month that contains
				// today.
				days[today - 1].AwardTrophy(unlockedTrophy);

				int toTrophies = UserData.TotalTrophies;

				int trophiesRequired = TrophyUnlocks.TrophiesRequiredForCurrentLevel(fromTrophies);

				// An unchanged total means nothing was gained, so no overview is shown.
				if (fromTrophies != toTrophies) 
				{
					PartPathData reward = null;

					// A requirement of -1 is treated as no level to reach; e.g. 9 trophies going
					// to 11 with 10 required raises the level.
					if (trophiesRequired != -1 && toTrophies >= trophiesRequired) 
					{
						UserData.TrophyLevel += 1;

						reward = TrophyUnlocks.RewardForLevel(UserData.TrophyLevel);

						TrophyUnlocks.UnlockTrophies();
					}

					// The gift animation waits for the overview's done callback and uses the same
					// condition as the level increase.
					Game.singleton.inGameUI.trophyProgress.ShowTrophyOverview(fromTrophies, toTrophies, () => 
					{
						if (trophiesRequired != -1 && toTrophies >= trophiesRequired) 
						{
							StartCoroutine(UnlockGiftAnimation(reward));
						}
					});
				}
			}, 0.5f);
		}
	}

	public void HideCalendar()
	{
		HideCal(false);
	}

	/// <summary>
	/// The object stays active until calendarTween finishes reversing, so the hide animation can
	/// play.
	/// </summary>
	void HideCal(bool resetDate)
	{
		if (!visible)
			return;

		visible = false;

		if (resetDate) 
		{
			RaceManager.singleton.ResetDate();
		}

		foreach(MenuTween item in menuItems)
		{
			item.reverseTween();
		}

		calendarTween.reverseTween().setOnComplete(() => {
			Disable();
		});
	}

	/// <summary>
	/// The gift canvas is given the UI camera before SetGift, and the coroutine finishes only when
	/// GiftSequence does.
	/// </summary>
	IEnumerator UnlockGiftAnimation(PartPathData reward)
	{
		UM_GameServiceManager.Instance.UnlockAchievement(Achievements.FIRST_LEGENDARY_UNLOCKED);

		TrophyGiftUI gift = Instantiate(giftPrefab).GetComponent<TrophyGiftUI>();

		gift.GetComponent<Canvas>().worldCamera = Game.singleton.playerCamera.uiCamera;
		
		gift.SetGift(reward);

		yield return gift.GiftSequence();
	}
}
