/*
 * Builds a dip in the main track covered by a one-way metal walkway at start height, split by one
 * or two gaps at difficulty 0.5 or more. Gaps are spaced evenly along the span. Each gap gets a
 * camera raycast block and possibly a coin grid. The walkway pieces are laid left to right between
 * the gaps.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetalPath : GeneratedTrack {
	/// <summary>
	/// Holds a gap's start x and its length.
	/// </summary>
	private class FloatPair{
		public readonly float start;
		public readonly float length;

		public FloatPair(float start, float length){
			this.start = start;
			this.length = length;
		}
	}

	public override void Generate(){
		base.Generate();
		int gapAmount = difficulty >= 0.5f? random.Next(1,3):0;
		float gapDepth = 5;

		startPathPoint.inControlPoint = new Vector2(-5f, 0);
		var point = startPathPoint.position;
		
		var firstPath = point;
		firstPath.y -= 0.1f;
		
		List<Vector2> points = new List<Vector2>();
		point.x += 20;
		point.y -= gapDepth;
		points.Add(point);
		if(gapAmount > 0){
			// Each gap widens the dip by 5 units.
			point.x += 5 * gapAmount;
			points.Add(point);
		}
		point.x += 20;
		point.y += gapDepth;
		points.Add(point);

		BuildMainTrack(points, controlPointDistance:10f);

		// With two gaps the span is 50, so the gaps start 16.7 and 33.3 past the start, each 5 to
		// 10 long.
		float totalGapLength = (point.x - startPathPoint.position.x);
		var gaps = new List<FloatPair>();
		for(int i = 1; i < gapAmount+1; i++){
			var gapOffset = totalGapLength/(gapAmount+1)*i;
			gaps.Add(new FloatPair(gapOffset + startPathPoint.position.x, RandomExtensions.NextFloat(random, 5, 10)));
		}
		
		for(int i = 0; i < gapAmount+1; i++){
			PathSprite path = pooledTerrain(GeneralTerrainType.MetalPathTrack);
			path.GetComponent<PlatformEffector2D>().enabled = true;

			List<PathPoint> piecePoints = new List<PathPoint>();
			piecePoints.Add(new PathPoint(firstPath));

			// Each piece ends at the next gap's start, or at endPoint's x for the last piece. With
			// no gaps, one piece covers the whole span.
			if(gapAmount == 0){
				firstPath.x += totalGapLength;
			}else if(i < gapAmount){
				firstPath.x = gaps[i].start;
			}else{
				firstPath.x = endPoint.position.x;
			}
			
			piecePoints.Add(new PathPoint(firstPath));

			var pieceTopEnd = firstPath;

			firstPath.y -= gapDepth;
			piecePoints.Add(new PathPoint(firstPath));
			// Returning to the piece's starting x closes a rectangle 5 deep.
			firstPath.x = piecePoints[0].position.x;
			piecePoints.Add(new PathPoint(firstPath));

			path.points = piecePoints;
			path.RebuildMesh();

			// Resuming from the top-right corner, then skipping the gap length, starts the next
			// piece past the gap.
			firstPath = pieceTopEnd;

			
			if(i < gapAmount){
				var gapLength = gaps[i].length;

				var blockCenter = firstPath + new Vector2(gapLength/2f, 0);
				var gapBlock = pooledResource(Resource.CameraRaycastBlock);
				gapBlock.transform.position = blockCenter;
				gapBlock.transform.localScale = new Vector3(gapLength, 1, 0.4f);

				var assigned = interactivePool.PickEntry(Mathf.FloorToInt(blockCenter.x), Interactive.CoinsToJumpTo);
				if(assigned != Interactive.None){
					AddCoinsAsGrid(blockCenter + Vector2.up*2, 5, 3);
				}

				firstPath.x += gapLength;
			}
		}

		var rock = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(points[0].x, (int)GameValues.TRACK_MAX_Y), Vector2.down);
		// The rock sits 3 below the surface hit above the dip's first point.
		rock.transform.position = hit.point + new Vector2(0,-3);
	}

	public override void IterateInteractiveHit(int index, int count, RaycastHit2D hit) {
		var settings = Interactive.EnemyToShoot | Interactive.Assassin;

		var point = hit.point.intVector();
		var x = point.x;
		var pick = interactivePool.PickEntry(x, settings);
		if(pick != Interactive.None){
			var handledX = HandleInteractive(pick, point);
			interactivePool.HandledEntry(handledX);
		}
	}
}
