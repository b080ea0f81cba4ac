/*
 * Record of one race day; time starts at long.MaxValue so any finished time is smaller, and there
 * is one split slot per checkpoint.
 */
using System.Collections.Generic;

public class RaceDayData
{
	public Trophy trophy;
	public List<bool> coinCache;
	public long time;
	public long[] splitTimes;
	public RaceDayData()
	{
		trophy = Trophy.None;
		coinCache = new List<bool>();
		time = long.MaxValue;
		splitTimes = new long[(int) GameValues.CHECKPOINT_COUNT];
	}
}
