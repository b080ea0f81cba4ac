/*
 * Builds a tutorial hill for flips: a climb, a 20-unit plateau and a 40-unit descent back to the
 * start height. It adds a hidden rock near the end and two decorations.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialFlipTrack : GeneratedTrack
{
	public float topPointPosX;
	public GameObject obstacle;
	public int flipCount;
	
	public TutorialFlipTrack()
	{
	}
	
	public override void Generate()
	{
		var mainPathPoints = new List<Vector2>();
		var nextPoint = startPathPoint.position;
		nextPoint.x += 20;
		// flipCount picks the hill height (0 gives 5, 1 gives 2, 2 gives 10), and any other value
		// leaves the track flat.
		if (flipCount == 0)
		{
			nextPoint.y += 5;
		}
		else if (flipCount == 1)
		{
			nextPoint.y += 2;
		}
		else if (flipCount == 2)
		{
			nextPoint.y += 10;
		}

		var heightOffset = nextPoint.y - startPathPoint.position.y;
		mainPathPoints.Add(nextPoint);
		
		topPointPosX = nextPoint.x;
		nextPoint.x += 20;
		mainPathPoints.Add(nextPoint);

		nextPoint.x += 40;
		// The track drops by the same amount it climbed; for example, from (0,0) with height 10
		// the points are (20,10), (40,10) and (80,0).
		nextPoint.y -= heightOffset;

		mainPathPoints.Add(nextPoint);

		var raceEndPos = nextPoint;
		
		BuildMainTrack(mainPathPoints, 10);

		// The rock goes 20 units before the end, on the descent, and starts inactive.
		var groundHit = Physics2D.Raycast(new Vector2(raceEndPos.x - 20, (int)GameValues.TRACK_MAX_Y), Vector2.down, 500, (int)R.Layer.GroundMask);

		obstacle = pooledResource(Resource.RockObstacle);
		obstacle.transform.position = groundHit.point;
		obstacle.transform.rotation = Quaternion.FromToRotation(Vector3.up, groundHit.normal);
		
		obstacle.transform.parent = transform;
		obstacle.SetActive(false);
		
		var plant = pooledResource(Resource.SandPlant);
		plant.transform.position = RandomDecorativeSpawnSpot(true).position;

		var formation = pooledResource(Resource.RockFormation);
		formation.transform.position = RandomDecorativeSpawnSpot(true).position;
	}
}
