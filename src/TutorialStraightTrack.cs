/*
 * Builds a flat tutorial straight of 70 / 2.5 = 28 units in one segment and adds one decorative
 * plant.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialStraightTrack : GeneratedTrack
{
	public TutorialStraightTrack()
	{
	}

	public override void Generate()
	{
		var mainPathPoints = new List<Vector2>();
		var nextPoint = startPathPoint.position;
		nextPoint.x += 70 / 2.5f;
		mainPathPoints.Add(nextPoint);
		
		BuildMainTrack(mainPathPoints, 10);
		
		var plant = pooledResource(Resource.SandPlant);
		plant.transform.position = RandomDecorativeSpawnSpot(true).position;
	}
}
