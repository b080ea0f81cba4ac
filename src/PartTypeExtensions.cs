/// <summary>
/// Per-type helpers: which types take decoration (Back, Middle, Front) or stats (those plus Wheel),
/// which id the user's car setup saves for a type, and the unlocked-part record for that id.
/// </summary>
public static class PartTypeExtensions
{
	public static bool SupportsDecoration(this PartType pt)
	{
		return pt == PartType.Back || pt == PartType.Middle || pt == PartType.Front;
	}

	public static bool SupportsStats(this PartType pt)
	{
		return pt == PartType.Back || pt == PartType.Middle || pt == PartType.Front || pt == PartType.Wheel;
	}

	public static string SavedId(this PartType pt)
	{
		switch (pt)
		{
		case PartType.Back:
			return UserData.CarSetup.backId;
		case PartType.Middle:
			return UserData.CarSetup.midId;
		case PartType.Front:
			return UserData.CarSetup.frontId;
		case PartType.Wheel:
			return UserData.CarSetup.wheelId;
		case PartType.Paint:
			return UserData.CarSetup.paintId;
		// Types without a saved slot give null, and UnlockedPart passes that null on to
		// UnlockedPartForId.
		default:
			return null;
		}
	}

	public static UnlockedPartData UnlockedPart(this PartType pt)
	{
		return Unlocked.UnlockedPartForId(pt, pt.SavedId());
	}
}
