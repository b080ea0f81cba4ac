/*
 * Drives the menu scenes (settings, credits, tavern, title screen and player ship) and the race's
 * review prompt through Harness. Each test starts a fresh engine with its own saved-data folder,
 * loads a scene, calls the scene's components, and runs game time with Engine.Run so that delayed
 * steps and transitions finish before it asserts. Results are read back from UserData, the active
 * scene, the debug log lines, and the records kept of scheduled notifications, analytics events
 * and store purchases. The Dispose hook runs after every test, so a test that passes its own
 * asserts still fails if any exception or error line reached the log.
 */
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// xUnit creates one instance per test and disposes it after that test, so the log check in Dispose
/// runs once for every test here without each test repeating it.
/// </summary>
public class MenuTests : IDisposable
{
    // No exception or error reached the game's log.
    public void Dispose() => Assert.Empty(Harness.Errors());

    /// <summary>
    /// The ship's notifications and offer, the title screen's promotion and the reset test all
    /// depend on the meta tutorial being finished, so tests call this before loading the scene.
    /// </summary>
    static void TutorialDone() => UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Done;

    static string Scene() => SceneManager.GetActiveScene().name;

    [Fact]
    public void RestorePurchasesShowsTheStoresAnswerInAModal()
    {
        Harness.Fresh();
        Harness.Load(R.Scene.Settings);
        var settings = Harness.Find<Settings>();

        // The loading modal appears as soon as the request is made, but the store's answer only
        // arrives within the following second of game time, which is why the next checks come
        // after Engine.Run.
        settings.RestorePurchases();
        Assert.True(settings.loadingModal.gameObject.activeSelf);
        Engine.Run(1f);

        Assert.False(settings.loadingModal.gameObject.activeSelf);
        Assert.True(ModalUI.singleton.IsVisible);
        // The body is compared with the localised success string rather than a literal, so the
        // check holds in any language.
        Assert.Equal(Localisation.StringForKey(LocaleKey.RestorePurchaseMessageSuccess), ModalUI.singleton.modalBody.text);
    }

