/*
 * Sends gameplay events to both Unity Analytics and Firebase Analytics under matching event and
 * parameter names. Event names get a "_tutorial" suffix while the tutorial flag is set, and most
 * events carry the current seed. A single instance is created lazily on a persistent GameObject
 * and set up once at creation. Every event method except MakeDeveloper returns at once inside the
 * editor. Firebase receives booleans as 1 or 0, while Unity Analytics receives the raw values.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Firebase.Analytics;

/*
* Use instantiate Analytics if you need to use it in awake before this script's awake
* */
public class CustomAnalytics : MonoBehaviour
{
    #region Private Properties
    /// <summary>
    /// Tested with Unity's object truth check, so a destroyed instance counts as absent and a new
    /// one is created on the next access.
    /// </summary>
    private static CustomAnalytics _singleton = null;
    #endregion

    #region Public Properties
    /// <summary>
    /// When true, tutorialString adds "_tutorial" to most event names, e.g. "finish" becomes
    /// "finish_tutorial". LogEvent is the exception.
    /// </summary>
    public bool tutorial = false;
    /// <summary>
    /// The first access creates a GameObject named "Analytics" and marks it DontDestroyOnLoad so it
    /// outlives scene loads. It then adds this component and runs Setup once. The getter does not
    /// search the scene for an existing component.
    /// </summary>
    public static CustomAnalytics singleton
    {
        get
        {
            if (!_singleton)
            {
                GameObject analyticsObject = new GameObject("Analytics");
                DontDestroyOnLoad(analyticsObject);
                _singleton = analyticsObject.AddComponent<CustomAnalytics>();
                _singleton.Setup();
            }
            return _singleton;
        }
    }

    /// <summary>
    /// Sent as-is with most events. It stays empty until a caller assigns it.
    /// </summary>
    public string seed = string.Empty;
    #endregion

    #region Analytics Values
    /// <summary>
    /// Parameter keys shared by both backends, so the same event reads alike in each.
    /// </summary>
    private const string ANALYTIC_COMPLETED_BEFORE = "completed_before";
    private const string ANALYTIC_PLAYING_PREVIOUS_RACE = "playing_previous_race";

    private const string ANALYTIC_COINS = "coins";
    private const string ANALYTIC_JUNK = "junk";
    private const string ANALYTIC_SEED = "seed";
    private const string ANALYTIC_POSITION = "position";
    private const string ANALYTIC_ANGLE = "angle";
    private const string ANALYTIC_TYPE = "type";
    private const string ANALYTIC_CHECKPOINT = "checkpoint";
    private const string ANALYTIC_DAMAGE_SOURCE = "source";
    private const string ANALYTIC_LOCATION = "location";
    private const string ANALYTIC_TIME = "time";
    private const string ANALYTIC_TIME_FORMATTED = "time_formatted";
    #endregion

    #region Public Methods


    /// <summary>
    /// Not skipped in the editor. An editor run sends a Unity "developer" event flagged
    /// editorTestUser. A stored developer flag sends a "developer" event to both backends.
    /// </summary>
    private void Setup()
    {
        if (Application.isEditor)
        {
            Analytics.CustomEvent("developer", new Dictionary<string, object>{ { "editorTestUser", true } });
        }

        if (UserData.IsDeveloper)
        {
            Analytics.CustomEvent("developer", new Dictionary<string, object>{ { "developer", true } });
            FirebaseAnalytics.LogEvent("developer", "developer", 1);
        }
    }

    private string tutorialString()
    {
        // Suffix that keeps tutorial events apart from regular ones.
        return tutorial ? "_tutorial" : string.Empty;
    }

    /// <summary>
    /// Persists the developer flag and reports it to both backends at once. Unlike the event
    /// methods, it also sends from the editor.
    /// </summary>
    public void MakeDeveloper()
    {
        UserData.IsDeveloper = true;
        Analytics.CustomEvent("developer", new Dictionary<string, object>{ { "developer", true } });
        FirebaseAnalytics.LogEvent("developer", "developer", 1);
    }

