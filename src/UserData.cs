/*
 * Persists the player's id, currencies, settings and progress in ObscuredPrefs, exposing each
 * value as a static property whose setter writes the key and saves at once. Simple values use one
 * key each; RaceData, Unlocked, CarSetup and SavedCheckpoint are stored as JSON through Newtonsoft
 * and kept in static cache fields after the first read. Initialize creates the user id and applies
 * a one-time migration. DeleteAll wipes the store, signs out of Facebook and Firebase, and clears
 * the caches so later reads start from defaults.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.Common.Pattern;
using UnityEngine;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Analytics;
using Firebase.Messaging;
using UnityEngine.iOS;
using Facebook.Unity;

public class UserData {
	
	/// <summary>
	/// Data is looked up by these exact strings, so changing one leaves existing values under the
	/// old key unread.
	/// </summary>
	private static string USER_ID = "userId";
	private static string TOTAL_TROPHIES = "TOTAL_TROPHIES";
	private static string TROPHY_LEVEL = "TROPHY_LEVEL";

	private static string COINS = "COINS";
	private static string JUNK = "JUNK";

	private static string RACE_DATA = "RACE_DATA";
	private static string UNLOCKED_PARTS = "UNLOCKED_PARTS";
	private static string SAVED_CHECKPOINT = "SAVED_CHECKPOINT";
	private static string TUTORIAL_STEP = "TUTORIAL_STEP";
	private static string TUTORIAL_CHECKPOINT_TIME = "TUTORIAL_CHECKPOINT_TIME";
	private static string LAST_AD_FINISHED_DATE = "LAST_AD_FINISHED_DATE";
	private static string LAST_FORCED_TIMER = "LAST_FORCED_TIMER";
	private static string LIMITED_OFFER_START_DATE = "LIMITED_OFFER_START_DATE";
	private static string LIMITED_OFFER_SHOWN_IN_SHIP = "LIMITED_OFFER_SHOWN_IN_SHIP";
	private static string OPTION_MUSIC_MUTED = "OPTION_MUSIC_MUTED";
	private static string OPTION_SFX_MUTED = "OPTION_SFX_MUTED";
	private static string LAST_PLAYED_DAY = "LAST_PLAYED_DAY";
	private static string CAR_SETUP = "CAR_SETUP";

	private static string DOUBLE_PART_UNLOCKED_COUNTER = "DOUBLE_PART_UNLOCKED_COUNTER";
	private static string IS_DEVELOPER = "IS_DEVELOPER";
	private static string BATTERY_SAVER_ENABLED = "BATTERY_SAVER_ENABLED";
    private static string FB_LOGIN_BONUS_CLAIMED = "FB_LOGIN_BONUS_CLAIMED";
	private static string FORCED_ADS_DISABLED = "FORCED_ADS_DISABLED";
    private static string LK_FOLLOW_US_REWARDED = "LK_FOLLOW_US_REWARDED";
    private static string LK_LIKE_US_REWARDED = "LK_LIKE_US_REWARDED";
	private static string PAINTS_USED_PROGRESSION = "PAINTS_USED_PROGRESSION";
	private static string LAST_FRIENDS_UPDATE_TIME = "LAST_FRIENDS_UPDATE_TIME";
	private static string SECRET_BANANA_MODE = "SECRET_BANANA_MODE";

	/// <summary>
	/// Getters return the same instance until ResetCache or a setter replaces it. Changes made to a
	/// returned object are persisted only when it is assigned back through its setter.
	/// </summary>
	private static CheckpointData _cachedCheckpointData;
	private static RaceData _cachedRaceData;
	private static Unlocked _cachedUnlocked;
	private static CarSetup _cachedCarSetup;

	/// <summary>
	/// MetaTutorialStepProgress persists the integer value, so reordering or inserting members
	/// changes what saved progress means; Intro is 0 and Done is 11.
	/// </summary>
	public enum MetaTutorialStep {
		Intro,
		Checkpoint,
		Start,
		EnterName,
		Finish,
		Ship1,
		Race1,
		Garage,
		Ship2,
		ShipFirstView,
		Ship6,
		Done
	}

    /// <summary>
    /// Every other member is static, so an instance holds no data.
    /// </summary>
    public UserData()
    {
	}

    public static void Initialize()
	{
		var userId = ObscuredPrefs.GetString(USER_ID);

		// A missing or empty id counts as a first run and gets a new GUID, saved immediately so it
		// stays stable across launches.
		if (string.IsNullOrEmpty(userId)) {
			userId = Guid.NewGuid().ToString();
			ObscuredPrefs.SetString(USER_ID, userId);
			ObscuredPrefs.Save();
		}

		// The flag makes UnlockTrophies run once per store. DeleteAll erases the flag too, so the
		// migration runs again on the next Initialize after a wipe.
		if (!ObscuredPrefs.GetBool("MIGRATION_3", false)) {
			TrophyUnlocks.UnlockTrophies();
			ObscuredPrefs.SetBool("MIGRATION_3", true);
            ObscuredPrefs.Save();
		}
	}

	public static void DeleteAll()
	{
		ObscuredPrefs.DeleteAll();
		ObscuredPrefs.Save();

		// This runs after the wipe, so LastFriendsUpdateTime is written back as 0 into the emptied
		// store.
		LogoutSocial();
		// Clearing the caches after the wipe stops getters from returning objects loaded before
		// it.
		ResetCache();
	}

	public static void LogoutSocial() {
		LastFriendsUpdateTime = 0;
		// Outside play mode, for example when data is cleared from the editor, the SDK sign-out
		// calls are skipped.
		if(Application.isPlaying){
			FB.LogOut();
			FirebaseAuth.DefaultInstance.SignOut();
		}
	}

	public static void ResetCache()
	{

		_cachedCheckpointData = null;
		_cachedUnlocked = null;
		_cachedCarSetup = null;
		_cachedRaceData = null;
	}

	/// <summary>
	/// The simple properties read 0, false or null when their key is absent, and save on every
	/// write.
	/// </summary>
	public static int TotalTrophies {
		get { return ObscuredPrefs.GetInt(TOTAL_TROPHIES, 0); }

		set {
			ObscuredPrefs.SetInt(TOTAL_TROPHIES, value);
			ObscuredPrefs.Save();
		}
	}

	public static int PaintUsedProgression {
		get { return ObscuredPrefs.GetInt(PAINTS_USED_PROGRESSION, 0); }
		set{
			ObscuredPrefs.SetInt(PAINTS_USED_PROGRESSION, value);
			ObscuredPrefs.Save();
		}
	}

	public static int TrophyLevel {
		get { return ObscuredPrefs.GetInt(TROPHY_LEVEL, 0); }
		set {
			ObscuredPrefs.SetInt(TROPHY_LEVEL, value);
			ObscuredPrefs.Save();
		}
	}

    public static int DoubleUnlockedCounter {
        get { return ObscuredPrefs.GetInt(DOUBLE_PART_UNLOCKED_COUNTER, 0); }
        set {
            ObscuredPrefs.SetInt(DOUBLE_PART_UNLOCKED_COUNTER, value);
            ObscuredPrefs.Save();
        }
    }

    public static bool IsDeveloper {
        get { 
			return ObscuredPrefs.GetBool(IS_DEVELOPER, false); 
		}
        set {
            ObscuredPrefs.SetBool(IS_DEVELOPER, value);
            ObscuredPrefs.Save();
        }
    }

	public static string InviteToken {
		get {
			return ObscuredPrefs.GetString("InviteToken", null);
		}
		set {
			ObscuredPrefs.SetString("InviteToken", value);
            ObscuredPrefs.Save();
		}
	}

	public static string MessageToken {
		get {
			return ObscuredPrefs.GetString("MessageToken", null);
		}
		set {
			ObscuredPrefs.SetString("MessageToken", value);
			ObscuredPrefs.Save();
		}
	}

	public static int ReviewAttempt {
		get {
			return ObscuredPrefs.GetInt("ReviewAttempt", 0);
		}
		set {
			ObscuredPrefs.SetInt("ReviewAttempt", value);
			ObscuredPrefs.Save();
		}
	}

	public static long LastReviewRequestDate {
		get {
			return ObscuredPrefs.GetLong("LastReviewRequest", 0);
		}
		set  {
			ObscuredPrefs.SetLong("LastReviewRequest", value);
			ObscuredPrefs.Save();
		}
	}

	public static int NumberOfAdsWatched {
		get {
			return ObscuredPrefs.GetInt("NumberOfAdsWatched", 0);
		}
		set {
			ObscuredPrefs.SetInt("NumberOfAdsWatched", value);
			ObscuredPrefs.Save();
		}
	}

	public static int NumberOfLootboxesOpened {
		get {
			return ObscuredPrefs.GetInt("NumberOfLootboxesOpened", 0);
		}
		set {
			ObscuredPrefs.SetInt("NumberOfLootboxesOpened", value);
			ObscuredPrefs.Save();
		}
	}

	public static bool SecretBananaMode {
		get {
			return ObscuredPrefs.GetBool(SECRET_BANANA_MODE, false);
		}
		set {
			ObscuredPrefs.SetBool(SECRET_BANANA_MODE, value);
			ObscuredPrefs.Save();
		}
	}

    public static bool FollowUsRewarded {
        get {
            return ObscuredPrefs.GetBool(LK_FOLLOW_US_REWARDED, false);
        }
        set {
            ObscuredPrefs.SetBool(LK_FOLLOW_US_REWARDED, value);
            ObscuredPrefs.Save();
        }
    }

    public static bool LikeUsRewarded {
        get {
            return ObscuredPrefs.GetBool(LK_LIKE_US_REWARDED, false);
        }
        set {
            ObscuredPrefs.SetBool(LK_LIKE_US_REWARDED, value);
            ObscuredPrefs.Save();
        }
    }

    public static bool BatterySaverEnabled {
        get { return ObscuredPrefs.GetBool(BATTERY_SAVER_ENABLED, false); }
        set {
            ObscuredPrefs.SetBool(BATTERY_SAVER_ENABLED, value);
            ObscuredPrefs.Save();
        }
    }

    public static bool FacebookLoginBonusClaimed {
        get { return ObscuredPrefs.GetBool(FB_LOGIN_BONUS_CLAIMED, false); }
        set {
            ObscuredPrefs.SetBool(FB_LOGIN_BONUS_CLAIMED, value);
            ObscuredPrefs.Save();
        }
    }

	public static bool OptionSFXMuted {
		get { return ObscuredPrefs.GetBool(OPTION_SFX_MUTED, false); }
		set {
			ObscuredPrefs.SetBool(OPTION_SFX_MUTED, value);
			ObscuredPrefs.Save();
		}
	}

	public static bool ForcedAdsDisabled {
		get { return ObscuredPrefs.GetBool(FORCED_ADS_DISABLED, false); }
		set {
			ObscuredPrefs.SetBool(FORCED_ADS_DISABLED, value);
			ObscuredPrefs.Save();
		}
	}


	public static bool OptionMusicMuted {
		get { return ObscuredPrefs.GetBool(OPTION_MUSIC_MUTED, false); }
		set {
			ObscuredPrefs.SetBool(OPTION_MUSIC_MUTED, value);
			ObscuredPrefs.Save();
		}
	}

	public static int Coins {
		get { return ObscuredPrefs.GetInt(COINS, 0); }
		set {
			// The check runs on every assignment above 1000, not only when the threshold is first
			// crossed: setting 1001 after 1500 still calls UnlockAchievement. It runs before the
			// new value is saved.
			if(value > 1000){
				Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(Achievements.COIN_COLLECTOR);
			}

			ObscuredPrefs.SetInt(COINS, value);
			ObscuredPrefs.Save();
		}
	}



	public static int Junk {
		get { return ObscuredPrefs.GetInt(JUNK, 0); }
		set {
			ObscuredPrefs.SetInt(JUNK, value);
			ObscuredPrefs.Save();
		}
	}

	public static float TutorialCheckpointTime {
		get { return ObscuredPrefs.GetFloat(TUTORIAL_CHECKPOINT_TIME, 0); }
		set {
			ObscuredPrefs.SetFloat(TUTORIAL_CHECKPOINT_TIME, value);
			ObscuredPrefs.Save();
		}
	}

	public static MetaTutorialStep MetaTutorialStepProgress {
		// When no step was saved, this reads 0, which is Intro.
		get { return (MetaTutorialStep)ObscuredPrefs.GetInt(TUTORIAL_STEP, 0); }

		set {
			ObscuredPrefs.SetInt(TUTORIAL_STEP, (int) value);

			if (Application.isPlaying) {
				// The event name uses the enum member name, so Garage gives
				// meta_tutorial_Garage_reached; Done also sends tutorial_completed.
				CustomAnalytics.singleton.LogEvent("meta_tutorial_" + value + "_reached");

				if (value == MetaTutorialStep.Done) {
					HeyZapInit.TenjinSendEvent("tutorial_completed", null);
				}
			}
			// Saving happens even outside play mode, where the analytics calls are skipped.
			ObscuredPrefs.Save();
		}
	}


	public static long LastAdFinishedDate {
		get { return ObscuredPrefs.GetLong(LAST_AD_FINISHED_DATE, 0); }
		set {
			ObscuredPrefs.SetLong(LAST_AD_FINISHED_DATE, value);
			ObscuredPrefs.Save();
		}
	}

	public static long LimitedOfferStartDate {
		get { return ObscuredPrefs.GetLong(LIMITED_OFFER_START_DATE, 0); }
		set {
			ObscuredPrefs.SetLong(LIMITED_OFFER_START_DATE, value);
			ObscuredPrefs.Save();
		}
	}

	public static int LimitedOfferShownInShip {
		get { return ObscuredPrefs.GetInt(LIMITED_OFFER_SHOWN_IN_SHIP, 0); }
		set {
			ObscuredPrefs.SetInt(LIMITED_OFFER_SHOWN_IN_SHIP, value);
			ObscuredPrefs.Save();
		}
	}

    /// <summary>
    /// LogoutSocial resets this to 0.
    /// </summary>
    public static long LastFriendsUpdateTime {
        get { return ObscuredPrefs.GetLong(LAST_FRIENDS_UPDATE_TIME, 0); }
        set {
            ObscuredPrefs.SetLong(LAST_FRIENDS_UPDATE_TIME, value);
            ObscuredPrefs.Save();
        }
    }

	public static float LastForcedTimer {
		get { return ObscuredPrefs.GetFloat(LAST_FORCED_TIMER, 0); }
		set {
			ObscuredPrefs.SetFloat(LAST_FORCED_TIMER, value);
			ObscuredPrefs.Save();
		}
	}

	public static string LastPlayedSeed {
		// Stored under the LAST_PLAYED_DAY key.
		get { return ObscuredPrefs.GetString(LAST_PLAYED_DAY); }
		set {
			ObscuredPrefs.SetString(LAST_PLAYED_DAY, value);
			ObscuredPrefs.Save();
		}
	}

	public static CheckpointData SavedCheckpoint {
		get {
			if (_cachedCheckpointData == null) {
				// Unlike the other JSON properties, a missing key gives null here instead of a new
				// default.
				if (!ObscuredPrefs.HasKey(SAVED_CHECKPOINT)) {
					return null;
				}

				var value = ObscuredPrefs.GetString(SAVED_CHECKPOINT);

				_cachedCheckpointData = Newtonsoft.Json.JsonConvert.DeserializeObject<CheckpointData>(value);
			}

			return _cachedCheckpointData;
		}

		set {
			_cachedCheckpointData = value;

			// Null is stored as an empty string rather than by removing the key, so HasKey stays
			// true afterwards.
			if (value == null) {
				ObscuredPrefs.SetString(SAVED_CHECKPOINT, string.Empty);
			} else {
				var json = Newtonsoft.Json.JsonConvert.SerializeObject(value);
				ObscuredPrefs.SetString(SAVED_CHECKPOINT, json);
			}

			ObscuredPrefs.Save();
		}
	}

	public static RaceData RaceData {
		get {
			if (_cachedRaceData == null) {
				// On the first read with nothing stored, a default RaceData is created and saved
				// through the setter, which also caches it.
				if (!ObscuredPrefs.HasKey(RACE_DATA)) {
					var raceData = new RaceData();

					RaceData = raceData;

					return raceData;
				}

				var value = ObscuredPrefs.GetString(RACE_DATA);

				_cachedRaceData = Newtonsoft.Json.JsonConvert.DeserializeObject<RaceData>(value);
			}
			return _cachedRaceData;
		}

		set {
			_cachedRaceData = value;

			// The whole object is serialized again on each assignment, and the cache keeps the
			// same reference.
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(value);
			ObscuredPrefs.SetString(RACE_DATA, json);
			ObscuredPrefs.Save();
		}
	}

	public static Unlocked Unlocked {
		get {
			if (_cachedUnlocked == null) {
				// Same lazy default as RaceData: a new Unlocked is saved on first access.
				if (!ObscuredPrefs.HasKey(UNLOCKED_PARTS)) {
					var unlocked = new Unlocked();

					Unlocked = unlocked;

					return unlocked;
				}
				
				var value = ObscuredPrefs.GetString(UNLOCKED_PARTS);


				_cachedUnlocked = Newtonsoft.Json.JsonConvert.DeserializeObject<Unlocked>(value);
			}
			return _cachedUnlocked;
		}

		set {
			_cachedUnlocked = value;

			var json = Newtonsoft.Json.JsonConvert.SerializeObject(value);
			ObscuredPrefs.SetString(UNLOCKED_PARTS, json);
			ObscuredPrefs.Save();
		}
	}


	public static CarSetup CarSetup {
		get {
			if (_cachedCarSetup == null) {
				// The default CarSetup is persisted the first time it is read.
				if (!ObscuredPrefs.HasKey(CAR_SETUP)) {
					var carSetup = new CarSetup();

					CarSetup = carSetup;

					return carSetup;
				}

				var value = ObscuredPrefs.GetString(CAR_SETUP);

				_cachedCarSetup = Newtonsoft.Json.JsonConvert.DeserializeObject<CarSetup>(value);
			}
			return _cachedCarSetup;
		}

		set {
			_cachedCarSetup = value;

			// Each assignment rewrites the whole object, so callers update CarSetup by assigning
			// the modified object back.
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(value);
			ObscuredPrefs.SetString(CAR_SETUP, json);
			ObscuredPrefs.Save();
		}
	}
}
