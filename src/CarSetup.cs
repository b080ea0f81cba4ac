/*
 * Holds the player's chosen part, decoration and paint ids, and offers static helpers that edit or
 * read the setup stored in UserData.CarSetup. The setters read that object, change one field
 * picked by part type, and assign it back to UserData.CarSetup. The bonus totals add the stats of
 * the unlocked Back, Middle, Front and Wheel parts and clamp the sum.
 */
using System.Linq;
using UnityEngine;

public class CarSetup
{
	public string frontId;
	public string frontDecorationId;
	public string midId;
	public string midDecorationId;
	public string backId;
	public string backDecorationId;
	public string wheelId;
	public string paintId;

	/// <summary>
	/// Defaults used when no setup has been saved: the race body parts, three decorations, the
	/// classic wheel and one paint.
	/// </summary>
	public CarSetup()
	{
		frontId = Parts.Front.Race.id;
		frontDecorationId = Parts.Decoration.exhaust.id;
		midId = Parts.Middle.Race.id;
		midDecorationId = Parts.Decoration.barrel.id;
		backId = Parts.Back.Race.id;
		backDecorationId = Parts.Decoration.mini.id;
		wheelId = Parts.Wheel.ClassicWheel.id;
		paintId = Parts.Paint.BlueOcean.id;
	}

	/// <summary>
	/// Types other than the five listed leave every field as read, but the setup is still assigned
	/// back.
	/// </summary>
	public static void SetPart(PartType type, PartPathData part)
	{
		CarSetup data = UserData.CarSetup;
		switch (type)
		{
			case PartType.Back:
				data.backId = part.id;
				break;
			case PartType.Middle:
				data.midId = part.id;
				break;
			case PartType.Front:
				data.frontId = part.id;
				break;
			case PartType.Wheel:
				data.wheelId = part.id;
				break;
			case PartType.Paint:
				data.paintId = part.id;
				break;
		}

		UserData.CarSetup = data;
	}

	/// <summary>
	/// Only Back, Middle and Front carry decorations; any other type changes nothing.
	/// </summary>
	public static void SetDecoration(PartType type, PartPathData part)
	{
		CarSetup data = UserData.CarSetup;
		switch (type)
		{
			case PartType.Back:
				data.backDecorationId = part.id;
				break;
			case PartType.Middle:
				data.midDecorationId = part.id;
				break;
			case PartType.Front:
				data.frontDecorationId = part.id;
				break;
		}

		UserData.CarSetup = data;
	}

	public static string DecorationIdForPartType(PartType type)
	{
		switch (type)
		{
			case PartType.Back:
				return UserData.CarSetup.backDecorationId;
			case PartType.Middle:
				return UserData.CarSetup.midDecorationId;
			case PartType.Front:
				return UserData.CarSetup.frontDecorationId;
			default:
				return null;
		}
	}

	/// <summary>
	/// Paint and decorations add nothing here. The sum is clamped to plus or minus MAX_UPGRADE, so
	/// with a limit of 10 and armor totals of 4, 3, 5 and 1, the result is 10 instead of 13.
	/// </summary>
	public static int totalBonusArmor()
	{
		return Mathf.Clamp(new[] { PartType.Back, PartType.Middle, PartType.Front, PartType.Wheel }.Sum(e => e.UnlockedPart().totalArmor), -(int)GameValues.MAX_UPGRADE, (int)GameValues.MAX_UPGRADE);
	}

	public static int totalBonusSpeed()
	{
		return Mathf.Clamp(new[] { PartType.Back, PartType.Middle, PartType.Front, PartType.Wheel }.Sum(e => e.UnlockedPart().totalSpeed), -(int)GameValues.MAX_UPGRADE, (int)GameValues.MAX_UPGRADE);
	}

	public static int totalBonusFlip()
	{
		return Mathf.Clamp(new[] { PartType.Back, PartType.Middle, PartType.Front, PartType.Wheel }.Sum(e => e.UnlockedPart().totalFlip), -(int)GameValues.MAX_UPGRADE, (int)GameValues.MAX_UPGRADE);
	}
}
