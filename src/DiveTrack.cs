/*
 * Builds a track that dives and climbs back, then lays a one-way metal walkway above the dip whose
 * bottom corners rest on two rock formations, and scatters three plants. Surface hits are
 * filtered, and the CoinsToJumpTo coin groups are placed here; every other kind goes to the base
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiveTrack : GeneratedTrack {
	public override void Generate(){
		base.Generate();
		List<Vector2> points = new List<Vector2>();
		startPathPoint.inControlPoint = new Vector2(0f, 0f);
		var point = startPathPoint.position;
		float dist = 30;
		float depth = 10;
		// With start S, the main points come out as S+(7,0), S+(37,-8), S+(59.5,-8) and
		// S+(74.5,-4).
		point.x += 7;

		points.Add(point);
		point.x += dist;
		point.y -= depth *0.8f;
		points.Add(point);
		point.x += dist*0.25f;
		var pathPeak = point;
		// pathPeak lands at x S+29.5, on the slope into the dip, which is where the walkway
		// begins.
		pathPeak.x -= dist*0.5f;
		point.x += dist*0.5f;
		points.Add(point);
		point.x += dist*0.5f;
		point.y += depth * 0.4f;
		points.Add(point);

		BuildMainTrack(points);

		PathSprite path = pooledTerrain(GeneralTerrainType.MetalPathTrack);
		// An enabled PlatformEffector2D makes the walkway one-way, so it can be passed from below.
		path.GetComponent<PlatformEffector2D>().enabled = true;
		List<PathPoint> walkwayPoints = new List<PathPoint>();
		pathPeak.y += depth*0.4f;
		walkwayPoints.Add(new PathPoint(pathPeak));
		int amount = 2;
		// Two 9-unit segments, each shifting height by -2 to +4, with level control points for a
		// smooth top.
		for(int i = 0; i < amount; i++){
			pathPeak.x  += dist*0.3f;
			pathPeak.y += RandomExtensions.NextFloat(random, -2, 4);
			walkwayPoints.Add(new PathPoint(pathPeak,new Vector2(-2, 0), new Vector2(2, 0)));
		}
		pathPeak.x  += dist*0.3f;
		walkwayPoints.Add(new PathPoint(pathPeak, new Vector2(0, 0), new Vector2(0, 0)));
		// The bottom corners sit 30 below the last top point, so the walkway is a closed shape
		// from x S+29.5 to S+56.5. The rocks are placed at both bottom corners.
		pathPeak.y -= depth*3f;


		var rightRock = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		rightRock.transform.position = pathPeak;

		walkwayPoints.Add(new PathPoint(pathPeak));
		pathPeak.x -= dist*0.3f*(amount+1);

		var leftRock = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		leftRock.transform.position = pathPeak;

		walkwayPoints.Add(new PathPoint(pathPeak));

		path.points = walkwayPoints;
		path.RebuildMesh();

		var plant5 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Plant));
		plant5.transform.position = RandomDecorativeSpawnSpot().position;
		var plant6 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Plant));
		plant6.transform.position = RandomDecorativeSpawnSpot().position;
		var plant7 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Plant));
		plant7.transform.position = RandomDecorativeSpawnSpot().position;
	}

	public override PathSpriteType PathType(){
		return GeneralTerrainType.SecondaryTrack.PathSpriteForEnvironment(environment);
	}


	public override void IterateInteractiveHit(int index, int count, RaycastHit2D hit) {
		var settings = Interactive.CoinsToJumpTo | Interactive.EnemyToShoot;

		var point = hit.point.intVector();
		// This is the normal's tilt from vertical in degrees: 0 when flat, positive where the
		// ground descends to the right, and negative uphill.
		int angle = Mathf.FloorToInt(Mathf.Atan2(hit.normal.x, hit.normal.y)*Mathf.Rad2Deg);
		if(difficulty > 0.2f && angle >= 0 && angle <= 60){ settings = settings.SetFlags(Interactive.JumpObstacle); }
		
		if(count - index > 15){ settings = settings.SetFlags(Interactive.CoinsAlongTrack); }
		var pick = interactivePool.PickEntry(point.x, settings);
		if(pick == Interactive.None){ return; }
		
		interactivePool.HandledEntry(HandleInteractive(pick, point));
	}
	public override int HandleInteractive(Interactive interactive, IntVector2 position){
		switch(interactive){
			case Interactive.JumpObstacle: break;
			case Interactive.CoinsToJumpTo:
				// A roll of 1 gives a 3 by 2 grid two units up; any other roll gives the shaped
				// layout.
				switch(random.ThrowDice(2)){
					case 1: return AddCoinsAsGrid(position.vector2() + Vector2.up*2, 3, 2);
					case 2:
					default:
						return AddCoinsInShape(position.vector2() + Vector2.up*2, "..cc....c\n.c..c..c.\nc....cc..\n");
				}
		}
		return base.HandleInteractive(interactive, position);
	}
}
