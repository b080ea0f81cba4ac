/*
 * Runs the player's slow-motion fights with other cars. Each registered target gets a pooled
 * crosshair. Tapping it calls Fling, which stores the target as waitForEnterTarget, and Update
 * enters battle once that target lies inside a camera-sized rectangle around the midpoint of the
 * two cars. During battle, Update frames both cars and zooms out as the target leaves the starting
 * area. It leaves battle when the target crashes or leaves the view, when the line of sight is
 * blocked, or when the race moves on. EnterBattle and LeaveBattle run as a pair: they swap the
 * camera parent, slow motion and cinema mode, and raise events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SA.Common.Pattern;
using Random = UnityEngine.Random;

public enum PoseType
{
	Friendly,
	Frustrated
}

public class BattleSystem : MonoBehaviour
{
	public AudioSource audioSource;
	public AudioSystem audioSystem;

	public delegate void OnEnterBattle();

	public event OnEnterBattle OnEnterBattleEvent;

	public delegate void OnLeaveBattle();

	public event OnLeaveBattle OnLeaveBattleEvent;

	public delegate void OnKilledOpponent();
	public event OnKilledOpponent OnKilledOpponentEvent;

	private Rect initialBattleAreaRect;

	private Rect battleAreaRect;

	public GameObject cameraTarget;

	/// <summary>
	/// Null means no battle; inBattle is derived from it.
	/// </summary>
	private CombatTarget battleTarget;

	public bool inBattle
	{
		get
		{
			return battleTarget != null;
		}
	}

    private int _kills;

    public int kills
    {
	    get { return _kills; }
    }

	/// <summary>
	/// Reset in EnterBattle and advanced only while in battle.
	/// </summary>
	private TimedVariable exitCooldownTimedVariable = new TimedVariable(0.3f);

	private Transform originalCameraParent;

	public LayerMask obstructionLayerMask;

	private CarControl playerCar;

	public RectTransform uiCrosshairParent;

	private Dictionary<CombatTarget, Crosshair> crosshairs = new Dictionary<CombatTarget, Crosshair>();

	private float zoom;

	private bool shouldShowCrossHairs = true;

	void Start()
	{
		playerCar = Game.singleton.playerCar;
		mainCamera = Camera.main;
	}

	void Update()
	{
		shouldShowCrossHairs = true;

		if (inBattle)
		{
			exitCooldownTimedVariable.Step(Time.deltaTime);

			// Leaves battle if the player crashed, the race finished, the checkpoint menu opened,
			// or an obstruction blocks the target.
			if (playerCar.combatTarget.crashed  || Game.singleton.finished || Game.singleton.menuState == MenuState.CheckPoint || ObstructedVisionToTarget(battleTarget))
			{
				LeaveBattle();
			}
		}

		// Checked again because the LeaveBattle call above may have cleared battleTarget.
		if (inBattle)
		{
			shouldShowCrossHairs = false;

			// The start rectangle keeps the size it had on entry but follows the camera target.
			initialBattleAreaRect.center = cameraTarget.transform.position;

			var distanceOutsideOfRange = Utils.ClosestDistanceFromWithinRect(initialBattleAreaRect, battleTarget.transform.position);

			// The zoom is eased between the two configured camera distances with t = clamp(2 ×
			// distance outside, 0, 1); for example, 0.25 units outside gives t = 0.5.
			zoom = TweenFunc.easeInOutSine(GameValues.BATTLE_MAX_CAMERA_DISTANCE, GameValues.BATTLE_INITIAL_CAMERA_DISTANCE, Mathf.Clamp(distanceOutsideOfRange * 2, 0, 1));

			var newPos = Vector3.Lerp(battleTarget.transform.position, playerCar.position, 0.5f);

			var previousPos = cameraTarget.transform.position;

 			// x and y snap to the midpoint, while z moves only 10% of the way each frame to smooth
 			// the zoom.
 			newPos.z = Mathf.Lerp(previousPos.z, zoom, 0.1f);

			cameraTarget.transform.position = newPos;

			// Visible height at depth d is 2·d·tan(fov/2); with zoom -20 and a 60° field of view
			// that is about 23.1, and the width is that times the aspect ratio.
			var maxYdiff = 2.0f * -zoom * Mathf.Tan(mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			var maxXdiff = maxYdiff * mainCamera.aspect;

			// Only the height is trimmed to 70%, after the width has been computed from the full
			// height.
			maxYdiff *= 0.7f;

			battleAreaRect = new Rect(new Vector2(cameraTarget.transform.position.x - maxXdiff / 2, cameraTarget.transform.position.y - maxYdiff / 2), new Vector2(maxXdiff, maxYdiff));

			// A crash during battle counts as a kill, so the event fires before leaving.
			if (battleTarget.crashed)
			{
			    if (OnKilledOpponentEvent != null)
			        OnKilledOpponentEvent();
			    
				LeaveBattle();
			}
			else if (!battleAreaRect.Contains(battleTarget.transform.position))
			{
				LeaveBattle();
			}
		}
		else if(Game.singleton.menuState != MenuState.Game)
		{
			shouldShowCrossHairs = false;
			// Outside the game menu, any pending fling is cancelled.
			StopFling();
		}
		else
		{
			shouldShowCrossHairs = true;

			// A fling is in progress; battle starts once the target fits inside the camera-sized
			// rectangle.
			if (waitForEnterTarget != null)
			{
				var cameraPos = Vector3.Lerp(waitForEnterTarget.transform.position, playerCar.body.transform.position, 0.5f);

				cameraTarget.SetPosition(cameraPos.x, cameraPos.y);

				var maxYdiff = 2.0f * -GameValues.BATTLE_INITIAL_CAMERA_DISTANCE * Mathf.Tan(mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
				var maxXdiff = maxYdiff * mainCamera.aspect;

				maxYdiff *= 0.7f;

				battleAreaRect = new Rect(new Vector2(cameraTarget.transform.position.x - maxXdiff / 2, cameraTarget.transform.position.y - maxYdiff / 2), new Vector2(maxXdiff, maxYdiff));

				// Saved as the start area that drives the zoom once battle begins.
				initialBattleAreaRect = battleAreaRect;

				if (battleAreaRect.Contains(waitForEnterTarget.transform.position))
				{
					EnterBattle(waitForEnterTarget);
				}
			}
		}

		foreach (var value in crosshairs)
		{
			if (value.Key.onScreen && shouldShowCrossHairs)
			{
				// A crosshair shows only for targets ahead of the player on x and in clear line of
				// sight.
				if (playerCar.position.x < value.Key.transform.position.x && !ObstructedVisionToTarget(value.Key))
				{
					value.Value.Show();
				}
				else
				{
					value.Value.Hide();
				}
			}
			else
			{
				value.Value.Hide();
			}
		}

		// Iterates over a copy because SignoffTarget removes entries from targets.
		var toRelease = targets.ToArray();

		foreach (var target in toRelease)
		{
			if (target.crashed)
			{
				SignoffTarget(target);
			}
		}
	}

	void StopFling()
	{
		playerCar.StopFling();

		if (waitForEnterTarget != null)
		{
			if (crosshairs.ContainsKey(waitForEnterTarget))
			{
				crosshairs[waitForEnterTarget].LockOff();
			}

			waitForEnterTarget = null;
		}
	}

	public void StartSlowmo()
	{
		Game.singleton.SetTimeScale(0.1f, 0.8f);
		audioSystem.LowPass();
		audioSource.PlayOneShot(ResourceSystem.singleton.enterSlomoClip);
	}

	public void StopSlowmo()
	{
		audioSystem.resetAudio();
		audioSource.PlayOneShot(ResourceSystem.singleton.exitSlomoClip);

		// After the finish the time scale is not restored.
		if (!Game.singleton.finished)
		{
			Game.singleton.RestorePreviousTimeScale(0.4f);
		}
	}

	private bool ObstructedVisionToTarget(CombatTarget target)
	{
		var distance = Vector2.Distance(target.transform.position, playerCar.position);
		var dir = ((Vector2)target.transform.position - playerCar.position).normalized;

		// The ray is limited to the target distance, so anything beyond the target is ignored.
		var hit = Physics2D.Raycast(playerCar.position, dir, distance, obstructionLayerMask);

		Debug.DrawLine(playerCar.position, playerCar.position + (dir * distance), Color.green);

		return (hit.collider != null);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0, 0, 1, 0.25f);

		Gizmos.DrawCube(battleAreaRect.center, battleAreaRect.size);

		Gizmos.color = new Color(1, 0, 0, 0.25f);

		Gizmos.DrawCube(initialBattleAreaRect.center, initialBattleAreaRect.size);
	}


	void EnterBattle(CombatTarget target)
	{
		exitCooldownTimedVariable.Reset();

		battleTarget = target;

		StartSlowmo();

		battleTarget.inCombatWithPlayer = true;
		
		Game.singleton.inGameUI.setCinemaMode(true);

		// Stored so LeaveBattle can re-parent the camera back.
		originalCameraParent = Camera.main.transform.parent;

		Camera.main.transform.parent = cameraTarget.transform;

		var newPos = Vector3.Lerp(target.transform.position, Game.singleton.playerCar.body.transform.position, 0.5f);

		newPos.z = GameValues.BATTLE_INITIAL_CAMERA_DISTANCE;

		cameraTarget.transform.position = newPos;

    	zoom = newPos.z;

		Game.singleton.inGameUI.touchIcon.ShowHand(HandType.Tap, target.transform);

		var computer = battleTarget.GetComponent<ComputerControl>();

		if(computer != null)
		{
			computer.TriggerBattleEncounter(playerCar);
		}

        if (OnEnterBattleEvent != null)
    	    OnEnterBattleEvent();
		
	}

	void LeaveBattle()
	{
		// battleTarget is cleared only after the steps that still use it.
		StopFling();

		StopSlowmo();

		battleTarget.inCombatWithPlayer = false;

		battleTarget.LeftBattle();

		battleTarget = null;

		Game.singleton.inGameUI.touchIcon.HideHand();

		Game.singleton.inGameUI.setCinemaMode(false);

		Camera.main.transform.parent = originalCameraParent;

		if (OnLeaveBattleEvent != null)
			OnLeaveBattleEvent();
	}

	private List<CombatTarget> targets = new List<CombatTarget>();

	public void RegisterTarget(CombatTarget target)
	{
		// Duplicates are ignored, so each target has exactly one crosshair.
		if (targets.Contains(target))
		{
			return;
		}

		targets.Add(target);

		var crosshair = PoolSystem.resource(Resource.Crosshair).GetComponent<Crosshair>();

		crosshair.objectFollow.followTarget = target.transform;

		crosshair.transform.SetParent(uiCrosshairParent, false);

		crosshair.Reset();

		// The listener captures this target and crosshair, so the tap flings to the right car.
		crosshair.button.onDown.AddListener(() =>
		{
			Fling(target, crosshair);
		});

		crosshairs[target] = crosshair;
	}

	public void SignoffTarget(CombatTarget target)
	{
		if (!targets.Contains(target))
		{
			return;
		}

		targets.Remove(target);

		// targets and crosshairs are kept in step, so the lookup finds the key whenever the
		// Contains check passes.
		var crosshair = crosshairs[target];

		PoolSystem.singleton.Release(crosshair.gameObject);

		crosshairs.Remove(target);
	}

	CombatTarget waitForEnterTarget;

	private Camera mainCamera;

	public void Fling(CombatTarget target, Crosshair crosshair)
	{
		// Taps on a crosshair that is already locked on are ignored.
		if (crosshair.state == Crosshair.State.LockOn)
		{
			return;
		}

		crosshair.LockOn();

		playerCar.FlingTo(target.transform); 

		target.Targetted(playerCar.gameObject);

		waitForEnterTarget = target;
	}

	public void Kill(CarControl car)
	{
		if(!Game.singleton.tutorial)
		{
			// An air kill needs both cars airborne; a null car counts as a drive-by kill.
			if(playerCar.isGrounded == false && car != null && car.isGrounded == false)
			{
				UM_GameServiceManager.Instance.UnlockAchievement(Achievements.AIR_KILL);
			}
			else
			{
				UM_GameServiceManager.Instance.UnlockAchievement(Achievements.DRIVE_BY_KILL);
			}
		}
		
		_kills++;
		
		SplashLabel.SplashText(Localisation.StringForKey(LocaleKey.SplashLabelKillsCar), false);

		Game.singleton.playerCar.Boost(1, false, true);
	}
}
