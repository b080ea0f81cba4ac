using System.Collections.Generic;
using UnityEngine;

public class BasicGeneratedTrack : GeneratedTrack {
	public override void Generate() {
		// Builds three points 40 units apart at random heights, with flat handles 20 units long
		// for smooth hills.
		Vector2 start = startPathPoint.position;
		
		var y = start.y;
		int xRange = 40;
		int xHandle = 20;
		float xOffset = start.x;
		
		var pathPoints = new List<PathPoint>();
		
		int pointMax = 3;
		for (int i = 0; i < pointMax; i++) {
			float dif = 0;
			// 30% of the time the step is larger: 10 plus 10 to 30 scaled by difficulty, otherwise
			// 5 plus 5 to 15 scaled.
			if (RandomExtensions.IsTrueWithProbability(random, 0.3))
				dif = 10 + RandomExtensions.NextFloat(random, 10, 30) * difficulty;
			else
				dif = 5 + RandomExtensions.NextFloat(random, 5, 15) * difficulty;
			
			bool goUp = RandomExtensions.IsTrueWithProbability(random, .5);
			// Don't touch the edge ever
			if (!goUp && Mathf.Abs(y - dif - (int)GameValues.TRACK_MIN_Y) < 100) {
				goUp = true;
			} else if (goUp && Mathf.Abs(y + dif - (int)GameValues.TRACK_MAX_Y) < 30) {
				goUp = false;
			}
			dif = y + dif * (goUp ? 1 : -1);
			y = dif;
			xOffset += xRange;
			pathPoints.Add(new PathPoint(new Vector2(xOffset, dif), new Vector2(-xHandle, 0), new Vector2(xHandle, 0)));
		}
		BuildMainTrack(pathPoints);
		
		var behind = pooledResource(PathSpriteExtensions.ResourceForEnvironment(GeneralResourceType.Deco1, environment));
		// Casts down from the max track height to find the ground under the middle point.
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(pathPoints[1].position.x, (int)GameValues.TRACK_MAX_Y), Vector2.down);
		behind.transform.position = hit.point;
		if (environment == TrackEnvironment.Desert) {
			var ball = pooledResource(Resource.SandElement);
			ball.transform.position = new Vector3(hit.point.x, -RandomExtensions.NextFloat(random, 0, 3), 64);
			var ballSprite = ball.GetComponent<SeededSprite>();
			ballSprite.SetSprite(random.Next(0, 5));
		}
		
		var behindTrack = pooledResource(PathSpriteExtensions.ResourceForEnvironment(GeneralResourceType.Plant, environment));
		behindTrack.transform.position = RandomDecorativeSpawnSpot(true).position;
		var frontTrack = pooledResource(PathSpriteExtensions.ResourceForEnvironment(GeneralResourceType.Plant, environment));
		frontTrack.transform.position = RandomDecorativeSpawnSpot(true).position;
		var frontDeco = pooledResource(PathSpriteExtensions.ResourceForEnvironment(GeneralResourceType.Deco2, environment));
		frontDeco.transform.position = RandomDecorativeSpawnSpot(true).position;
		var frontFormation = pooledResource(PathSpriteExtensions.ResourceForEnvironment(GeneralResourceType.RockFormation, environment));
		frontFormation.transform.position = RandomDecorativeSpawnSpot(true).position + Vector2.up * RandomExtensions.NextFloat(random, 2, 5);
	}
	
	public override void IterateInteractiveHit(int index, int count, RaycastHit2D hit) {
		// 1. Define which interactives can POTENTIALLY spawn at this spot
		Interactive interactiveFlags =  Interactive.CoinsToJumpTo | Interactive.EnemyToShoot | Interactive.Assassin;

		// check if normal is in certain jump range, so there is a jump before the obstacle
		var normal = hit.normal;
		float angle;
		angle = Mathf.Atan2(normal.x, normal.y) * Mathf.Rad2Deg;
		// Slopes within 0 to 60 degrees by this normal measure allow a jump obstacle.
		if (angle >= 0 && angle <= 60) {
			interactiveFlags = interactiveFlags.SetFlags(Interactive.JumpObstacle);
		}
		// Coins along the track only when more than 15 hits remain, so the row fits on this part.
		if (count - index > 15) {
			interactiveFlags = interactiveFlags.SetFlags(Interactive.CoinsAlongTrack);
		}
		
		// 2. Ask the pool to pick one out out of the possible interactives (or pick none at all)
		var intVector = hit.point.intVector();
		var x = intVector.x;
		var pick = interactivePool.PickEntry(x, interactiveFlags);
		if (pick != Interactive.None) {
			// 3. Now that we know which interactive to spawn, we have to take care of spawning
			int handledX = HandleInteractive(pick, intVector);
			
			// 4. Let the pool know that it has handled a request
			// Usually you use the same x-value as in the PickEntry call
			// However, in case of the whale, we want the bounds check to be applied from the whale's position onwards and not from the point onwards
			interactivePool.HandledEntry(handledX);	
		}
	}
	
	public override int HandleInteractive(Interactive interactive, IntVector2 position) {
		switch (interactive) {
			// If it's coins to jump to, add the coins at a slightly higher position
			case Interactive.CoinsToJumpTo: {
				var closestSpawnSpot = ClosestInteractiveSpawnSpot(position.x);
				// A grid of 5 by 3 coins placed 2 units above the nearest spawn spot.
				return AddCoinsAsGrid(closestSpawnSpot.position + Vector2.up * 2, 5, 3);
			}
			default:
				return base.HandleInteractive(interactive, position);
		}
	}
}
