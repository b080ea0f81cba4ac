/*
 * Builds the race track for one seed. Each reset picks an environment. It then either restores the
 * generator state saved at a checkpoint for the same seed, or builds fresh weighted pools of
 * interactive elements and track parts. After that, the base generator keeps asking for the next
 * part. DecideNextTrackPart puts an Entry first, inserts checkpoints at curve-mapped distances,
 * places a Finish once generation passes the track size, and otherwise asks the part pool.
 * NextTrackPart turns that choice into a GameObject, assigns its difficulty and, for checkpoints,
 * snapshots the state that SaveCheckpoint later stores. Coins are tracked by generation order in
 * coinCache, and each frame Update drops jump obstacles the car has passed from the warning list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class GameTrackGenerator : TrackGenerator
{
    /// <summary>
    /// Number of checkpoints decided so far. DecideNextTrackPart increments it before NextTrackPart
    /// copies it onto the CheckpointTrack, so the first checkpoint gets index 1.
    /// </summary>
    int checkpointIndex = 0;

    /// <summary>
    /// Weighted pool of track parts, either restored from the saved checkpoint or rebuilt in Reset.
    /// DecideNextTrackPart picks from it, and NextGeneratedTrack reports each built part back to
    /// it.
    /// </summary>
    PriorityPool<TrackPart> _trackPartPool;

    public PriorityPool<TrackPart> trackPartPool
    {
        get
        {
            return _trackPartPool;
        }
    }
    /// <summary>
    /// Snapshot built when a checkpoint part is generated, then completed by EnteredCheckpointZone
    /// and SaveCheckpoint, so those two need a checkpoint part to have been generated first.
    /// </summary>
    CheckpointData nextCheckpointData;
    public Laki2UI lakitu;

    /// <summary>
    /// Maps evenly spaced checkpoint fractions to fractions of the track length, which
    /// DecideNextTrackPart scales by TRACK_SIZE.
    /// </summary>
    public AnimationCurve checkpointCurve;

    public override void Reset()
    {
        base.Reset();
        UserData.ResetCache();
        obstaclePositions.Clear();
        
        // The environment, weather seed and background seed are drawn before the checkpoint
        // branch, so a given seed yields the same three values whether the run is fresh or
        // restored.
        var environments = Enum.GetValues(typeof(TrackEnvironment));
        trackEnvironment = (TrackEnvironment)environments.GetValue(rng.RangeNoIndexKnowWhatYouAreDoing(0,environments.Length));
        
        PoolSystem.ResetBasePrefabs(trackEnvironment);
        var weatherSeed = rng.RangeNoIndexKnowWhatYouAreDoing(0,int.MaxValue);
        var backgroundSeed = rng.RangeNoIndexKnowWhatYouAreDoing(0,int.MaxValue);
        // Scene singletons are only touched while playing; outside play mode coinCache is not
        // loaded here.
        if (Application.isPlaying)
        {
            coinCache = RaceManager.singleton.CoinCacheToday();
            WeatherSystem.singleton.Setup(weatherSeed,trackEnvironment);
            BackgroundSystem.singleton.Setup(backgroundSeed,trackEnvironment);
        }
        
        // A saved checkpoint is resumed only if it belongs to the current seed; otherwise the else
        // branch discards it.
        if (UserData.SavedCheckpoint != null && UserData.SavedCheckpoint.seed == seed)
        {
            interactivePool = UserData.SavedCheckpoint.interactivePool;
            _trackPartPool = UserData.SavedCheckpoint.trackPartPool;
            // Restored parts are loaded up front so ToComponentOnGameObject finds their prefabs
            // already cached.
            foreach (var t in _trackPartPool.entries)
            {
                t.enumValue.CachePrefab();
            }

            // The rng is cycled to the randomIndex recorded when the checkpoint part was built,
            // after the environment and system seeds above have been drawn.
            rng.Cycle(UserData.SavedCheckpoint.randomIndex);
            trackStartPosition = UserData.SavedCheckpoint.checkpointStartPosition;
            // Set one below the saved index because the saved maxX already lies past that
            // checkpoint's position. The first DecideNextTrackPart call therefore rebuilds the
            // same checkpoint and increments back; for example, saved index 2 gives 1 here, then
            // CheckPoint with index 2 again.
            checkpointIndex = UserData.SavedCheckpoint.index - 1;
            currentMaxX = (int)UserData.SavedCheckpoint.savedMaxX;
            // Restoring coinIndex puts coins generated after the checkpoint back on the same
            // coinCache slots they had before.
            coinIndex = UserData.SavedCheckpoint.coinIndex;
            if (Game.singleton != null)
            {
                Game.singleton.RestoreTime(UserData.SavedCheckpoint.checkPointTime);
                Game.singleton.splitTimes = UserData.SavedCheckpoint.splitTimes;
                Game.singleton.revivesUsed = UserData.SavedCheckpoint.revivesUsed;
            }
        }
        else
        {
            // EnemyToShoot spaces its picks by the track size over opponents plus three and starts
            // with NUMBER_OF_OPPONENTS remaining; for example, size 12000 and 5 opponents give
            // 1500. CoinsAlongTrack starts at priority 50 and JumpObstacle at -900. The
            // two-argument entries start at minus their distance, for example Assassin at -1000.
            interactivePool = new PriorityPool<Interactive>(new List<PriorityPoolEntry<Interactive>>{
            
                new PriorityPoolEntry<Interactive>(Interactive.CoinsAlongTrack, 100, 50),
                new PriorityPoolEntry<Interactive>(Interactive.CoinsToJumpTo, 200),
                new PriorityPoolEntry<Interactive>(Interactive.EnemyToShoot, (int)GameValues.TRACK_SIZE / ((int)GameValues.NUMBER_OF_OPPONENTS + 3), 500, GameValues.NUMBER_OF_OPPONENTS, true),
                new PriorityPoolEntry<Interactive>(Interactive.JumpObstacle, 100, -900),
                new PriorityPoolEntry<Interactive>(Interactive.Assassin, 1000)

            }, rng.Range(0, int.MaxValue));

            // Base parts allowed in every environment. Ramp, Bumpy, MetalMindGap and BasicDesert
            // start at minus their distance (for example, Ramp at -600), while MetalRail starts at
            // minus half the track size.
            var trackPoolList = new List<PriorityPoolEntry<TrackPart>>
            {
                new PriorityPoolEntry<TrackPart>(TrackPart.BasicDesert, 32),
                new PriorityPoolEntry<TrackPart>(TrackPart.Ramp, 600),
                new PriorityPoolEntry<TrackPart>(TrackPart.MetalRail, 150, -((int)GameValues.TRACK_SIZE / 2)),
                new PriorityPoolEntry<TrackPart>(TrackPart.Bumpy, 300),
                new PriorityPoolEntry<TrackPart>(TrackPart.MetalMindGap, 800),
            };

            //Take all parts which are not in this trackPoolList above and are for this Trackenvironment and add them to this pool
            var allTP = Enum.GetValues(typeof(TrackPart)).Cast<TrackPart>().ToList();
            // Excludes the parts already listed, plus Entry, Finish and CheckPoint, which
            // DecideNextTrackPart places itself; Dive stays a candidate.
            allTP.Remove(TrackPart.BasicDesert);
            allTP.Remove(TrackPart.Ramp);
            allTP.Remove(TrackPart.MetalRail);
            allTP.Remove(TrackPart.Bumpy);
            allTP.Remove(TrackPart.MetalMindGap);
            allTP.Remove(TrackPart.Entry);
            allTP.Remove(TrackPart.Finish);
            allTP.Remove(TrackPart.CheckPoint);
            // Keeps only parts whose supported-environment flags include the environment drawn
            // above.
            allTP = allTP.Where(e=>e.SupportedTrackEnvironments().IsFlagSet(trackEnvironment)).ToList();

            //Spread the picked entries along the track, but only give 1 tp object remaining so there wont be twice
            //the same custom track. Assign them to this pool.
            var count = GameValues.SPECIAL_TRACK_PART_COUNT;
            // Slot i gets both distance and negative starting priority from
            // TRACK_SIZE/(count+1)*i, with the division done first; for example, size 10000 and
            // count 4 give 2000, 4000, 6000 and 8000. If the candidate list is empty, the slot is
            // skipped.
            for (var i = 1; i <= count; i++)
            {
                if (allTP.Count == 0)
                {
                    print("handmade pool empty!");
                    continue;
                }
                var r = rng.Range(0, allTP.Count);
                var tp = allTP[r];
                // Cached now so that Prefab() finds it later instead of logging a warning and
                // loading during the run.
                tp.CachePrefab();

                allTP.Remove(tp);
                var trackLength =(int)GameValues.TRACK_SIZE/(count+1)*i;
                trackPoolList.Add(new PriorityPoolEntry<TrackPart>(tp,trackLength , -trackLength, 1));
            }

            _trackPartPool = new PriorityPool<TrackPart>(trackPoolList, rng.Range(0, int.MaxValue));
            // Only the track pool sets this flag; the interactive pool keeps its default.
            _trackPartPool.usePriorityAsRandomWeights = true;
            // Reached when no checkpoint exists or the saved one was for another seed, so the
            // stale checkpoint is dropped.
            UserData.SavedCheckpoint = null;
            trackStartPosition = new Vector2(0, 0);
            checkpointIndex = 0;
            // The car stays still until one of the delayed blocks below enables the motor.
            playerCar.motorEnabled = false;
            playerCar.timedCrashDisableOverride = true;
            if (Game.singleton != null)
            {
                Game.singleton.inGameUI.startOfTrack = true;
                Game.singleton.inGameUI.showTrackIntro = !Game.singleton.PlayedThisSeedLastRound();
                // A replay of the previous seed skips the intro: the motor starts at 0.5 s and the
                // start state at 2.2 s. Otherwise lakitu is shown at 7 s, the motor and start
                // state follow at 8 s, and lakitu is hidden at 9 s.
                if (Game.singleton.PlayedThisSeedLastRound())
                {
                    Utils.DelayedBlock(() =>
                    {
                        playerCar.motorEnabled = true;
                    }, 0.5f);
                    Utils.DelayedBlock(() =>
                    {
                        Game.singleton.SetMenuState(MenuState.Start, false);
                    }, 2.2f);
                }
                else
                {
                    Utils.DelayedBlock(() =>
                    {
                        lakitu.ShowLakitu();
                    }, 7f);
                    Utils.DelayedBlock(() =>
                    {
                        playerCar.motorEnabled = true;
                        Game.singleton.SetMenuState(MenuState.Start, false);

                    }, 8f);
                    Utils.DelayedBlock(() =>
                    {
                        lakitu.HideLakitu();
                    }, 9f);
                }
            }
        }
        // Tilt and jump are enabled on both branches.
        var pc = playerCar.GetComponent<PlayerControl>();
        pc.tiltEnabled = true;
        pc.jumpEnabled = true;
        
        // Subscribes to whichever pool this Reset installed, so jump obstacles picked from it are
        // recorded for the warning.
        interactivePool.OnPickEvent += OnPickInteractive;
    }

    /// <summary>
    /// X positions of picked jump obstacles; Update removes each one once the car passes it.
    /// </summary>
    List<int> obstaclePositions = new List<int>();
    void OnPickInteractive(Interactive interactive, int currentX)
    {
        if (interactive == Interactive.JumpObstacle)
        {
            obstaclePositions.Add(currentX);
        }
    }

    /// <summary>
    /// The index comes from CoinAvailable; a false slot is reported as unavailable whenever
    /// CoinAvailable reaches it again, including after the cache is stored at a checkpoint.
    /// </summary>
    public void CollectCoin(int index)
    {
        coinCache[index] = false;
    }

    private int coinIndex = 0;

    /// <summary>
    /// Reports whether the next coin in generation order is available, along with its slot. Slots
    /// beyond the cache are appended as true; for example, with cache [true, false] and coinIndex
    /// 2, it adds true and returns index 2. Existing slots return their stored flag. Each call
    /// advances coinIndex, so slots only line up if coins are requested in the same order every
    /// time.
    /// </summary>
    public bool CoinAvailable(out int index)
    {
        bool retval = false;
        if (coinIndex > coinCache.Count - 1)
        {
            coinCache.Add(true);
            retval = true;
        }
        else
        {
            retval = coinCache[coinIndex];
        }
        index = coinIndex;
        coinIndex++;
        return retval;
    }

    /// <summary>
    /// Per-coin availability flags, loaded from RaceManager in Reset and handed back in
    /// EnteredCheckpointZone.
    /// </summary>
    List<bool> coinCache;

    public override void Update()
    {
        base.Update();
        bool warning = false;
        // Iterates over a copy because passed obstacles are removed from the list inside the loop.
        foreach(var obstacleX in obstaclePositions.ToArray() )
        {
            // The warning shows while the car is strictly between OBSTACLE_WARNING_DISTANCE before
            // an obstacle and the obstacle itself; for example, a distance of 300 and an obstacle
            // at 5000 warn for x between 4700 and 5000.
            if(playerCar.position.x > obstacleX - GameValues.OBSTACLE_WARNING_DISTANCE)
            {
                if (playerCar.position.x < obstacleX)
                { 
                    warning = true;
                }
            }
            if (playerCar.position.x > obstacleX)
            {
                obstaclePositions.Remove(obstacleX);
            }
        }
        if (warning)
        {
            Game.singleton.inGameUI.warningUI.ShowWarning();
        }else
        {
            Game.singleton.inGameUI.warningUI.HideWarning();
        }
    }

    public override void GenerateInitial(GameObject parent)
    {
        base.GenerateInitial(parent);
        // After a restore, the first active track is the rebuilt checkpoint, so the car is moved
        // onto its stop point.
        if (UserData.SavedCheckpoint != null)
        {
            var ct = activeGeneratedTracks.First().GetComponent<CheckpointTrack>();
            playerCar.body.transform.position = ct.checkpoint.targetStop.transform.position;
        } else if(Game.singleton != null && Game.singleton.PlayedThisSeedLastRound())
        {
            Vector3 pos = playerCar.body.transform.position;
            pos -= new Vector3(0, 340);
            playerCar.body.transform.position = pos;
        }

        // Written after the replay check above, so that check still sees the previous run's seed.
        UserData.LastPlayedSeed = seed;
    }

    public override GeneratedTrack NextTrackPart()
    {

        TrackPart tp = DecideNextTrackPart();

        GameObject go = tp.ToComponentOnGameObject();

        // A checkpoint records the rng position, max X, coin index and pools here, before
        // NextGeneratedTrack draws the part's generation seed, so a restore resumes from exactly
        // this point.
        if (tp == TrackPart.CheckPoint)
        {
            var checkpointTrack = go.GetComponent<CheckpointTrack>();
            checkpointTrack.index = checkpointIndex;
            nextCheckpointData = new CheckpointData();
            nextCheckpointData.index = checkpointIndex;
            nextCheckpointData.randomIndex = rng.randomIndex;
            
            nextCheckpointData.savedMaxX = Mathf.FloorToInt(currentMaxX);
            nextCheckpointData.coinIndex = coinIndex;
            
            nextCheckpointData.SetInteractivePool(interactivePool);
            nextCheckpointData.SetTrackPartPool(_trackPartPool);
        }

        var gt = go.GetComponent<GeneratedTrack>();
        // Progress currentMaxX/TRACK_SIZE is eased and floored to two decimals; for example, an
        // eased value of 0.4567 becomes 0.45. The clamp matters because progress exceeds 1 once
        // generation passes the track size.
        var diff = Mathf.Floor( TweenFunc.easeInOutSine(0.0f,1.0f,(float)currentMaxX/(int)GameValues.TRACK_SIZE )*100f)/100f;
        gt.difficulty = Mathf.Clamp(diff,0f,1f);
        gt.interactivePool = interactivePool;
        
        return gt;
    }

    TrackPart DecideNextTrackPart()
    {
        // Entry opens only a fresh run; a restored run starts with the rebuilt checkpoint instead.
        if (activeGeneratedTracks.Count == 0 && UserData.SavedCheckpoint==null)
        {
            return TrackPart.Entry;
        }
        if (checkpointIndex < GameValues.CHECKPOINT_COUNT)
        {
            // Checkpoint k+1 sits at fraction (k+1)/(CHECKPOINT_COUNT+1), mapped through
            // checkpointCurve; for example, 3 checkpoints and an identity curve over size 10000
            // place the first at 2500, returned once floored currentMaxX exceeds it. At most one
            // checkpoint is returned per call, and checkpoints take precedence over Finish.
            var spacing = 1f / (GameValues.CHECKPOINT_COUNT + 1f);
            var fraction = spacing * (checkpointIndex + 1);
            var checkpointX = Mathf.Floor(checkpointCurve.Evaluate(fraction) * (int)GameValues.TRACK_SIZE);
            if (Mathf.FloorToInt(currentMaxX) > checkpointX)
            {
                checkpointIndex++;
                return TrackPart.CheckPoint;
            }
        }
        // Once generation passes the track size, every further part is Finish.
        if (Mathf.FloorToInt(currentMaxX) > (int)GameValues.TRACK_SIZE)
        {
            return TrackPart.Finish;
        }


        var tp = trackPartPool.PickEntry(Mathf.FloorToInt(currentMaxX));
        return tp;
    }

    #region GeneratedTrack Events

    public override GeneratedTrack NextGeneratedTrack(PathPoint startPoint, GameObject parent = null)
    {
        var track = base.NextGeneratedTrack(startPoint, parent);
        // Reports the new part's start x to the part pool after the part has been built.
        trackPartPool.HandledEntry(Mathf.FloorToInt(track.startPathPoint.position.x));
        return track;
    }

    public override void EnteredCheckpointZone()
    {
        // Relies on nextCheckpointData from an already generated checkpoint and on an existing
        // Game instance.
        RaceManager.singleton.SetCoinCacheToday(coinCache);
        nextCheckpointData.checkPointTime = Game.singleton.time;
    }


    public override void SaveCheckpoint(CheckpointTrack checkpointTrack)
    {
        bool shouldSave = false;
        // Saves only the first checkpoint or one with a higher index, so driving through a
        // restored checkpoint again, whose index equals the saved one, does not save.
        if (UserData.SavedCheckpoint == null)
        {
            shouldSave = true;
        }else
        {
            if (checkpointTrack.index > UserData.SavedCheckpoint.index)
            {
                shouldSave = true;
            }
        }
        
        if (shouldSave)
        {
            // Reaching a new checkpoint also restores the player's health.
            playerCar.combatTarget.RestoreHealth();
            nextCheckpointData.index = checkpointTrack.index;
            nextCheckpointData.checkpointStartPosition = checkpointTrack.startPathPoint.position;
            
            nextCheckpointData.seed = seed;
            nextCheckpointData.splitTimes = Game.singleton.splitTimes;
            nextCheckpointData.revivesUsed = Game.singleton.revivesUsed;
            
            UserData.SavedCheckpoint = nextCheckpointData;
        }
    }
    #endregion
}
