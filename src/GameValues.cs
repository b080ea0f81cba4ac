/*
 * Holds the game's tuning numbers, such as motor speeds, jump and fling forces, health, track
 * layout, boost tiers, shop costs, rewards and ad timings, as static readonly fields. Most are
 * wrapped in obscured types, so the values are kept encoded in memory but read like plain numbers.
 * Other code reads these fields directly. The one method picks a random coin amount for an ad
 * reward from the min and max fields.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class GameValues {

	public static readonly string appstoreURL = "http://itunes.apple.com/app/id1195929751?action=write-review";
	public static readonly string googlePlayURL = "https://play.google.com/store/apps/details?id=com.bravelor.roadwarriors";
	public static readonly string tenjinKey = "YOUR_TENJIN_API_KEY";

	public static readonly ObscuredFloat CAR_MOTOR_START_SPEED = 9000;
	public static readonly ObscuredFloat CAR_MOTOR_FINAL_SPEED = 12000;
	public static readonly ObscuredFloat CAR_CPU_MOTORSPEED_MULTIPLIER = 1.1f;

	public static readonly ObscuredFloat CAR_TILTSPEED = 280; 
	public static readonly ObscuredFloat CAR_TILTSPEED_FINAL = 305;

	/// <summary>
	/// Both vectors have zero x, so these forces push straight up only, and the fling force is
	/// larger than the jump.
	/// </summary>
	public static readonly ObscuredVector2 CAR_JUMP_FORCE = new Vector2(0, 17000); 
	public static readonly ObscuredVector2 FLING_FORCE = new Vector2(0, 25000); 

	public static readonly ObscuredInt PLAYER_HEALTH = 100;
	public static readonly ObscuredInt PLAYER_HEALTH_MAX = 200;

	public static readonly ObscuredInt NUMBER_OF_OPPONENTS = 23; 

	public static readonly ObscuredFloat NORMAL_GRAVITY = 1.42f;
	public static readonly ObscuredFloat LOCK_OFF_DELAY = 2.0f;

	public static readonly ObscuredInt TRACK_SIZE = 3800;
	public static readonly ObscuredInt CHECKPOINT_COUNT = 4;
	public static readonly ObscuredInt SPECIAL_TRACK_PART_COUNT = 8;

	/// <summary>
	/// The vertical range for the track spans 180 units and is uneven around zero, reaching 100 up
	/// but only 80 down.
	/// </summary>
	public static readonly ObscuredInt TRACK_MAX_Y = 100;
	public static readonly ObscuredInt TRACK_MIN_Y = -80;
	public static readonly ObscuredFloat TRACK_OVERLAP = 0.01f;

	public static readonly ObscuredInt TUTORIAL_TRACK_SIZE = 500;
	public static readonly ObscuredInt TUTORIAL_CHECKPOINT_COUNT = 1;

	/// <summary>
	/// The two boost arrays run in parallel with three entries each, so a boost index must be 0 to
	/// 2 and a higher index throws. Initial force rises 0.25 per step, and motor speed rises 0.17
	/// per step.
	/// </summary>
	public static readonly ObscuredFloat[] CAR_BOOST_INITIAL_FORCE_MULTIPLIER = { 1.25f, 1.5f, 1.75f }; 
	public static readonly ObscuredFloat[] CAR_BOOST_MOTORSPEED_MULTIPLIER = { 1.25f, 1.42f, 1.59f }; 

	public static readonly ObscuredInt INTERACTIVE_STEP_PLACEMENT = 1;
	public static readonly ObscuredFloat COIN_STEP_PLACEMENT = 0.6f;

	/// <summary>
	/// Both camera values are negative. The max, at -6, is twice as far from zero as the initial
	/// -3.
	/// </summary>
	public static readonly ObscuredFloat BATTLE_INITIAL_CAMERA_DISTANCE = -3; 
	public static readonly ObscuredFloat BATTLE_MAX_CAMERA_DISTANCE = -6; 

	public static readonly ObscuredInt OBSTACLE_WARNING_DISTANCE = 30;
	public static readonly ObscuredInt MAX_UPGRADE = 25; 
	public static readonly ObscuredInt COINS_PER_UPGRADE_LEVEL = 50; 
	public static readonly ObscuredInt REPAIR_COST_INITIAL = 100; 
	public static readonly ObscuredInt REPAIR_COST_MULTIPLIER = 2; 
	public static readonly ObscuredInt CHECKPOINT_COST_INITIAL = 100; 
	public static readonly ObscuredInt LOOTCRATE_COST = 200;
	public static readonly ObscuredInt AD_FOR_COINS_REWARD_AMOUNT_MIN = 75; 
	public static readonly ObscuredInt AD_FOR_COINS_REWARD_AMOUNT_MAX = 125; 
	public static readonly ObscuredInt FIRST_VICTORY_BONUS = 150; 
	public static readonly ObscuredInt SOCIAL_CONNECT_BONUS = 100; 
	public static readonly ObscuredInt JUNK_PER_UPGRADE_LEVEL = 100; 
	public static readonly ObscuredInt SALVAGE_JUNK_MIN = 25; 
	public static readonly ObscuredInt SALVAGE_JUNK_MAX = 75; 


	public static readonly ObscuredFloat AD_INTERVAL_IN_MINUTES = 4f; 
	public static readonly ObscuredFloat FORCED_AD_INTERVAL_IN_MINUTES = 4f; 
	/// <summary>
	/// Expressed in minutes like the two ad intervals: 12*60 gives 720 minutes.
	/// </summary>
	public static readonly ObscuredFloat FRIEND_RETRIEVE_INTERVAL_IN_MINUTES = 12*60; 
	public static readonly ObscuredFloat AD_CHECKPOINTS_BONUS_LIMITED_OFFER_IN_HOURS = 24;
	public static readonly ObscuredInt NUMBER_OF_REVIVES_PER_DAY = 2;

	public static ObscuredInt COINS_FOR_AD_REWARD()
	{
		// Random.Range with int arguments excludes the upper bound, so the reward is 75 to 124 and
		// never 125.
		return UnityEngine.Random.Range(AD_FOR_COINS_REWARD_AMOUNT_MIN, AD_FOR_COINS_REWARD_AMOUNT_MAX);
	}


	/// <summary>
	/// Channels are divided by 255f to turn 0–255 byte values into Unity's 0–1 floats, so 82/255f
	/// is about 0.32.
	/// </summary>
	public static readonly Color STAT_POSITIVE_COLOR = new Color (82/255f, 1.0f, 0/255f); 
	public static readonly Color STAT_NEGATIVE_COLOR = new Color (238/255f, 11/255f, 119/255f); 

}
