/*
 * Builds a flat 28-unit tutorial track and places a computer-driven enemy car on it; while the
 * game is playing, the car is registered with the battle system.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialCombatTrack : GeneratedTrack
{
	public CarControl enemyCar;
	public TutorialCombatTrack()
	{
	}
	
	public override void Generate()
	{
		var mainPathPoints = new List<Vector2>();
		var nextPoint = startPathPoint.position;
		nextPoint.x += 28;
		mainPathPoints.Add(nextPoint);
		
		BuildMainTrack(mainPathPoints, 10);

		// Casts straight down from TRACK_MAX_Y, 16 units past the start and against ground only,
		// to find where the car sits.
		var groundHit = Physics2D.Raycast(new Vector2(startPathPoint.position.x + 16, (int)GameValues.TRACK_MAX_Y), Vector2.down, 500, (int)R.Layer.GroundMask);
		
		var car = PoolSystem.resource(Resource.Car, null).GetComponent<CarControl>();
		// The pooled car has player input turned off and computer control turned on.
		car.GetComponent<PlayerControl>().enabled = false;
		
		car.driver.sprite = ResourceSystem.singleton.driverSprites[(int)DriverSpriteResource.Vono];
		
		car.body.transform.position = groundHit.point + new Vector2(0, 0.2f);
		// Tilts the car to match the slope under it.
		car.body.transform.rotation = Quaternion.FromToRotation(Vector3.up, groundHit.normal);

		var computerControl = car.GetComponent<ComputerControl>();
		computerControl.enabled = true;
		computerControl.firstBoost = false;
		
		computerControl.Setup(43, 0);

		if (Application.isPlaying)
		{
			var poolReference = car.GetComponent<PoolReference>();
			// When the pool reclaims the car, it is signed off from the battle system, which pairs
			// with the registration below.
			poolReference.willReleaseHandler = () =>
			{
				Game.battleSystem.SignoffTarget(car.combatTarget);
			};

			Game.battleSystem.RegisterTarget(car.combatTarget);
		}
		else
		{
			// Outside play mode the car is parented to the track instead.
			car.transform.parent = transform;
		}
		
		enemyCar = car;

		var plant = pooledResource(Resource.SandPlant);
		plant.transform.position = RandomDecorativeSpawnSpot(true).position;
	}
}
