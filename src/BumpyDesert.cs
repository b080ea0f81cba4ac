/*
 * Builds a wavy track segment, places a flag, three rock formations and a decoration on its
 * surface, and filters which interactive kinds each surface hit may get. Props pick their x from
 * the generated point list and find the ground with a downward raycast, so the list must be filled
 * and the track built before any prop is placed. CoinsToJumpTo coin groups are placed here; every
 * other kind goes to the base handler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BumpyDesert:GeneratedTrack{

	public override void Generate(){
		base.Generate();
		List<Vector2> points = new List<Vector2>();
		float diff = difficulty;

		startPathPoint.inControlPoint = new Vector2(0.1f, 0.0f);
		Vector2 point = startPathPoint.position;
		// One fixed point 10 ahead plus twelve steps of 10 to 15 each gives thirteen points,
		// spanning about 130 to 190 units past the start.
		point.x += 10;
		points.Add(point);

		// Difficulty only widens the vertical jitter per step, from ±3 up to 0.5 to ±5 above it.
		if(diff <= 0.5f){
			for(int i = 0; i < 12; i++){
				point.x += RandomExtensions.NextFloat(random, 10, 15);
				point.y += RandomExtensions.NextFloat(random, -3, 3);
				points.Add(point);
			}
		}

		if(diff > 0.5f){
			for(int i = 0; i < 12; i++){
				point.x += RandomExtensions.NextFloat(random, 10, 15);
				point.y += RandomExtensions.NextFloat(random, -5, 5);
				points.Add(point);
			}
		}

		BuildMainTrack(points, controlPointDistance:5f);

		if(environment == TrackEnvironment.Desert){
			GameObject sand = pooledResource(Resource.SandTransitionTile);
			sand.transform.position = startPathPoint.position + new Vector2(0, 0.27f);
		}

		GameObject flag = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Flag));
		Vector2 flagPoint = points[random.Next(4,8)];
		// Casting down from TRACK_MAX_Y at the point's x puts the prop on the built surface rather
		// than at the control point's height.
		RaycastHit2D flagHit = Physics2D.Raycast(new Vector2(flagPoint.x, (int)GameValues.TRACK_MAX_Y), Vector2.down);
		flag.transform.position = flagHit.point + new Vector2(0,0);

		GameObject startRock = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		Vector2 startRockPoint = points.First();
		RaycastHit2D startRockHit = Physics2D.Raycast(new Vector2(startRockPoint.x, (int)GameValues.TRACK_MAX_Y), Vector2.down);
		startRock.transform.position = startRockHit.point + new Vector2(0, 3);

		GameObject nearRock = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		Vector2 nearRockPoint = points[random.Next(2,5)];
		RaycastHit2D nearRockHit = Physics2D.Raycast(new Vector2(nearRockPoint.x, (int)GameValues.TRACK_MAX_Y), Vector2.down);
		nearRock.transform.position = nearRockHit.point + new Vector2(0, 2);
		float scale = RandomExtensions.NextFloat(random, 2, 5);
		// Jungle replaces the random scale with a fixed 2, here and for the far rock.
		if(environment == TrackEnvironment.Jungle){ scale = 2f; }
		nearRock.transform.localScale = new Vector3(scale, scale, scale);

		GameObject farRock = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		Vector2 farRockPoint = points[random.Next(5,9)];
		RaycastHit2D farRockHit = Physics2D.Raycast(new Vector2(farRockPoint.x, (int)GameValues.TRACK_MAX_Y), Vector2.down);
		farRock.transform.position = farRockHit.point + new Vector2(0, 2);
		scale = RandomExtensions.NextFloat(random, 3, 4);
		if(environment == TrackEnvironment.Jungle){ scale = 2f; }
		farRock.transform.localScale = new Vector3(scale, scale, scale);

		GameObject deco = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Deco2));
		Vector2 decoPoint = points[random.Next(1,11)];
		RaycastHit2D decoHit = Physics2D.Raycast(new Vector2(decoPoint.x, (int)GameValues.TRACK_MAX_Y), Vector2.down);
		deco.transform.position = decoHit.point + new Vector2(0, -3);
	}

	public override PathSpriteType PathType(){
		return GeneralTerrainType.SecondaryTrack.PathSpriteForEnvironment(environment);
	}

	public override void IterateInteractiveHit(int index, int count, RaycastHit2D hit){
		var settings = Interactive.CoinsToJumpTo | Interactive.EnemyToShoot;

		var point = hit.point.intVector();
		// Atan2(normal.x, normal.y) is the normal's tilt from vertical in degrees: 0 on flat
		// ground, positive where the ground descends to the right, negative uphill. Jump obstacles
		// therefore need a tilt of 0 to 60 and a difficulty above 0.2.
		int angle = Mathf.FloorToInt(Mathf.Atan2(hit.normal.x, hit.normal.y)*Mathf.Rad2Deg);
		if(difficulty > 0.2f && angle >= 0 && angle <= 60){ settings = settings.SetFlags(Interactive.JumpObstacle); }
		
		// Coins along the track need count - index above 15, e.g. index 4 of count 20.
		if(count - index > 15){ settings = settings.SetFlags(Interactive.CoinsAlongTrack); }
		var pick = interactivePool.PickEntry(point.x, settings);
		if(pick == Interactive.None){ return; }
		
		interactivePool.HandledEntry(HandleInteractive(pick, point));
	}
	public override int HandleInteractive(Interactive interactive, IntVector2 position){
		switch(interactive){
			case Interactive.JumpObstacle: break;
			case Interactive.CoinsToJumpTo:
				// A roll of 1 gives a 3 by 2 coin grid two units above the hit; any other roll
				// gives the shaped layout at the same spot. JumpObstacle and all other kinds reach
				// the base handler.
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
