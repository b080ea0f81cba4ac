/*
 * Runs the in-game tutorial as a chain of TutorialStep stages kept in the static _tutorialStep, so
 * a restarted run resumes at the last stage reached. The ShowTutorial coroutine shows dialog and
 * waits on that step, while car, battle and checkpoint callbacks move it forward when the player
 * does what a stage asks. Every SetStep call re-applies the control rules in StepChanged and logs
 * an analytics event. NextTrackPart reads the step to decide which part to build next. Update adds
 * distance-based slow motion and hand prompts for the obstacle and flip stages, and sends combat
 * back to Combat if the enemy is passed outside a battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

public class TutorialTrackGenerator : TrackGenerator {
	private PlayerControl control;
	private TutorialObstacleTrack obstacleTrack;
	private List<TutorialFlipTrack> flipTracks;
	private TutorialCombatTrack combatTrack;
	private CarControl enemyCar;

	/// <summary>
	/// Static, so it outlives this component: a new generator after a restart reads it back in
	/// WillStartGenerating and resumes from the same stage.
	/// </summary>
	private static TutorialStep _tutorialStep;
	/// <summary>
	/// Index into tutorialTrackSequence; it stops at the last entry, so once reached every later
	/// sequence part is Finish.
	/// </summary>
	private int tutorialSequenceIndex = 0;

	public Button unlockButton;
	public Button playButton;
	public Button toShipButton;
	
	// First track is the checkpoint track, rest are normal
	TrackPart[] tutorialTrackSequence = new [] {
			TrackPart.CheckPoint,
			TrackPart.BasicDesert,
			TrackPart.HandMadeBuneRamp,
			TrackPart.BasicDesert,
			TrackPart.Finish
	};
	
	/// <summary>
	/// Static like _tutorialStep, so flips counted before a restart still count toward the three
	/// needed.
	/// </summary>
	private static int flipCount;
	/// <summary>
	/// Counts parts handed out by NextTrackPart; the first two are straight unless resuming at the
	/// checkpoint.
	/// </summary>
	private int numberOfTracks = 0;
	
	private Vector2 handJumpPosition = new Vector2(0.5f, 0.25f);
	private bool gainedFlip = false;
	private bool didJump = false;
	/// <summary>
	/// True while the car is inside the window before a flip ramp's top, where slow motion and the
	/// hold prompt are on.
	/// </summary>
	private bool easingFlipTime = false;
	private float obstacleDistance;
	private TutorialFlipTrack flipTrack;
	private float flipTrackDistance;

	private bool inSlowmo;
	/// <summary>
	/// Keeps slow motion from starting again after OnPlayerJump stopped it while the car is still
	/// near the obstacle; cleared once the car leaves that range.
	/// </summary>
	private bool jumpSlowmoStarted = false;

	#region Base
	
	/// <summary>
	/// Car and battle events are hooked first, since every later stage is advanced from those
	/// handlers; jump and tilt start off until StepChanged turns them on.
	/// </summary>
	public override void WillStartGenerating() {
		flipTracks = new List<TutorialFlipTrack>();
		playerCar.OnJumpEvent += OnPlayerJump;
		playerCar.OnGainFlipEvent += OnGainFlip;
		playerCar.OnLandEvent += OnPlayerLand;
		playerCar.combatTarget.OnCrashEvent += OnPlayerCrash;
		playerCar.OnBoostEvent += OnPlayerBoost;
		playerCar.timedCrashDisableOverride = true;

		Game.battleSystem.OnKilledOpponentEvent += OnPlayerKilledOpponent;
		control = playerCar.GetComponent<PlayerControl>();
		control.jumpEnabled = false;
		control.tiltEnabled = false;

		// Progress past Intro takes the resume branch at the checkpoint with its stored clock;
		// otherwise the stored step is re-applied, which on a first start is the enum's default
		// value.
		if (UserData.MetaTutorialStepProgress > UserData.MetaTutorialStep.Intro) {
			// Make sure we show the correct ui
			Game.singleton.SetMenuState(MenuState.Game, false);
			// This is basically just skipping the whole thing
			UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Checkpoint;
			if (Game.singleton != null) Game.singleton.RestoreTime(UserData.TutorialCheckpointTime);
			SetStep(TutorialStep.Checkpoint);
		} else {
			UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Intro;
			SetStep(_tutorialStep);
			Game.singleton.StartTracking();
		}
		
		// Cache each part we'll be using
		foreach (var part in tutorialTrackSequence) {
			part.CachePrefab();
		}
		
		// ShowTutorial runs alongside gameplay and only moves on when handlers or Update change
		// the step.
		StartCoroutine(ShowTutorial());
		Game.singleton.inGameUI.gameplayPanel.flipCountLabel.text = string.Format(Localisation.StringForKey(LocaleKey.TutorialFlipsCompleted),flipCount);
	}
	
	// Called when a new track part should be generated
	public override GeneratedTrack NextTrackPart() {
		var go = new GameObject("TutorialTrackGenPart");
		GeneratedTrack track;
		// Parts 0 and 1 are straight as a run-up; at the Checkpoint step this is skipped, so the
		// first part is the sequence's checkpoint track, which GenerateInitial relies on.
		if (numberOfTracks <= 1 && _tutorialStep != TutorialStep.Checkpoint) {
			track = go.AddComponent<TutorialStraightTrack>();
		} else {
			switch (_tutorialStep) {
				case TutorialStep.JumpObstacle:
					obstacleTrack = go.AddComponent<TutorialObstacleTrack>();
					track = obstacleTrack;
					// Moving to JumpObstacleWait at once means only one obstacle track is built
					// for the stage.
					SetStep(TutorialStep.JumpObstacleWait);
					break;
				case TutorialStep.Flip:
					// Every part built during Flip is a flip track, and Update and OnPlayerBoost
					// read the list oldest first. This local hides the flipTrack field.
					var flipTrack = go.AddComponent<TutorialFlipTrack>();
					flipTrack.flipCount = flipCount;
					track = flipTrack;
					flipTracks.Add(flipTrack);
					break;
				case TutorialStep.Combat:
					combatTrack = go.AddComponent<TutorialCombatTrack>();
					track = combatTrack;
					// Same single-track rule as the obstacle; Update sets Combat again if the
					// enemy is passed outside a battle, which makes the next part another combat
					// track.
					SetStep(TutorialStep.CombatWait);
					break;
				
				// Fall through
				case TutorialStep.Checkpoint:
				case TutorialStep.CheckpointArrived:
				case TutorialStep.Race:
					var part = tutorialTrackSequence[tutorialSequenceIndex];
					// The part brings its own object, so the empty one made above goes.
					Destroy(go);
					go = part.ToComponentOnGameObject();
					track = go.GetComponent<GeneratedTrack>();
					if (part == TrackPart.CheckPoint) {
						var cp = go.GetComponent<CheckpointTrack>();
						cp.index = 1;
					}
					tutorialSequenceIndex++;
					// Clamps at the last index: after index 4 (Finish) is used, 5 becomes min(5,
					// 4) = 4, so Finish repeats.
					tutorialSequenceIndex = Mathf.Min(tutorialSequenceIndex, tutorialTrackSequence.Count() - 1);
					break;
				default:
					track = go.AddComponent<TutorialStraightTrack>();
					break;
			}
		}
		numberOfTracks++;
		// Every part shares the pool built in Reset.
		track.interactivePool = interactivePool;
		return track;
	}
	
	#endregion
	
	#region Events

	void OnGainFlip(int i) {
		if (_tutorialStep == TutorialStep.Flip) {
			// The 0.4 s delay puts slow motion and the hold prompt after the flip registers;
			// gainedFlip then lets Update end slow motion when the touch is released.
			Utils.DelayedBlock(() => {
				StartSlowmo();
				gainedFlip = true;
				Game.singleton.inGameUI.touchIcon.HideHand();
				Game.singleton.inGameUI.touchIcon.ShowHand(HandType.Hold, handJumpPosition, 0f, Localisation.StringForKey(LocaleKey.TutorialReleaseTouchMessage));
			}, .4f);
		}
	}

	#endregion

	#region Generation

	public override void Reset() {
		base.Reset();
		PoolSystem.ResetBasePrefabs(trackEnvironment);
		BackgroundSystem.singleton.SetBackground("Sand1");
		// Rebuilt on each Reset with a new seed drawn from rng.
		interactivePool = new PriorityPool<Interactive>(new List<PriorityPoolEntry<Interactive>> {
			new PriorityPoolEntry<Interactive>(Interactive.CoinsAlongTrack, 100, 50),
			new PriorityPoolEntry<Interactive>(Interactive.CoinsToJumpTo, 200),
			new PriorityPoolEntry<Interactive>(Interactive.EnemyToShoot, 100, -100, 2, true)
		}, rng.Range(0, int.MaxValue));
	}

	#endregion
	
	#region Gameplay

	void OnPlayerJump() {
		didJump = true;
		if (_tutorialStep == TutorialStep.Jump) {
			// Turning jump off after the first jump is what OnPlayerLand checks to finish the Jump
			// stage.
			control.jumpEnabled = false;
		}

		if (_tutorialStep == TutorialStep.JumpObstacle || _tutorialStep == TutorialStep.JumpObstacleWait) {
			// Jumping ends the slow motion that Update started near the obstacle.
			StopSlowmo();
		}

		if (_tutorialStep == TutorialStep.Flip && easingFlipTime) {
			StopSlowmo();
		}
	}

	void OnPlayerLand(Vector2 preLandVelocity) {
		didJump = false;
		// jumpEnabled is false here only after OnPlayerJump turned it off, so this fires on the
		// landing after the taught jump and not on earlier landings.
		if (_tutorialStep == TutorialStep.Jump && !control.jumpEnabled) {
			// We are done once we land after the set jump
			SetStep(TutorialStep.JumpComplete);
			StopSlowmo();
			Game.singleton.inGameUI.touchIcon.HideHand();
		}

		if (_tutorialStep == TutorialStep.JumpObstacle || _tutorialStep == TutorialStep.JumpObstacleWait) {
			// The obstacle counts as cleared only on a landing without a crash past the obstacle's
			// x; landing short of it leaves the stage unchanged.
			if (obstacleTrack && !playerCar.combatTarget.crashed) {
				// If we don't crash we've passed
				Vector3 playerPos = playerCar.body.transform.position;
				if (playerPos.x > obstacleTrack.obstacle.transform.position.x) {
					SetStep(TutorialStep.JumpObstacleComplete);
					Game.singleton.inGameUI.warningUI.HideWarning();
				}
			}
		}

		if (_tutorialStep == TutorialStep.Flip) {
			easingFlipTime = false;
			Game.singleton.inGameUI.touchIcon.HideHand();
		}
	}

	void OnPlayerCrash(DamageSource source) {
		// Any crash ends the run, whatever the stage.
		Game.singleton.GameOver(source);
	}

	void OnPlayerBoost(int boostLevel, bool frontFlip, bool freeBoost) {
		if (_tutorialStep == TutorialStep.Flip) {
			flipCount++;
			Game.singleton.inGameUI.gameplayPanel.flipCountLabel.text = string.Format(Localisation.StringForKey(LocaleKey.TutorialFlipsCompleted), flipCount);
			// Needs three boosts in the Flip stage. The oldest flip track's obstacle is shown only
			// when it is under 40 units ahead or already behind; otherwise a later boost must pass
			// the check.
			if (flipCount >= 3) {
				var track = flipTracks.FirstOrDefault();
				if (track) {
					float dist = track.obstacle.transform.position.x - playerCar.position.x;
					if (dist < 40) { //Here we spawn the obstacle with a little bit of delay
						track.obstacle.SetActive(true);
						SetStep(TutorialStep.FlipComplete);
					}
				}
			}
		}
	}

	void OnPlayerKilledOpponent() {
		// Combat is accepted too because Update can set the step back to Combat while the enemy is
		// still alive.
		if (_tutorialStep == TutorialStep.CombatWait || _tutorialStep == TutorialStep.Combat) {
			SetStep(TutorialStep.CombatComplete);			
		}
	}
	#endregion
	
	#region Tutorial
	
	/// <summary>
	/// Each stage block runs only while the stored step is below its completion step, so a
	/// restarted tutorial skips finished stages. Each wait ends when a handler or Update calls
	/// SetStep.
	/// </summary>
	IEnumerator ShowTutorial() {
		
		var dialogText = new List<string>();

		yield return new WaitForSeconds(1f);

		var dialog = Game.singleton.inGameUI.dialog;
		// A run resumed from a saved checkpoint skips all of this and only waits for Race below.
		if (UserData.MetaTutorialStepProgress == UserData.MetaTutorialStep.Intro) {
			if (_tutorialStep < TutorialStep.JumpComplete) {
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogIntro));
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogIntro2));
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogJump));
				yield return StartCoroutine(dialog.ShowDialog(dialogText));

				Game.singleton.inGameUI.touchIcon.ShowHand(HandType.Tap, handJumpPosition, 0.5f);
				SetStep(TutorialStep.Jump);

				yield return new WaitUntil(() => {return _tutorialStep >= TutorialStep.JumpComplete;});
				Game.singleton.inGameUI.touchIcon.HideHand();
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogJumpComplete));
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogJumpObstacle));
				yield return StartCoroutine(dialog.ShowDialog(dialogText));
			}

			if (_tutorialStep < TutorialStep.JumpObstacleComplete) {
				SetStep(TutorialStep.JumpObstacle);
				Game.singleton.inGameUI.warningUI.ShowWarning();
				yield return new WaitUntil(() => {return _tutorialStep >= TutorialStep.JumpObstacleComplete;});
				Game.singleton.inGameUI.touchIcon.HideHand();
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogJumpObstacleComplete));
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogFlip1));
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogFlip2));
				yield return StartCoroutine(dialog.ShowDialog(dialogText));
			}

			if (_tutorialStep < TutorialStep.FlipComplete) {
				SetStep(TutorialStep.Flip);
				yield return new WaitUntil(() => {
					return _tutorialStep >= TutorialStep.FlipComplete;
				});
				Game.singleton.inGameUI.gameplayPanel.flipCountLabelTween.reverseTween();
				Game.singleton.inGameUI.touchIcon.HideHand();
				yield return new WaitForSeconds(2.5f);	
			}

			if (_tutorialStep < TutorialStep.CombatComplete) {
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogFlipComplete));
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogCombat1));
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogCombat2));
				yield return StartCoroutine(dialog.ShowDialog(dialogText));
				SetStep(TutorialStep.Combat);
				yield return new WaitUntil(() => {
					return _tutorialStep >= TutorialStep.CombatComplete;
				});
				yield return new WaitForSeconds(2f);	
			}

			if (_tutorialStep < TutorialStep.Checkpoint) {
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogCombatComplete));
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogCheckpoint));
				yield return StartCoroutine(dialog.ShowDialog(dialogText));
				// Checkpoint switches NextTrackPart to the fixed sequence, starting with the
				// checkpoint part.
				SetStep(TutorialStep.Checkpoint);
			}

			if (_tutorialStep < TutorialStep.CheckpointUnlocked) {
				// EnteredCheckpointZone sets CheckpointArrived when the car reaches the
				// checkpoint.
				yield return new WaitUntil(() => {
					return _tutorialStep >= TutorialStep.CheckpointArrived;
				});
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogCheckpointUnlock1));
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogCheckpointUnlock2));
				yield return StartCoroutine(dialog.ShowDialog(dialogText, 1f));
				yield return new WaitForSeconds(0.5f);

				// The 200 gift coins are added before the unlock button is forced; the wait below
				// ends when SaveCheckpoint sets CheckpointUnlocked.
				Game.singleton.inGameUI.piggyBankUI.AddGiftCoins(200);
				StartCoroutine(Game.singleton.inGameUI.touchIcon.ForceButton(unlockButton));
				yield return new WaitUntil(() => {return _tutorialStep >= TutorialStep.CheckpointUnlocked;});
			}

			if (_tutorialStep < TutorialStep.Race) {
				dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogCheckpointUnlockComplete));
				yield return StartCoroutine(dialog.ShowDialog(dialogText, 1.5f));
				StartCoroutine(Game.singleton.inGameUI.touchIcon.ForceButton(playButton));
			}
		}

		//This is so it doesnt continue before the action track
		yield return new WaitUntil(() => { return _tutorialStep >= TutorialStep.Race;});
		// Race is set by LeaveCheckpointZone.
		Game.singleton.audioSystem.PlayActionTrack();
		yield return new WaitUntil(() => {return _tutorialStep >= TutorialStep.Finish;});
		// Progress is stored as Ship1 once Finished has set the Finish step.
		UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Ship1;
		yield return new WaitUntil(() => {return Game.singleton.inGameUI.finishAnimationShowed; });
		dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialDialogFinished));
		yield return StartCoroutine(dialog.ShowDialog(dialogText));
		yield return new WaitUntil(() => {return Game.singleton.inGameUI.endGameSequenceFinished;});
		StartCoroutine(Game.singleton.inGameUI.touchIcon.ForceButton(toShipButton));
	}
	
	#endregion

	#region SlowMO
	
	/// <summary>
	/// Guarded by inSlowmo so repeated calls from Update and the handlers neither replay the sound
	/// nor stack the effect; 0.2 runs game time at a fifth of normal speed.
	/// </summary>
	void StartSlowmo() {
		if (inSlowmo) return;
		inSlowmo = true;
		Game.battleSystem.audioSystem.LowPass();
		Game.battleSystem.audioSource.PlayOneShot(ResourceSystem.singleton.enterSlomoClip);

		Time.timeScale = 0.2f;
	}

	/// <summary>
	/// Does nothing unless slow motion is on, so handlers can call it freely.
	/// </summary>
	void StopSlowmo() {
		if (!inSlowmo) return;
		inSlowmo = false;
		Game.battleSystem.audioSystem.resetAudio();
		Game.battleSystem.audioSource.PlayOneShot(ResourceSystem.singleton.exitSlomoClip);
		Time.timeScale = 1f;
	}
	
	#endregion 
	
	public override void Update() {
		base.Update();
		// Sets the ease flag on every airborne frame while tilt is off.
		if (!playerCar.isGrounded && !control.tiltEnabled) {
			control.tiltEaseTimeShould = true;
		}

		if (_tutorialStep == TutorialStep.JumpObstacle || _tutorialStep == TutorialStep.JumpObstacleWait) {
			// If there is obstacle, enable slomo
			if (obstacleTrack) {
				obstacleDistance = obstacleTrack.obstacle.transform.position.x - playerCar.body.transform.position.x;
				// Within 0 to 11 units before the obstacle the tap prompt shows and slow motion
				// starts; outside that range, including once the car has passed, both are turned
				// off.
				if (obstacleDistance > 0 && obstacleDistance < 11) {
					Game.singleton.inGameUI.touchIcon.ShowHand(HandType.Tap, handJumpPosition);
					if (!jumpSlowmoStarted) {
						jumpSlowmoStarted = true;
						StartSlowmo();
					}
				} else {
					StopSlowmo();
					jumpSlowmoStarted = false;
					Game.singleton.inGameUI.touchIcon.HideHand();
				}
			}
		}

		if (_tutorialStep == TutorialStep.Flip) {
			// If is boosting and boost ended without flips
			if (EasyTouch.GetTouchCount() == 0 && gainedFlip) {
				StopSlowmo();
				DisableControls(true);
				gainedFlip = false;
				Game.singleton.inGameUI.touchIcon.HideHand();
			}
			// Should always be the first
			flipTrack = flipTracks.FirstOrDefault();
			if (flipTrack) {
				flipTrackDistance = flipTrack.topPointPosX - playerCar.body.transform.position.x;
				// The window is 4 to 12 units before the ramp's top point; controls open and slow
				// motion starts once on entering it.
				if (flipTrackDistance > 4 && flipTrackDistance < 12) {
					// If there is flip track, enable slomo
					if (!easingFlipTime) {
						// Was not easing
						easingFlipTime = true;
						DisableControls(false);
						StartSlowmo();
						//show hold
						Game.singleton.inGameUI.touchIcon.ShowHand(HandType.Hold, handJumpPosition);
					}
				} else {
					// If it was easing and the car is landed, reset
					if (!didJump) {
						Game.singleton.inGameUI.touchIcon.HideHand();
						didJump = false;
						DisableControls(true);
					}
					if (easingFlipTime) {
						StopSlowmo();
					}
					easingFlipTime = false;
				}
				// If is too far remove
				if (flipTrackDistance < -50) {
					// A track more than 50 units behind is dropped so the next flip track becomes
					// first; one is removed per frame at most.
					flipTracks.RemoveAt(0);
				}
			}
		}

		if (_tutorialStep == TutorialStep.CombatWait) {
			if (combatTrack) {
				enemyCar = combatTrack.enemyCar;
			}
			if (enemyCar) {
				Vector2 enemyPos = enemyCar.position;
				// Passing the enemy outside a battle restarts the Combat stage.
				if (enemyPos.x < playerCar.position.x && !Game.battleSystem.inBattle) {
					SetStep(TutorialStep.Combat);
				}
			}
		}
	}

	// Used to keep track of where we are in the tutorial for if player restarts after they complete some step. 
	// Called from step methods
	private void SetStep(TutorialStep step) {
		// The step is stored before StepChanged reads it.
		_tutorialStep = step;
		StepChanged();
		CustomAnalytics.singleton.LogEvent("tutorial_"+step+"_reached");
	}

	// Mostly handles control enabled, but could be unified in the future
	private void DisableControls(bool disable) {
		control.jumpEnabled = !disable;
		control.tiltEnabled = !disable;
	}

	// Called when tutorial step is changed
	private void StepChanged() {
		// Jump and obstacle steps allow jumping only; Flip leaves both off for Update to open
		// inside the ramp window; Race gives full control; every other step locks both.
		switch (_tutorialStep) {
			case TutorialStep.Jump: 
			case TutorialStep.JumpObstacle: 
			case TutorialStep.JumpObstacleWait:  
			    control.jumpEnabled = true;
				control.tiltEnabled = false;
				break;
			case TutorialStep.Flip:
				flipTracks.Clear();
				control.jumpEnabled = false;
				control.tiltEnabled = false;
				Game.singleton.inGameUI.gameplayPanel.flipCountLabelTween.startTween();
				break; 
			case TutorialStep.Race: 
				control.jumpEnabled = true;
				control.tiltEnabled = true;
				// Race clears the override set in WillStartGenerating; the locked steps below set
				// it again.
				playerCar.timedCrashDisableOverride = false;
				break;
			// This seems to be the best way to prevent the player from doing anything
			// Both the jump and flip logic depend on these fake jump stop points
			// unfortunately
			case TutorialStep.JumpComplete: 
			case TutorialStep.JumpObstacleComplete: 
			case TutorialStep.FlipComplete: 
			case TutorialStep.CombatWait: 
			case TutorialStep.CombatComplete:  
			case TutorialStep.Checkpoint:
			case TutorialStep.CheckpointArrived:
			case TutorialStep.CheckpointUnlocked:
			default:
				control.jumpEnabled = false;
				control.tiltEnabled = false;
				playerCar.timedCrashDisableOverride = true;
				break;
		}
	}

	public override void EnteredCheckpointZone() {
		// The time stored here is what WillStartGenerating restores when a run resumes from the
		// checkpoint.
		UserData.TutorialCheckpointTime = Game.singleton.time;
		SetStep(TutorialStep.CheckpointArrived);
	}

	public override void SaveCheckpoint(CheckpointTrack cpt) {
		// Persisting Checkpoint progress makes a later GenerateInitial place the car at the
		// checkpoint.
		UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Checkpoint;
		SetStep(TutorialStep.CheckpointUnlocked);
	}

	public override void LeaveCheckpointZone() {
		SetStep(TutorialStep.Race);
	}

	public override void Finished() {
		SetStep(TutorialStep.Finish);
	}

	// Hacky, but this is the cleanest way to reset back into the middle of the tutorial
	public override void GenerateInitial(GameObject parent) {
		base.GenerateInitial(parent);
		if (UserData.MetaTutorialStepProgress == UserData.MetaTutorialStep.Checkpoint) {
			// At the Checkpoint step NextTrackPart skips the straight run-up, so the first active
			// part is the sequence's checkpoint track, and the car is moved to its stop point.
			var track = activeGeneratedTracks.First().GetComponent<CheckpointTrack>();
			playerCar.body.transform.position = track.checkpoint.targetStop.transform.position;
		}
	}
	
}
