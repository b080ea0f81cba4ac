/*
 * Builds a flat 70-unit tutorial track with a rock obstacle near its end and one decorative plant.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialObstacleTrack : GeneratedTrack
{
	public GameObject obstacle;

	public TutorialObstacleTrack()
	{
	}

	public override void Generate()
	{
		var mainPathPoints = new List<Vector2>();
		var nextPoint = startPathPoint.position;
		nextPoint.x += 70;
		mainPathPoints.Add(nextPoint);
		
		BuildMainTrack(mainPathPoints, 10);
		
		// The rock sits 1 unit before the end, on the ground layer only.
		var groundHit = Physics2D.Raycast(new Vector2(nextPoint.x - 1, (int)GameValues.TRACK_MAX_Y), Vector2.down, 500, (int)R.Layer.GroundMask);


		obstacle = pooledResource(Resource.RockObstacle);
		obstacle.transform.position = groundHit.point;
		obstacle.transform.rotation = Quaternion.FromToRotation(Vector3.up, groundHit.normal);
		
		// The rock is aligned to the ground normal, kept as a child of the track and exposed
		// through obstacle.
		obstacle.transform.parent = transform;
		
		var plant = pooledResource(Resource.SandPlant);
		plant.transform.position = RandomDecorativeSpawnSpot(true).position;
	}
}
