/*
 * Controls the ship hub scene. Start tweens the menus in, shows the piggy bank, shop button and
 * clock, and sets today's race image. It then runs the tutorial or, once that is done, schedules
 * notifications and the one-time limited offer. Last, it picks the big planet's material from the
 * race seed. Scene buttons leave through a coroutine that tweens items out, waits 0.5 s, reverses
 * the outer menu tweens, waits 0.8 s more and loads the target scene. The calendar and the
 * achievements view open in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SA.Common.Pattern;
using FullInspector;

public class PlayerShipEvents : BaseBehavior
{
    public static PlayerShipEvents singleton;
    public MenuTween[] menuTweens;
    public MenuTween[] hatchDoors;
    public MenuTween[] mainMenuItems;
    public MenuScaleTween[] menuScaleTweens;
    public AudioSource audioSource;
    public PiggyBankUI piggyPanel;
    public CalendarUI calendarPanel;
    public DimmerPanel dimmer;
    public ClockUI clockPanel;
    public SpecialOfferUI specialOfferUI;
    public AudioSource wooshSound;

    public Dialog dialog;
    public TouchIcons touchIcon;
    public SpriteRenderer todaysRaceImage;

    public GameObject[] platformGameCenterObjects;

    public Button garageButton, calendarButton, calendarBackButton, playButton;

	public Dictionary<TrackEnvironment, Material> planetMaterials;
	public MeshRenderer bigPlanetRenderer;

	public Image notificationBlipOnShopButton;

    protected override void Awake()
    {
		base.Awake();
        
        // Exposed as a static singleton; the most recent Awake wins.
        singleton = this;

        platformGameCenterObjects[1].SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        // don't remove this, this get's the FB Access token again.
        FBProxy.singleton.GetFriends();
        
        RaceManager.singleton.ResetDate();
		CustomAnalytics.singleton.seed = string.Empty;
        
        foreach (var t in menuTweens) {
            t.startTween();
        }

        foreach (var t in menuScaleTweens) {
            t.startTween();
        }

        foreach (var t in mainMenuItems) {
            // Invoke calls startTween by name after 0.6 s, so the main items arrive after the
            // other tweens have started; the method must keep that name.
            t.Invoke("startTween", 0.6f);
        }

        piggyPanel.ShowPiggyBank(false);
        piggyPanel.ShowShopButton();
        clockPanel.ShowClock();

        UpdateTodaysRacePanel();

        // Stages up to and including Ship2 play tutorial dialogs; RegisterNotifications only runs
        // once the tutorial is Done.
        if (UserData.MetaTutorialStepProgress <= UserData.MetaTutorialStep.Ship2) {
            StartCoroutine(ShowTutorial());
        }

        if (UserData.MetaTutorialStepProgress == UserData.MetaTutorialStep.Done) {
            RegisterNotifications();

            // LimitedOfferShownInShip acts as a flag. The first visit after the tutorial stores 1
            // and the offer's UTC start date, then opens the offer half a second later.
            if (UserData.LimitedOfferShownInShip == 0) {
                UserData.LimitedOfferShownInShip = 1;
                UserData.LimitedOfferStartDate = DateTime.UtcNow.ToBinary();
                
                Utils.DelayedBlock(() => {
                    specialOfferUI.ShowModal();
                }, 0.5f);
            }

            // Because the flag was just set to 1, this also lights the shop button's notification
            // dot on that first visit.
            if (UserData.LimitedOfferShownInShip == 1) {
                notificationBlipOnShopButton.enabled = true;
            }
        }

		var values = Enum.GetValues(typeof(TrackEnvironment));
		// The generator is seeded from the hash of the race seed string, so within one run of the
		// app the same seed picks the same environment.
		Rondom rondom = new Rondom(new System.Random(RaceManager.singleton.seed.GetHashCode()));

		TrackEnvironment environment = (TrackEnvironment)values.GetValue(rondom.RangeNoIndexKnowWhatYouAreDoing(0, values.Length));

		// The dictionary indexer throws if planetMaterials has no entry for the drawn environment,
		// so every value that can be drawn needs a material.
		bigPlanetRenderer.sharedMaterial = planetMaterials[environment];

		UnityDeeplinks.singleton.Boo();
    }

    void Update()
    {
        // Escape quits only when neither the offer nor the modal is visible. Reading
        // ModalUI.singleton here creates the modal from its prefab if none exists yet.
        if (Input.GetKeyDown(KeyCode.Escape) && !specialOfferUI.IsVisible && !ModalUI.singleton.IsVisible) {
            Application.Quit();
        }
    }

    public void UpdateTodaysRacePanel()
    {
        int trophy = (int)RaceManager.singleton.TrophyToday();
        // The trophy value indexes trophyImages directly, and the image's 2D physics runs only for
        // values above 1.
        todaysRaceImage.sprite = ResourceSystem.singleton.trophyImages[trophy];
        todaysRaceImage.GetComponent<Rigidbody2D>().simulated = trophy > 1;
    }

    IEnumerator ShowTutorial()
    {
        var dialogText = new List<String>();
        if (UserData.MetaTutorialStepProgress <= UserData.MetaTutorialStep.Race1) {
            dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialShip1));

            yield return StartCoroutine(dialog.ShowDialog(dialogText, 1f));

            // Progress is stored as Garage before the button prompt starts, so it is saved even if
            // the scene is left while the prompt waits.
            UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Garage;
            yield return StartCoroutine(touchIcon.ForceButton(garageButton));
        }
            
        if (UserData.MetaTutorialStepProgress == UserData.MetaTutorialStep.Ship2) {
            dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialShipFinal0));
            
            yield return StartCoroutine(dialog.ShowDialog(dialogText, 1f));

            yield return StartCoroutine(touchIcon.ForceButton(playButton));
        }
    }

    void RegisterNotifications()
    {
        // Cancelling first keeps these four scheduled notifications from stacking up on every
        // visit.
        UM_NotificationController.Instance.CancelAllLocalNotifications();
        UM_NotificationController.Instance.ScheduleLocalNotification(Localisation.StringForKey(LocaleKey.AppTitle), Localisation.StringForKey(LocaleKey.RaceReadyPushNotification1), 86400); // 1 day
        UM_NotificationController.Instance.ScheduleLocalNotification(Localisation.StringForKey(LocaleKey.AppTitle), Localisation.StringForKey(LocaleKey.RaceReadyPushNotificationDay2), 172800); // 2 days
        UM_NotificationController.Instance.ScheduleLocalNotification(Localisation.StringForKey(LocaleKey.AppTitle), Localisation.StringForKey(LocaleKey.ComeBackPushNotificationWeek1), 604800); // 7 days
        UM_NotificationController.Instance.ScheduleLocalNotification(Localisation.StringForKey(LocaleKey.AppTitle), Localisation.StringForKey(LocaleKey.ComeBackPushNotificationWeek2), 1209600); // 14 days
    }

    public void startRace()
    {
        
        // Unlike the other scene buttons, the race path also opens the hatch doors and plays no
        // woosh sound.
        StartCoroutine(sceneTransitionHatch(R.Scene.Descent));
    }

    public IEnumerator sceneTransitionHatch(String sceneName)
    {
        foreach (var t in hatchDoors) {
            t.startTween();
        }

        foreach (var t in mainMenuItems) {
            t.reverseTween();
        }

        foreach (var t in menuScaleTweens) {
            t.reverseTween();
        }

        piggyPanel.HidePiggyBank();
        piggyPanel.HideShopButton();
        clockPanel.HideClock();

        yield return new WaitForSeconds(0.5f);

        foreach (var t in menuTweens) {
            t.reverseTween();
        }

        yield return new WaitForSeconds(0.8f);
        
        SceneManager.LoadScene(sceneName);
    }

    #region UI hit events & misc functions

    public void ShowCalendar()
    {
        calendarPanel.ShowCalendar(UserData.TotalTrophies, Trophy.None);
        dimmer.Dim(0.5f);
        // While the dimmer blocks raycasts, taps behind the open calendar are absorbed;
        // HideCalendar turns this off again.
        dimmer.dimmer.blocksRaycasts = true;
        dimmer.pattern.raycastTarget = true;
    }

    public void HideCalendar()
    {
        calendarPanel.HideCalendar();
        dimmer.Dim(0f);
        dimmer.dimmer.blocksRaycasts = false;
        dimmer.pattern.raycastTarget = false;
    }

    public void startShop()
    {
        StartCoroutine(sceneTransition(R.Scene.Shop));
    }

    public void startGarage()
    {
        // These GarageEvents statics outlive scene loads, so they are reset before the garage
        // loads from here.
        GarageEvents.backToGame = false;
        GarageEvents.wasCheckpoint = false;
        StartCoroutine(sceneTransition(R.Scene.Garage));
    }

    public void startSettings()
    {
        StartCoroutine(sceneTransition(R.Scene.Settings));
    }

    public void startTavern()
    {
        StartCoroutine(sceneTransition(R.Scene.Tavern));
    }

    public void ShowGameCenter()
    {
        // When not connected, a tap only starts connecting; the achievements view opens on a later
        // tap.
        if (!UM_GameServiceManager.Instance.IsConnected) {
            UM_GameServiceManager.Instance.Connect();
        } else {
            UM_GameServiceManager.Instance.ShowAchievementsUI();
        }
    }

    public IEnumerator sceneTransition(String sceneName)
    {
        // Timing: the woosh plays at 0.2 s, main and scale tweens reverse at once, outer menu
        // tweens reverse at 0.5 s, and the scene loads at 1.3 s.
        wooshSound.PlayDelayed(0.2f);
        
        foreach (var t in mainMenuItems) {
            t.reverseTween();
        }

        foreach (var t in menuScaleTweens) {
            t.reverseTween();
        }

        piggyPanel.HidePiggyBank();
        piggyPanel.HideShopButton();
        clockPanel.HideClock();

        yield return new WaitForSeconds(0.5f);

        foreach (var t in menuTweens) {
            t.reverseTween();
        }

        yield return new WaitForSeconds(0.8f);

        SceneManager.LoadScene(sceneName);

        yield return null;
    }
    #endregion

}
