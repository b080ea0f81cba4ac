/*
 * Holds the date of the race being played and forwards per-day reads and writes of trophies, times
 * and coin caches to race data keyed by that date. The date is stored as a DateTime binary long.
 * It is either the current UTC time or an offset date set for testing, and its yyyy-MM-dd text
 * also serves as the race seed. Each date method decodes the stored long on every call.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleGeneral;

public class RaceManager : MonoBehaviour
{
    private static RaceManager _singleton;

    private ObscuredLong _todaysRaceDate;
    private ObscuredString _seed;

    public bool playingRealToday = true;

    /// <summary>
    /// Unity's bool check on an Object treats a destroyed instance as missing, so a fresh one is
    /// created. DontDestroyOnLoad keeps it alive across scene loads, and Setup sets the date before
    /// first use.
    /// </summary>
    public static RaceManager singleton
    {
        get
        {
            if( !_singleton )
            {
                var go = new GameObject( "RaceManager");
                DontDestroyOnLoad(go);
                _singleton = go.AddComponent<RaceManager>();
                _singleton.Setup();
            }
            return _singleton;
        }
    }

    void Setup()
    {
        ResetDate();
    }

    public void ResetDate()
    {
        playingRealToday = true;
        _todaysRaceDate = DateTime.UtcNow.ToBinary();
        _seed = DateTime.FromBinary(_todaysRaceDate).ToString("yyyy-MM-dd", Localisation.singleton.culture);
    }

    /// <summary>
    /// AddMonths clamps the day to the target month's length. A positive day then replaces the day
    /// of month, and a day the month lacks, such as 31 in a 30-day month, makes the DateTime
    /// constructor throw. A zero or negative day keeps the current day.
    /// </summary>
    public void SetDate(int monthOffset, int day = -1)
    {
        playingRealToday = false;
        var date = DateTime.UtcNow.AddMonths(monthOffset);
        if(day > 0) date = new DateTime(date.Year, date.Month, day);
        _todaysRaceDate = date.ToBinary();
        _seed = DateTime.FromBinary(_todaysRaceDate).ToString("yyyy-MM-dd", Localisation.singleton.culture);
    }

    public ObscuredString seed { get { return _seed; } }

    public List<bool> CoinCacheToday()
    {
        var date = DateTime.FromBinary(_todaysRaceDate);
        return RaceData.CoinCacheForDay(date.Day, date.Month, date.Year);
    }

    public void SetCoinCacheToday(List<bool> cache)
    {
        var date = DateTime.FromBinary(_todaysRaceDate);
        RaceData.SetCoinCache(cache, date.Day, date.Month, date.Year);
    }

    #region Race Info

    public string YearTitle()
    {
        var date = DateTime.FromBinary(_todaysRaceDate);

        // Adding 1000 years means the shown year is 1000 higher than the race year.
        return date.AddYears(1000).ToString("yyyy", Localisation.singleton.culture);
    }

    public string MonthTitle()
    {
        return DateTime.FromBinary(_todaysRaceDate).ToString("MMMM", Localisation.singleton.culture);
    }

    public string DayTitle()
    {
        return DateTime.FromBinary(_todaysRaceDate).ToString("dddd", Localisation.singleton.culture);
    }

    public int DayNumber()
    {
        return DateTime.FromBinary(_todaysRaceDate).Day;
    }

    #endregion

    #region Trophy Info

    public RaceMonthData MonthRaceData()
    {
        var date = DateTime.FromBinary(_todaysRaceDate);
        return UserData.RaceData.RaceMonth(date.Month, date.Year);
    }

    public int MonthNumberOfDays()
    {
        var date = DateTime.FromBinary(_todaysRaceDate);

        return DateTime.DaysInMonth(date.Year, date.Month);
    }

    public int Today()
    {
        return DateTime.FromBinary(_todaysRaceDate).Day;
    }

    public DateTime TodaysDate()
    {
        return DateTime.FromBinary(_todaysRaceDate);
    }

    /// <summary>
    /// Ignores any date set through SetDate and always returns the current UTC time.
    /// </summary>
    public DateTime AlwaysTodaysDate()
    {
        return DateTime.UtcNow;
    }

    /// <summary>
    /// Only positions 1 to 3 earn a ranked trophy. Anything else, including 0 or negative numbers,
    /// gets Participation.
    /// </summary>
    public Trophy TrophyForPosition(int position)
    {
        if (position == 1)
        {
            return Trophy.Gold;
        }

        if (position == 2)
        {
            return Trophy.Silver;
        }

        if (position == 3)
        {
            return Trophy.Bronze;
        }

        return Trophy.Participation;
    }

    /// <summary>
    /// Stores the trophy and posts the score under the seed every time. Time and splits are saved
    /// only when none is stored yet (0) or the new time is lower. For example, with 5000 stored,
    /// 4800 replaces it and 5200 does not.
    /// </summary>
    public Trophy AwardTrophyToCurrentRace(Trophy trophy, long time, long[] splittimes, out bool alreadyHadWorthyTrophy)
    {
        var date = DateTime.FromBinary(_todaysRaceDate);

        var current = RaceData.SetTrophy(trophy, date.Day, date.Month, date.Year, out alreadyHadWorthyTrophy);

        FBProxy.singleton.PostScore(seed, time);

        var raceDayData = RaceDayDataToday();
        if(raceDayData.time == 0 || time < raceDayData.time)
        {
            RaceData.SetTime(time, splittimes, date.Day, date.Month, date.Year);
        }

        return current;
    }

    public Trophy TrophyToday()
    {
        var date = DateTime.FromBinary(_todaysRaceDate);

        return RaceData.TrophyForDay(date.Day, date.Month, date.Year);
    }

    public RaceDayData RaceDayDataToday()
    {
        var date = DateTime.FromBinary(_todaysRaceDate);

        return RaceData.RaceDayDateForDay(date.Day, date.Month, date.Year);
    }
    #endregion
}
