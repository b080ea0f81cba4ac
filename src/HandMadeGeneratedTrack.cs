/*
 * Builds a track from prebuilt path sprites and placed spawn data instead of generated points.
 * Generate rebuilds each sprite, moves the track to the start lowered by TRACK_OVERLAP, then walks
 * each whole local x up to the end: where interactives has a key, the pool picks one of the
 * allowed types, each matching spawn with a hit point at that x places it, and the pool is told
 * where it ended. One decoration then goes at a random hit point of each DecorationSpawn, and
 * endPoint is set in world coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using FullInspector;
using UnityEngine;

public class HandMadeGeneratedTrack : GeneratedTrack
{
    
    /// <summary>
    /// Keyed by local x; the value holds the allowed interactives and is passed to the pool as its
    /// supported flags.
    /// </summary>
    public Dictionary<int, Interactive> interactives;
    /// <summary>
    /// Keyed by the picked interactive's int value.
    /// </summary>
    public Dictionary<int, List<InteractiveSpawn>> interactiveSpawns;

    public override void Generate()
    {
        var startPosition = startPathPoint.position;
        foreach (var pathsprite in pathsprites)
        {
            pathsprite.RebuildMesh();
        }

        transform.position = startPosition+new Vector2(0f,-GameValues.TRACK_OVERLAP);

        // The third-last point, which in the layout BuildMainTrack writes is the surface end
        // before the two bottom corners; it is cloned before being shifted to world space.
        PathPoint end = mainTrackPathSprite.points[mainTrackPathSprite.points.Count-3].Clone() as PathPoint;

        int startOffset = Mathf.FloorToInt(transform.position.x);

        for (var i = 0; i < end.position.x; i++)
        {
            if (interactives.ContainsKey(i))
            {
                var interactive = interactives[i];
                // The pool is given world x, the start offset plus i.
                var entry = interactivePool.PickEntry(startOffset+i, interactive);
                if (entry != Interactive.None)
                {
                    foreach (var interactiveSpawn in interactiveSpawns[(int)entry])
                    {
                        if (interactiveSpawn.hitPoints.ContainsKey(i))
                        {
                            var spawnSpot = interactiveSpawn.hitPoints[i];
                            var endX = HandleEntry(spawnSpot, entry, i);
                            // HandleEntry returns i, so the cooldown is counted from this x.
                            interactivePool.HandledEntry(endX);
                        }
                    }
                }
            }
        }

        if (decorationSpawns != null)
        {
            foreach (var decoration in decorationSpawns)
            {
                var decorationObject = pooledResource(decoration.type);
                var decos = decoration.hitPoints.Values.ToArray();
                var spawn = decos[random.Next(0, decos.Length)];
                // Hit points are local to the track, so the track's position is added and z
                // zeroed.
                Vector3 pos = spawn.position + (Vector2)transform.position;
                pos.z = 0;
                decorationObject.transform.position = pos;
            }
        }

        end.position = end.position + startPosition;
        endPoint = end;
    }

    int HandleEntry(SpawnSpot spawnSpot, Interactive interactive, int x){
        switch (interactive)
        {
            case Interactive.EnemyToShoot:
                AddCar(spawnSpot.position+(Vector2)transform.position,spawnSpot.normal);
                break;
            case Interactive.Assassin:
                AddAssassin(spawnSpot.position + (Vector2)transform.position);
                break;
            case Interactive.CoinsAlongTrack:
                // Each coin spawn with a hit point at this x gets its own run of 10 to 14 coins,
                // walked through AddCoins from that hit point.
                var spawnSpotList = interactiveSpawns[(int)interactive];
                foreach (var coinSpawn in spawnSpotList)
                {
                    if (coinSpawn.hitPoints.ContainsKey(x))
                    {
                        var spawn = coinSpawn.hitPoints[x];
                        var spawnSpots = coinSpawn.hitPoints.Values.ToArray();
                        AddCoins(System.Array.IndexOf(spawnSpots, spawn), spawnSpots, random.Next(10, 15));
                    }
                }
                break;
            case Interactive.CoinsToJumpTo:
                AddCoinsAsGrid(spawnSpot.position + (Vector2)transform.position,5,3);
                break;
            case Interactive.JumpObstacle:
                AddRock(spawnSpot.position + (Vector2)transform.position, spawnSpot.normal);
                break;
        }
        return x;
    }


    public PathSprite[] pathsprites;
    public DecorationSpawn[] decorationSpawns;
}
