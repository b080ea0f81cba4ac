/*
 * Central race controller, reached through the static singleton. Awake picks the tutorial or daily
 * track generator, and Start seeds it, starts generation and music, and hooks crash handling. Race
 * time is banked into _time by SnapTime, so time spent in checkpoints is left out. Menu states and
 * time scales are kept as stacks, so each SetMenuState or SetTimeScale can be undone in reverse
 * order. A player crash leads to GameOver, which slows time, shows repair, and after a 2-second
 * delay either offers a revive (a dropship landing in Revive) or restarts the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Game : MonoBehaviour
{
	public delegate void OnCheckpointEnter(int checkpoint);
	/// <summary>
	/// Raised by EnteredCheckpoint with the checkpoint's index, before the time is snapped and the
	/// UI updates.
	/// </summary>
	public event OnCheckpointEnter OnCheckpointEnterEvent;

	public static Game singleton;
	/// <summary>
	/// Found with FindObjectOfType in Awake, so it stays null when the scene has no BattleSystem.
	/// </summary>
	public static BattleSystem battleSystem;

	public AudioSystem audioSystem;

	/// <summary>
	/// Compared with GameValues.NUMBER_OF_REVIVES_PER_DAY in GameOver and increased by one in each
	/// Revive.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt revivesUsed;

    public PlayerCamera playerCamera;
    public CarControl playerCar;

    public GameObject dropship;
    public GameObject dropshipCameraTarget;

    public AudioSource finaleCheerSource;

    //Track Generators
    public GameTrackGenerator gameTrackGen;
    public TutorialTrackGenerator tutorialTrackGen;
    [HideInInspector] public TrackGenerator trackGen;

    //Is tutorial track genaration and gameplay
    [HideInInspector] public bool tutorial;
    public bool testAI;

    /// <summary>
    /// When false, the generator keeps its own seed, but only in the editor; builds always take
    /// RaceManager's seed.
    /// </summary>
    public bool todaysSeed = true;
	private string lastSeed;

    private bool restoredTime;

    public IngameUI inGameUI;

    //Game Time
    private bool timeFrozen;
    /// <summary>
    /// Time.time at which the current running segment began; _time holds seconds already banked by
    /// SnapTime.
    /// </summary>
    private float _startTime;
    private float _time;

	//Split Time values
	public long[] splitTimes;

    public float startTime
    {
        get
        {
            // The Time.time from which an uninterrupted clock would read the same total. Example:
            // _startTime 100 and _time 30 give 70, and at Time.time 110 the race total is 110 - 70
            // = 40.
            return _startTime - _time;
        }
    }

    public float time
    {
        get
        {
            // Covers only banked segments. The running segment is added when SnapTime is called.
            return _time;
        }
    }

    //Coin value system
    private int _coinsThisRound;

    public int coinsThisRound
    {
        get
        {
            return _coinsThisRound;
        }
    }

	public LayerMask repairRaycastLayerMask;

	//Menus
    private MenuState _menuState;
    public MenuState menuState
    {
        get
        {
            return _menuState;
        }
    }

    private List<MenuState> _previousMenuStates = new List<MenuState>();

	public bool finished;

	void Awake()
	{
        singleton = this;
        BatterySaver.SetFrameRate();
		lastSeed = UserData.LastPlayedSeed;

		// UnlockedCheckpoint later writes new split times into this array.
		splitTimes = RaceManager.singleton.RaceDayDataToday().splitTimes;

        inGameUI.gameplayPanel.SetCoinCount(_coinsThisRound);

        // Kept so TweenTimeScaleProgress can scale the physics step in proportion to the time
        // scale.
        originalFixedDeltaTime = Time.fixedDeltaTime;
        targetTimeScale = UnityEngine.Time.timeScale;

        battleSystem = FindObjectOfType<BattleSystem>();

        // Tutorial mode lasts until the meta tutorial reaches the EnterName step. Only the chosen
        // generator's object is left active.
        tutorial = UserData.MetaTutorialStepProgress < UserData.MetaTutorialStep.EnterName;
        if (tutorial)
        {
            trackGen = tutorialTrackGen;
        }
        else
        {
            trackGen = gameTrackGen;
        }
        tutorialTrackGen.gameObject.SetActive(tutorial);
        gameTrackGen.gameObject.SetActive(!tutorial);
    }

    void Start()
	{
        // The seed must be set before StartGenerating, and analytics records it after any
        // override.
        if (todaysSeed || !Application.isEditor)
        {
    		trackGen.seed = RaceManager.singleton.seed;
        }

        CustomAnalytics.singleton.seed = trackGen.seed;
        CustomAnalytics.singleton.tutorial = tutorial;
        trackGen.StartGenerating();

        if (!tutorial)
        {
            audioSystem.PlayRandomMusic(trackGen.trackEnvironment);


            if (UserData.SavedCheckpoint != null)
            {//If there is a checkpoint then skip any loading state changes set Game value and then wait for player touch input to start playing
                SetMenuState(MenuState.Game);
            }
            else
            {//Set PreGame state and wait for player touch input to start playing

                SetMenuState(MenuState.PreGame);
            }

            // GameOver is subscribed only outside the tutorial; the analytics crash handler below
            // is subscribed in both modes.
            playerCar.combatTarget.OnCrashEvent += GameOver;

            if (testAI)
            {
                ComputerControl ai = playerCar.GetComponent<ComputerControl>();
                ai.enabled = true;
                ai.Setup(0, 0);
            }

        }
        else
        {
            audioSystem.PlayTutorialTrack();
        }

        playerCar.combatTarget.OnCrashEvent += (DamageSource source) =>
        {
            // -1 is reported when no checkpoint has been saved.
            int checkPointIndex = UserData.SavedCheckpoint == null ? -1 : (int)UserData.SavedCheckpoint.index;
            CustomAnalytics.singleton.Died(playerCar.position, playerCar.body.rotation, checkPointIndex, source);
        };

        CustomAnalytics.singleton.RaceStarted(RaceManager.singleton.RaceDayDataToday().trophy > Trophy.None, !RaceManager.singleton.playingRealToday);

    }

	/// <summary>
	/// Ignored once the race is finished. Time eases to a standstill over 1.9 s and the Repair
	/// state is shown. After the delay the method checks finished again, so a finish during the
	/// wait cancels the revive or restart.
	/// </summary>
	public void GameOver(DamageSource source)
	{
        if (finished)
            return;

        SetTimeScale(0f, 1.9f);

        SetMenuState(MenuState.Repair);

        Utils.DelayedBlockRealtime(() =>
		{
            if (!finished)
            {
                bool canRevive = false;
                if(UserData.SavedCheckpoint != null)
                {
                    // Revive is offered only past the midpoint of the saved checkpoint's segment.
                    // Example: if CHECKPOINT_COUNT were 4 and the saved index 1, the curve is
                    // evaluated at 0.2 and 0.4, and the player's x as a fraction of TRACK_SIZE
                    // must exceed the average of those two values. With no saved checkpoint,
                    // canRevive stays false.
                    float point = GameValues.CHECKPOINT_COUNT + 1;
                    float checkStart = ((int)UserData.SavedCheckpoint.index) / point;
                    float checkStartValue = gameTrackGen.checkpointCurve.Evaluate(checkStart);

                    float checkEnd = (((int)UserData.SavedCheckpoint.index) + 1) / point;
                    float checkEndValue = gameTrackGen.checkpointCurve.Evaluate(checkEnd);

                    float playerPosition = playerCar.followTarget.position.x / GameValues.TRACK_SIZE;

                    if(playerPosition > (checkEndValue + checkStartValue) / 2)
                    {
                        canRevive = true;
                    }
                }

                if(canRevive && revivesUsed < GameValues.NUMBER_OF_REVIVES_PER_DAY)
                {
                    inGameUI.reviveUI.ShowRevive();
                }
                else
                {
                    // Outside the tutorial a forced ad may play first, and the scene restarts from
                    // the ad's callback.
                    if(!tutorial && HeyZapInit.singleton.TimeForForcedAd())
                    {
                        HeyZapInit.singleton.ShowForcedAd(() =>
                        {
                            inGameUI.RestartScene();
                        });
                    }
                    else
                    {
                        inGameUI.RestartScene();

                    }

                }


            }
        }, 2f);
	}

	public bool PlayedThisSeedLastRound()
	{
		// lastSeed is captured in Awake, and the comparison uses the generator's seed as it stands
		// when this is called.
		if (lastSeed == null) return false;

		return lastSeed == trackGen.seed;
	}

    /// <summary>
    /// restoredTime makes the next SnapTime skip adding the elapsed segment once, so the restored
    /// total is not increased by time measured before this call.
    /// </summary>
    public void RestoreTime(float time)
    {
        restoredTime = true;
        _startTime = UnityEngine.Time.time;
        _time = time;
    }

    /// <summary>
    /// The order matters: finished blocks a second run and any later GameOver work, and SnapTime
    /// banks the final segment before time is reported to analytics and to the end dialog.
    /// </summary>
    public void Finish()
    {
        if (finished)
            return;

        finished = true;
        finaleCheerSource.Play();

        CustomAnalytics.singleton.Finish(time, gameTrackGen.position, RaceManager.singleton.RaceDayDataToday().trophy > Trophy.None, !RaceManager.singleton.playingRealToday);
        HeyZapInit.TenjinSendEvent("level_finish");
        SetTimeScale(1f, 1f);

        trackGen.Finished();
        playerCar.motorEnabled = false;

		SnapTime ();

        SetMenuState(MenuState.Finish);

        UserData.SavedCheckpoint = null;

        if (!tutorial)
        {
            SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(Achievements.FIRST_RACE_COMPLETED);
        }

        PresentEndGameDialog(trackGen.position, time);
    }

    public void TransferTrackGenToGame()
    {
        // Hands the tutorial generator's state to the game generator and makes it the active one;
        // this method leaves the tutorial generator's object active.
        gameTrackGen.TransferTrackGen(tutorialTrackGen);
        gameTrackGen.gameObject.SetActive(true);
        trackGen = gameTrackGen;
    }

    public void PresentEndGameDialog(int finishPosition, float time)
    {
        // Checked before any trophy is awarded for this run, so it reflects whether a trophy
        // already existed today.
        bool showVictoryBonus = RaceManager.singleton.TrophyToday() == Trophy.None;

        Trophy trophy = Trophy.None;
        trophy = RaceManager.singleton.TrophyForPosition(finishPosition);

        long oldTime = RaceManager.singleton.RaceDayDataToday().time;
        // Seconds are converted to whole milliseconds: 83.25 s becomes 83250.
        long newTime = (long)(time * 1000f);

        bool splitTimesHasNewFastestSplitTime = false;

        if (!tutorial)
        {
            trophy = RaceManager.singleton.AwardTrophyToCurrentRace(trophy, newTime, splitTimes, out splitTimesHasNewFastestSplitTime);

        }

        int fromTrophy = UserData.TotalTrophies;
        // The trophy count grows when the awarded trophy is above Bronze and no split time became
        // a new fastest, and it always grows in the tutorial. fromTrophy is the count before that
        // increment and is passed to EndGame.
        if (((trophy > Trophy.Bronze) && !splitTimesHasNewFastestSplitTime) || tutorial)
        {
            UserData.TotalTrophies += 1;
        }

        audioSystem.KillMusic(12f);

        Utils.DelayedBlock(() =>
        {
            inGameUI.EndGame(trophy, finishPosition, showVictoryBonus, fromTrophy, oldTime, newTime);
        }, 1f);
    }

	/// <summary>
	/// Pops the last pushed state. restore = true stops it from being pushed again. The entry is
	/// removed even when SetMenuState returns early for an unchanged state. Last() throws
	/// InvalidOperationException on an empty stack.
	/// </summary>
	public void RestorePreviousMenuState()
	{
		SetMenuState (_previousMenuStates.Last (), true);
		_previousMenuStates.RemoveAt (_previousMenuStates.Count - 1);
	}

	/// <summary>
	/// Setting the current state again does nothing and pushes nothing. The first switch undoes
	/// effects of the state being left, the second applies the new one, and then the old state is
	/// pushed unless restoring.
	/// </summary>
	public void SetMenuState(MenuState menuState, bool restore = false)
	{
		if(menuState == _menuState)
		{
			return;
		}

        // In the tutorial the Game case does not show the coin and time frame, so leaving
        // CheckPoint brings it back here.
        if (tutorial && _menuState == MenuState.CheckPoint)
        {
            inGameUI.gameplayPanel.ShowCoinAndTimeFrame(true);
        }

        if (menuState == MenuState.Game)
        {
            // -1 keeps the screen awake during play; -2 returns to the system sleep setting in
            // every other state.
            Screen.sleepTimeout = -1;
        }
        else
        {
            Screen.sleepTimeout = -2;
        }

        switch (_menuState)
		{
        case MenuState.LootBox:
            playerCar.GetComponent<PlayerControl>().SetupCar();
            break;
        case MenuState.PhotoMode:
            inGameUI.gameplayPanel.gameObject.SetActive(true);
            break;
		}
		
		switch (menuState)
		{
        case MenuState.CheckPoint:

            inGameUI.gameplayPanel.ShowPauseButton(true);
            inGameUI.gameplayPanel.ShowCoinAndTimeFrame(false);
			inGameUI.lvlProgressPanel.HideLVLProgress();

			break;
		case MenuState.Dialog:

			inGameUI.gameplayPanel.ShowPauseButton(false);
            inGameUI.gameplayPanel.ShowCoinAndTimeFrame(false);
			inGameUI.lvlProgressPanel.HideLVLProgress();

			break;

		case MenuState.Game:
            
            inGameUI.gameplayPanel.ShowPauseButton(true);

            //Hide piggy bank menu
            inGameUI.piggyBankUI.HidePiggyBank();
            if (!tutorial)
            {
                inGameUI.gameplayPanel.ShowCoinAndTimeFrame(true);
				inGameUI.lvlProgressPanel.ShowLVLProgress();
			}


			break;
		case MenuState.PhotoMode:

            inGameUI.gameplayPanel.gameObject.SetActive(false);
            break;

		case MenuState.PreGame:

            inGameUI.gameplayPanel.ShowPauseButton(true);
            break;

		case MenuState.Menu:

            inGameUI.gameplayPanel.ShowPauseButton(false);
            break;

		case MenuState.Repair:

            inGameUI.gameplayPanel.ShowPauseButton(false);
            inGameUI.gameplayPanel.ShowCoinAndTimeFrame(false);
			inGameUI.lvlProgressPanel.HideLVLProgress();
			break;

		case MenuState.Finish:

			inGameUI.gameplayPanel.ShowPauseButton(false);
            inGameUI.gameplayPanel.ShowCoinAndTimeFrame(false);
			inGameUI.lvlProgressPanel.HideLVLProgress();

			break;
		}

		if(!restore)
		{
			_previousMenuStates.Add (_menuState);
		}

		_menuState = menuState;
	}

    private float originalFixedDeltaTime;

    /// <summary>
    /// Stack of target scales, pushed by SetTimeScale and popped by RestorePreviousTimeScale.
    /// </summary>
    private List<float> _previousTimeScales = new List<float>();

    /// <summary>
    /// Starts as the time scale at Awake. It is the scale the latest tween is heading to, not
    /// necessarily the current one.
    /// </summary>
    private float targetTimeScale;

    private int restoreTimeScaleTween;
    private int setTimeScaleTween;
    
    public void ResetTimeScale()
    {
        // Clears the stack and sets scale and physics step at once, without easing.
        _previousTimeScales.Clear();

        Time.timeScale = 1f;
        Time.fixedDeltaTime = originalFixedDeltaTime;
    }

    /// <summary>
    /// Pops the last saved target and eases toward it from the current scale. Last() throws on an
    /// empty stack.
    /// </summary>
    public void RestorePreviousTimeScale(float animationSpeed = 1f)
    {
        targetTimeScale = _previousTimeScales.Last();

        LeanTween.cancel(restoreTimeScaleTween);
        LeanTween.cancel(setTimeScaleTween);
        restoreTimeScaleTween = LeanTween.value(gameObject, TweenTimeScaleProgress, UnityEngine.Time.timeScale, targetTimeScale, animationSpeed)
            .setEase(LeanTweenType.easeInOutSine)
            .setUseEstimatedTime(true)
            .id;

        _previousTimeScales.RemoveAt(_previousTimeScales.Count - 1);
    }

    public void SetTimeScale(float timeScale, float animationSpeed = 1f)
    {
        // Pushes the previous target rather than the current Time.timeScale, so a restore returns
        // to where an interrupted tween was heading.
        _previousTimeScales.Add(targetTimeScale);
        targetTimeScale = timeScale;

        LeanTween.cancel(restoreTimeScaleTween);
        LeanTween.cancel(setTimeScaleTween);
        // animationSpeed is the tween's duration in seconds: SetTimeScale(0f, 1.9f) eases to a
        // stop over 1.9 s, and 0 jumps straight to the value. Estimated time keeps the tween
        // advancing while the time scale nears zero.
        setTimeScaleTween = LeanTween.value(gameObject, TweenTimeScaleProgress, UnityEngine.Time.timeScale, targetTimeScale, animationSpeed)
            .setEase(LeanTweenType.easeInOutSine)
            .setUseEstimatedTime(true)
            .id;
    }

    private void TweenTimeScaleProgress(float value)
    {
        Time.timeScale = value;
        // Example: an original step of 0.02 at value 0.5 becomes 0.01, keeping the number of
        // physics steps per real second the same.
        Time.fixedDeltaTime = originalFixedDeltaTime * value;
    }

    public void GainCoin(int coin = 1)
    {
        _coinsThisRound += coin;
        RefreshCoinUI();
    }

    /// <summary>
    /// Moves the round's coins into the piggy bank display and zeroes the round count.
    /// </summary>
    public void BankRoundCoins()
    {
        inGameUI.piggyBankUI.AddCoins(_coinsThisRound);
        _coinsThisRound = 0;
        RefreshCoinUI();
    }

    private void RefreshCoinUI()
    {
        inGameUI.gameplayPanel.SetCoinCount(_coinsThisRound);
        inGameUI.progressBarPanel.SetCoinCount(_coinsThisRound);
    }

    /// <summary>
    /// Starts the first running segment of race time. Outside the tutorial it clears the car's
    /// timed crash override.
    /// </summary>
    public void StartTracking()
    {
        _startTime = UnityEngine.Time.time;

        if (!tutorial)
        {
            playerCar.timedCrashDisableOverride = false;
        }

        SetMenuState(MenuState.Game);
    }

    /// <summary>
    /// timeFrozen ignores repeat entries until ExitedCheckpoint. SnapTime banks the segment so time
    /// spent inside the checkpoint is not counted, and the CheckPoint state pushed here is popped
    /// when the player exits.
    /// </summary>
    public void EnteredCheckpoint(CheckpointTrack checkpointTrack)
    {
        if (timeFrozen == true)
            return;

        timeFrozen = true;
        CustomAnalytics.singleton.ArrivedAtCheckpoint(checkpointTrack.index);
        if (OnCheckpointEnterEvent != null)
        {
            OnCheckpointEnterEvent(checkpointTrack.index);
        }

        SnapTime ();

		inGameUI.checkpointUI.SetCheckPoint(checkpointTrack);
        
        trackGen.EnteredCheckpointZone();
        
        singleton.SetMenuState(MenuState.CheckPoint);

        StartCoroutine(inGameUI.CheckPointSequence(checkpointTrack.index));
    }

	public void UnlockedCheckpoint(CheckpointTrack checkpointTrack)
	{
		// Split slots start at checkpoint index 1: index 1 writes splitTimes[0]. An index of 0
		// would give -1 and throw.
		int splitTimeIndex = checkpointTrack.index - 1;
		long newTime = (long)(time * 1000f);
		splitTimes[splitTimeIndex] = newTime;

		trackGen.SaveCheckpoint (checkpointTrack);
	}

    /// <summary>
    /// Adds the running segment to the total. Example: _startTime 10, Time.time 25 and _time 40
    /// give 55. After RestoreTime the addition is skipped once.
    /// </summary>
    public void SnapTime()
	{
        if (!restoredTime)
        {
            _time += UnityEngine.Time.time - _startTime;
        }
        restoredTime = false;
	}

    /// <summary>
    /// Releases the car from the pit target, boosts it, returns the camera to following, and tells
    /// the generator the zone has been left.
    /// </summary>
    public void ExitCheckpoint()
    {
        playerCar.targetTransform = null;
        playerCar.Boost(1, false, true);
        playerCamera.Follow(0.5f);

        trackGen.LeaveCheckpointZone();
    }

	/// <summary>
	/// Runs only after EnteredCheckpoint. It starts a new time segment and restores the menu state
	/// that was active before CheckPoint.
	/// </summary>
	public void ExitedCheckpoint()
	{
		if (timeFrozen == false)
			return;

        timeFrozen = false;
        _startTime = UnityEngine.Time.time;

        singleton.RestorePreviousMenuState();
	}

    /// <summary>
    /// Finds landing ground by casting rays down from TRACK_MAX_Y, starting at the follow target's
    /// x and moving one unit forward per step. A miss switches the scan backward starting at -1; a
    /// second miss stops with the car's own position. Hits on CameraRaycastBlockMask layers and
    /// too-steep hits do not flip the direction, so scanning continues past them.
    /// </summary>
    public void Revive()
    {
        revivesUsed += 1;
        float scanType = 1f;

        float scanX = 0f;

        Vector2 shipPos = playerCar.position;
        Quaternion shipRot = playerCar.rotation;

        //Find land where you can land
        bool foundLand = false;
        while(foundLand == false)
        {
            Vector2 basePos = playerCar.followTarget.position;
            basePos.y = GameValues.TRACK_MAX_Y;

            RaycastHit2D hit = Physics2D.Raycast(basePos + new Vector2(scanX, 0f), Vector2.down, 1000f, repairRaycastLayerMask);
            if(hit.collider != null)
            {
                if (!LayerMaskExtensions.IsInLayerMask(R.Layer.CameraRaycastBlockMask, hit.collider.gameObject)) //Don't count invisible ground
                {
                    // Angle of the normal from straight up: flat ground gives 0°, ground falling
                    // to the right gives positive values and rising ground negative, so slopes
                    // falling up to 60° and rising up to 10° are accepted.
                    float angle = Mathf.Atan2(hit.normal.x, hit.normal.y) * Mathf.Rad2Deg;
                    if (angle >= -10 && angle <= 60)
                    {
                        foundLand = true;
                        shipRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
                        shipPos = hit.point;
                    }
                }
            }
            else
            {
                if(scanType < 0f) //Already scanned in 2 directions
                {
                    //Hack :) Reposition ship
                    foundLand = true;
                    break;
                }
                else
                {
                    scanX = 0f;
                    scanType = -scanType; //Scan in opposite direction
                }
            }

            scanX += scanType;
        }

        // The dropship starts 40 units left and 10 up, then eases to 5 above the landing point
        // over 2 s, with the camera target moving alongside at an offset of (5, -1).
        dropship.transform.position = shipPos + new Vector2(-40f, 10f);
        AudioSource source = dropship.GetComponent<AudioSource>();

        dropshipCameraTarget.transform.position = Camera.main.transform.position;
        playerCamera.ReparentMainCamera(dropshipCameraTarget.transform);

        Vector2 targetShipPosition = shipPos + new Vector2(0f, 5f);

        LeanTween.move(dropship, targetShipPosition, 2f).setEaseOutQuint().setUseEstimatedTime(true);
        source.Play();
        LeanTween.move(dropshipCameraTarget, targetShipPosition + new Vector2(5f, -1f), 2f).setEaseOutQuint().setUseEstimatedTime(true);

        Utils.DelayedBlockRealtime(() =>
        {
            playerCamera.RestoreCameraParent();

            // Duration 0 restores normal speed at once; this also pushes the previous target onto
            // the time scale stack.
            Game.singleton.SetTimeScale(1f, 0f);

            SetMenuState(MenuState.Game);

            //Revive play
            playerCar.Respawn(targetShipPosition - new Vector2(1f, 1.8f), Quaternion.identity);

            playerCar.GetComponent<PlayerControl>().TouchUp();
            playerCar.Boost(1, false, true);
            playerCar.RedirectVelocityAlongTrackWithSpeed(20f);
        }, 2f);
    }
}
