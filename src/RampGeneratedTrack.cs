/*
 * Builds a ramp that launches over a 24-unit pit, a one-way landing ledge and a descending
 * run-out, then places coins over the pit and a flag beyond it. Generate records the x where the
 * ramp begins and where the landing ends. IterateInteractiveHit uses those two values to keep
 * interactives off the jump.
 */
using System.Collections.Generic;
using UnityEngine;

public class RampGeneratedTrack : GeneratedTrack {
	private int afterGapPositionX;
	private int preRampPositionX;

	public override void Generate(){
		var startPoint = startPathPoint.position;
		var point = startPoint;
		List<Vector2> points = new List<Vector2>();
		point.x += 30;
		points.Add(point);
		// With start S, the main points are S+(30,0), the pit bottom S+(42,-35), the landing
		// S+(54,0), and a run-out at S+104 that is 10 to 20 below the start.
		preRampPositionX = Mathf.FloorToInt(point.x);
		var pathPoint = point;
		pathPoint.x -=10;
		pathPoint.y -= 0.15f;
		var length = 24;
		point.x += length/2;
		point.y -= 35;
		points.Add(point);

		var gapBlock = pooledResource(Resource.CameraRaycastBlock);
		var blockCenter = startPoint;
		blockCenter.x = point.x;
		gapBlock.transform.position = blockCenter;
		gapBlock.transform.localScale = new Vector3(length, 0.4f, 1);
		var assigned = interactivePool.PickEntry(Mathf.FloorToInt(blockCenter.x), Interactive.CoinsToJumpTo);
		if(assigned != Interactive.None){
			var handledX = 0;
			// Even odds between a 6 by 5 grid and the shaped layout, both 16 units above the pit.
			if(!RandomExtensions.IsTrueWithProbability(random, 0.5)){
				handledX = AddCoinsAsGrid(blockCenter + Vector2.up*16, 6, 5);
			}else{
				handledX = AddCoinsInShape(blockCenter + Vector2.up*16, "..cc..\n.cccc.\ncccccc\ncccccc\n.cccc.\n..cc..\n");
			}
			interactivePool.HandledEntry(handledX);
		}

		var pitBottom = point;

		point.x += length/2;
		point.y = startPoint.y;
		points.Add(point);
		afterGapPositionX = Mathf.FloorToInt(point.x);

		var gapEnd = point;
		var pathPoint2 = point;

		point.x += 50;
		point.y = startPoint.y - RandomExtensions.NextFloat(random, 10, 20);
		points.Add(point);


		BuildMainTrack(points);

		PathSprite path = pooledTerrain(GeneralTerrainType.MetalPathTrack);
		path.transform.parent = transform;
		path.GetComponent<PlatformEffector2D>().enabled = false;

		// The pooled path must already hold four points, since they are set by index rather than
		// added.
		path.points[0].position = pathPoint;

		pathPoint.x += 9;
		pathPoint.y += 5;
		// The ramp top sits at S+(29,4.85), one unit short of the pit edge, curved by its enabled
		// in-control point.
		path.points[1].position = pathPoint;
		path.points[1].disableInControlPoint = false;
		path.points[1].inControlPoint = new Vector2(-3f, -4.5f);

		RaycastHit2D ground = Physics2D.Raycast(pathPoint, transform.down(), 300f, (int)R.Layer.GroundMask);
		path.points[2].position = ground.point;
		path.points[3].position = ground.point;
		path.RebuildMesh();

		PathSprite path2 = pooledTerrain(GeneralTerrainType.MetalPathTrack);
		// The enabled effector makes the landing ledge one-way, while the ramp above stays solid.
		path2.GetComponent<PlatformEffector2D>().enabled = true;
		path2.transform.parent = transform;
		
		// The ledge runs from S+(46,0) to S+(54,-0.5), with its bottom corner on the ground below
		// x 46.
		pathPoint2.y -= 0.5f;
		path2.points[1].position = pathPoint2;
		path2.points[1].inControlPoint = new Vector2(0f, 0f);
		pathPoint2.x -= 8;
		pathPoint2.y += 0.5f;
		path2.points[0].position = pathPoint2;
		path2.points[3].position = pathPoint2;
		
		RaycastHit2D ground2 = Physics2D.Raycast(pathPoint2, transform.down(), 300f, (int)R.Layer.GroundMask);
		path2.points[2].position = ground2.point;
		path2.RebuildMesh();

		if(environment == TrackEnvironment.Desert){
			var deco = pooledResource(Resource.JunkYard);
			deco.transform.position = pitBottom;
			deco.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}

		GameObject flag = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Flag));
		RaycastHit2D flagHit = Physics2D.Raycast(new Vector2(gapEnd.x, (int)GameValues.TRACK_MAX_Y), Vector2.down);
		float scale = RandomExtensions.NextFloat(random, 3, 4);
		// The flag goes 20 right of and 8 below the ground at the landing x.
		flag.transform.position = flagHit.point + new Vector2(20, -8);
		flag.transform.localScale = new Vector3(scale, scale, scale);
	}

	public override void IterateInteractiveHit(int index, int count, RaycastHit2D hit) {
		Interactive settings = Interactive.None;

		var point = hit.point.intVector();
		var x = point.x;

		// Beyond 5 units past the landing, enemies and jump obstacles are allowed, plus coins when
		// count - index exceeds 15. Before the ramp only enemies are allowed. The ramp, the pit
		// and the first 5 units after the landing allow no kinds.
		if(x > afterGapPositionX + 5){
			settings = settings.SetFlags(Interactive.EnemyToShoot | Interactive.JumpObstacle);
			if(count - index > 15){ settings = settings.SetFlags(Interactive.CoinsAlongTrack); }
		}else if(x < preRampPositionX){
			settings = settings.SetFlags(Interactive.EnemyToShoot);
		}
		
		var pick = interactivePool.PickEntry(x, settings);
		if(pick == Interactive.None){ return; }
		
		interactivePool.HandledEntry(HandleInteractive(pick, point));
	}

	public override int HandleInteractive(Interactive interactive, IntVector2 position){
		return base.HandleInteractive(interactive, position);
	}
}
