/*
 * Drives the race scene through Harness without real input. Race gives a fresh engine, or reuses
 * an earlier data folder, sets the tutorial step past the race tutorial, can move the race date to
 * a day of the current month, and loads the game scene. Tests then move the car with DriveTo,
 * which places it on the ground a few units each frame, send trigger messages with Send, and
 * inspect the track generator, HUD, pool, car and environment systems. DriveTo's until callback is
 * used to watch track pieces and obstacles as they are generated while the car advances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>The race (the Game scene): its start, today's track, the HUD, coins, pause, photo mode and the environment.</summary>
public class RaceTests
{
    /// <summary>Loads the race for a player past the tutorial, as saved data would hold it.</summary>
    static Game Race(float seconds = 0.5f, string dataDir = null, int day = 0)
    {
        // Passing the previous run's data folder keeps its saved data, which the coin test needs
        // to replay the same day.
        Harness.Fresh(dataDir);
        // Without this step a fresh player gets the tutorial track, as the first test shows.
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.EnterName;
        // Day 0 keeps the real today; any other day gives that day's seed, so two races on day 3
        // share a track.
        if (day > 0) RaceManager.singleton.SetDate(0, day);
        Harness.Load(k.Scenes.GAME, seconds);
        return Game.singleton;
    }


    /// <summary>
    /// Runs two frames after the key press so the game's handling of the key has finished before
    /// the test asserts.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step();
        Engine.Step();
    }

    [Fact]
    public void TheRaceStartsOnTheTutorialTrackForANewPlayerAndOnTodaysTrackLater()
    {
        Harness.Fresh();
        // A fresh player with no tutorial step set loads the tutorial generator, which has two
        // pieces active after sixty seconds.
        Harness.Load(k.Scenes.GAME, 60f);
        var game = Game.singleton;
        Assert.True(game.tutorial);
        Assert.Same(game.tutorialTrackGen, game.trackGen);
        Assert.False(game.gameTrackGen.gameObject.activeSelf);
        Assert.Equal(2, game.trackGen.activeGeneratedTracks.Count);
        Assert.Same(game.audioSystem.playlist[1], game.audioSystem.musicPlayer.clip);
        Assert.Empty(Harness.Errors());

        // Race starts a fresh engine again, this time past the tutorial, so the daily generator
        // replaces the tutorial one.
        game = Race(60f);
        Assert.False(game.tutorial);
        Assert.Same(game.gameTrackGen, game.trackGen);
        Assert.Equal(RaceManager.singleton.seed, game.trackGen.seed);
        Assert.IsType<EntryTrack>(game.trackGen.activeGeneratedTracks[0]);
        Assert.Equal(MenuState.Start, game.menuState);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void TodaysSeedIsTheUtcDateAndOneSeedBuildsOneTrack()
    {
        Harness.Fresh();
        // The seed is the UTC date written as year, month and day.
        Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), (string)RaceManager.singleton.seed);
        // SetDate(-1, 15) picks the 15th of last month; the seed becomes that date and the race no
        // longer counts as today's.
        RaceManager.singleton.SetDate(-1, 15);
        var day = DateTime.UtcNow.AddMonths(-1);
        Assert.Equal(new DateTime(day.Year, day.Month, 15).ToString("yyyy-MM-dd"), (string)RaceManager.singleton.seed);
        Assert.False(RaceManager.singleton.playingRealToday);

        // Captures what a seed decides up to x 600: the environment, each active piece's name and
        // end position, and every coin's position.
        Func<string> layout = () =>
        {
            DriveTo(600f);
            return Game.singleton.trackGen.trackEnvironment + " " + string.Join(" ", Game.singleton.trackGen.activeGeneratedTracks.Select(t => t.name + t.endPoint.position))
                + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Collectable>().Select(c => c.transform.position));
        };
        Race(day: 3);
        var first = layout();
        Race(day: 3);
        Assert.Equal(first, layout());
        Race(day: 4);
        // A different day must give a different layout.
        Assert.NotEqual(first, layout());
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void TheTrackIsBuiltPieceByPieceAsTheCarAdvances()
    {
        var game = Race();
        var generator = game.gameTrackGen;
        var pieces = generator.activeGeneratedTracks.ToList();
        Assert.IsType<EntryTrack>(pieces[0]);
        foreach (var piece in pieces)
        {
            // Each piece's ground is a filled, edged mesh with the collider that ray casts find.
            var path = piece.mainTrackPathSprite;
            // Each piece's ground mesh has two submeshes and a non-empty triangle list.
            Assert.Equal(2, path.GetComponent<MeshFilter>().sharedMesh.subMeshCount);
            Assert.NotEmpty(path.GetComponent<MeshFilter>().sharedMesh.triangles);
            // A ray cast down from high above the middle of the piece (its start x plus half its
            // width) must hit this piece's own edge collider rather than a neighbour's.
            var hit = Physics2D.Raycast(new Vector2(piece.startPathPoint.position.x + piece.width / 2f, 100f), Vector2.down, 500f, R.Layer.GroundMask);
            Assert.Same(path.GetComponent<EdgeCollider2D>(), hit.collider);
        }
        // Rivals stand on spawn spots of the ground.
        Assert.NotEmpty(generator.raceCars);
        foreach (var rival in generator.raceCars)
        {
            var ground = Physics2D.Raycast(new Vector2(rival.car.position.x, 100f), Vector2.down, 500f, R.Layer.GroundMask);
            // Each rival sits between 0.25 and 0.35 units from the ground point found under it.
            Assert.InRange(Vector2.Distance(ground.point, rival.car.position), 0.25f, 0.35f);
        }

        // Past the oldest piece, one piece is added and the oldest goes: its ground back to the pool.
        var oldest = pieces[0];
        var oldestGround = oldest.mainTrackPathSprite.gameObject;
        // Drives half the next piece's width plus one unit past the oldest piece's end, far enough
        // for the generator to drop that piece.
        DriveTo(oldest.endPoint.position.x + pieces[1].width / 2f + 1f);
        // A destroyed Unity object compares equal to null, so this shows the piece was destroyed
        // while its ground object stays in the pool, inactive and unparented.
        Assert.True(oldest == null);
        Assert.False(oldestGround.activeSelf);
        Assert.Null(oldestGround.transform.parent);
        Assert.Equal(2, generator.activeGeneratedTracks.Count);

        // Records each new piece's type, start x and, for checkpoints, its index (0 for all other
        // pieces).
        var seen = new List<(Type type, float start, int index)>();
        var placed = new List<Component>();
        // The callback returns false, so the drive goes on past TRACK_SIZE + 100 and only watches
        // for new pieces after each frame.
        DriveTo(GameValues.TRACK_SIZE + 100f, () =>
        {
            foreach (var t in generator.activeGeneratedTracks.Where(t => !pieces.Contains(t)).ToList())
            {
                pieces.Add(t);
                seen.Add((t.GetType(), t.startPathPoint.position.x, t is CheckpointTrack c ? c.index : 0));
                // Rocks and assassins are put on spawn spots of the ground.
                var things = t.GetComponentsInChildren<Obstacle>().Select(o => (Component)o.transform.parent)
                    .Concat(UnityEngine.Object.FindObjectsOfType<AssassinEnemy>().Where(a => !placed.Contains(a))).ToList();
                foreach (var thing in things)
                {
                    // A three-unit ray from 1.5 units above the thing must meet the ground, so the
                    // thing sits within 1.5 units of a surface.
                    Assert.NotNull(Physics2D.Raycast((Vector2)thing.transform.position + Vector2.up * 1.5f, Vector2.down, 3f, R.Layer.GroundMask).collider);
                }
                placed.AddRange(things);
            }
            return false;
        });
        Assert.Contains(placed, p => p is AssassinEnemy);
        // The Transform entries come from the obstacles' parents, so this checks that at least one
        // rock was placed.
        Assert.Contains(placed, p => p is Transform);
        // A checkpoint at each fraction of the curve, pool pieces between, the finish past TRACK_SIZE.
        var checkpoints = seen.Where(s => s.type == typeof(CheckpointTrack)).ToList();
        Assert.Equal((int)GameValues.CHECKPOINT_COUNT, checkpoints.Count);
        for (int i = 0; i < checkpoints.Count; i++)
        {
            Assert.Equal(i + 1, checkpoints[i].index);
            // Checkpoint i (counted from 1) starts past the curve value at i/(count + 1) times
            // TRACK_SIZE; with three checkpoints, for example, the first must start past
            // curve(0.25) times TRACK_SIZE.
            Assert.True(checkpoints[i].start > generator.checkpointCurve.Evaluate((i + 1f) / (checkpoints.Count + 1f)) * GameValues.TRACK_SIZE);
        }
        var finish = seen.FindIndex(s => s.type == typeof(FinishTrack));
        Assert.True(seen[finish].start > GameValues.TRACK_SIZE);
        var pooled = new[] { typeof(BasicGeneratedTrack), typeof(RampGeneratedTrack), typeof(MetalPath), typeof(BumpyDesert), typeof(MetalMindTheGap), typeof(DiveTrack), typeof(HandMadeGeneratedTrack) };
        // Every piece before the finish, checkpoints aside, comes from the pool types listed, and
        // at least one hand-made piece appears.
        Assert.All(seen.Take(finish).Where(s => s.type != typeof(CheckpointTrack)), s => Assert.Contains(s.type, pooled));
        Assert.Contains(seen, s => s.type == typeof(HandMadeGeneratedTrack));
        // Every piece generated from the finish onwards is a finish piece, and the race counts as
        // finished.
        Assert.All(seen.Skip(finish), s => Assert.Equal(typeof(FinishTrack), s.type));
        Assert.True(game.finished);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void APieceGeneratedAgainAfterItsReleaseTakesItsGroundFromThePoolAgain()
    {
        var game = Race();
        // A piece made by hand rather than by the generator, sharing the generator's pool;
        // generating it at x 5000 keeps it clear of the race's own track.
        var piece = new GameObject("Piece").AddComponent<BasicGeneratedTrack>();
        piece.interactivePool = game.trackGen.interactivePool;
        var start = new PathPoint(new Vector2(5000f, 0f));
        piece.Generate(1, start, game.trackGen.trackEnvironment);
        // Generating again after Release must take a ground from the pool again, active and with a
        // collider that a ray at x 5060 finds.
        piece.Release();
        piece.Generate(2, start, game.trackGen.trackEnvironment);
        var ground = piece.mainTrackPathSprite;
        Assert.True(ground.gameObject.activeInHierarchy);
        Assert.Same(ground.GetComponent<EdgeCollider2D>(), Physics2D.Raycast(new Vector2(5060f, 100f), Vector2.down, 500f, R.Layer.GroundMask).collider);
        piece.Release();
        // The second Release sends the ground back to the pool inactive.
        Assert.False(ground.gameObject.activeSelf);
        Assert.Empty(Harness.Errors());
    }

    /// <summary>A ground sprite with the components its prefab holds and the given textures.</summary>
    static PathSprite Ground(Texture edge, Texture fill)
    {
        // Built with a MeshFilter and a MeshRenderer, from which the tests read the rebuilt mesh
        // and its materials.
        var path = new GameObject("Ground", typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<PathSprite>();
        path.edgeTexture = edge;
        path.fillTexture = fill;
        return path;
    }

    [Fact]
    public void AGroundsBorderReachesTheEndOfEachBorderedRunAndARebuildFreesTheMeshItReplaces()
    {
        Harness.Fresh();
        // Its top, slope and left side are bordered; its bottom, heading left, is not.
        var path = Ground(new Texture2D(256, 128), null);
        // A top run to the right, a slope down, a bottom run back to the left and the closing left
        // side.
        path.points = new[] { new Vector2(0f, 0f), new Vector2(10f, 0f), new Vector2(15f, -5f), new Vector2(0f, -5f) }.Select(p => new PathPoint(p)).ToList();
        path.RebuildMesh();
        var mesh = path.GetComponent<MeshFilter>().sharedMesh;
        var v = mesh.vertices;
        var t = mesh.triangles;
        // Every bordered segment's quad has an area; only the closing cap's two triangles are flat.
        for (int i = 0; i < t.Length - 6; i += 3)
            Assert.True(Mathf.Abs(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).z) > 0.01f);
        // The second rebuild replaces the mesh, and after a frame the replaced mesh reads as
        // destroyed.
        path.RebuildMesh();
        Engine.Step();
        Assert.True(mesh == null);

        // With no segment heading into the border's range, there is no border.
        path.startEdgeRange = path.endEdgeRange = 45f;
        path.RebuildMesh();
        Assert.Empty(path.GetComponent<MeshFilter>().sharedMesh.triangles);
    }

    [Fact]
    public void GroundsSharingATextureKeepTheirOwnTiling()
    {
        Harness.Fresh();
        // Two grounds share one texture; each must get its own material, so plain keeps a scale of
        // 1 while tiled's first material takes its tilingScale of 2 on both axes and its second
        // stays at 1.
        var sand = new Texture2D(256, 256);
        var plain = Ground(null, sand);
        var tiled = Ground(sand, sand);
        tiled.tilingScale = 2f;
        plain.RebuildMesh();
        tiled.RebuildMesh();
        Assert.Equal(Vector2.one, plain.GetComponent<MeshRenderer>().sharedMaterials[0].mainTextureScale);
        var materials = tiled.GetComponent<MeshRenderer>().sharedMaterials;
        Assert.Equal(new Vector2(2f, 2f), materials[0].mainTextureScale);
        Assert.Equal(Vector2.one, materials[1].mainTextureScale);
    }

    [Fact]
    public void TheHudShowsThePositionTheClockTheProgressAndTheObstacleWarning()
    {
        // Nine seconds of game time reach the grid before the start line.
        var game = Race(9f);
        var hud = game.inGameUI.gameplayPanel;
        Assert.Equal(Localisation.OrdinalForNumber(game.trackGen.position), hud.positionLabel.text);

        // The start line starts the clock.
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        Assert.Equal(MenuState.Game, game.menuState);
        Engine.Run(12.5f);
        // After 12.5 seconds the first four clock digits show the number sprites for 0, 0, 1 and
        // 2, so the clock has run since the start line.
        Assert.Equal(new[] { 0, 0, 1, 2 }.Select(d => hud.numbers[d]), hud.times.Take(4).Select(i => i.sprite));

        // Passing the rivals on the grid moves the player up.
        DriveTo(380f);
        Assert.True(game.trackGen.position < 24);
        Assert.Equal(Localisation.OrdinalForNumber(game.trackGen.position), hud.positionLabel.text);
        var progress = game.inGameUI.lvlProgressPanel;
        Assert.True(progress.gameObject.activeSelf);
        // The bar's fill is the car's share of TRACK_SIZE times the bar width, checked to one
        // decimal place: at x 380 it is 380/TRACK_SIZE of barWidth.
        Assert.Equal(380f / GameValues.TRACK_SIZE * progress.barWidth, progress.barFill.sizeDelta.x, 1);

        // Within the warning distance before a rock, the warning shows.
        Obstacle rock = null;
        // Stops as soon as a rock lies more than the warning distance ahead, so the car is still
        // outside the warning range when the rock is found.
        DriveTo(GameValues.TRACK_SIZE, () => (rock = UnityEngine.Object.FindObjectsOfType<Obstacle>()
            .FirstOrDefault(o => o.transform.position.x > game.playerCar.position.x + GameValues.OBSTACLE_WARNING_DISTANCE)) != null);
        DriveTo(rock.transform.position.x - 10f);
        Assert.True(game.inGameUI.warningUI.gameObject.activeSelf);
        // Five units past the rock and one second later the warning is hidden again.
        DriveTo(rock.transform.position.x + 5f);
        Engine.Run(1f);
        Assert.False(game.inGameUI.warningUI.gameObject.activeSelf);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void ACoinPickedUpCountsGoesBackToThePoolAndStaysAwayThatDay()
    {
        var game = Race();
        // The coin with the lowest x, so the checkpoint reached later lies past it.
        var coin = UnityEngine.Object.FindObjectsOfType<Collectable>().OrderBy(c => c.transform.position.x).First();
        int index = coin.index;
        Harness.Send(coin, "OnTriggerEnter2D", CarCollider);
        Assert.Equal(1, game.coinsThisRound);
        Assert.Equal("1", game.inGameUI.gameplayPanel.coinCounter.text);
        Assert.False(coin.gameObject.activeSelf);
        // A collected coin goes back to the pool, inactive and unparented, and adds one to the
        // round's count and to the HUD counter.
        Assert.Null(coin.transform.parent);

        // The day's coin cache is stored on reaching a checkpoint.
        Checkpoint checkpoint = null;
        // Drives until a checkpoint exists, then onto it, and sends its trigger as the engine
        // would.
        DriveTo(GameValues.TRACK_SIZE, () => (checkpoint = Harness.Find<Checkpoint>()) != null);
        DriveTo(checkpoint.transform.position.x);
        Harness.Send(checkpoint, "OnTriggerEnter2D", CarCollider);
        Assert.Equal(MenuState.CheckPoint, game.menuState);
        Assert.False(RaceManager.singleton.CoinCacheToday()[index]);
        // The cache marks the taken coin's index false and the next coin's index true.
        Assert.True(RaceManager.singleton.CoinCacheToday()[index + 1]);

        // The same day, the same track comes without that coin; the replay starts on the ground, with no intro.
        game = Race(dataDir: Harness.DataDir);
        Assert.False(game.inGameUI.showTrackIntro);
        // The replay puts the car on the ground at about y = 1, to one decimal place.
        Assert.Equal(1f, game.playerCar.position.y, 1);
        var coins = UnityEngine.Object.FindObjectsOfType<Collectable>();
        Assert.DoesNotContain(coins, c => c.index == index);
        Assert.Contains(coins, c => c.index == index + 1);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void ACoinReleasedLaterAndAgainNowGoesBackToThePoolOnce()
    {
        Race();
        var coin = PoolSystem.resource(Resource.Coin);
        PoolSystem.singleton.Release(coin, 0.5f);
        // The same coin is released twice, once after 0.5 seconds and once now; after a second the
        // pool must hold it only once, so two takes in a row give different coins.
        PoolSystem.singleton.Release(coin);
        Engine.Run(1f);
        Assert.NotSame(PoolSystem.resource(Resource.Coin), PoolSystem.resource(Resource.Coin));
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void ADisabledEngineDrivesTheWheelsAgainOnlyOnceItsTimeRunsOut()
    {
        var game = Race(9f);
        Harness.Send(Harness.Find<StartLine>(), "OnTriggerEnter2D", CarCollider);
        DriveTo(100f);
        var car = game.playerCar;
        // After the start line and 100 units of driving, the back wheel's motor speed is negative.
        Assert.True(car.backWheelJoint.motor.motorSpeed < 0f);
        // Disabled for one second: half a second in, the motor speed is zero, and one second later
        // it is negative again.
        car.DisableEngine(1f);
        Engine.Run(0.5f);
        Assert.Equal(0f, car.backWheelJoint.motor.motorSpeed);
        Engine.Run(1f);
        Assert.True(car.backWheelJoint.motor.motorSpeed < 0f);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void PauseStopsTimeAndClosingItRestoresTheStateAndTime()
    {
        var game = Race(9f);
        var pause = game.inGameUI.pausePanel;
        // Pausing sets the Menu state and stops time.
        game.inGameUI.gameplayPanel.Pause();
        Engine.Step();
        Assert.True(pause.gameObject.activeSelf);
        Assert.Equal(MenuState.Menu, game.menuState);
        Assert.Equal(0f, Time.timeScale);
        // Closing the pause panel restores the Start state and a time scale of 1 within 2.5
        // seconds of game time.
        pause.HidePauzeUI();
        Engine.Run(2.5f);
        Assert.Equal(MenuState.Start, game.menuState);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pause.gameObject.activeSelf);

        // Escape opens the pause panel the same way, and a second Escape closes it.
        Press(KeyCode.Escape);
        Assert.Equal(MenuState.Menu, game.menuState);
        Assert.Equal(0f, Time.timeScale);
        Press(KeyCode.Escape);
        Engine.Run(2.5f);
        Assert.Equal(MenuState.Start, game.menuState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void PhotoModeStopsTimeAndLeavingItRestoresTheGameplayPanel()
    {
        var game = Race(9f);
        var ui = game.inGameUI;
        ui.gameplayPanel.Pause();
        Engine.Step();
        // Photo mode is entered from the pause panel, so it takes over an already paused game.
        ui.StartPhotoMode();
        Engine.Step();
        Assert.Equal(MenuState.PhotoMode, game.menuState);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ui.photoModeUI.gameObject.activeSelf);
        Assert.False(ui.gameplayPanel.gameObject.activeSelf);
        // A twist and a drag move the camera.
        var cam = Camera.main.transform;
        var (position, rotation) = (cam.position, cam.rotation);
        // A 30-degree twist and a (3, 2) drag must change both the camera's position and its
        // rotation.
        ui.photoModeUI.Twisting(new HedgehogTeam.EasyTouch.Gesture { twistAngle = 30f });
        ui.photoModeUI.Dragging(new HedgehogTeam.EasyTouch.Gesture { deltaPosition = new Vector2(3f, 2f) });
        Assert.False(cam.position == position || cam.rotation == rotation);

        // Escape leaves photo mode for the pause panel, with the camera back as it was.
        Press(KeyCode.Escape);
        Assert.True(ui.gameplayPanel.gameObject.activeSelf);
        Assert.True(cam.position == position && cam.rotation == rotation);
        // Leaving photo mode returns to the paused Menu state, not to the race, so the pause panel
        // still has to be closed.
        Assert.Equal(MenuState.Menu, game.menuState);
        ui.pausePanel.HidePauzeUI();
        Engine.Run(2.5f);
        Assert.Equal(MenuState.Start, game.menuState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void RivalsDriversComeFromEveryDriverSprite()
    {
        var seen = new HashSet<int>();
        for (int day = 1; day <= 5; day++)
        {
            var rivals = Race(day: day).trackGen.raceCars;
            // Array.IndexOf gives -1 for a sprite outside the list, which would make the final
            // comparison fail, as would any sprite never used over the five days.
            seen.UnionWith(rivals.Select(r => Array.IndexOf(ResourceSystem.singleton.driverSprites, r.car.driver.sprite)));
        }
        Assert.Equal(Enumerable.Range(0, ResourceSystem.singleton.driverSprites.Length), seen.OrderBy(d => d));
    }

    [Fact]
    public void WeatherBackgroundAndMusicFollowTheTracksEnvironment()
    {
        var seen = new HashSet<TrackEnvironment>();
        // Tries up to 28 days, stopping once three environments have been seen.
        for (int day = 1; day <= 28 && seen.Count < 3; day++)
        {
            var game = Race(day: day);
            var environment = game.trackGen.trackEnvironment;
            // Only the first race in each environment is checked.
            if (!seen.Add(environment)) continue;
            var weather = WeatherSystem.singleton;
            // No weather object counts as Clear; otherwise the instance's name, without "(Clone)",
            // is parsed as a Weather value, which must have a weight for this environment.
            var current = weather.currentWeather == null ? Weather.Clear : (Weather)Enum.Parse(typeof(Weather), weather.currentWeather.name.Replace("(Clone)", ""));
            Assert.Contains(current, weather.weatherWeights[environment].Keys);
            // A weather object must follow the main camera.
            Assert.True(weather.currentWeather == null || weather.currentWeather.GetComponent<ObjectFollow>().followTarget == Camera.main.transform);
            Assert.Equal(BackgroundSystem.singleton.colors[environment], Camera.main.backgroundColor);
            // The desert uses one of two theme objects, and exactly one of them must be in the
            // scene; each other environment's theme object is named after it.
            var themes = environment == TrackEnvironment.Desert ? new[] { "Sand1", "Sand2" } : new[] { environment.ToString() };
            Assert.Single(themes, t => GameObject.Find(t + "(Clone)") != null);
            var audio = game.audioSystem;
            Assert.Contains(audio.musicPlayer.clip, audio.playlist);
            // The ambient clip is named after the environment and is playing.
            Assert.Equal(environment.ToString(), audio.ambientSound.clip.name);
            Assert.True(audio.ambientSound.isPlaying);
        }
        Assert.Equal(3, seen.Count);
        Assert.Empty(Harness.Errors());
    }
}
