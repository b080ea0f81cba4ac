/*
 * Builds a short ramp track of four points at random heights and places one coin on the ground at
 * the first point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class TemplateTrack : GeneratedTrack
{
	public TemplateTrack()
	{
	}

	public override void Generate()
	{
		base.Generate();

		var mainPathPoints = new List<Vector2>();
		
		// Lowers the start by 0.2 and sets its incoming control point before the path is built.
		startPathPoint.position.y -= 0.2f;
		startPathPoint.inControlPoint = new Vector2(0.1f, 0);
		var nextPoint = startPathPoint.position;
		nextPoint.x += 20;
		mainPathPoints.Add(nextPoint);

		var coinLocation = nextPoint;
		nextPoint.x += 20;
		// Each later point is 20, 20 and then 30 units further on, with y shifted by a random -5
		// to 5, so the x offsets run 20, 40, 60 and 90.
		nextPoint.y += random.NextFloat(-5, 5);
		
		mainPathPoints.Add(nextPoint);
		
		nextPoint.x += 20;
		nextPoint.y += random.NextFloat(-5, 5);
		
		mainPathPoints.Add(nextPoint);

		nextPoint.x += 30;
		nextPoint.y += random.NextFloat(-5, 5);
		
		mainPathPoints.Add(nextPoint);
		
		BuildMainTrack(mainPathPoints, 10);

		var coin = this.pooledResource(Resource.Coin);

		// This ray has no layer mask, so the coin rests 0.5 above the first collider that the
		// downward ray hits.
		var groundHit = Physics2D.Raycast(new Vector2(coinLocation.x, (int)GameValues.TRACK_MAX_Y), Vector2.down);
		coin.transform.position = groundHit.point + new Vector2(0, 0.5f);
	}

	public override PathSpriteType PathType()
	{
		return PathSpriteType.RampPath;
	}
}
