/*
 * Drives the player's ship, its calendar, the descent screen and the first-run tutorial through
 * the test harness, checking what each screen shows and which scene each button leads to. Each
 * test starts with FreshAt, which resets the game and then sets the tutorial step. Scenes load
 * through Harness.Load for a given run time, and simulated time moves on through Engine.Run or
 * Engine.Step. The checks come only after that time has run, because the scene changes and dialogs
 * they look for happen during it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShipTests
{
    static string Scene => SceneManager.GetActiveScene().name;
    static UserData.MetaTutorialStep Step => UserData.MetaTutorialStepProgress;
    static DateTime Today => DateTime.UtcNow.Date;

    /// <summary>
    /// The step is set after Harness.Fresh, so the reset does not overwrite it.
    /// </summary>
    static void FreshAt(UserData.MetaTutorialStep step)
    {
        Harness.Fresh();
        UserData.MetaTutorialStepProgress = step;
    }

    /// <summary>
    /// Passing true also returns inactive cells, so the count covers the whole grid.
    /// </summary>
    static CalendarDay[] Days(CalendarUI calendar) => calendar.calendarContainer.GetComponentsInChildren<CalendarDay>(true);

    /// <summary>A click on a button, as the event system gives it.</summary>
    static void Click(Button button)
    {
        // This calls the button's own click handler with null event data, as a real click would.
        // The single engine step then lets the scene react before the caller checks anything.
        button.OnPointerClick(null);
        Engine.Step();
    }

    [Fact]
    public void TheShipShowsTodaysTrophyCoinsAndClockAndItsButtonsLeadOn()
    {
        FreshAt(UserData.MetaTutorialStep.Done);
        UserData.Coins = 120;
        RaceManager.singleton.AwardTrophyToCurrentRace(Trophy.Gold, 60000, new long[0], out _);
        Harness.Load(k.Scenes.PLAYER_SHIP, 1.5f);
        var ship = PlayerShipEvents.singleton;
        Assert.Same(ResourceSystem.singleton.trophyImages[(int)Trophy.Gold], ship.todaysRaceImage.sprite);
        Assert.Equal("120", ship.piggyPanel.pigBankText.text);
        // The clock's six digits count down to the end of the UTC day.
        var clock = ship.clockPanel;
        // The position of each digit's sprite in clock.numbers is read as that digit's value. A
        // sprite that is not in the array gives -1.
        int[] d = clock.times.Select(t => Array.IndexOf(clock.numbers, t.sprite)).ToArray();
        // The digits are read as HHMMSS. For example, digits 1,2,3,4,5,6 give 12*3600 + 34*60 + 56
        // = 45296 seconds.
        int shown = (d[0] * 10 + d[1]) * 3600 + (d[2] * 10 + d[3]) * 60 + d[4] * 10 + d[5];
        // This is the number of seconds from now until 23:59:59 UTC today, minus the time the
        // clock shows. The difference may be off by 1 second in one direction or 3 in the other,
        // to allow for rounding and for the time that passed while the scene loaded.
        Assert.InRange(Today.AddDays(1).AddSeconds(-1).Subtract(DateTime.UtcNow).TotalSeconds - shown, -1, 3);
        Assert.Empty(Harness.Errors());

        foreach (var (press, scene) in new (Action<PlayerShipEvents>, string)[]
        {
            (s => s.startRace(), k.Scenes.DESCENT), (s => s.startGarage(), k.Scenes.GARAGE), (s => s.startShop(), k.Scenes.SHOP),
            (s => s.startSettings(), k.Scenes.SETTINGS), (s => s.startTavern(), k.Scenes.TAVERN),
        })
        {
            // The ship is loaded again before each press, so every button is pressed from a
            // freshly shown ship rather than from the scene the last one opened.
            Harness.Load(k.Scenes.PLAYER_SHIP, 0.5f);
            press(PlayerShipEvents.singleton);
            Engine.Run(1.5f);
            Assert.Equal(scene, Scene);
        }
    }

    [Fact]
    public void EscapeQuitsOnlyWhenNoPopUpIsOpen()
    {
        FreshAt(UserData.MetaTutorialStep.Done);
        // The first visit after the tutorial opens the limited offer; Escape closes it first.
        Harness.Load(k.Scenes.PLAYER_SHIP, 1f);
        Assert.True(PlayerShipEvents.singleton.specialOfferUI.IsVisible);
        // The offer is open, so this first Escape only closes it and does not quit.
        Input.PressKey(KeyCode.Escape);
        Engine.Run(0.5f);
        Assert.False(Application.quitRequested);
        Assert.False(PlayerShipEvents.singleton.specialOfferUI.IsVisible);
        Input.PressKey(KeyCode.Escape);
        // With no pop-up left open, one step after Escape is enough for the quit request.
        Engine.Step();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheCalendarHasOneCellPerDayWithThatDaysTrophy()
    {
        FreshAt(UserData.MetaTutorialStep.Done);
        // This picks day 2 when today is the 1st and day 1 otherwise, so the silver day never
        // falls on today, which gets gold.
        int other = Today.Day == 1 ? 2 : 1;
        RaceData.SetTrophy(Trophy.Silver, other, Today.Month, Today.Year, out _);
        RaceManager.singleton.AwardTrophyToCurrentRace(Trophy.Gold, 60000, new long[0], out _);
        Harness.Load(k.Scenes.PLAYER_SHIP, 1f);
        PlayerShipEvents.singleton.ShowCalendar();
        Engine.Run(0.5f);

        var days = Days(PlayerShipEvents.singleton.calendarPanel);
        var images = ResourceSystem.singleton.trophyImages;
        Assert.Equal(DateTime.DaysInMonth(Today.Year, Today.Month), days.Length);
        Assert.Equal(Enumerable.Range(1, days.Length).Select(i => i.ToString()), days.Select(c => c.dayNumber.text));
        Assert.Same(images[(int)Trophy.Silver], days[other - 1].graphic.sprite);
        Assert.Same(images[(int)Trophy.Gold], days[Today.Day - 1].graphic.sprite);
        // With the two trophy days on different dates, every other cell must show the None image.
        // For example, a 30-day month has 28 empty cells.
        Assert.Equal(days.Length - 2, days.Count(c => c.graphic.sprite == images[(int)Trophy.None]));
    }

    [Fact]
    public void APastDayIsPickedOnTheCalendarAndRacedAfterAnAd()
    {
        FreshAt(UserData.MetaTutorialStep.Done);
        Harness.Load(k.Scenes.DESCENT, 1.5f);
        var descent = Harness.Find<Descent>();
        var calendar = descent.calendarPanel;
        // Going back one month and clicking cell 0 selects the first day of the previous month,
        // which is always in the past.
        Click(calendar.previousButton);
        Click(Days(calendar)[0].button);
        var picked = new DateTime(Today.AddMonths(-1).Year, Today.AddMonths(-1).Month, 1);
        Assert.Equal(picked, RaceManager.singleton.TodaysDate().Date);
        // A past day hides the plain next button, so racing it goes through the ad button.
        Assert.False(descent.nextButton.gameObject.activeSelf);

        int ads = Ads.AdNetwork.Shown;
        Click(descent.nextAdButton.GetComponent<Button>());
        Engine.Run(2.5f);
        Assert.Equal(ads + 1, Ads.AdNetwork.Shown);
        Assert.Equal(k.Scenes.GAME, Scene);
        // The race seed is the picked date written as year-month-day, so a past day replays that
        // day's race.
        Assert.Equal(picked.ToString("yyyy-MM-dd"), (string)RaceManager.singleton.seed);
    }

    [Fact]
    public void FutureDaysCannotBePickedAndBackToTodayRacesToday()
    {
        FreshAt(UserData.MetaTutorialStep.Done);
        Harness.Load(k.Scenes.DESCENT, 1.5f);
        var descent = Harness.Find<Descent>();
        var calendar = descent.calendarPanel;
        // Skipping Today.Day cells leaves only the days after today. On the 10th, for example,
        // cells 1 to 10 are skipped and every later cell is clicked. None of these clicks may
        // change the date.
        foreach (var day in Days(calendar).Skip(Today.Day))
            Click(day.button);
        Assert.Equal(Today, RaceManager.singleton.TodaysDate().Date);

        Click(calendar.previousButton);
        Click(Days(calendar)[0].button);
        Assert.NotEqual(Today, RaceManager.singleton.TodaysDate().Date);
        descent.BackToToday();
        Assert.Equal(Today, RaceManager.singleton.TodaysDate().Date);
        // Once the selection is back on today, the free next button shows again and the ad button
        // is hidden.
        Assert.True(descent.nextButton.gameObject.activeSelf);
        Assert.False(descent.nextAdButton.activeSelf);

        Click(descent.nextButton);
        Engine.Run(2.5f);
        Assert.Equal(k.Scenes.GAME, Scene);
        Assert.Equal(Today.ToString("yyyy-MM-dd"), (string)RaceManager.singleton.seed);
    }

    [Fact]
    public void TheFirstRunTutorialLeadsThroughShipGarageAndDescentOnce()
    {
        FreshAt(UserData.MetaTutorialStep.Race1);
        // The forced-ad wait passes before the tutorial ends.
        Engine.Run(GameValues.FORCED_AD_INTERVAL_IN_MINUTES * 60f);
        Harness.Load(k.Scenes.PLAYER_SHIP, 2f);
        Harness.Find<Dialog>().Tap();
        Engine.Run(0.2f);
        Assert.Equal(UserData.MetaTutorialStep.Garage, Step);
        // The hand forces the garage button.
        Harness.Find<TouchIcons>().FakeButtonPressed();
        Engine.Run(1.5f);
        Assert.Equal(k.Scenes.GARAGE, Scene);

        // The garage's free crate: four taps open it, the equip button the hand points at equips the part.
        Engine.Run(1.5f);
        Harness.Find<Dialog>().Tap();
        Engine.Run(0.2f);
        Assert.Equal(UserData.MetaTutorialStep.Ship2, Step);
        Engine.Run(1.5f);
        for (int i = 0; i < 4; i++)
            Harness.Tap();
        Engine.Run(2.5f);
        Harness.Find<Dialog>().Tap();
        Engine.Run(0.2f);
        // A tap on the hand's copy of the equip button equips the part once.
        Click(Harness.Find<TouchIcons>().GetComponentInChildren<Button>());
        Engine.Run(3f);
        // The equip burst counts 20 particles, and the count stays at 20 only if the part was
        // equipped a single time.
        Assert.Equal(20, GarageEvents.singleton.equipParticlesCar.particleCount);
        Harness.Find<Dialog>().Tap();
        var start = new CarSetup();
        // This finds the unlocked part whose id matches none of the four ids a new CarSetup starts
        // with, meaning the crate's prize. Single throws if there is no such part or more than
        // one.
        var won = UserData.Unlocked.parts.SelectMany(p => p.Value.Select(u => (type: p.Key, u.id)))
            .Single(p => !new[] { start.backId, start.midId, start.frontId, start.wheelId }.Contains(p.id));
        // The id saved for the part's slot must be the won part, which shows it was equipped.
        Assert.Equal(won.id, won.type.SavedId());

        // Back on the ship at Ship2, its last dialog forces the play button; the descent's dialogs
        // force the next button and finish the tutorial.
        GarageEvents.singleton.backToShip();
        Engine.Run(2.5f);
        Harness.Find<Dialog>().Tap();
        Engine.Run(0.2f);
        Harness.Find<TouchIcons>().FakeButtonPressed();
        Engine.Run(1.5f);
        Assert.Equal(k.Scenes.DESCENT, Scene);
        Engine.Run(2f);
        Harness.Find<Dialog>().Tap();
        Engine.Run(0.5f);
        Harness.Find<Dialog>().Tap();
        Engine.Run(0.2f);
        Harness.Find<TouchIcons>().FakeButtonPressed();
        Engine.Step();
        Assert.Equal(UserData.MetaTutorialStep.Done, Step);
        // And the forced-ad wait, over by then, starts again.
        Assert.False(HeyZapInit.singleton.TimeForForcedAd());
        Assert.Empty(Harness.Errors());
        Engine.Run(2.5f);
        Assert.Equal(k.Scenes.GAME, Scene);

        // Done: none of these scenes shows a dialog again.
        foreach (var scene in new[] { k.Scenes.PLAYER_SHIP, k.Scenes.GARAGE, k.Scenes.DESCENT })
        {
            Harness.Load(scene, 2.5f);
            Assert.Null(Harness.Find<Dialog>());
        }
    }
}
