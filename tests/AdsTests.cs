/*
 * Drives the game through ads, rewards and analytics under a simulated engine. Each test starts
 * with Harness.Fresh, then either loads a scene or wires components by hand. It advances time with
 * Engine.Run and checks the ad count in Ads.AdNetwork.Shown, the UserData fields, the Debug.Lines
 * log and the event lists of both analytics services. Race and AssertSent are shared helpers that
 * several tests use.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Harness;
using FirebaseEvents = Firebase.Analytics.FirebaseAnalytics;
using UnityEvents = UnityEngine.Analytics.Analytics;

/// <summary>Rewarded and forced ads, the analytics events and the attribution events.</summary>
public class AdsTests
{
    /// <summary>
    /// The object is switched off or on before the component is added, so with false the caller can
    /// fill the component's fields first and start it later with SetActive(true), as the gift test
    /// does.
    /// </summary>
    static T Make<T>(bool active = true) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    /// <summary>Today's race for a player past the tutorial, started at the start line.</summary>
    static Game Race()
    {
        // Setting the meta tutorial step past the start before the load makes the scene a normal
        // race, not the tutorial; the game-over test checks this through Game.singleton.tutorial.
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.EnterName;
        Harness.Load(k.Scenes.GAME, 1f);
        // Passing the car's collider into the start line's trigger is what starts the race.
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        return Game.singleton;
    }

    /// <summary>The last event of that name reached both analytics services, with these parameters.</summary>
    internal static void AssertSent(string firebase, string unity)
    {
        // The event name is the first space-separated word, so "finish seed=…" looks up "finish".
        // Last takes the newest event of that name in each service, so older ones are ignored, and
        // it throws if neither holds one.
        string name = firebase.Split(' ')[0];
        Assert.Equal(firebase, FirebaseEvents.Events.Last(e => e.Name == name).ToString());
        Assert.Equal(unity, UnityEvents.Events.Last(e => e.Name == name).ToString());
    }

    static int SceneLoads => Debug.Lines.Count(l => l.StartsWith("[Scene] loaded"));

    [Fact]
    public void TheFreeGiftPaysAHundredCoinsAfterItsAdThenCoolsDown()
    {
        Harness.Fresh();
        // The race's piggy bank, which the gift pays into.
        var piggy = Make<PiggyBankUI>(false);
        piggy.pigBankText = Make<TMPro.TextMeshProUGUI>();
        piggy.operationText = Make<TMPro.TextMeshProUGUI>();
        piggy.giftCoins = Make<AudioSource>();
        piggy.coinParticles = Make<ParticleSystem>();
        Game.singleton = Make<Game>(false);
        Game.singleton.inGameUI = Make<IngameUI>(false);
        Game.singleton.inGameUI.piggyBankUI = piggy;
        var gift = Make<FreeGiftButtonUI>(false);
        gift.giftText = Make<SuperTextMesh>();
        gift.giftTextObj = new GameObject("Gift Text");
        gift.adIcon = new GameObject("Ad Icon");
        gift.gameObject.SetActive(true);
        Engine.Run(0.5f);

        gift.MakeGiftUnavailable();
        Assert.Equal(1, Ads.AdNetwork.Shown);
        Assert.Equal(1, UserData.NumberOfAdsWatched);
        Assert.Equal(100, UserData.Coins);
        // Five seconds into the cooldown the label reads 4s; after another 5.5 seconds (10.5 in
        // all) it is cleared.
        Engine.Run(5f);
        Assert.Equal("<w=slow>4s", gift.giftText.Text);
        Engine.Run(5.5f);
        Assert.Equal(string.Empty, gift.giftText.Text);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void AFinishIsReportedAndItsFirstVictoryBonusPaysAfterItsAd()
    {
        Harness.Fresh();
        var game = Race();
        DriveTo(GameValues.TRACK_SIZE * 2f, () => game.finished);
        // Firebase gets the flags as 0/1, while the Unity event gets them as false/true and lists
        // its parameters in a different order.
        AssertSent("finish seed=" + game.trackGen.seed + " time=0 position=" + game.trackGen.position + " time_formatted=00:00,000 completed_before=0 playing_previous_race=0",
            "finish {seed=" + game.trackGen.seed + ",time_formatted=00:00,000,time=0,position=" + game.trackGen.position + ",completed_before=false,playing_previous_race=false}");
        Assert.Contains("[Tenjin] event level_finish", Debug.Lines);
        // Four seconds later no coins have been paid, so the victory bonus comes only through the
        // ad.
        Engine.Run(4f);
        Assert.Equal(0, UserData.Coins);

        game.inGameUI.finishPanel.ShowAd();
        Assert.Equal(1, Ads.AdNetwork.Shown);
        Assert.Equal((int)GameValues.FIRST_VICTORY_BONUS, UserData.Coins);
    }

    [Fact]
    public void AGameOverShowsAForcedAdBeforeTheRestartOnlyWhenDueOutsideTheTutorialAndWithoutPurchases()
    {
        // Each tuple is (tutorial, bought, ad), and only the first case expects an ad.
        foreach (var (tutorial, bought, ad) in new[] { (false, false, true), (true, false, false), (false, true, false) })
        {
            Harness.Fresh();
            UserData.ForcedAdsDisabled = bought;
            // The forced-ad wait has passed, in the menus.
            Engine.Run(GameValues.FORCED_AD_INTERVAL_IN_MINUTES * 60f);
            if (tutorial)
                Harness.Load(k.Scenes.GAME, 1f);
            else
                Race();
            Assert.Equal(tutorial, Game.singleton.tutorial);

            Game.singleton.playerCar.combatTarget.Crash(DamageSource.Obstacle);
            // Until 1.5 s after the crash no ad has shown; the ad, if due, comes by 3.5 s.
            Engine.Run(1.5f);
            Assert.Equal(0, Ads.AdNetwork.Shown);
            Engine.Run(2f);
            Assert.Equal(ad ? 1 : 0, Ads.AdNetwork.Shown);
            // The race restarts after the ad.
            Assert.Equal(2, SceneLoads);
            // FindIndex gives -1 when no [Ads] line exists, so this check only bites in the case
            // where an ad was shown, which must come before the restart's load.
            Assert.True(Debug.Lines.FindIndex(l => l.StartsWith("[Ads]")) < Debug.Lines.FindLastIndex(l => l.StartsWith("[Scene]")));
        }
    }

    /// <summary>
    /// No forced ad in the first minutes of play, nor within the intervals after any ad or after the
    /// timer was restarted.
    /// </summary>
    [Fact]
    public void TheForcedAdWaitsItsIntervalAfterTheStartAnyAdAndATimerReset()
    {
        Harness.Fresh();
        var ads = HeyZapInit.singleton;
        var wait = GameValues.FORCED_AD_INTERVAL_IN_MINUTES * 60f;
        Assert.False(ads.TimeForForcedAd());
        Engine.Run(wait);
        Assert.True(ads.TimeForForcedAd());

        // Any ad restarts the wait, so the forced ad is no longer due.
        ads.ShowAd(() => { });
        Assert.False(ads.TimeForForcedAd());
        // That ad was watched long ago.
        UserData.LastAdFinishedDate = DateTime.UtcNow.AddMinutes(-GameValues.AD_INTERVAL_IN_MINUTES).ToBinary();
        Assert.True(ads.TimeForForcedAd());

        bool done = false;
        ads.ShowForcedAd(() => done = true);
        Assert.True(done);
        // Both ads count as shown, but only the rewarded one counts as watched.
        Assert.Equal(2, Ads.AdNetwork.Shown);
        Assert.Equal(1, UserData.NumberOfAdsWatched);
        // After a forced ad, the backdated ad date is not enough: the forced interval of play time
        // must pass again.
        UserData.LastAdFinishedDate = DateTime.UtcNow.AddMinutes(-GameValues.AD_INTERVAL_IN_MINUTES).ToBinary();
        Assert.False(ads.TimeForForcedAd());
        Engine.Run(wait);
        Assert.True(ads.TimeForForcedAd());

        ads.ResetForcedAdTimer();
        Assert.False(ads.TimeForForcedAd());
        // The next run's clock starts again at zero: the saved reset holds nothing back.
        Harness.Fresh(Harness.DataDir);
        Assert.True(HeyZapInit.singleton.TimeForForcedAd());
    }

    [Fact]
    public void ALootCrateAndAPurchaseInTheShopReachBothAnalyticsAndTheCratesOpeningReachesTenjin()
    {
        Harness.Fresh();
        // The player holds exactly the crate's cost.
        UserData.Coins = (int)GameValues.LOOTCRATE_COST;
        // Two crates are already opened, so the next one opened is the third.
        UserData.NumberOfLootboxesOpened = 2;
        Harness.Load(k.Scenes.SHOP);
        Harness.Find<Shop>().BuyLootBox();
        // Outside a race the seed parameter is sent empty.
        AssertSent("coin_sink seed= coins=" + (int)GameValues.LOOTCRATE_COST, "coin_sink {seed=,coins=" + (int)GameValues.LOOTCRATE_COST + "}");
        AssertSent("lootcrate_bought seed= location=shop", "lootcrate_bought {seed=,location=shop}");
        UnityEngine.Object.FindObjectsOfType<IAPButton>().First(b => b.iap == InAppPurchase.CoinPack1).button.OnPointerClick(null);
        AssertSent("purchase seed= type=CoinPack1 location=Shop", "purchase {seed=,type=CoinPack1,location=Shop}");

        // After 1.5 s, four taps run the crate opening; the only Tenjin events must be these two,
        // in this order.
        Engine.Run(1.5f);
        for (int i = 0; i < 4; i++)
            Harness.Tap();
        // The third crate ever opened is told apart.
        Assert.Equal(new[] { "[Tenjin] event open_lootbox=3", "[Tenjin] event open_lootbox=1" }, Debug.Lines.Where(l => l.StartsWith("[Tenjin] event")));
    }

    [Fact]
    public void TenjinHearsTheBootAndTheEndOfTheTutorial()
    {
        Harness.Fresh();
        Harness.Load(k.Scenes.BRAVELOR_SPLASH);
        Assert.Contains("[Tenjin] event boot_up", Debug.Lines);

        // The tutorial ends when its progress reaches Done, as the descent sets it (ShipTests walks there).
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Done;
        // Setting the tutorial step alone sends these events, with no scene load.
        Assert.Contains("[Tenjin] event tutorial_completed=", Debug.Lines);
        AssertSent("meta_tutorial_Done_reached seed=", "meta_tutorial_Done_reached {seed=}");
    }
}
