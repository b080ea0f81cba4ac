/*
 * Builds a flat 45-unit segment with a checkpoint at its middle and tracks whether the player car
 * is inside. Enter hands the car to the checkpoint's stop target and notifies Game. FixedUpdate
 * ends the checkpoint UI if the car's combat target crashes, and Exit clears that state.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckpointTrack : GeneratedTrack{
	public int index;
	public Checkpoint checkpoint;
	private CarControl playerCar;
	private bool inCheckpoint;

	private void Awake(){
		base.Awake();
		playerCar = Game.singleton.playerCar;
	}

	public void Enter(){
		playerCar.StopBoost();
		playerCar.targetTransform = checkpoint.targetStop;

		Game.singleton.EnteredCheckpoint(this);
		inCheckpoint = true;
	}

	private void FixedUpdate() {
		if(inCheckpoint){
			if(playerCar.combatTarget.crashed){
				Game.singleton.inGameUI.checkpointUI.EndCheckPoint();
			}
		}
	}

	public void Exit(){
		inCheckpoint = false;
		Game.singleton.ExitedCheckpoint();
	}
	public override void Generate(){
		List<Vector2> points = new List<Vector2>();
		float length = 45f;
		Vector2 point = startPathPoint.position;
		point.x += length;
		points.Add(point);
		BuildMainTrack(points, controlPointDistance:10f);
		checkpoint = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Checkpoint)).GetComponent<Checkpoint>();
		// Stepping back half the length puts the checkpoint 22.5 units past the start, the
		// segment's middle.
		point.x -= length/2f;
		checkpoint.transform.position = point;
	}

	public void ActivateCrew(){
		checkpoint.ShowCrew();
	}
}
