/*
 * Streams a track as a chain of generated parts. StartGenerating resets the seeded rng and state,
 * places the car and builds two parts. Update then adds one part at the end and destroys the
 * oldest whenever the followed car passes far enough, so the active list keeps its size.
 * Subclasses choose each part in NextTrackPart and may react to the checkpoint and finish hooks,
 * and Update also computes the player's race position from the registered race cars.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Linq;
using System;

public class TrackGenerator : MonoBehaviour
{

    public List<GeneratedTrack> activeGeneratedTracks;
    ObscuredInt tracksGenerated = 0;
    public ObscuredString seed = "42";
    public CarControl playerCar;
    public List<ComputerControl> raceCars = new List<ComputerControl>();
    
    public Dictionary<TrackPart, GameObject> trackPart;
    [HideInInspector]
    public ObscuredFloat currentMinX = 0;
    [HideInInspector]
    public ObscuredFloat currentMaxX = 0;
    public Vector2 trackStartPosition;
    public Transform playerStartTransform;
    public PriorityPool<Interactive> interactivePool;
    public PriorityPoolEntry<Interactive> racersPool;
    Rondom _rng;
    public Rondom rng
    {
        get
        {
            return _rng;
        }
    }

    public TrackEnvironment trackEnvironment = TrackEnvironment.Desert;

    public int position;
    public GameObject trackParent;
    GeneratedTrack _oldestActiveTrack, _lastGeneratedTrack;

    int _highestPosition = 0;

    public virtual void WillStartGenerating() { }
    public void StartGenerating()
    {
        WillStartGenerating();
        Reset();
        // Reset must leave interactivePool with an EnemyToShoot entry, or First throws.
        racersPool = interactivePool.entries.First(e => e.enumValue == Interactive.EnemyToShoot);
        GenerateInitial(trackParent);
    }

    public virtual void Reset()
    {
        tracksGenerated = 0;
        currentMaxX = currentMinX = 0;
        // The rng is seeded from seed.GetHashCode(), and every part draws one generation seed from
        // it in NextGeneratedTrack.
        _rng = new Rondom(new System.Random(seed.GetHashCode()));
        activeGeneratedTracks.Clear();
    }

    public void RegisterRaceCar(ComputerControl car)
    {
        raceCars.Add(car);
    }

    public void RemoveRaceCar(ComputerControl car)
    {
        raceCars.Remove(car);
    }
    public void TransferTrackGen(TrackGenerator previousTrackGenerator)
    {
        Reset();
        // Takes over the previous generator's list object itself, then disables that generator.
        activeGeneratedTracks = previousTrackGenerator.activeGeneratedTracks;
        previousTrackGenerator.enabled = false;
    }

    public virtual void GenerateInitial(GameObject parent)
    {
        playerCar.body.transform.position = playerStartTransform.position;
        currentMinX = trackStartPosition.x;
        var firstTrack = NextGeneratedTrack(new PathPoint(trackStartPosition), parent);
        activeGeneratedTracks.Add(firstTrack);
        // The second part starts where the first one ends.
        var secondTrack = NextGeneratedTrack(firstTrack.endPoint, parent);
        
        activeGeneratedTracks.Add(secondTrack);
    }
    
    public virtual void Update()
    {
        _oldestActiveTrack = activeGeneratedTracks.FirstOrDefault();
        _lastGeneratedTrack = activeGeneratedTracks.Last();

        var x = playerCar.followTarget.position.x;
        
        // Shifts only once the followed x passes the oldest part's end by half the newest part's
        // width.
        if (x > _oldestActiveTrack.endPoint.position.x + _lastGeneratedTrack.width / 2f)
        {
            currentMinX = _oldestActiveTrack.endPoint.position.x;
            
            //ADD a new track
            activeGeneratedTracks.Add(NextGeneratedTrack(_lastGeneratedTrack.endPoint, trackParent));

            //REMOVE the old track
            _oldestActiveTrack.Release();
            Destroy(_oldestActiveTrack.gameObject);
            activeGeneratedTracks.RemoveAt(0);
        }
        // Counts the entries still remaining in racersPool, the player and each registered car,
        // then drops one for each car the player is ahead of or that has crashed; for example, 2
        // remaining and 3 cars with one passed and one crashed give 4.
        _highestPosition = racersPool.remaining + 1 + raceCars.Count();
        foreach (var raceCar in raceCars)
        {
            var playerX = playerCar.position.x;
            if (playerX>raceCar.car.position.x || raceCar.car.combatTarget.crashed)
            {
                _highestPosition--;
            }
        }
        position = _highestPosition;
        Game.singleton.inGameUI.gameplayPanel.SetPosition(_highestPosition);
    }

    public virtual GeneratedTrack NextGeneratedTrack(PathPoint startPoint, GameObject parent = null)
    {
        var track = NextTrackPart();
        track.gameObject.name += " " + tracksGenerated;
        tracksGenerated++;
        track.Generate(rng.Range(0, int.MaxValue), startPoint, trackEnvironment);
        
        if (parent != null)
        {
            track.transform.parent = parent.transform;
        }
        
        // currentMaxX follows the end of the newest part, which subclasses use as their pick
        // position.
        currentMaxX = track.endPoint.position.x;
        return track;
    }

    /// <summary>
    /// Returns null here, so subclasses must supply the part that NextGeneratedTrack renames and
    /// generates.
    /// </summary>
    public virtual GeneratedTrack NextTrackPart()
    {
        return null;
    }

    public virtual void EnteredCheckpointZone() { }
    public virtual void SaveCheckpoint(CheckpointTrack cpt) { }
    public virtual void LeaveCheckpointZone() { }

    public virtual void Finished() { }
}
