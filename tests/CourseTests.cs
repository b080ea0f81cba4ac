using System;
using System.Linq;
using Firebase.Database;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>The race's course: checkpoints, finish and trophies, crash, restart and revive, battles, rivals and the tutorial race.</summary>
public class CourseTests
{
    /// <summary>Loads the race for a player past the tutorial and runs until the car may start.</summary>
    static Game Race(string dataDir = null, int day = 0)
    {
        Harness.Fresh(dataDir);
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.EnterName;
        if (day > 0) RaceManager.singleton.SetDate(0, day);
        Harness.Load(k.Scenes.GAME, 10f);
        return Game.singleton;
    }

    /// <summary>The next checkpoint on the track (the car at its stop counts as before it).</summary>
    static Checkpoint NextCheckpoint() => UnityEngine.Object.FindObjectsOfType<Checkpoint>()
        .Where(c => c.transform.position.x > Game.singleton.playerCar.position.x - 1f).OrderBy(c => c.transform.position.x).FirstOrDefault();

    /// <summary>Drives to the next checkpoint on the track and enters it.</summary>
    static Checkpoint EnterCheckpoint()
    {
        Checkpoint checkpoint = null;
        DriveTo(GameValues.TRACK_SIZE, () => (checkpoint = NextCheckpoint()) != null);
        DriveTo(checkpoint.transform.position.x);
        Harness.Send(checkpoint, "OnTriggerEnter2D", CarCollider);
        return checkpoint;
    }

    [Fact]
    public void ACheckpointStopsTheClockBanksTheCoinsAndIsUnlockedForCoins()
    {
        // The player's drive: over the start line and through the coins into the first checkpoint,
        // where the game steers the car to its stop.
        var game = Race();
        Drive.To(GameValues.TRACK_SIZE);
        for (int i = 0; i < 3000 && game.menuState != MenuState.CheckPoint; i++) Engine.Step();
        var checkpoint = NextCheckpoint();
        var entered = game.time;
        var coins = game.coinsThisRound;
        Assert.True(coins > 0);
        Engine.Run(6f);
        Assert.Equal(checkpoint.targetStop.position.x, game.playerCar.position.x, 0);
        Assert.Equal(entered, game.time);
        var ui = game.inGameUI.checkpointUI;
        Assert.True(ui.gameObject.activeSelf);
        Assert.Equal(0, game.coinsThisRound);
        Assert.Equal(coins, UserData.Coins);

        // Too few coins: refused, nothing saved.
        UserData.Coins = 3;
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

        // The play button, then the car driving out of the trigger: the clock runs again from where it stopped.
        Engine.Run(2f);
        ui.EndCheckPoint();
        Drive.To(GameValues.TRACK_SIZE);
        for (int i = 0; i < 600 && game.menuState != MenuState.Game; i++) Engine.Step();
        Assert.Equal(entered, Time.time - game.startTime, 1);
        Engine.Run(2f);
        Assert.False(ui.gameObject.activeSelf);
        Assert.Empty(Harness.Errors());
    }

    /// <summary>Starts the race and arrives at the first checkpoint, its panel shown.</summary>
    static Checkpoint AtFirstCheckpoint()
    {
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        var checkpoint = EnterCheckpoint();
        Engine.Run(6f);
        return checkpoint;
    }

