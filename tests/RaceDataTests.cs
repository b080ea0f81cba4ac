/*
 * Checks RaceManager's race record without loading a scene: the trophy for each finishing
 * position, and that the saved record for the day keeps its best trophy and its fastest time
 * separately.
 */
using Xunit;

public class RaceDataTests
{
    [Fact]
    public void TrophyFollowsTheRacePosition()
    {
        Harness.Fresh();
        var races = RaceManager.singleton;
        Assert.Equal(Trophy.Gold, races.TrophyForPosition(1));
        Assert.Equal(Trophy.Silver, races.TrophyForPosition(2));
        Assert.Equal(Trophy.Bronze, races.TrophyForPosition(3));
        Assert.Equal(Trophy.Participation, races.TrophyForPosition(7));
    }

    [Fact]
    public void TheDayKeepsItsBestTrophyAndFastestTime()
    {
        Harness.Fresh();
        var races = RaceManager.singleton;
        // Silver in 90000, then bronze in 80000, then gold in 95000: the day keeps gold and the
        // bronze run's 80000, so trophy and time come from different races.
        races.AwardTrophyToCurrentRace(Trophy.Silver, 90000, new long[0], out _);
        races.AwardTrophyToCurrentRace(Trophy.Bronze, 80000, new long[0], out _);
        races.AwardTrophyToCurrentRace(Trophy.Gold, 95000, new long[0], out _);

        // Read back from saved data, as the next run would.
        UserData.ResetCache();
        Assert.Equal(Trophy.Gold, races.TrophyToday());
        Assert.Equal(80000, races.RaceDayDataToday().time);
    }
}
