using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Harness;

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

    [Fact]
    public void ARestartResumesAtTheUnlockedCheckpointAndTheFinishClearsIt()
    {
        // Today's race up to checkpoint 1, unlocked by an ad, then on past it, keeping the pieces built.
        Harness.Fresh();
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.EnterName;
        Harness.Load(k.Scenes.GAME, 10f);
        var game = Game.singleton;
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        var pieces = new List<string>();
        DriveTo(GameValues.TRACK_SIZE, pieces, () => Harness.Find<Checkpoint>() != null);
        var checkpoint = Harness.Find<Checkpoint>();
        DriveTo(checkpoint.transform.position.x, pieces);
        Harness.Send(checkpoint, "OnTriggerEnter2D", CarCollider);
        Engine.Run(6f);
        // Without the free-checkpoints purchase the free unlock's button stays hidden: its press is refused.
        Program.Press("CheckPointUI.FreeUnlock");
        Assert.Contains("Warning: [Player] the button of CheckPointUI.FreeUnlock is not shown", Debug.Lines);
        Assert.Null(UserData.SavedCheckpoint);
        game.revivesUsed = 1; // as a revive earlier in the race leaves it
        game.inGameUI.checkpointUI.UnlockByAd();
        var time = game.time;
        var splits = game.splitTimes.ToArray();
        Engine.Run(2f);
        game.inGameUI.checkpointUI.EndCheckPoint();
        Engine.Step();
        Harness.Send(checkpoint, "OnTriggerExit2D", CarCollider);
        // On to short of the midway to checkpoint 2, past which a crash would offer a revive.
        var ahead = 0.29f * GameValues.TRACK_SIZE;
        DriveTo(ahead, pieces);
        var built = pieces.SkipWhile(p => !p.StartsWith("CheckpointTrack")).ToList();

        // The crash ends the race and the game restarts the scene.
        game.playerCar.combatTarget.Crash(DamageSource.Ground);
        Engine.Run(8f);
        Assert.NotSame(game, Game.singleton);
        game = Game.singleton;
        var again = new List<string>();
        Record(again);
        // The track resumes at the checkpoint piece with the car at its stop and the race's state.
        var resumed = game.trackGen.activeGeneratedTracks[0].GetComponent<CheckpointTrack>();
        Assert.Equal(1, resumed.index);
        Assert.Equal(resumed.checkpoint.targetStop.position.x, game.playerCar.position.x, 1);
        Assert.Equal(time, game.time);
        Assert.Equal(splits, game.splitTimes);
        Assert.Equal(1, (int)game.revivesUsed);
        // Entered again, the checkpoint is open; beyond it come the same pieces, coins and rocks.
        Harness.Send(resumed.checkpoint, "OnTriggerEnter2D", CarCollider);
        Engine.Run(2f);
        game.inGameUI.checkpointUI.EndCheckPoint();
        Engine.Step();
        Harness.Send(resumed.checkpoint, "OnTriggerExit2D", CarCollider);
        DriveTo(ahead, again);
        Assert.Equal(built, again);

        // The finish clears the saved checkpoint: the next race starts at the start line.
        DriveTo(GameValues.TRACK_SIZE + 300f, again, () => game.finished);
        Assert.True(game.finished);
        Assert.Null(UserData.SavedCheckpoint);
        SceneManager.LoadScene(k.Scenes.GAME);
        Engine.Run(1f);
        Assert.IsType<EntryTrack>(Game.singleton.trackGen.activeGeneratedTracks[0]);
        Assert.Equal(0f, Game.singleton.time);
        Assert.Equal(Game.singleton.trackGen.playerStartTransform.position.x, Game.singleton.playerCar.position.x, 1);
        Assert.Empty(Harness.Errors());
    }

    /// <summary>Adds the pieces not yet listed: their kind, where they start and end, and their coins and rocks.</summary>
    static void Record(List<string> pieces)
    {
        foreach (var t in Game.singleton.trackGen.activeGeneratedTracks)
        {
            var piece = t.GetType().Name + " " + t.startPathPoint.position + " " + t.endPoint.position + string.Join("", t.GetComponentsInChildren<Collectable>()
                .Select(c => " coin" + c.transform.position).Concat(t.GetComponentsInChildren<Obstacle>().Select(o => " rock" + o.transform.position)));
            if (!pieces.Contains(piece)) pieces.Add(piece);
        }
    }

    /// <summary>Carries the car along the ground to x, as the physics engine would move it, keeping the pieces built.</summary>
    static void DriveTo(float x, List<string> pieces, Func<bool> until = null)
    {
        Record(pieces);
        Harness.DriveTo(x, () => { Record(pieces); return until != null && until(); });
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