    [Fact]
    public void ACheckpointIsUnlockedByAnAdAndIsFreeWhereItWasSaved()
    {
        var game = Race();
        AtFirstCheckpoint();
        game.inGameUI.checkpointUI.UnlockByAd();
        Assert.Equal(1, Ads.AdNetwork.Shown);
        var saved = UserData.SavedCheckpoint;
        Assert.Equal(1, (int)saved.index);

        // A restart resumes at the saved checkpoint with its time, and entering it costs nothing.
        game = Race(Harness.DataDir);
        Assert.Equal((float)saved.checkPointTime, game.time);
        var checkpoint = NextCheckpoint();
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
        // Rivals that never came onto the track count as ahead, so the day decides the place: the
        // first day of this month that ends in the top two.
        Game game = null;
        for (int day = 1; game == null || game.trackGen.position > 2; day++)
        {
            game = Race(day: day);
            UserData.TotalTrophies = TrophyUnlocks.trophyLevels[0] - 1;
            FBProxy.singleton.PresentLogin(ok => { });
            Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
            foreach (var coin in UnityEngine.Object.FindObjectsOfType<Collectable>().Take(2))
                Harness.Send(coin, "OnTriggerEnter2D", CarCollider);
            DriveTo(GameValues.TRACK_SIZE + 300f, () => game.finished);
        }
        Assert.Equal(MenuState.Finish, game.menuState);
        var trophy = RaceManager.singleton.TrophyForPosition(game.trackGen.position);
        var today = RaceManager.singleton.RaceDayDataToday();
        Assert.Equal(trophy, today.trophy);
        Assert.Equal((long)(game.time * 1000f), today.time);
        Assert.Equal(TrophyUnlocks.trophyLevels[0], UserData.TotalTrophies);
        string posted = null;
        FirebaseDatabase.DefaultInstance.RootReference.Child("races/" + RaceManager.singleton.seed).GetValueAsync()
            .ContinueWith(t => posted = t.Result.GetRawJsonValue());
        Assert.Equal(today.time, (long)JObject.Parse(posted).Properties().Single().Value["time"]);

        // The end sequence: the result and the banked coins, then the calendar with the day's trophy
        // and the first trophy level's part.
        var ui = game.inGameUI;
        Engine.Run(1.5f);
        Assert.True(ui.finishPanel.gameObject.activeSelf);
        Assert.Equal(2, UserData.Coins);
        Engine.Run(3f);
        ui.nextButtonUI.ButtonHit();
        Engine.Run(2f);
        Assert.True(ui.calendarPanel.gameObject.activeSelf);
        var cell = UnityEngine.Object.FindObjectsOfType<CalendarDay>().Single(d => d.dayNumber.text == RaceManager.singleton.Today().ToString());
        Assert.Same(ResourceSystem.singleton.trophyImages[(int)trophy], cell.graphic.sprite);
        Assert.Equal(1, UserData.TrophyLevel);
        Engine.Run(5f);
        Assert.NotNull(Harness.Find<TrophyGiftUI>());
        Assert.Contains(UserData.Unlocked.parts[PartType.Middle], p => p.id == TrophyUnlocks.RewardForLevel(1).id);
        ui.nextButtonUI.ButtonHit();
        Engine.Run(3f);
        Assert.True(ui.endGameSequenceFinished);

        // A second finish that day keeps the trophy count; a faster time replaces the day's time.
        var faster = game.time - 1f;
        game.PresentEndGameDialog(1, faster);
        Assert.Equal(TrophyUnlocks.trophyLevels[0], UserData.TotalTrophies);
        Assert.Equal((long)(faster * 1000f), RaceManager.singleton.RaceDayDataToday().time);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void PastTheLastMilestoneAGoodFinishAddsNoTrophyLevel()
    {
        var game = Race();
        var last = TrophyUnlocks.trophyLevels.Last();
        UserData.TotalTrophies = last + 1;
        UserData.TrophyLevel = TrophyUnlocks.trophyLevels.Count;
        game.inGameUI.calendarPanel.ShowCalendar(last, Trophy.Gold);
        Engine.Run(6f);
        Assert.Equal(TrophyUnlocks.trophyLevels.Count, UserData.TrophyLevel);
        Assert.Null(Harness.Find<TrophyGiftUI>());
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void AHitOnTheRoofThenAHeadOnHitCrashTheCarSlowTimeToAStopShowTheRepairStateAndRestartTheRace()
    {
        var game = Race();
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        DriveTo(200f);
        var car = game.playerCar;
        var ground = Physics2D.Raycast(car.position, Vector2.down, 10f, R.Layer.GroundMask);

        // Upside down on the ground: its normal points against the car's up; the hit takes 60 of 100.
        car.body.transform.rotation = Quaternion.Euler(0f, 0f, 170f);
        Hit(ground, ground.normal);
        Assert.Equal(40, (int)car.combatTarget.health);
        Assert.Equal(MenuState.Game, game.menuState);

        // Head-on: the normal points against the car's front; the second hit crashes it.
        car.body.transform.rotation = Quaternion.identity;
        Hit(ground, new Vector2(-1f, 0.2f));
        Assert.True(car.combatTarget.crashed);
        Assert.Equal(MenuState.Repair, game.menuState);
        Engine.Run(1.95f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(game, Game.singleton);
        Engine.Run(1f);
        Assert.NotSame(game, Game.singleton);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Ads.AdNetwork.Shown);
        Assert.Empty(Harness.Errors());
    }

    /// <summary>A collision of the player's car body with what the ray cast hit, as the engine reports it to CrashCheck.</summary>
    static void Hit(RaycastHit2D what, Vector2 normal)
    {
        var contact = new ContactPoint2D(what.point, normal.normalized);
        Harness.Send(Game.singleton.playerCar.body.GetComponent<CrashCheck>(), "OnCollisionEnter2D", new Collision2D(what.collider, CarCollider, new[] { contact }, Vector2.zero));
    }

    /// <summary>Crashes the player's car and waits out the slow-down and the choice that follows it.</summary>
    static void Crash()
    {
        Game.singleton.playerCar.combatTarget.Crash(DamageSource.Ground);
        Engine.Run(2.5f);
    }

    [Fact]
    public void PastTheMidpointToTheNextCheckpointACrashOffersAReviveWhileRevivesAreLeft()
    {
        var game = Race();
        var checkpoint = AtFirstCheckpoint();
        game.inGameUI.checkpointUI.UnlockByAd();
        var stop = checkpoint.targetStop.position.x;
        game.inGameUI.checkpointUI.EndCheckPoint();
        Harness.Send(checkpoint, "OnTriggerExit2D", CarCollider);
        var curve = game.gameTrackGen.checkpointCurve;
        var midpoint = (curve.Evaluate(1f / (GameValues.CHECKPOINT_COUNT + 1)) + curve.Evaluate(2f / (GameValues.CHECKPOINT_COUNT + 1))) / 2f * GameValues.TRACK_SIZE;

        // Before the midpoint the race restarts, at the saved checkpoint. The ad's unlock and the
        // crash, with the saved checkpoint and its cause, reach both analytics services.
        DriveTo(midpoint - 10f);
        Crash();
        string seed = game.trackGen.seed;
        AdsTests.AssertSent("checkpoint_unlock type=ad checkpoint=1 seed=" + seed, "checkpoint_unlock {type=ad,checkpoint=1,seed=" + seed + "}");
        Assert.EndsWith(" seed=" + seed + " checkpoint=1 source=Ground", Firebase.Analytics.FirebaseAnalytics.Events.Last(e => e.Name == "crash").ToString());
        Assert.EndsWith(",seed=" + seed + ",checkpoint=1,source=Ground}", UnityEngine.Analytics.Analytics.Events.Last(e => e.Name == "crash").ToString());
        Engine.Run(1f);
        Assert.NotSame(game, Game.singleton);
        game = Game.singleton;
        Assert.Equal(stop, game.playerCar.position.x, 1);

        // Past it a revive is offered; NoThanks restarts.
        DriveTo(midpoint + 10f);
        Crash();
        Assert.Same(game, Game.singleton);
        game.inGameUI.reviveUI.NoThanks();
        Engine.Run(1f);
        Assert.NotSame(game, Game.singleton);
        game = Game.singleton;

        // Watching the ad revives the car where it crashed, as often as revives are left.
        var revive = game.inGameUI.reviveUI;
        for (int used = 0; used < GameValues.NUMBER_OF_REVIVES_PER_DAY; used++)
        {
            DriveTo(midpoint + 10f + used * 50f);
            var crashedAt = game.playerCar.position.x;
            Crash();
            Assert.Same(game, Game.singleton);
            Assert.Equal(string.Format(Localisation.StringForKey(LocaleKey.RevivesLeft), GameValues.NUMBER_OF_REVIVES_PER_DAY - used), revive.revivesLeftLabel.text);
            revive.RevivePlayer();
            Engine.Run(2.5f);
            Assert.Equal(used + 1, (int)game.revivesUsed);
            Assert.Equal(MenuState.Game, game.menuState);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(game.playerCar.combatTarget.crashed);
            // The dropship hovers over the first ground fit to land on from the crash onwards, where it set the car down.
            var ship = (Vector2)game.dropship.transform.position;
            Assert.InRange(ship.x, crashedAt, crashedAt + 30f);
            Assert.Equal(Ground(ship.x).y + 5f, ship.y, 2);
            Assert.InRange(Vector2.Distance(game.playerCar.position + new Vector2(1f, 1.6f), ship), 0f, 0.1f);
        }
        Crash();
        Engine.Run(1f);
        Assert.NotSame(game, Game.singleton);
        Assert.Equal(1 + GameValues.NUMBER_OF_REVIVES_PER_DAY, Ads.AdNetwork.Shown);
        Assert.Empty(Harness.Errors());
    }

    /// <summary>A tap on the rival's crosshair; the fling pulls the car up to it until both fit the battle's view.</summary>
    static void Engage(CarControl rival)
    {
        var crosshair = UnityEngine.Object.FindObjectsOfType<Crosshair>().Single(c => c.objectFollow.followTarget == rival.combatTarget.transform);
        crosshair.button.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
        DriveTo(rival.position.x - 1.5f);
        Engine.Step();
    }

    /// <summary>A tap on the rival in battle, and the hit of the bullet it fires, as the engine would report it.</summary>
    static BulletControl Shoot(CarControl rival)
    {
        Engine.Run(0.1f);
        var aim = rival.combatTarget.transform.position;
        HedgehogTeam.EasyTouch.EasyTouch.Touch(Camera.main.WorldToScreenPoint(aim));
        Engine.Step();
        HedgehogTeam.EasyTouch.EasyTouch.Release();
        Engine.Step();
        var bullet = UnityEngine.Object.FindObjectsOfType<BulletControl>().Single();
        Harness.Send(bullet, "OnCollisionEnter2D", new Collision2D(rival.body.GetComponent<Collider2D>(), bullet.GetComponent<Collider2D>(), null, aim - bullet.transform.position));
        return bullet;
    }

    [Fact]
    public void ATapOnARivalsCrosshairEntersABattleInSlowMotionWhoseShotsKillTheRival()
    {
        var game = Race();
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        var battle = Game.battleSystem;
        ComputerControl rival = null;
        DriveTo(GameValues.TRACK_SIZE, () => (rival = game.trackGen.raceCars.FirstOrDefault(r => r.car.position.x - game.playerCar.position.x is > 4f and < 8f)) != null);
        Engine.Step();
        Engage(rival.car);
        Assert.True(battle.inBattle);
        Engine.Run(1f);
        Assert.Equal(0.1f, Time.timeScale, 3);

        // A tap on the rival fires at it; the bullet that hits takes its health.
        var bullet = Shoot(rival.car);
        Assert.InRange(Vector2.Angle(bullet.transform.right, rival.car.combatTarget.transform.position - bullet.transform.position), 0f, 5f);
        Assert.True(rival.car.combatTarget.crashed);
        Assert.Equal(1, battle.kills);

        // The kill ends the battle and time comes back; the crashed rival is released from the race.
        Engine.Step();
        Assert.False(battle.inBattle);
        Engine.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(rival, game.trackGen.raceCars);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void RivalsDriveNearThePlayerCountInThePositionAndAreReleasedWhenFarBehindOrCrashed()
    {
        var game = Race();
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        var gen = game.trackGen;
        Func<int> ahead = () => gen.racersPool.remaining + 1 + gen.raceCars.Count(r => r.car.position.x >= game.playerCar.position.x && !r.car.combatTarget.crashed);
        var rival = gen.raceCars.OrderBy(r => r.car.position.x).First();
        var car = rival.car;
        Engine.Step();
        // Out of sight ahead it waits with its physics off; the position counts it and the rivals still to come.
        Assert.True(car.physicsDisabled);
        Assert.Equal(ahead(), gen.position);

        // In sight it drives: easing off far ahead, full throttle close by.
        DriveTo(car.position.x - 10f);
        Engine.Run(0.5f);
        Assert.False(car.physicsDisabled);
        Assert.Equal(0.7f, car.throttleHold);
        DriveTo(car.position.x - 2f);
        Assert.Equal(1f, car.throttleHold);
        var position = gen.position;
        DriveTo(car.position.x + 1f);
        Assert.Equal(position - 1, gen.position);
        Assert.Equal(ahead(), gen.position);

        // Far behind and out of sight it goes back to the pool and leaves the race list.
        DriveTo(car.position.x + 60f, () => !rival.gameObject.activeSelf);
        Assert.False(rival.gameObject.activeSelf);
        Assert.DoesNotContain(rival, gen.raceCars);

        // A crashed rival counts as passed and is released at once.
        DriveTo(GameValues.TRACK_SIZE, () => gen.raceCars.Any(r => !r.car.physicsDisabled));
        rival = gen.raceCars.First(r => !r.car.physicsDisabled);
        position = gen.position;
        rival.car.combatTarget.Crash(DamageSource.Bullet);
        Engine.Step();
        Assert.Equal(position - 1, gen.position);
        Assert.False(rival.gameObject.activeSelf);
        Assert.DoesNotContain(rival, gen.raceCars);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void ARivalLandedFromAFlipItStartedLevelsItselfOnItsNextHop()
    {
        var game = Race();
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        ComputerControl rival = null;
        DriveTo(GameValues.TRACK_SIZE, () => (rival = game.trackGen.raceCars.FirstOrDefault(r => r.car.position.x - game.playerCar.position.x is > 4f and < 8f)) != null);
        rival.Setup(7, 1f);
        var body = rival.car.body;
        Func<float, float> hop = height =>
        {
            body.transform.position = Ground(body.position.x) + Vector2.up * height;
            body.velocity = new Vector2(20f, 0f);
            Engine.Step();
            Engine.Step();
            return rival.car.tiltInput;
        };
        // High over the ground it starts a flip, tilting fully; it lands before turning over.
        Assert.Equal(-1f, hop(15f));
        hop(0.5f);
        Assert.True(rival.car.isGrounded);
        // A low hop tries no flip: it levels itself to the ground.
        Assert.InRange(hop(3f), -0.9f, 0.9f);
        Assert.Empty(Harness.Errors());
    }

    const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;

    /// <summary>The tutorial's lesson, kept in a static field across scene loads.</summary>
    static TutorialStep Lesson => (TutorialStep)typeof(TutorialTrackGenerator).GetField("_tutorialStep", Static).GetValue(null);

    /// <summary>Taps through the announcer's dialog, once it shows, until it is dismissed.</summary>
    static void Talk()
    {
        var game = Game.singleton;
        for (int i = 0; i < 1000 && game.menuState != MenuState.Dialog; i++) Engine.Step();
        while (game.menuState == MenuState.Dialog)
        {
            game.inGameUI.dialog.Tap();
            Engine.Step();
        }
    }

    /// <summary>
    /// A flight as the physics engine would carry the car: up off the ground, forward by dx while turning
    /// backwards through the given whole turns, then down on the ground.
    /// </summary>
    static void Fly(float dx, int turns = 0)
    {
        var body = Game.singleton.playerCar.body.transform;
        float x0 = body.position.x;
        int frames = 30 + turns * 30;
        for (int i = 1; i <= frames; i++)
        {
            body.position = Ground(x0 + dx * i / frames) + Vector2.up * 4f;
            body.rotation = Quaternion.Euler(0f, 0f, 360f * turns * i / frames);
            Engine.Step();
        }
        body.rotation = Quaternion.identity;
        body.position = Ground(x0 + dx) + Vector2.up * 0.5f;
        Engine.Step();
        Engine.Step();
    }

    /// <summary>Drives on until a track piece of type T is on the track.</summary>
    static T Piece<T>() where T : GeneratedTrack
    {
        T piece = null;
        DriveTo(GameValues.TUTORIAL_TRACK_SIZE, () => (piece = Harness.Find<T>()) != null);
        return piece;
    }

    [Fact]
    public void ATutorialRampFromARaisedStartEndsAtTheHeightItStartsAt()
    {
        Harness.Fresh();
        Harness.Load(k.Scenes.GAME, 0.5f);
        var ramp = new GameObject("Ramp").AddComponent<TutorialFlipTrack>();
        ramp.Generate(1, new PathPoint(new Vector2(1000f, 12f)), TrackEnvironment.Desert);
        Assert.Equal(12f, ramp.endPoint.position.y);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void TheTutorialRaceTeachesItsLessonsInOrderAndResumesAtItsCheckpoint()
    {
        // A new player's first start.
        Harness.Fresh();
        Harness.Load(k.Scenes.GAME, 0.5f);
        var game = Game.singleton;
        var ui = game.inGameUI;

        // Jump: a tap takes off, the landing ends the lesson.
        Talk();
        Assert.Equal(TutorialStep.Jump, Lesson);
        Harness.Tap();
        Engine.Run(0.15f);
        Fly(10f);
        Assert.Equal(TutorialStep.JumpComplete, Lesson);
        Talk();

        // The rock: time slows before it, the jump restores it, a landing past it ends the lesson.
        var obstacles = Piece<TutorialObstacleTrack>();
        var rock = obstacles.obstacle.transform.position.x;
        // The piece's straight is the run-up before the rock.
        Assert.True(rock > obstacles.startPathPoint.position.x + 60f);
        DriveTo(rock - 8f);
        Assert.Equal(0.2f, Time.timeScale);
        Harness.Tap();
        Engine.Run(0.15f);
        Assert.Equal(1f, Time.timeScale);
        Fly(rock + 6f - game.playerCar.position.x);
        Assert.Equal(TutorialStep.JumpObstacleComplete, Lesson);
        Talk();

        // Flips: each landing after a flip counts one; the third shows the ramp's rock.
        var ramp = Piece<TutorialFlipTrack>();
        DriveTo(ramp.topPointPosX - 8f);
        for (int flips = 1; flips <= 3; flips++)
        {
            Fly(10f, 1);
            Assert.Equal(string.Format(Localisation.StringForKey(LocaleKey.TutorialFlipsCompleted), flips), ui.gameplayPanel.flipCountLabel.text);
        }
        Assert.Equal(TutorialStep.FlipComplete, Lesson);
        Assert.True(ramp.obstacle.activeSelf);
        Talk();

        // Combat: the combat piece's rival, killed in battle.
        var rival = Piece<TutorialCombatTrack>().enemyCar;
        DriveTo(rival.position.x - 6f);
        Engage(rival);
        Shoot(rival);
        Engine.Step();
        Assert.Equal(TutorialStep.CombatComplete, Lesson);
        Talk();

        // The checkpoint: arriving saves its time; the gift coins pay the unlock, which saves the step.
        var checkpoint = EnterCheckpoint();
        Assert.Equal(TutorialStep.CheckpointArrived, Lesson);
        var time = game.time;
        Assert.Equal(time, UserData.TutorialCheckpointTime);
        Talk();
        Engine.Run(4f);
        ui.checkpointUI.UnlockByCoins();
        Assert.Equal(UserData.MetaTutorialStep.Checkpoint, UserData.MetaTutorialStepProgress);
        var coins = UserData.Coins;
        Talk();
        ui.checkpointUI.EndCheckPoint();
        Assert.Equal(TutorialStep.Race, Lesson);

        // A crash restarts the race at the checkpoint, with its time; it opens for nothing.
        Crash();
        Engine.Run(1f);
        game = Game.singleton;
        ui = game.inGameUI;
        Assert.Equal(time, game.time);
        checkpoint = NextCheckpoint();
        Assert.Equal(checkpoint.targetStop.position.x, game.playerCar.position.x, 1);
        Harness.Send(checkpoint, "OnTriggerEnter2D", CarCollider);
        Engine.Run(5f);
        Assert.True(checkpoint.weldingDroid.activeSelf);
        Assert.Equal(coins, UserData.Coins);
        ui.checkpointUI.EndCheckPoint();
        Engine.Step();
        Harness.Send(checkpoint, "OnTriggerExit2D", CarCollider);

        // The rest of the race comes in the tutorial's order; the finish moves the player on to the ship.
        var pieces = game.trackGen.activeGeneratedTracks.ToList();
        DriveTo(GameValues.TUTORIAL_TRACK_SIZE, () =>
        {
            pieces.AddRange(game.trackGen.activeGeneratedTracks.Except(pieces));
            return game.finished;
        });
        Assert.Equal(new[] { typeof(CheckpointTrack), typeof(BasicGeneratedTrack), typeof(HandMadeGeneratedTrack), typeof(BasicGeneratedTrack), typeof(FinishTrack) },
            pieces.Take(5).Select(p => p.GetType()));
        Assert.Equal(UserData.MetaTutorialStep.Ship1, UserData.MetaTutorialStepProgress);
        Assert.Equal(1, UserData.TotalTrophies);
        Engine.Run(4f);
        ui.nextButtonUI.ButtonHit();
        Talk();
        Engine.Run(1f);
        Assert.True(ui.endGameSequenceFinished);
        Assert.Contains(ui.touchIcon.GetComponentsInChildren<UnityEngine.UI.Button>(), b => b.name == game.tutorialTrackGen.toShipButton.name + "(Clone)");
        ui.GoToShip();
        Engine.Run(1f);
        Assert.Equal(k.Scenes.PLAYER_SHIP, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Harness.Errors());
    }
}
