/*
 * Counts down to 23:59:59 UTC of the current day on a six-digit sprite clock, ticking once per
 * second while visible. When the target passes, it asks RaceManager to reset its date, refreshes
 * the race panel through PlayerShipEvents and sets a new target. The label says whether the player
 * is waiting for the next race or still has time to finish today's.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClockUI : MonoBehaviour {

    public MenuTween[] menuItems;
    
    bool visible;

    public Image[] times;
    public Sprite[] numbers;

    DateTime dateTimeTarget;

    bool celebrated = false;

    public TMPro.TextMeshProUGUI timeDescriptionLabel;
    
    // Use this for initialization
    void Start()
    {
        RefreshInitialStuff();
        
        // Calls CockUpdate immediately and then every second; the method is looked up by its
        // string name.
        InvokeRepeating("CockUpdate", 0, 1);
    }

    void RefreshInitialStuff()
    {
        var now = DateTime.UtcNow;
        // Today's UTC date with the last second of the day; for example, at 14:00 UTC there are
        // 9:59:59 left.
        dateTimeTarget = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);

        // Any trophy today means today's race is already done.
        var alreadyFinishedRace = RaceManager.singleton.TrophyToday() != Trophy.None;

        timeDescriptionLabel.text =
            alreadyFinishedRace ? Localisation.StringForKey(LocaleKey.NextRaceInLabel) : Localisation.StringForKey(LocaleKey.ClockTimeLeftToFinish);
    }

    void CockUpdate()
    {
        // A hidden clock skips both the digit update and the day-change check.
        if (visible)
        {
            var delta = (dateTimeTarget - DateTime.UtcNow);
            var hours = delta.Hours;
            var minutes = delta.Minutes;
            var seconds = delta.Seconds;

            if (delta.TotalSeconds < 0)
            {
                CelebrateLevelChange();
                return;
            }
            
            // hours/10 is at most 2, e.g. 23:05:09 gives digits 2,3,0,5,0,9.
            times[0].sprite = numbers[hours / 10];
            times[1].sprite = numbers[hours % 10];

            times[2].sprite = numbers[minutes / 10];
            times[3].sprite = numbers[minutes % 10];

            times[4].sprite = numbers[seconds / 10];
            times[5].sprite = numbers[seconds % 10];
        }
    }

    void CelebrateLevelChange()
    {
        // Runs once per component once the day has changed; celebrated is never reset, so later
        // midnights are not handled.
        if (celebrated)
        {
            return;
        }

        // Without PlayerShipEvents, celebrated stays false, so the next tick tries again.
        if (
            PlayerShipEvents.singleton !=
            null) //PSE might not exist if we're in the middle of a transition, at the moment.
        {
            celebrated = true;
            RaceManager.singleton.ResetDate();

            PlayerShipEvents.singleton.UpdateTodaysRacePanel();
            RefreshInitialStuff();
        }
    }

    public void ShowClock()
    {
        if (visible)
        {
            return;
        }
        
        visible = true;

        foreach (var menuItem in menuItems)
        {
            menuItem.startTween();
        }
    }

    public void HideClock()
    {
        if (!visible)
        {
            return;
        }
        
        visible = false;
        foreach (var menuItem in menuItems)
        {
            menuItem.reverseTween();
        }
    }
}
