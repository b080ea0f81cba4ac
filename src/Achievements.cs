/// <summary>
/// Holds the achievement identifiers as static readonly string fields, each beginning with the same
/// dotted prefix. Callers pass a named field instead of a literal. For example, the Facebook login
/// callback in FBProxy unlocks CONNECT_SOCIAL through the game service manager once the player is
/// logged in.
/// </summary>
public class Achievements
{
	public static readonly string FIRST_RACE_COMPLETED = "roadwarriors.firstrace";
	public static readonly string VAULT_OVER_CHECKPOINT = "roadwarriors.skipthatthang";
	public static readonly string CUSTOMIZED_CAR_PART = "roadwarriors.customizedcar";
	public static readonly string CUSTOMIZED_ALL_CAR_PART = "roadwarriors.allparts";
	public static readonly string ALL_PAINTS_USED = "roadwarriors.rainbowpaint";
	public static readonly string DRIVE_BY_KILL = "roadwarriors.driveby";
	public static readonly string TRIPLE_FLIP = "roadwarriors.tripleflip";
	public static readonly string FIRST_LEGENDARY_UNLOCKED = "roadwarriors.lgdry";
	public static readonly string TOOK_A_PICTURE_AND_SHARED = "roadwarriors.itap";
	public static readonly string REACH_FAST_SPEED = "roadwarriors.gottagofast";
	public static readonly string AIR_KILL = "roadwarriors.airkill";
	public static readonly string COIN_COLLECTOR = "roadwarriors.coincollector";
	public static readonly string CONNECT_SOCIAL = "roadwarriors.connectsocial";
	public static readonly string BEAT_A_FRIEND = "roadwarriors.beatafriend";
}