    [Fact]
    public void SettingsTogglesAreSavedAndApplied()
    {
        Harness.Fresh();
        Harness.Load(R.Scene.Settings);
        var settings = Harness.Find<Settings>();
        var audio = Harness.Find<AudioSystem>();

        // A click with a null event is how a tap reaches these toggles; each flips its setting and
        // saves it at once, with no frame run in between.
        settings.toggleButton.OnPointerClick(null);
        settings.bananaToggle.OnPointerClick(null);
        audio.ToggleMusic();
        audio.ToggleSFX();

        Assert.True(UserData.BatterySaverEnabled && UserData.SecretBananaMode);
        // Battery saver caps the frame rate at 30; switching it off again at the end of this test
        // restores 60.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(UserData.OptionMusicMuted && UserData.OptionSFXMuted);
        // Muting sets the mixer's exposed volume to -100; unmuting further down sets it back to
        // -7, so both values are checked directly on the mixer.
        Assert.True(audio.audioMixer.GetFloat("MusicVolume", out var music) && music == -100f);
        Assert.True(audio.audioMixer.GetFloat("SfxVolume", out var sfx) && sfx == -100f);

        // The next visit starts from the saved choices.
        Harness.Load(R.Scene.Settings);
        Assert.True(Harness.Find<Settings>().toggleButton.isOn && Harness.Find<Settings>().bananaToggle.isOn);
        Assert.True(Harness.Find<AudioSystem>().audioMixer.GetFloat("MusicVolume", out music) && music == -100f);

        Harness.Find<AudioSystem>().ToggleMusic();
        Harness.Find<Settings>().toggleButton.OnPointerClick(null);
        Assert.False(UserData.OptionMusicMuted || UserData.BatterySaverEnabled);
        Assert.True(Harness.Find<AudioSystem>().audioMixer.GetFloat("MusicVolume", out music) && music == -7f);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void ResetAllDataWaitsForTheConfirm()
    {
        Harness.Fresh();
        UserData.Coins = 500;
        UserData.BatterySaverEnabled = true;
        TutorialDone();
        Harness.Load(R.Scene.Settings);
        var settings = Harness.Find<Settings>();

        settings.ResetAllData();
        Engine.Run(0.5f);
        // Dismissing the confirmation must change nothing: coins stay at 500 even after a second
        // of game time.
        ModalUI.singleton.Dismissed();
        Engine.Run(1f);
        Assert.Equal(500, UserData.Coins);

        settings.ResetAllData();
        Engine.Run(0.5f);
        // Only a confirm wipes the data: the game then returns to the title screen with zero
        // coins, battery saver off and the tutorial back at Intro.
        ModalUI.singleton.Confirmed();
        Engine.Run(1f);

        Assert.Equal(R.Scene.TitleScreen, Scene());
        Assert.Equal(0, UserData.Coins);
        Assert.False(UserData.BatterySaverEnabled);
        Assert.Equal(UserData.MetaTutorialStep.Intro, UserData.MetaTutorialStepProgress);
        // Nothing is left saved but the zero that logging out writes.
        Assert.Equal(new[] { "LAST_FRIENDS_UPDATE_TIME" }, PlayerPrefsKeys());
    }

    /// <summary>
    /// Reads the single file in the test's data folder as JSON whose top-level values are objects,
    /// and lists the names of their inner properties; Single throws if the folder holds any other
    /// number of files, so saved data written elsewhere fails the test instead of being missed.
    /// </summary>
    static string[] PlayerPrefsKeys() =>
        Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Directory.GetFiles(Harness.DataDir).Single()))
            .Properties().SelectMany(p => ((Newtonsoft.Json.Linq.JObject)p.Value).Properties().Select(k => k.Name)).ToArray();

    [Fact]
    public void CreditsAndTavernLeadBack()
    {
        Harness.Fresh();
        Harness.Load(R.Scene.Settings);
        Harness.Find<SettingsEvents>().startCredits();
        Engine.Run(1.5f);
        Assert.Equal(R.Scene.Credits, Scene());

        // Escape on the credits returns to Settings, the scene they were opened from.
        Input.PressKey(KeyCode.Escape);
        Engine.Run(1.5f);
        Assert.Equal(R.Scene.Settings, Scene());

        Harness.Load(R.Scene.Tavern);
        Harness.Find<Tavern>().BackToShip();
        // BackToShip does not switch scenes at once: after one second the scene is still the
        // tavern, and by two and a half seconds it is the ship.
        Engine.Run(1f);
        Assert.Equal(R.Scene.Tavern, Scene());
        Engine.Run(1.5f);
        Assert.Equal(R.Scene.PlayerShip, Scene());
    }

    [Fact]
    public void SevenTapsMakeADeveloper()
    {
        Harness.Fresh();
        Harness.Load(R.Scene.Credits);
        var cluck = Harness.Find<SecretDEVCluck>();

        // Six calls leave the flag unset; the seventh makes the player a developer, and the eighth
        // checks that the developer analytics event is still sent only once.
        for (int i = 0; i < 6; i++) cluck.DevCheat();
        Assert.False(UserData.IsDeveloper);
        cluck.DevCheat();
        cluck.DevCheat();

        Assert.True(UserData.IsDeveloper);
        Assert.True(ModalUI.singleton.IsVisible);
        Assert.Single(UnityEngine.Analytics.Analytics.Events, e => e.Name == "developer");
    }

    [Fact]
    public void TheReviewPromptComesAtTheEndOfARaceUntilItsThirdAsk()
    {
        Harness.Fresh();
        TutorialDone();
        // Two asks are already recorded, so the ask at this race's end is the third, after which
        // TimeToAskForReview reports false.
        UserData.ReviewAttempt = 2;
        Harness.Load(R.Scene.Game, 3f);
        var ui = Game.singleton.inGameUI;

        ui.EndGame(Trophy.Gold, 1, false, 0, 0, 0);
        // The results, then the calendar, each wait for the next button.
        for (int i = 0; i < 2; i++)
        {
            Engine.Run(3f);
            ui.nextButtonUI.ButtonHit();
        }
        // After the results and the calendar have each been dismissed, the review prompt is the
        // next thing shown.
        Engine.Run(1f);

        Assert.True(ui.likeUsUI.gameObject.activeSelf);
        Assert.Equal(3, UserData.ReviewAttempt);
        Assert.False(ui.likeUsUI.TimeToAskForReview());
    }

    /// <summary>The race's review prompt as IngameUI holds it: three items that scale in and out.</summary>
    static DoYouLikeUsUI ReviewPrompt()
    {
        // Builds the prompt on its own, outside any scene, with the three scaling items it
        // expects; Engine.Step runs one frame so the new components have started before the test
        // calls them.
        var prompt = new GameObject("Review").AddComponent<DoYouLikeUsUI>();
        prompt.menuItems = Enumerable.Range(0, 3).Select(i => new GameObject("Item " + i).AddComponent<MenuScaleTween>()).ToArray();
        Engine.Step();
        return prompt;
    }

    [Fact]
    public void TheReviewPromptAsksOncePerDayAndNoMoreAfterAYes()
    {
        Harness.Fresh();
        var prompt = ReviewPrompt();
        Assert.True(prompt.TimeToAskForReview());

        // Showing the prompt records the request, so it is not time to ask again straight away.
        prompt.ShowReview();
        Assert.True(prompt.gameObject.activeSelf);
        Assert.False(prompt.TimeToAskForReview());

        // A "no" hides the prompt once its items have scaled out and writes exactly one mail line
        // to the log.
        prompt.NoLike();
        Engine.Run(1f);
        Assert.False(prompt.gameObject.activeSelf);
        Assert.Single(Debug.Lines, l => l.StartsWith("[Share] mail to "));

        // Moving the last request back 25 hours puts it past the one-day wait, so the prompt may
        // be shown again.
        UserData.LastReviewRequestDate = DateTime.UtcNow.AddHours(-25).ToBinary();
        Assert.True(prompt.TimeToAskForReview());
        prompt.ShowReview();
        prompt.MeLike();

        Assert.Contains("[Application] OpenURL " + GameValues.googlePlayURL, Debug.Lines);
        // Even with the last request date cleared to zero, a "yes" stops every further ask.
        UserData.LastReviewRequestDate = 0;
        Assert.False(prompt.TimeToAskForReview());
    }

    [Fact]
    public void TheShipSchedulesNotificationsOnlyAfterTheTutorial()
    {
        Harness.Fresh();
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Ship2;
        Harness.Load(R.Scene.PlayerShip);
        // At the Ship2 tutorial step no notifications are scheduled.
        Assert.Empty(UM_NotificationController.Scheduled);

        TutorialDone();
        Harness.Load(R.Scene.PlayerShip);
        // Two visits after the tutorial check that a repeat visit does not add a second set on top
        // of the first.
        Harness.Load(R.Scene.PlayerShip);

        // The second visit cancels the first visit's four before scheduling them again.
        Assert.Equal(new[] { 86400, 172800, 604800, 1209600 }, UM_NotificationController.Scheduled.Select(n => n.Seconds));
        // The delays are one, two, seven and fourteen days in seconds; the first one carries the
        // first race-ready message.
        Assert.Equal(Localisation.StringForKey(LocaleKey.RaceReadyPushNotification1), UM_NotificationController.Scheduled[0].Message);
    }

    [Fact]
    public void TheLimitedOfferOpensOnceOnTheFirstShipVisitAfterTheTutorial()
    {
        Harness.Fresh();
        TutorialDone();
        Harness.Load(R.Scene.PlayerShip, 1.5f);
        var offer = PlayerShipEvents.singleton.specialOfferUI;

        Assert.True(offer.IsVisible);
        // The countdown starts just under 24 hours, at 23:59 and some seconds.
        Assert.StartsWith("23:59:", offer.countdownLabel.text);
        // Its buy button asks the store for the offer's product, which goes unpaid.
        Program.Press("IAPButton.Purchase");
        // The purchase is refused as unpaid, so the offer stays open for the close below.
        Assert.Contains("[Store] purchase of freecheckpoints not paid", Debug.Lines);

        offer.Close();
        // Once closed, the offer does not open again on the next ship visit.
        Harness.Load(R.Scene.PlayerShip, 1.5f);
        Assert.False(PlayerShipEvents.singleton.specialOfferUI.IsVisible);

        // Until the shop is opened, the ship shows the offer's blip on the shop button.
        Assert.Equal(1, UserData.LimitedOfferShownInShip);
        PlayerShipEvents.singleton.startShop();
        Engine.Run(2f);
        // Opening the shop moves the counter from 1 to 2, which ends the blip on the ship's shop
        // button.
        Assert.Equal(2, UserData.LimitedOfferShownInShip);
    }

    [Fact]
    public void TheLimitedOfferIsNotShownWhenItsProductIsOwned()
    {
        Harness.Fresh();
        TutorialDone();
        // The offer's product is marked as bought before the first visit, so neither the offer nor
        // its game object appears.
        UM_InAppPurchaseManager.MarkBought(InAppPurchase.FreeCheckpoints24Offer.id());
        Harness.Load(R.Scene.PlayerShip, 1.5f);

        var offer = PlayerShipEvents.singleton.specialOfferUI;
        Assert.False(offer.IsVisible || offer.gameObject.activeSelf);
    }

    [Fact]
    public void TheTitleScreenPromotesTheNextGameInTurn()
    {
        Harness.Fresh();
        Harness.Load(R.Scene.TitleScreen);
        // Before the tutorial is done the title screen shows no promotion.
        Assert.False(Harness.Find<titlescreenUI>().promoUI.IsVisible);

        TutorialDone();
        // Each game is shown three times before the next one.
        for (int visit = 1; visit <= 4; visit++)
        {
            Harness.Load(R.Scene.TitleScreen);
            Assert.True(Harness.Find<CrossPromoUI>().IsVisible);
            // The saved rollover index counts title-screen visits: 1 on the first, 4 on the
            // fourth, the visit that moves on to the next game.
            Assert.Equal(visit, PlayerPrefs.GetInt("cross_promo_rollover_index"));
        }
        var promo = Harness.Find<CrossPromoUI>();
        // Opening the promotion writes the store link it opens as the last log line.
        promo.OpenURL();
        Assert.EndsWith("id=com.bravelor.skychasers", Debug.Lines.Last());

        // A tap does not start the game while the promotion is open.
        Harness.Tap();
        Engine.Run(1.5f);
        Assert.Equal(R.Scene.TitleScreen, Scene());
        // Only after the promotion is closed does a tap start the game and move on to the ship.
        promo.Close();
        Engine.Run(1f);
        Assert.False(promo.gameObject.activeSelf);
        Harness.Tap();
        Engine.Run(1.5f);
        Assert.Equal(R.Scene.PlayerShip, Scene());
    }
}
