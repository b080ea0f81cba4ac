// The Game scene of the scene table (see SceneTable.cs): the race. Its roots are the game itself, the
// player's car with the camera rig that follows it, the two track generators, the pool, weather,
// background, audio and battle systems, and the race interface.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void BuildGame()
    {
        var game = Root<Game>();
        // The layers Game.Revive scans for ground to land on.
        game.repairRaycastLayerMask = R.Layer.GroundMask;

        var car = game.playerCar = Car(new GameObject("PlayerCar"), true);
        game.playerCamera = CameraRig(car);

        Root<BattleSystem>();
        FillPoolSystem(Root<PoolSystem>());

        var weather = Root<WeatherSystem>();
        // Stands for the scene's weather weights: clear or the environment's own weather, equally likely.
        weather.weatherWeights = new Dictionary<TrackEnvironment, Dictionary<Weather, int>>
        {
            [TrackEnvironment.Desert] = new Dictionary<Weather, int> { [Weather.Clear] = 1, [Weather.SandStorm] = 1, [Weather.GodRays] = 1 },
            [TrackEnvironment.Snow] = new Dictionary<Weather, int> { [Weather.Clear] = 1, [Weather.Snow] = 1 },
            [TrackEnvironment.Jungle] = new Dictionary<Weather, int> { [Weather.Clear] = 1, [Weather.Rain] = 1 },
        };

        var background = Root<BackgroundSystem>();
        // Stands for the scene's sky colours per environment.
        background.colors = new Dictionary<TrackEnvironment, Color>
        {
            [TrackEnvironment.Desert] = new Color(0.98f, 0.8f, 0.55f),
            [TrackEnvironment.Snow] = new Color(0.8f, 0.9f, 1f),
            [TrackEnvironment.Jungle] = new Color(0.6f, 0.85f, 0.6f),
        };

        var audio = game.audioSystem = Root<AudioSystem>();
        // Stands for the scene's playlist: race music, the tutorial track (1) and the action track (2).
        audio.playlist = Blank<AudioClip>(3);

        // Stands for the scene's start spots behind the rivals' grid: the race drops the car from 340
        // above the entry piece (a replay of the same seed starts it 340 lower), the tutorial sets
        // it on the ground.
        game.gameTrackGen = TrackGenerator<GameTrackGenerator>(car, new Vector3(10f, 341f));
        // Stands for the scene's checkpoint curve: checkpoints evenly spread over the track.
        game.gameTrackGen.checkpointCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        game.tutorialTrackGen = TrackGenerator<TutorialTrackGenerator>(car, new Vector3(10f, 1f));

        game.inGameUI = RaceInterface();
        var lakitu = game.gameTrackGen.lakitu = game.inGameUI.Child<Laki2UI>("Lakitu");
        // Stands for the announcer's one panel (HideLakitu reverses the first item).
        lakitu.menuItems = new[] { lakitu.Child<MenuScaleTween>("Panel") };

        // Stands for the race interface's buttons that the tutorial's hand forces: unlock by coins and
        // play on in the checkpoint panel's items, and back to the ship among the end buttons.
        var checkpoint = game.inGameUI.checkpointUI;
        game.tutorialTrackGen.unlockButton = UiButton(checkpoint.menuItems[0], "Unlock By Coins", checkpoint.UnlockByCoins);
        game.tutorialTrackGen.playButton = UiButton(checkpoint.unlockItems[0], "Play On", checkpoint.EndCheckPoint);
        game.inGameUI.endButtonsPanel = game.inGameUI.Child<EndGameButtonsUI>("EndButtonsPanel");
        game.tutorialTrackGen.toShipButton = UiButton(game.inGameUI.endButtonsPanel, "To Ship", game.inGameUI.GoToShip);
    }

    static T TrackGenerator<T>(CarControl car, Vector3 start) where T : TrackGenerator
    {
        var generator = Root<T>();
        generator.playerCar = car;
        generator.playerStartTransform = Node(generator.gameObject, "PlayerStart").transform;
        generator.playerStartTransform.position = start;
        generator.trackParent = new GameObject("Track");
        return generator;
    }

    /// <summary>The camera rig: a parent that follows the car, the kickback offset, the speed-following camera, the main camera.</summary>
    static PlayerCamera CameraRig(CarControl car)
    {
        var rig = Root<PlayerCamera>();
        rig.gameObject.name = "CameraParent";
        rig.carToFollow = car;
        rig.cameraObjectFollow = rig.gameObject.AddComponent<ObjectFollow>();
        rig.cameraObjectFollow.keepCurrentOffset = true;
        rig.kickbackTarget = Node(rig.gameObject, "Kickback");
        rig.carFollowCamera = Node(rig.kickbackTarget, "CarFollow").AddComponent<CarFollowCamera>();
        rig.carFollowCamera.heightRaycastLayers = R.Layer.GroundMask;
        var cam = Node(rig.carFollowCamera.gameObject, "Main Camera");
        cam.tag = R.Tag.MainCamera;
        rig.cam = cam.AddComponent<Camera>();
        rig.mainCameraGameParent = rig.carFollowCamera.transform;
        car.parentCamera = rig.gameObject;
        return rig;
    }

    /// <summary>The race interface and the values its panels index.</summary>
    static IngameUI RaceInterface()
    {
        var ui = Root<IngameUI>();
        // IngameUI.Start takes its two wooshes from the first two AudioSources on its object.
        ui.gameObject.AddComponents<AudioSource>(2);

        var gameplay = ui.gameplayPanel = ui.Child<GameplayUI>("GameplayPanel");
        // Stands for the clock's seven digit images (mm:ss.mmm) and the ten digit sprites.
        gameplay.times = Enumerable.Range(0, 7).Select(i => gameplay.Child<Image>("Digit " + i)).ToArray();
        gameplay.numbers = Blank<Sprite>(10);

        var pause = ui.pausePanel = ui.Child<PauzeContentUI>("PausePanel");
        // Stands for the pause panel's items (HidePauzeUI waits for the third to slide out) and its
        // skip-tutorial button.
        pause.menuItems = Enumerable.Range(1, 3).Select(i => pause.Child<MenuTween>("Item " + i)).ToArray();
        pause.skipTutorialButton = UiButton(pause, "Skip Tutorial", pause.SkipTutorial).gameObject;

        var photo = ui.photoModeUI = ui.Child<PhotoModeUI>("PhotoModePanel");
        // Stands for the photo mode panel's item (HidePhotoModeUI reverses the first).
        photo.menuItems = new[] { photo.Child<MenuTween>("Buttons") };
        // TakePhoto plays the shutter from the panel's own AudioSource.
        photo.gameObject.AddComponent<AudioSource>();

        var progress = ui.lvlProgressPanel = ui.Child<LevelProgressUI>("LevelProgressPanel");
        // Stands for the progress bar's width in the canvas, and its sliding panel.
        progress.barWidth = 600f;
        progress.menuItems = new[] { progress.Child<MenuTween>("Bar") };

        var warning = ui.warningUI = ui.Child<WarningUI>("WarningPanel");
        // Stands for the warning's sign (HideWarning disables the panel when it has slid out).
        warning.menuItems = new[] { warning.Child<MenuTween>("Sign") };

        var piggyBank = ui.piggyBankUI = ui.Child<PiggyBankUI>("PiggyBankPanel");
        // Stands for the piggy bank's panel (HidePiggyBank disables it when it has slid out).
        piggyBank.menuItems = new[] { piggyBank.Child<MenuTween>("Bank") };

        var bar = ui.progressBarPanel = ui.Child<ProgressBarUI>("ProgressBarPanel");
        // Stands for the checkpoint progress bar's two items (ShowProgressBar indexes the second).
        bar.menuItems = Enumerable.Range(1, 2).Select(i => bar.Child<MenuScaleTween>("Item " + i)).ToArray();

        var checkpoint = ui.checkpointUI = ui.Child<CheckPointUI>("CheckpointPanel");
        // Stands for the checkpoint panel's three items and five unlock items that it indexes.
        checkpoint.menuItems = Enumerable.Range(1, 3).Select(i => checkpoint.Child<MenuTween>("Item " + i)).ToArray();
        checkpoint.unlockItems = Enumerable.Range(1, 5).Select(i => checkpoint.Child<MenuTween>("Unlock " + i)).ToArray();
        // Stands for the review prompt's three items that scale in and out (HideReview indexes the third).
        var review = ui.likeUsUI = ui.Child<DoYouLikeUsUI>("ReviewPanel");
        review.menuItems = Enumerable.Range(1, 3).Select(i => review.Child<MenuScaleTween>("Item " + i)).ToArray();

        // Stands for its free-unlock button, hidden until StartCheckPoint shows it to buyers of free checkpoints.
        checkpoint.freeCheckpointsButton = UiButton(checkpoint, "Free Checkpoints", checkpoint.FreeUnlock).gameObject;
        checkpoint.freeCheckpointsButton.SetActive(false);

        // Stands for the buy panel's own tweens; its unlock-checkpoints button buys free checkpoints.
        var buy = ui.endBuyPanel = ui.Child<BuyButtons>("EndBuyPanel").OwnTweens();
        buy.unlockCheckpointsButton.gameObject.AddComponent<IAPButton>().iap = InAppPurchase.FreeCheckpoints;
        CourseInterface(ui);
        return ui;
    }

    /// <summary>
    /// The race's course: the parts of the race interface that the checkpoints, the finish, the battles and
    /// the tutorial reach.
    /// </summary>
    static void CourseInterface(IngameUI ui)
    {
        // Stands for the race interface's canvas (portrait), drawn by the UI camera: TouchIcons.ForceButton
        // places the tutorial's pointing hand over a button through it.
        var canvas = ui.gameObject.AddComponent<Canvas>();
        canvas.worldCamera = Node(ui.gameObject, "UI Camera").AddComponent<Camera>();
        canvas.rectTransform().sizeDelta = new Vector2(1080f, 1920f);
        ui.touchIcon = ui.Child<TouchIcons>("TouchIcons");

        // Stands for the end leaderboard's two items (HideLeaderboard indexes the second).
        var leaderboard = ui.minileaderboardUI = ui.Child<MiniLeaderboardsUI>("MiniLeaderboardPanel");
        leaderboard.menuItems = Enumerable.Range(1, 2).Select(i => leaderboard.Child<MenuTween>("Item " + i)).ToArray();

        // Stands for the splash label (kills, boosts, broken rocks) that SplashLabel.SplashText reaches, its
        // text carrying the wave and jitter that animate it.
        var splash = ui.Child<SplashLabel>("SplashLabel");
        splash.textLabel = splash.Child<TMPro.TextMeshProUGUI>("Text");
        splash.wave = splash.textLabel.gameObject.AddComponent<VertexWave>();
        splash.jitter = splash.textLabel.gameObject.AddComponent<VertexJitter>();
    }
}
