using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gap segment: one drop, or two above difficulty 0.5, each with a metal block in the gap.
/// </summary>
public class MetalMindTheGap : GeneratedTrack {
	public override void Generate(){
		base.Generate();
		var height = 15f;
		// Each drop is 5 to 7 units.
		var offset1 = random.Next(5,8);
		var point = startPathPoint.position;

		GameObject item = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		item.transform.position = point;

		List<Vector2> points = new List<Vector2>();
		point.x += height;
		points.Add(point);
		var first = point;
		point.x += height;
		point.y -= offset1;
		points.Add(point);
		point.x += height*1.3f;
		points.Add(point);

		var second = point;
		float diff = difficulty;
		if(diff > 0.5f){
			point.y -= offset1;
			point.x += height;
			points.Add(point);
			point.x += height*1.3f;
			points.Add(point);
		}
		
		BuildMainTrack(points);

		GameObject item2 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		item2.transform.position = point;

		var rock2 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.RockFormation));
		rock2.transform.position = RandomDecorativeSpawnSpot().position;
		var plant1 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Plant));
		plant1.transform.position = RandomDecorativeSpawnSpot().position;
		var plant2 = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Plant));
		plant2.transform.position = RandomDecorativeSpawnSpot().position;

		PathSprite path = pooledTerrain(GeneralTerrainType.MetalPathTrack);
		// Platform effector off, so this block is solid from every side.
		path.GetComponent<PlatformEffector2D>().enabled = false;

		List<PathPoint> points2 = new List<PathPoint>();
		// Block under the first drop: 15 units long, 0.5 below the edge, offset1 deep.
		first.y -= 0.5f;
		points2.Add(new PathPoint(first));
		first.x += height;
		points2.Add(new PathPoint(first));
		first.y -= offset1;
		points2.Add(new PathPoint(first));
		first.x -= height;
		points2.Add(new PathPoint(first));
		path.points = points2;
		path.RebuildMesh();

		if(diff > 0.5f){
			path = pooledTerrain(GeneralTerrainType.MetalPathTrack);
			path.GetComponent<PlatformEffector2D>().enabled = false;

			points2 = new List<PathPoint>();
			second.y -= 0.5f;
			points2.Add(new PathPoint(second));
			second.x += height;
			points2.Add(new PathPoint(second));
			second.y -= offset1;
			points2.Add(new PathPoint(second));
			second.x -= height;
			points2.Add(new PathPoint(second));
			path.points = points2;
			path.RebuildMesh();
		}
	}

	public override PathSpriteType PathType(){
		return GeneralTerrainType.MainTrack.PathSpriteForEnvironment(environment);
	}

	public override void IterateInteractiveHit(int index, int count, RaycastHit2D hit) {
		var settings = Interactive.EnemyToShoot;
		var point = hit.point.intVector();
		var pick = interactivePool.PickEntry(point.x, settings);
		if(pick == Interactive.None){ return; }
		
		interactivePool.HandledEntry(HandleInteractive(pick, point));
	}
}
