using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CheckpointTests
{
    [Fact]
    public void ASavedCheckpointReadsBackAsSavedAndItsPoolsDrawTheSameNextEntries()
    {
        Harness.Fresh();
        var interactives = new PriorityPool<Interactive>(new List<PriorityPoolEntry<Interactive>> {
            new PriorityPoolEntry<Interactive>(Interactive.CoinsAlongTrack, 100, 50),
            new PriorityPoolEntry<Interactive>(Interactive.EnemyToShoot, 300, 500, 3, true),
            new PriorityPoolEntry<Interactive>(Interactive.JumpObstacle, 100, -900),
        }, 77);
        var parts = new PriorityPool<TrackPart>(new List<PriorityPoolEntry<TrackPart>> {
            new PriorityPoolEntry<TrackPart>(TrackPart.BasicDesert, 32),
            new PriorityPoolEntry<TrackPart>(TrackPart.Ramp, 60),
            new PriorityPoolEntry<TrackPart>(TrackPart.Bumpy, 90),
            new PriorityPoolEntry<TrackPart>(TrackPart.MetalMindGap, 120, -1000, 1),
        }, 1234);
        parts.usePriorityAsRandomWeights = true;
        Draw(interactives, 0, 600);
        Draw(parts, 0, 600);

        // As GameTrackGenerator builds it: NextTrackPart, EnteredCheckpointZone, then SaveCheckpoint.
        var saved = new CheckpointData();
        saved.index = 1;
        saved.randomIndex = 17;
        saved.savedMaxX = 600;
        saved.coinIndex = 6;
        saved.SetInteractivePool(interactives);
        saved.SetTrackPartPool(parts);
        saved.checkPointTime = 41.25f;
        saved.checkpointStartPosition = new Vector2(612.5f, -3.75f);
        saved.seed = "race-2024-05-01";
        saved.splitTimes = new long[] { 41250, 0, 0 };
        saved.revivesUsed = 2;
        UserData.SavedCheckpoint = saved;

        // Read back from saved data, as the next run does.
        UserData.ResetCache();
        var read = UserData.SavedCheckpoint;
        Assert.NotSame(saved, read);
        Assert.Equal(new[] { 1, 17, 600, 6, 2 }, new int[] { read.index, read.randomIndex, read.savedMaxX, read.coinIndex, read.revivesUsed });
        Assert.Equal(41.25f, (float)read.checkPointTime);
        Assert.Equal(new Vector2(612.5f, -3.75f), (Vector2)read.checkpointStartPosition);
        Assert.Equal("race-2024-05-01", (string)read.seed);
        Assert.Equal(saved.splitTimes, read.splitTimes);
        Assert.Equal(Draw(interactives, 600, 3000), Draw(read.interactivePool, 600, 3000));
        Assert.Equal(Draw(parts, 600, 3000), Draw(read.trackPartPool, 600, 3000));
    }

    // The picks along the track, each handled where it is picked: the drawn cooldown decides the next pick.
    static List<T> Draw<T>(PriorityPool<T> pool, int from, int to) where T : struct
    {
        var picks = new List<T>();
        for (var x = from; x < to; x += 25)
        {
            picks.Add(pool.PickEntry(x));
            pool.HandledEntry(x);
        }
        return picks;
    }
}
