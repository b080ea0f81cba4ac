/*
 * Builds a stepped track that drops by a random depth once, or twice above difficulty 0.5, and
 * fills the space under each drop with a solid metal block. Rocks mark the start and the end.
 * Surface hits may only receive enemies to shoot.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetalMindTheGap : GeneratedTrack {
	public override void Generate(){
		base.Generate();
		var stepLength = 15f;
		var dropDepth = random.Next(5,8);
		var point = startPathPoint.position;

		GameObject startRock = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		startRock.transform.position = point;

		List<Vector2> points = new List<Vector2>();
		// With depth d the points are S+(15,0), S+(30,-d) and S+(49.5,-d), plus S+(64.5,-2d) and
		// S+(84,-2d) on the harder setting.
		point.x += stepLength;
		points.Add(point);
		// first and second record the top edges where each drop begins, and the blocks below are
		// built from them.
		var first = point;
		point.x += stepLength;
		point.y -= dropDepth;
		points.Add(point);
		point.x += stepLength*1.3f;
		points.Add(point);

		var second = point;
		float diff = difficulty;
		if(diff > 0.5f){
			point.y -= dropDepth;
			point.x += stepLength;
			points.Add(point);
			point.x += stepLength*1.3f;
			points.Add(point);
		}
		
		BuildMainTrack(points);

		GameObject endRock = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		// point is the last main-track point, so the end rock follows whichever length difficulty
		// produced.
		endRock.transform.position = point;

		var rock2 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		rock2.transform.position = RandomDecorativeSpawnSpot().position;
		var plant1 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Plant));
		plant1.transform.position = RandomDecorativeSpawnSpot().position;
		var plant2 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Plant));
		plant2.transform.position = RandomDecorativeSpawnSpot().position;

		PathSprite path = pooledTerrain(GeneralTerrainType.MetalPathTrack);
		// A disabled PlatformEffector2D leaves the block solid from every side.
		path.GetComponent<PlatformEffector2D>().enabled = false;

		List<PathPoint> blockPoints = new List<PathPoint>();
		// Block under the first drop: 15 units long, 0.5 below the edge, dropDepth deep.
		first.y -= 0.5f;
		blockPoints.Add(new PathPoint(first));
		first.x += stepLength;
		blockPoints.Add(new PathPoint(first));
		first.y -= dropDepth;
		blockPoints.Add(new PathPoint(first));
		first.x -= stepLength;
		blockPoints.Add(new PathPoint(first));
		path.points = blockPoints;
		path.RebuildMesh();

		if(diff > 0.5f){
			path = pooledTerrain(GeneralTerrainType.MetalPathTrack);
			path.GetComponent<PlatformEffector2D>().enabled = false;

			blockPoints = new List<PathPoint>();
			// This builds the same rectangle under the second drop, 0.5 below its edge.
			second.y -= 0.5f;
			blockPoints.Add(new PathPoint(second));
			second.x += stepLength;
			blockPoints.Add(new PathPoint(second));
			second.y -= dropDepth;
			blockPoints.Add(new PathPoint(second));
			second.x -= stepLength;
			blockPoints.Add(new PathPoint(second));
			path.points = blockPoints;
			path.RebuildMesh();
		}
	}

	public override PathSpriteType PathType(){
		return GeneralTerrainType.MainTrack.PathSpriteForEnvironment(environment);
	}

	public override void IterateInteractiveHit(int index, int count, RaycastHit2D hit) {
		// Only enemies are allowed, and the pick goes to the inherited HandleInteractive.
		var settings = Interactive.EnemyToShoot;
		var point = hit.point.intVector();
		var pick = interactivePool.PickEntry(point.x, settings);
		if(pick == Interactive.None){ return; }
		
		interactivePool.HandledEntry(HandleInteractive(pick, point));
	}
}
