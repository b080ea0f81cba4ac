/*
 * Stores race results per day, grouped into months keyed by month and year, inside the object held
 * in UserData.RaceData. Lookups create empty month and day entries on a miss, so every helper gets
 * a record back. The setters read UserData.RaceData, change one day and assign the whole object
 * back; the readers do not assign it back.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.Common.Pattern;

public class RaceData
{
	public readonly Dictionary<string, RaceMonthData> raceMonthData;

	public RaceData()
	{
		raceMonthData = new Dictionary<string, RaceMonthData>();
	}

	public RaceMonthData RaceMonth(int month, int year)
	{
		// The underscore keeps pairs apart, so month 1 of year 12 gives "1_12" while month 11 of
		// year 2 gives "11_2".
		string key = month + "_" + year;
		if (raceMonthData.ContainsKey(key))
		{
			return raceMonthData[key];
		}

		raceMonthData[key] = new RaceMonthData();
		return raceMonthData[key];
	}
	
	public static Trophy SetTrophy(Trophy trophy, ObscuredInt day, ObscuredInt month, ObscuredInt year, out bool alreadyHadWorthyTrophy)
	{
		RaceData data = UserData.RaceData;
		RaceMonthData raceMonthData = data.RaceMonth(month, year);
		alreadyHadWorthyTrophy = false;
		RaceDayData raceDayData = raceMonthData.RaceDayDataForDay(day);
		// The flag reports the stored trophy from before this call. The stored trophy only ever
		// rises, so a lower trophy returns the better one already kept.
		if (raceDayData.trophy > Trophy.Participation)
		{
			alreadyHadWorthyTrophy = true;
		}

		if (trophy > raceDayData.trophy)
		{
			raceDayData.trophy = trophy;
		}

		UserData.RaceData = data;
		return raceDayData.trophy;
	}

	public static void SetTime(long time, long[] splittimes, ObscuredInt day, ObscuredInt month, ObscuredInt year)
	{
		RaceData data = UserData.RaceData;
		RaceMonthData raceMonthData = data.RaceMonth(month, year);
		RaceDayData raceDayData = raceMonthData.RaceDayDataForDay(day);
		// Time and split times are overwritten without comparing against the stored time.
		raceDayData.time = time;
		raceDayData.splitTimes = splittimes;
		UserData.RaceData = data;
	}

	public static Trophy TrophyForDay(int day, int month, int year)
	{
		var data = UserData.RaceData;
		var raceMonthData = data.RaceMonth(month, year);
		return raceMonthData.RaceDayDataForDay(day).trophy;
	}

	public static void SetCoinCache(List<bool> coinCache, ObscuredInt day, ObscuredInt month, ObscuredInt year)
	{
		RaceData data = UserData.RaceData;
		RaceMonthData raceMonthData = data.RaceMonth(month, year);
		raceMonthData.RaceDayDataForDay(day).coinCache = coinCache;
		UserData.RaceData = data;
	}

	public static List<bool> CoinCacheForDay(int day, int month, int year)
	{
		var data = UserData.RaceData;
		var raceMonthData = data.RaceMonth(month, year);
		return raceMonthData.RaceDayDataForDay(day).coinCache;
	}

	public static RaceDayData RaceDayDateForDay(int day, int month, int year)
	{
		var data = UserData.RaceData;
		var raceMonthData = data.RaceMonth(month, year);
		return raceMonthData.RaceDayDataForDay(day);
	}
}
