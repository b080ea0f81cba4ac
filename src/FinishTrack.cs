/*
 * Builds a 160-unit straight segment with the finish object 60 units in, and calls
 * Game.singleton.Finish whenever the player car's follow target is past that x.
 */
using System.Collections.Generic;
using UnityEngine;

public class FinishTrack : GeneratedTrack {
	private CarControl playerCar;
	private Vector2 finishPosition;

	private void Start() {
		// Cached in Start, which Unity runs before this object's first Update.
		playerCar = Game.singleton.playerCar;
	}

	public override void Generate(){
		List<Vector2> points = new List<Vector2>();
		
		Vector2 point = startPathPoint.position;
		point.x += 60;
		finishPosition = point;
		point.x += 100;
		points.Add(point);

		BuildMainTrack(points, 10f);
		
		GameObject finish = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Finish));
		finish.transform.position = finishPosition;
	}
    private void Update() {
        if(playerCar.followTarget.position.x > finishPosition.x){
			Game.singleton.Finish();
		}
    }
}
