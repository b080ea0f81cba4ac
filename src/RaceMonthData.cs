/*
 * Maps day numbers to day records for one month, creating and storing an empty RaceDayData the
 * first time a day is asked for.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using JetBrains.Annotations;

public class RaceMonthData
{
	public readonly Dictionary<int, RaceDayData> raceDayData;

	public RaceMonthData()
	{
		raceDayData = new Dictionary<int, RaceDayData>();
	}

	public RaceDayData RaceDayDataForDay(int day)
	{
		if (raceDayData.ContainsKey(day))
		{
			return raceDayData[day];
		}

		raceDayData[day] = new RaceDayData();
		return raceDayData[day];
	}
}