    /// <summary>
    /// Firebase gets the two flags as 1 or 0, and Unity Analytics gets them as booleans.
    /// </summary>
    public void RaceStarted(bool completedBefore, bool playingPreviousRace)
    {
        if (Application.isEditor) return;
        string eventName = "race_started" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_COMPLETED_BEFORE, completedBefore ? 1 : 0),
            new Parameter(ANALYTIC_PLAYING_PREVIOUS_RACE, playingPreviousRace ? 1 : 0));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_COMPLETED_BEFORE, completedBefore },
                { ANALYTIC_PLAYING_PREVIOUS_RACE, playingPreviousRace }
            });
    }

    /// <summary>
    /// Coins earned through play, reported under "coin_source".
    /// </summary>
    public void GainedCoinsWithHardWork(int coins)
    {
        if (Application.isEditor) return;
        string eventName = "coin_source" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_COINS, coins),
            new Parameter(ANALYTIC_SEED, seed));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_COINS, coins },
                { ANALYTIC_SEED, seed }
            });
    }

    /// <summary>
    /// Junk earned through play, reported under "junk_source".
    /// </summary>
    public void GainedJunkWithHardWork(int junk)
    {
        if (Application.isEditor) return;
        string eventName = "junk_source" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_JUNK, junk));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_JUNK, junk }
            });
    }

    /// <summary>
    /// Coins spent, reported under "coin_sink".
    /// </summary>
    public void SpentCoins(int coins)
    {
        if (Application.isEditor) return;
        string eventName = "coin_sink" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_COINS, coins));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_COINS, coins }
            });
    }

    /// <summary>
    /// Unlike the other events, it carries only the amount and no seed.
    /// </summary>
    public void SpentJunk(int junkAmount)
    {
        if (Application.isEditor) return;
        string eventName = "junk_sink" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_JUNK, junkAmount));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_JUNK, junkAmount }
            });
    }

    /// <summary>
    /// Firebase gets the position as text and Unity Analytics gets the Vector2 itself. Both receive
    /// the damage source as its enum name.
    /// </summary>
    public void Died(Vector2 position, float angle, int lastSavedCheckpoint, DamageSource source)
    {
        if (Application.isEditor) return;
        string eventName = "crash" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_POSITION, position.ToString()),
            new Parameter(ANALYTIC_ANGLE, angle),
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_CHECKPOINT, lastSavedCheckpoint),
            new Parameter(ANALYTIC_DAMAGE_SOURCE, source.ToString()));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_POSITION, position },
                { ANALYTIC_ANGLE, angle },
                { ANALYTIC_SEED, seed },
                { ANALYTIC_CHECKPOINT, lastSavedCheckpoint },
                { ANALYTIC_DAMAGE_SOURCE, source.ToString() }
            });
    }

    /// <summary>
    /// Shares the "checkpoint_unlock" event with the coin variant. Only the type value "ad" tells
    /// them apart.
    /// </summary>
    public void UnlockedCheckpointForAd(int checkpointIndex)
    {
        if (Application.isEditor) return;
        string eventName = "checkpoint_unlock" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_TYPE, "ad"),
            new Parameter(ANALYTIC_CHECKPOINT, checkpointIndex),
            new Parameter(ANALYTIC_SEED, seed));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_TYPE, "ad" },
                { ANALYTIC_CHECKPOINT, checkpointIndex },
                { ANALYTIC_SEED, seed }
            });
    }

    /// <summary>
    /// Same event as the ad unlock, with the type value "coin".
    /// </summary>
    public void UnlockedCheckpointForCoins(int checkpointIndex)
    {
        if (Application.isEditor) return;
        string eventName = "checkpoint_unlock" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_TYPE, "coin"),
            new Parameter(ANALYTIC_CHECKPOINT, checkpointIndex),
            new Parameter(ANALYTIC_SEED, seed));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_TYPE, "coin" },
                { ANALYTIC_CHECKPOINT, checkpointIndex },
                { ANALYTIC_SEED, seed }
            });
    }

    /// <summary>
    /// One of four loot crate events sharing "lootcrate_bought". The location value tells them
    /// apart, here "endgame".
    /// </summary>
    public void BoughtLootCrateFromEndGame()
    {
        if (Application.isEditor) return;
        string eventName = "lootcrate_bought" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_LOCATION, "endgame"));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_LOCATION, "endgame" },
            });
    }

    /// <summary>
    /// Time in the garage, with the caller's location string passed through unchanged.
    /// </summary>
    public void GarageTimeSpent(float timeSpent, string fromLocation)
    {
        if (Application.isEditor) return;
        string eventName = "garage_time_spent" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_LOCATION, fromLocation),
            new Parameter(ANALYTIC_TIME, timeSpent));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_LOCATION, fromLocation },
                { ANALYTIC_TIME, timeSpent }
            });
    }

    /// <summary>
    /// The location joins the checkpoint key and the index, e.g. index 3 gives "checkpoint3".
    /// </summary>
    public void BoughtLootCrateFromCheckpoint(int checkpointIndex)
    {
        if (Application.isEditor) return;
        string eventName = "lootcrate_bought" + tutorialString();
        string fromLocation = ANALYTIC_CHECKPOINT + checkpointIndex;
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_LOCATION, fromLocation));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_LOCATION, fromLocation },
            });
    }

    /// <summary>
    /// Loot crate bought in the shop, with location "shop".
    /// </summary>
    public void BoughtLootCrateFromShop()
    {
        if (Application.isEditor) return;
        string eventName = "lootcrate_bought" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_LOCATION, "shop"));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_LOCATION, "shop" },
            });
    }

    /// <summary>
    /// Loot crate bought in the garage, with location "garage".
    /// </summary>
    public void BoughtLootCrateFromGarage()
    {
        if (Application.isEditor) return;
        string eventName = "lootcrate_bought" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_LOCATION, "garage"));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_LOCATION, "garage" },
            });

    }

    /// <summary>
    /// Carries only the seed.
    /// </summary>
    public void WatchedAdForCoins()
    {
        if (Application.isEditor) return;
        string eventName = "watched_ad_for_coins" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
                new Parameter(ANALYTIC_SEED, seed));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed }
            });
    }

    /// <summary>
    /// Reports reaching a checkpoint by index.
    /// </summary>
    public void ArrivedAtCheckpoint(int checkpointIndex)
    {
        if (Application.isEditor) return;
        string eventName = "checkpoint_arrived" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
                new Parameter(ANALYTIC_SEED, seed),
                new Parameter(ANALYTIC_CHECKPOINT, checkpointIndex));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_CHECKPOINT, checkpointIndex },
            });
    }

    /// <summary>
    /// Reports skipping a checkpoint by index.
    /// </summary>
    public void SkipCheckpoint(int checkpointIndex)
    {
        if (Application.isEditor) return;
        string eventName = "checkpoint_skip" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
                new Parameter(ANALYTIC_SEED, seed),
                new Parameter(ANALYTIC_CHECKPOINT, checkpointIndex));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_CHECKPOINT, checkpointIndex },
            });
    }

    /// <summary>
    /// Time spent at a checkpoint, sent with the seed.
    /// </summary>
    public void TimeWaitedAtCheckpoint(float time)
    {
        if (Application.isEditor) return;
        string eventName = "checkpoint_time_spent" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
                new Parameter(ANALYTIC_SEED, seed),
                new Parameter(ANALYTIC_TIME, time));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_TIME, time },
                { ANALYTIC_SEED, seed },
            });
    }

    /// <summary>
    /// Logged as "retry" with location "finish".
    /// </summary>
    public void RetryFromFinish()
    {
        if (Application.isEditor) return;
        string eventName = "retry" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_LOCATION, "finish"));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_LOCATION, "finish" },
            });
    }

    /// <summary>
    /// Uses the caller's name exactly, with no tutorial suffix, and adds only the seed.
    /// </summary>
    public void LogEvent(string eventName)
    {
        if (Application.isEditor) return;
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
            });
    }

    /// <summary>
    /// Type and location are caller-supplied strings passed through unchanged.
    /// </summary>
    public void LogPurchase(string purchaseType, string purchaseLocation)
    {
        if (Application.isEditor) return;
        string eventName = "purchase" + tutorialString();
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_TYPE, purchaseType),
            new Parameter(ANALYTIC_LOCATION, purchaseLocation));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_TYPE, purchaseType },
                { ANALYTIC_LOCATION, purchaseLocation }
            });
    }

    /// <summary>
    /// Sends the raw time and a version formatted by Utils.FormatFloatToTime, along with the
    /// finishing position and both race flags.
    /// </summary>
    public void Finish(float time, int position, bool completedBefore, bool playingPreviousRace)
    {
        if (Application.isEditor) return;
        string eventName = "finish" + tutorialString();
        string timeString = Utils.FormatFloatToTime(time);
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter(ANALYTIC_SEED, seed),
            new Parameter(ANALYTIC_TIME, time),
            new Parameter(ANALYTIC_POSITION, position),
            new Parameter(ANALYTIC_TIME_FORMATTED, timeString),
            new Parameter(ANALYTIC_COMPLETED_BEFORE, completedBefore ? 1 : 0),
            new Parameter(ANALYTIC_PLAYING_PREVIOUS_RACE, playingPreviousRace ? 1 : 0));

        Analytics.CustomEvent(eventName, new Dictionary<string, object>
            {
                { ANALYTIC_SEED, seed },
                { ANALYTIC_TIME_FORMATTED, timeString },
                { ANALYTIC_TIME, time },
                { ANALYTIC_POSITION, position },
                { ANALYTIC_COMPLETED_BEFORE, completedBefore },
                { ANALYTIC_PLAYING_PREVIOUS_RACE, playingPreviousRace }
            });
    }
    #endregion
}
