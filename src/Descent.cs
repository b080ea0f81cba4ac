/*
 * Runs the calendar screen shown between the player ship and a race. Start tweens the menu in,
 * runs DescentSequence to reveal the calendar and either the leaderboard or the login panel,
 * listens for logins and calendar day changes, and runs a short tutorial for new players. Leaving
 * goes through DescentEndSequence to the game, either directly or after a rewarded ad for a past
 * day, or through DescentBack to the player ship. Both hide all panels and wait one second of real
 * time before the transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Descent : MonoBehaviour 
{
    public MenuTween[] menuTweens;
    public TransitionPanel transitionPanel;
    public CalendarUI calendarPanel;
    public float screenDuration;
    public MiniLeaderboardsUI leaderboardPanel;
    public FacebookConnect facebookConnectPanel;
    public Button nextButton;
    public GameObject nextAdButton;
    public MenuTween nextbuttonTween;
    public MenuTween todayButtonTween;
    public TouchIcons touchIcon;
    public Dialog dialogUI;

    // Use this for initialization
    void Start () 
    {
        foreach (var menuTween in menuTweens)
        {
            menuTween.startTween();
        }
        
        StartCoroutine(DescentSequence());
        
        FBProxy.singleton.OnLoginEvent += OnLogin;
        
        calendarPanel.OnChangeDayEvent += OnChangeDay;
            
        // Only players who have not yet reached ShipFirstView get the tutorial, and ShowTutorial
        // then sets the step to Done.
        if (UserData.MetaTutorialStepProgress < UserData.MetaTutorialStep.ShipFirstView)
        {
            StartCoroutine(ShowTutorial());
        }
    }

    private void Update()
    {
        // Escape is ignored while ModalUI is visible.
        if (Input.GetKeyDown(KeyCode.Escape) && !ModalUI.singleton.IsVisible)
        {
            GoToShip();
        }
    }

    IEnumerator ShowTutorial()
    {
        List<string> dialogText = new List<string>();
        dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialShipCalendar));
        dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialShipFinal1));

        yield return StartCoroutine(dialogUI.ShowDialog(dialogText, 1));
        
        FBProxy.singleton.ListenForNotifications();

        // The tutorial is marked done only after the player has been made to press the next
        // button.
        yield return StartCoroutine(touchIcon.ForceButton(nextButton));
        
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Done;
        
        HeyZapInit.singleton.ResetForcedAdTimer();
    }

    void OnChangeDay(bool today)
    {
        // Today's race uses the plain next button; any other day swaps in the ad-gated button and
        // shows the back-to-today button.
        nextButton.gameObject.SetActive(today);
        nextAdButton.SetActive(!today);

        nextbuttonTween.startTween();

        if (today)
        {
            todayButtonTween.reverseTween();
        }
        else
        {
            todayButtonTween.startTween();
        }
        
        if (FBProxy.singleton.isLoggedIn)
        {
            leaderboardPanel.FetchData();
        }
    }

    void OnDestroy()
    {
        // Both subscriptions made in Start are removed here, so they stop calling into a destroyed
        // screen.
        FBProxy.singleton.OnLoginEvent -= OnLogin;
        calendarPanel.OnChangeDayEvent -= OnChangeDay;
    }

    void OnLogin(bool friendsAreThere)
    {
        // One second after login, the connect panel is swapped for the leaderboard.
        Utils.DelayedBlock(() =>
            {
                facebookConnectPanel.Hide();
                leaderboardPanel.ShowLeaderboard(false);
            
            }, 1.0f);
    }

    public void BackToToday()
    {
        calendarPanel.ResetToToday();
    }
    
    IEnumerator DescentSequence()
    {
        transitionPanel.Hide(TransitionDirection.Up);

        // The wait uses real time, so Time.timeScale does not affect it.
        yield return new WaitForSecondsRealtime(1);

        calendarPanel.ShowCalendar(UserData.TotalTrophies, Trophy.None);

        if (FBProxy.singleton.isLoggedIn)
        {
            leaderboardPanel.ShowLeaderboard(true);
        }
        else if (UserData.MetaTutorialStepProgress >= UserData.MetaTutorialStep.ShipFirstView)
        {
            facebookConnectPanel.Show();
        }
    }

    public void GoToGame()
    {
        StartCoroutine(DescentEndSequence());    
    }

    public void GoToDate()
    {
        // The race starts only from the ad callback, which also logs both ad events.
        HeyZapInit.singleton.ShowAd(() =>
        {
            StartCoroutine(DescentEndSequence());
            CustomAnalytics.singleton.LogEvent("watched_ad_for_previous_race");
            CustomAnalytics.singleton.LogEvent("watched_rewarded_ad");
        });
    }

    public void GoToShip()
    {
        StartCoroutine(DescentBack());
    }
    
    IEnumerator DescentEndSequence()
    {
        foreach (var menuTween in menuTweens)
        {
            menuTween.reverseTween();
        }
        
        calendarPanel.HideCalendar();
        leaderboardPanel.HideLeaderboard();
        facebookConnectPanel.Hide();
        
        todayButtonTween.reverseTween();

        yield return new WaitForSecondsRealtime(1);

        transitionPanel.TransitionTo(R.Scene.Game);
    }
    
    IEnumerator DescentBack()
    {
        foreach (var menuTween in menuTweens)
        {
            menuTween.reverseTween();
        }
        
        calendarPanel.HideCalendar();
        leaderboardPanel.HideLeaderboard();
        facebookConnectPanel.Hide();
        
        todayButtonTween.reverseTween();

        yield return new WaitForSecondsRealtime(1);

        transitionPanel.TransitionTo(R.Scene.PlayerShip);
    }
}
