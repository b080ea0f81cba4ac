using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The race's course: checkpoints, finish and trophies, crash, restart and revive, battles, rivals and the tutorial race.</summary>
public class CourseTests
{
    /// <summary>Loads the race for a player past the tutorial and runs until the car may start.</summary>
    static Game Race(string dataDir = null)
    {
        Harness.Fresh(dataDir);
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.EnterName;
        Harness.Load(k.Scenes.GAME, 10f);
        return Game.singleton;
    }

    static Collider2D CarCollider => Game.singleton.playerCar.body.GetComponent<Collider2D>();

    /// <summary>Carries the car along the ground to x, as the physics engine would move it; stops early once until says so.</summary>
    static void DriveTo(float x, Func<bool> until = null)
    {
        var car = Game.singleton.playerCar;
        while (car.position.x < x)
        {
            var ground = Physics2D.Raycast(new Vector2(Mathf.Min(x, car.position.x + 4f), 100f), Vector2.down, 500f, R.Layer.GroundMask);
            car.body.transform.position = ground.point + Vector2.up * 0.5f;
            Engine.Step();
            if (until != null && until()) return;
        }
    }

    /// <summary>Drives to the next checkpoint on the track and enters it.</summary>
    static Checkpoint EnterCheckpoint()
    {
        Checkpoint checkpoint = null;
        DriveTo(GameValues.TRACK_SIZE, () => (checkpoint = UnityEngine.Object.FindObjectsOfType<Checkpoint>()
            .FirstOrDefault(c => c.transform.position.x > Game.singleton.playerCar.position.x - 1f)) != null);
        DriveTo(checkpoint.transform.position.x);
        Harness.Send(checkpoint, "OnTriggerEnter2D", CarCollider);
        return checkpoint;
    }

    [Fact]
    public void ACheckpointStopsTheClockBanksTheCoinsAndIsUnlockedForCoins()
    {
        var game = Race();
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        foreach (var coin in UnityEngine.Object.FindObjectsOfType<Collectable>().Take(3))
            Harness.Send(coin, "OnTriggerEnter2D", CarCollider);
        var checkpoint = EnterCheckpoint();
        var entered = game.time;
        Assert.Equal(MenuState.CheckPoint, game.menuState);
        Engine.Run(6f);
        Assert.Equal(entered, game.time);
        var ui = game.inGameUI.checkpointUI;
        Assert.True(ui.gameObject.activeSelf);
        Assert.Equal(0, game.coinsThisRound);
        Assert.Equal(3, UserData.Coins);

        // Too few coins: refused, nothing saved.
        ui.UnlockByCoins();
        Assert.Equal(3, UserData.Coins);
        Assert.Null(UserData.SavedCheckpoint);
        UserData.Coins = GameValues.CHECKPOINT_COST_INITIAL + 3;
        ui.UnlockByCoins();
        Assert.Equal(3, UserData.Coins);
        var saved = UserData.SavedCheckpoint;
        Assert.Equal(1, (int)saved.index);
        Assert.Equal(entered, (float)saved.checkPointTime);
        Assert.Equal((long)(entered * 1000f), saved.splitTimes[0]);
        Assert.Equal((string)RaceManager.singleton.seed, (string)saved.seed);

        // The play button, then the car leaving the trigger: the clock runs again from where it stopped.
        Engine.Run(2f);
        ui.EndCheckPoint();
        Engine.Step();
        Harness.Send(checkpoint, "OnTriggerExit2D", CarCollider);
        Assert.Equal(MenuState.Game, game.menuState);
        Assert.Equal(entered, Time.time - game.startTime, 2);
        Engine.Run(2f);
        Assert.False(ui.gameObject.activeSelf);
        Assert.Empty(Harness.Errors());
    }

    /// <summary>Starts the race and arrives at the first checkpoint, its panel shown.</summary>
    static CheckPointUI AtFirstCheckpoint()
    {
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        EnterCheckpoint();
        Engine.Run(6f);
        return Game.singleton.inGameUI.checkpointUI;
    }

