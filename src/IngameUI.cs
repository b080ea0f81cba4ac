/*
 * Central in-game UI. It holds the scene's panels, runs the track intro, the end-of-race and
 * checkpoint sequences, and the transitions to other scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IngameUI : MonoBehaviour
{
    public DimmerPanel dimmer;

    public TransitionPanel transitionPanel;

    public PauzeContentUI pausePanel;
    public GameplayUI gameplayPanel;
    public FinishUI finishPanel;
    public BuyButtons endBuyPanel;
    public EndGameButtonsUI endButtonsPanel;
    public CalendarUI calendarPanel;
    public PiggyBankUI piggyBankUI;
    public WarningUI warningUI;
    public LevelProgressUI lvlProgressPanel;
    public TheDateUI datePanel;
    public MiniLeaderboardsUI minileaderboardUI;
    public PhotoModeUI photoModeUI;
    public NextButtonUI nextButtonUI;
    public TrophyProgressOverview trophyProgress;
    public ReviveUI reviveUI;
    public DoYouLikeUsUI likeUsUI;
    public GameObject cameraIntro;
    public TouchIcons touchIcon;
    public MenuTween[] cinemaBars;
    public AudioSystem audioSystem;
    public AudioSource woosh1, woosh2, interfaceSounds;
    public bool showTrackIntro = false, startOfTrack = false;
    public Dialog dialog;
    public ProgressBarUI progressBarPanel;
    public CheckPointUI checkpointUI;
    public bool endGameSequenceFinished = false;
    public bool finishAnimationShowed = false;

    void Start()
    {
        // Expects at least two AudioSource components on this object.
        var audioSources = GetComponents<AudioSource>();
        woosh1 = audioSources[0];
        woosh2 = audioSources[1];

        // Start the player with a little bit of height
        if (startOfTrack)
        {
            // Subscribes for the first landing only, because the handler unsubscribes itself.
            Game.singleton.playerCar.OnLandEvent += InitialForcePoep;
        }

        // Intro timeline: at 0.8 s the date panel and intro camera start, at 3 s the screen is
        // revealed and the music restarts, and at 4 s the date panel hides.
        if(showTrackIntro)
        {
            Game.singleton.audioSystem.musicPlayer.Stop();
            Utils.DelayedBlock(() =>
            {
                datePanel.ShowDatePanel();
                
                Game.singleton.playerCamera.ReparentMainCamera(cameraIntro.transform);
                cameraIntro.GetComponent<MenuTween>().startTween();
            },
            0.8f);

            Utils.DelayedBlock(() =>
            {
                transitionPanel.Hide(TransitionDirection.Left);
                Game.singleton.audioSystem.musicPlayer.Play();
            },
            3.0f);

            Utils.DelayedBlock(() =>
            {
                datePanel.HideDatePanel();
            },
            4.0f);
        }
        else
        {
			Utils.DelayedBlock(() =>
				transitionPanel.Hide(TransitionDirection.Left), .01f); // a little delay because some refferences must be set first like pausePanel
        }
    }

    void InitialForcePoep (Vector2 v)
    {
        Game.singleton.playerCamera.RestoreCameraParent();
        // The impulse is (0.5, 1) × 17000, which is (8500, 17000) up and forward.
        Game.singleton.playerCar.body.AddForce(new Vector2(.5f, 1.0f) * 17000, ForceMode2D.Impulse);
        Game.singleton.playerCar.OnLandEvent -= InitialForcePoep;
    }

    // lose/gain focus
    void OnApplicationPause(bool pauseStatus)
    {
        // Pause if the app looses focus while playing
        if (pauseStatus && (Game.singleton.menuState == MenuState.Game || Game.singleton.menuState == MenuState.Dialog))
        {
            pausePanel.ShowPauzeUI();
        }
    }
	
	public void EndGame(Trophy trophy, int finishPosition, bool allowVictoryBonus, int fromTrophies, long oldTime, long newTime)
	{
		StartCoroutine (EndGameSequence (trophy, finishPosition, allowVictoryBonus, fromTrophies, oldTime, newTime));
	}

	IEnumerator EndGameSequence(Trophy trophy, int finishPosition, bool allowVictoryBonus, int fromTrophies, long oldTime, long newTime)
    {
		// These flags are reset here and set as the sequence goes on, so other code can check the
		// progress.
		endGameSequenceFinished = false;
		finishAnimationShowed = false;

        // In the tutorial the finish always shows gold, with no bonus or times, and no coins are
        // banked.
        if (!Game.singleton.tutorial)
        {
			finishPanel.ShowFinish(trophy, finishPosition, allowVictoryBonus, oldTime, newTime);
            piggyBankUI.ShowPiggyBank(false);

            Game.singleton.BankRoundCoins();
        }
        else
        {
            finishPanel.ShowFinish(Trophy.Gold, finishPosition, false, 0, 0);
        }

        Utils.DelayedBlock(() =>{piggyBankUI.ShowShopButton();}, 1.2f);

        // Waits for the next button, with a longer delay when there is a victory bonus.
        yield return nextButtonUI.Show(allowVictoryBonus ? 2.5f : 1f);

        finishPanel.HideFinish();

		finishAnimationShowed = true;

        if (!Game.singleton.tutorial)
        {
            yield return new WaitForSecondsRealtime(0.3f);

            calendarPanel.ShowCalendar(fromTrophies, trophy);

            if(FBProxy.singleton.isLoggedIn)
            {
                minileaderboardUI.ShowLeaderboard(true);
            }
			
            yield return new WaitForSecondsRealtime(0.4f);

            yield return nextButtonUI.Show(0f);

            calendarPanel.HideCalendar();
            minileaderboardUI.HideLeaderboard();
            
            yield return new WaitForSecondsRealtime(0.4f);

            endBuyPanel.ShowAfterUnlockButtons();
			
	        if(likeUsUI.TimeToAskForReview())
	        {
		        likeUsUI.ShowReview();
	        }
        }
		
        endButtonsPanel.ShowEndButtons();

		Utils.DelayedBlock(() => {endGameSequenceFinished = true;}, .5f);
    }
    
    public IEnumerator CheckPointSequence(int checkPointIndex)
    {
        // Shows the progress bar unless this checkpoint is the one already saved.
        if (UserData.SavedCheckpoint == null || checkPointIndex != UserData.SavedCheckpoint.index)
        {
            Game.singleton.playerCamera.Center(-4f, 2f);

            progressBarPanel.ShowProgressBar(checkPointIndex);
            Game.singleton.inGameUI.piggyBankUI.ShowPiggyBank(false);
            yield return new WaitForSecondsRealtime(1.0f);

            // Continues after 3 s or on a touch, whichever comes first.
            yield return Utils.WaitUntilTouchOrSeconds(3.0f);
            progressBarPanel.HideProgressBar();
            yield return new WaitForSecondsRealtime(0.3f);
        }
        checkpointUI.StartCheckPoint();
    }

    public void setCinemaMode(bool cinemaMode)
    {
        foreach (var t in cinemaBars)
        {
            if (!cinemaMode)
                t.reverseTween();
            else
                t.startTween();
        }
    }
	
    public void GoToShip()
	{
        // Clears the track cache before leaving the game scene. Restarting does not clear it.
        TrackPartExtensions.ClearCache();
        StartCoroutine (sceneTransition (R.Scene.PlayerShip));
	}

    public void GoToGarage()
	{
        TrackPartExtensions.ClearCache();
        StartCoroutine (sceneTransition (R.Scene.Garage));
	}

    public void RestartScene()
    {
        StartCoroutine(sceneTransition(R.Scene.Game));
        audioSystem.KillMusic(1f);
    }

    /// <summary>
    /// Starts the transition, waits 0.8 s in real time, then resets the time scale before loading
    /// the scene.
    /// </summary>
    public IEnumerator sceneTransition(string sceneName)
    {
        transitionPanel.TransitionTo(sceneName);
        yield return new WaitForSecondsRealtime(0.8f);
        Game.singleton.ResetTimeScale();
        SceneManager.LoadScene(sceneName);
    }

    public void StartPhotoMode()
    {
        pausePanel.HidePauzeUI();
        photoModeUI.ShowPhotoModeUI();
    }
}
