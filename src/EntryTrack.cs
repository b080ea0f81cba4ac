/*
 * Builds the opening segment with the start object. When the track intro is shown, it lines up
 * eight computer cars ahead of the start with staggered engine starts. StartLineTriggered tells
 * Game to begin tracking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntryTrack : GeneratedTrack
{
	public override void Generate(){
		var startPoint = startPathPoint.position;
		var startObject = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Start));
		startObject.transform.position = startPoint;

		var point = startPoint;
		List<Vector2> points = new List<Vector2>();
		
		point.x += 60;
		// y is set absolutely, so the first point sits at height 0 whatever the start height; the
		// track then rises 10 and runs level.
		point.y = 0;
		points.Add(point);
		point.x += 30;
		point.y += 10;
		points.Add(point);
		point.x += 30;
		points.Add(point);

		BuildMainTrack(points, controlPointDistance:10f);

		if(environment == TrackEnvironment.Desert){
			var firstPlant = pooledResource(Resource.SandPlant);
			firstPlant.transform.position = RandomDecorativeSpawnSpot().position;
			var secondPlant = pooledResource(Resource.SandPlant);
			secondPlant.transform.position = RandomDecorativeSpawnSpot().position;
		}

		List<CarControl> startCars = new List<CarControl>();
		int emptySlot = 3;
		var engineClip = Resources.Load<AudioClip>("Audio/Engine/other-cars");
		if(Game.singleton != null && Game.singleton.inGameUI.showTrackIntro){
			// Slots 9 down to 1, skipping 3, give eight cars at x offsets 30, 28, 26, 24, 22, 20,
			// 16 and 14, leaving 18 free.
			for(int i = 9; i > 0; i--){
				if(i == emptySlot){
					continue;
				}

				var car = PoolSystem.resource(Resource.Car).GetComponent<CarControl>();
				car.GetComponent<PlayerControl>().enabled = false;
				var comp = car.GetComponent<ComputerControl>();
				comp.enabled = true;
				comp.Setup(random.Next(0, Int32.MaxValue), 0);
				comp.firstBoost = false;
				comp.releaseWhenAhead = true;
				car.motorEnabled = false;
				car.transform.position = startPathPoint.position + new Vector2(i*2 + 12, 0.5f);
				// Outside play mode the cars are parented to this track and get no delayed starts.
				if (!Application.isPlaying){
					car.transform.parent = transform;
				}else if(!Game.singleton.PlayedThisSeedLastRound()){
					Utils.DelayedBlock(() => {
	                    GameObject engine = new GameObject();
	                    AudioSource engineSound = engine.AddComponent<AudioSource>();
	                    engineSound.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
	                    engineSound.clip = engineClip;
	                    engineSound.volume = 0.3f;
	                    engineSound.time = 0.1f + UnityEngine.Random.Range(0f, 0.1f);
	                    engineSound.Play();
	                    // Gone once its sound has played.
	                    Destroy(engine, engineClip.length / engineSound.pitch);
	                }, 5.0f);
	                Utils.DelayedBlock(() => {
	                    car.motorEnabled = true;
	                }, 8.0f);
				}else{
					Utils.DelayedBlock(() => {
	                    car.motorEnabled = true;
	                }, 2.4f);
				}
				startCars.Add(car);
			}
			if(Application.isPlaying){
				Utils.DelayedBlock(() => {
					foreach(var car in startCars){
						// Each car gets CAR_MOTOR_START_SPEED times 1.8 to 2.2, that is 1.5 plus a
						// random 0.3 to 0.7.
						car.motorspeedValue = GameValues.CAR_MOTOR_START_SPEED*(1.5f + UnityEngine.Random.Range(0.3f, 0.7f));
					}
				}, 2.0f);
			}
		}
	}

	//Start Line
	public void StartLineTriggered(){
		Game.singleton.StartTracking();
	}
}