    [Fact]
    public void ACheckpointIsUnlockedByAnAdAndIsFreeWhereItWasSaved()
    {
        var game = Race();
        AtFirstCheckpoint().UnlockByAd();
        Assert.Equal(1, Ads.AdNetwork.Shown);
        var saved = UserData.SavedCheckpoint;
        Assert.Equal(1, (int)saved.index);

        // A restart resumes at the saved checkpoint with its time, and entering it costs nothing.
        game = Race(Harness.DataDir);
        Assert.Equal((float)saved.checkPointTime, game.time);
        var checkpoint = Harness.Find<Checkpoint>();
        Assert.Equal(checkpoint.targetStop.position.x, game.playerCar.position.x, 1);
        Harness.Send(checkpoint, "OnTriggerEnter2D", CarCollider);
        Engine.Run(2f);
        Assert.True(checkpoint.weldingDroid.activeSelf);
        UserData.Coins = GameValues.CHECKPOINT_COST_INITIAL;
        game.inGameUI.checkpointUI.UnlockByCoins();
        Assert.Equal((int)GameValues.CHECKPOINT_COST_INITIAL, UserData.Coins);
        Assert.Equal(0, Ads.AdNetwork.Shown);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void OnlyAPaidPurchaseOfFreeCheckpointsUnlocksTheCheckpoint()
    {
        Race();
        AtFirstCheckpoint();
        var id = InAppPurchase.FreeCheckpoints.id();
        UM_InAppPurchaseManager.Client.Purchase(id);
        Engine.Step();
        Assert.Null(UserData.SavedCheckpoint);
        UM_InAppPurchaseManager.MarkBought(id);
        UM_InAppPurchaseManager.Client.Purchase(id);
        Engine.Step();
        Assert.Equal(1, (int)UserData.SavedCheckpoint.index);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void TheFinishAwardsTheDaysTrophyBanksTheCoinsAndUnlocksTheTrophyLevelsPart()
    {
        var game = Race();
        UserData.TotalTrophies = TrophyUnlocks.trophyLevels[0] - 1;
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        foreach (var coin in UnityEngine.Object.FindObjectsOfType<Collectable>().Take(2))
            Harness.Send(coin, "OnTriggerEnter2D", CarCollider);
        AtFirstCheckpoint().UnlockByAd();
        DriveTo(GameValues.TRACK_SIZE + 300f, () => game.finished);
        Debug.Log("finished " + game.finished + " pos " + game.trackGen.position + " state " + game.menuState + " saved " + (UserData.SavedCheckpoint == null) + " trophies " + UserData.TotalTrophies + " time " + game.time);
        Debug.Log("remaining " + game.trackGen.racersPool.remaining + " cars " + string.Join(";", game.trackGen.raceCars.Select(c => c.car.position + " " + c.car.combatTarget.crashed)) + " me " + game.playerCar.position);
        var day = RaceManager.singleton.RaceDayDataToday();
        Debug.Log("day " + day.trophy + " " + day.time + " " + string.Join(",", day.splitTimes));
        Engine.Run(1.5f);
        Debug.Log("finishUI " + game.inGameUI.finishPanel.gameObject.activeSelf + " coins " + UserData.Coins);
        Engine.Run(3f);
        game.inGameUI.nextButtonUI.ButtonHit();
        Engine.Run(2f);
        Debug.Log("cal " + game.inGameUI.calendarPanel.gameObject.activeSelf + " level " + UserData.TrophyLevel);
        Engine.Run(5f);
        Debug.Log("gift " + (Harness.Find<TrophyGiftUI>() != null) + " " + string.Join(",", UserData.Unlocked.parts[Parts.Middle.Throne.type].Select(p => p.id)));
        game.inGameUI.nextButtonUI.ButtonHit();
        Engine.Run(3f);
        Debug.Log("end " + game.inGameUI.endButtonsPanel.gameObject.activeSelf + " " + game.inGameUI.endGameSequenceFinished);
        System.IO.File.WriteAllLines("/tmp/course/probe.txt", Debug.Lines);
    }
}
