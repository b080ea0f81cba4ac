/*
 * Lays out one stretch of track and fills it with pooled objects. Generate stores the seed, start
 * point and environment, fetches a main path sprite if none is set, runs the subclass's Generate
 * and then measures the width from endPoint, so an override must set endPoint. BuildMainTrack
 * turns surface points into a closed ground outline, then casts a ray down at each unit of x to
 * collect spawn spots that the coin, rock and car helpers draw from and often consume. Objects
 * fetched through the pooled helpers are recorded in one list so Release can return them together.
 */
using FullInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GeneratedTrack : FullInspector.BaseBehavior
{

    PathPoint _startPathPoint;
    /// <summary>
    /// Filled from the pool by Generate only when null; a sprite set beforehand is kept and not
    /// recorded for release.
    /// </summary>
    public PathSprite mainTrackPathSprite;

    /// <summary>
    /// Last surface point of the track, set by BuildMainTrack or by a subclass's Generate; Generate
    /// reads it to compute width.
    /// </summary>
    [HideInInspector]
    public PathPoint endPoint;

    /// <summary>
    /// Ground hits from the middle two thirds of the track only, a subset of interactiveSpawnSpots.
    /// </summary>
    public List<RaycastHit2D> deocrativeSpawnSpots = new List<RaycastHit2D>();
    /// <summary>
    /// Ground hits at each whole unit of x, in ascending x; the rock and coin helpers remove the
    /// spots they use, so later placements cannot reuse them.
    /// </summary>
    public List<RaycastHit2D> interactiveSpawnSpots = new List<RaycastHit2D>();

    float _width;
    /// <summary>
    /// Seeded in Generate; the random choices in this class draw from it, so the same seed and the
    /// same call order give the same layout.
    /// </summary>
    System.Random _random;
    TrackEnvironment _environment;
    [HideInInspector]
    public float difficulty;
    public PriorityPool<Interactive> interactivePool;

    /// <summary>
    /// Objects fetched through the pooled helpers, returned or destroyed together by
    /// ReleasePooledObjects.
    /// </summary>
    List<GameObject> pooledObjects = new List<GameObject>();

    public PathPoint startPathPoint
    {
        get { return _startPathPoint; }
    }

    public float width
    {
        get { return _width; }
    }

    public System.Random random
    {
        get { return _random; }
    }

    public TrackEnvironment environment
    {
        get { return _environment; }
    }

    /// <summary>
    /// Outside play mode the pool system is not used, so objects are destroyed at once. During play
    /// they go back to the pool. The list is emptied either way, so a second call does nothing.
    /// A main path sprite taken from the pool goes with them, so the next Generate fetches another.
    /// </summary>
    void ReleasePooledObjects() {
        if (mainTrackPathSprite != null && pooledObjects.Contains(mainTrackPathSprite.gameObject))
            mainTrackPathSprite = null;
        foreach (var obj in pooledObjects)
        {
            if (!Application.isPlaying)
            {
                DestroyImmediate(obj);
            }
            else
                PoolSystem.singleton.Release(obj);
        }
        pooledObjects.Clear();
    }

    /// <summary>
    /// Takes an object out of tracking so ReleasePooledObjects no longer returns or destroys it; an
    /// untracked object only logs an error.
    /// </summary>
    public void RemovePooledObject(GameObject go)
    {
        if (pooledObjects.Contains(go)) { 
            pooledObjects.Remove(go);
        }
        else
        {
            Debug.LogError("No such object " + go.name + " in my pool " + this.gameObject.name);
        }
    }

    /// <summary>
    /// Reads environment, which Generate sets before calling this.
    /// </summary>
    virtual public PathSpriteType PathType()
    {
        return GeneralTerrainType.MainTrack.PathSpriteForEnvironment(this.environment);
    }


    public void Generate(int seed, PathPoint startPathPoint, TrackEnvironment environment)
    {
        this._startPathPoint = startPathPoint;
        this._random = new System.Random(seed);
        this._environment = environment;
        // The main path sprite is fetched from the pool only when the track holds none, e.g. not
        // for a handmade track's own ground.
        if(mainTrackPathSprite==null)
        {
            mainTrackPathSprite = PoolSystem.pathSprite(PathType());
            pooledObjects.Add(mainTrackPathSprite.gameObject);
            mainTrackPathSprite.transform.parent = transform;
        }

        // Subclasses build the track here and must leave endPoint set, since the next line reads
        // it.
        Generate();

        // Horizontal span only, e.g. start x 100 and end x 350 give width 250.
        _width = endPoint.position.x - startPathPoint.position.x;
    }

    virtual public void Generate() { }
    virtual public void Release() {
        ReleasePooledObjects();
    }

    /// <summary>
    /// Wraps plain positions as path points with horizontal handles controlPointDistance to each
    /// side, e.g. 10 puts them at -10 and +10 in x.
    /// </summary>
    public void BuildMainTrack(List<Vector2> trackPoints, float controlPointDistance = 10) {
        List<PathPoint> pathPoints = new List<PathPoint>();
        foreach (var p in trackPoints)
        {
            pathPoints.Add(new PathPoint(p,new Vector2(-controlPointDistance,0),new Vector2(controlPointDistance,0)));
        }
        BuildMainTrack(pathPoints);
    }

    /// <summary>
    /// Rewrites the main sprite as a closed outline: a lowered start point, the given surface
    /// points, then two bottom corners. The last given point becomes endPoint, so trackPathPoints
    /// needs at least one point.
    /// </summary>
    public void BuildMainTrack(List<PathPoint> trackPathPoints)
    {
        PathPoint startPoint = startPathPoint;
        var startPosition = startPoint.position;
        Vector2 startControlPoint = startPoint.inControlPoint;

        mainTrackPathSprite.points.Clear();

        // Lowered by TRACK_OVERLAP below the start; its in-handle is the start point's mirrored in
        // x with no y, and its out-handle is disabled.
        mainTrackPathSprite.points.Add(new PathPoint()
        {
            position = new Vector2(startPosition.x,startPosition.y-GameValues.TRACK_OVERLAP),
            inControlPoint = new Vector2(-startControlPoint.x,0),
            disableOutControlPoint = true
        });

        // All but the last point are copied as given; the last is added below with its out-handle
        // turned off.
        for (int i = 0; i < trackPathPoints.Count-1; i++)
        {
            var p = trackPathPoints[i];
            mainTrackPathSprite.points.Add(p);
        }
       
        var endPoint = trackPathPoints.Last();
        endPoint.disableOutControlPoint = true;
        mainTrackPathSprite.points.Add(endPoint);

        this.endPoint = endPoint;
        
        // The corners drop straight to TRACK_MIN_Y, end first then start, so the surface end is
        // always the third-last point.
        mainTrackPathSprite.points.Add(new PathPoint() {position = new Vector2(endPoint.position.x, GameValues.TRACK_MIN_Y) });
        mainTrackPathSprite.points.Add(new PathPoint() { position = new Vector2(startPosition.x, GameValues.TRACK_MIN_Y) });

        mainTrackPathSprite.RebuildMesh();

        float pixelStep = 1;
        interactiveSpawnSpots.Clear();
        deocrativeSpawnSpots.Clear();
        // One sample per whole unit, e.g. a span of 120.7 gives 120 samples at start+1 through
        // start+120.
        var numSteps = Mathf.FloorToInt((endPoint.position.x - startPosition.x) / pixelStep);
        for (int i = 1; i <= numSteps; i++)
        {
            // Each ray starts at TRACK_MAX_Y and runs 500 units down against the ground layers; a
            // column with no ground adds no spot.
            var hit = Physics2D.Raycast(new Vector2(startPosition.x + i * pixelStep, GameValues.TRACK_MAX_Y), Vector2.down, 500f,(int)R.Layer.GroundMask);
            if (hit.collider != null)
            {
                interactiveSpawnSpots.Add(hit);

                // Integer sixths of the step count: with 120 steps only i from 21 to 99 also
                // become decorative spots, keeping both ends clear.
                if(i>numSteps/6 && i <numSteps-numSteps/6){
                    deocrativeSpawnSpots.Add(hit);
                }
            }
        }

        // Runs after the list is complete, once per spot in x order.
        for (int i = 0; i < interactiveSpawnSpots.Count; i++)
        {
            var hit = interactiveSpawnSpots[i];
            IterateInteractiveHit(i,interactiveSpawnSpots.Count,hit);
        }
        
    }

    virtual public void IterateInteractiveHit(int index, int count, RaycastHit2D hit)
    {
        
    }

    /// <summary>
    /// Places one interactive at the given x and returns where it ends: the last coin's x for coins
    /// along the track, otherwise the given x.
    /// </summary>
    virtual public int HandleInteractive(Interactive interactive, IntVector2 position)
    {
        switch (interactive)
        {
            case Interactive.EnemyToShoot:
                // The car goes where a downward ray at this x meets the ground; position.y is not
                // used.
                var hit = Physics2D.Raycast(new Vector2(position.x, GameValues.TRACK_MAX_Y), Vector2.down, 500f, (int)R.Layer.GroundMask);
                AddCar(hit.point,hit.normal);
                
                break;
            case Interactive.CoinsAlongTrack:
                // Between 10 and 14 coins, since Random.Next excludes its upper bound.
                return AddCoinsAlongTrack(position.x,random.Next(10,15));
            case Interactive.CoinsToJumpTo:
                Debug.LogError(interactive + " needs to be implemented yourself, hard to guess what you want");
                break;
            case Interactive.JumpObstacle:
                // The nearest spot is taken and removed from the list.
                var spot = ClosestInteractiveSpawnSpot(position.x);
                AddRock(spot.position,spot.normal);
                break;
            case Interactive.Assassin:
                // Placed at the position as given, not snapped to the ground.
                AddAssassin(position.vector2());
                break;
        }
        return position.x;
    }

    

    public void AddAssassin(Vector2 position)
    {
        var assassin = pooledResource(Resource.AssassinSpeeder).GetComponent <AssassinEnemy>();

        assassin.transform.position = position;
        assassin.Setup(random.Next(0, Int32.MaxValue));
    }

    public void AddCar(Vector2 position, Vector2 normal)
    {
        // A car prefab is reused as an enemy: player input is switched off and computer control
        // switched on.
        CarControl car = pooledResource(Resource.Car).GetComponent<CarControl>();


        var playerControl= car.GetComponent<PlayerControl>();
        playerControl.enabled = false;

        // The body is turned so its up follows the ground normal, then lifted 0.3 units off the
        // hit point along that up.
        car.body.transform.rotation = Quaternion.FromToRotation(Vector3.up, normal);
        car.body.transform.position = position + ((Vector2)(car.body.transform.up)*0.3f);

        var computer = car.GetComponent<ComputerControl>();
        computer.enabled = true;
        computer.dropsCoins = true;
        computer.Setup(random.Next(0, Int32.MaxValue),difficulty);
        if (Application.isPlaying)
        {
            // When the pool takes the car back it is signed off from combat and from the race,
            // undoing the two registrations below.
            car.GetComponent<PoolReference>().willReleaseHandler = () =>
            {
                Game.battleSystem.SignoffTarget(car.combatTarget);
                Game.singleton.trackGen.RemoveRaceCar(computer);
            };

            Game.battleSystem.RegisterTarget(car.combatTarget);
            Game.singleton.trackGen.RegisterRaceCar(computer);
        }
    }

    public void AddRock(Vector2 position, Vector2 normal)
    {
        GameObject rock = pooledResource(environment.ResourceForEnvironment(GeneralResourceType.Obstacle));
        rock.transform.position = position;

        rock.transform.rotation = Quaternion.FromToRotation(Vector3.up, normal);


        // The normal's tilt from straight up in degrees, positive toward +x; flat ground (0,1)
        // gives 0.
        float angleZ = Mathf.Atan2(normal.x, normal.y)*Mathf.Rad2Deg;

        // Five coins on a radius-2 half circle over the rock, turned by the ground's tilt.
        AddCoinsInArc(rock.transform.position,2, 5,angleZ);

    }

    /// <summary>
    /// Places a horizontal by vertical grid of coins COIN_STEP_PLACEMENT apart under a new holder,
    /// then moves the holder. E.g. start x 100 with horizontal 5 puts the holder at 98.75 and
    /// returns floor(101.25) = 101.
    /// </summary>
    public int AddCoinsAsGrid(Vector2 startPosition, int horizontal, int vertical)
    {

        var holder = new GameObject("Coin Holder Grid");
        holder.transform.parent = gameObject.transform;
        for (int j = 0; j < horizontal; j++)
        {
            for (int k = 0; k < vertical; k++)
            {
                GameObject coin = pooledResource(Resource.Coin);
                coin.transform.position = new Vector2(GameValues.COIN_STEP_PLACEMENT * j,
                    GameValues.COIN_STEP_PLACEMENT * k);
                coin.transform.rotation = Quaternion.identity;
                coin.transform.parent = holder.transform;
            }
        }

        startPosition.x = startPosition.x - horizontal / 4f;
        startPosition.y = startPosition.y - vertical / 4f;
        holder.transform.position = startPosition;

        return Mathf.FloorToInt(startPosition.x + horizontal/2f);
    }

    /// <summary>
    /// Each 'c' in shape places a coin and any other character leaves a gap; the first row is the
    /// top. E.g. "c.c\n.c." gives coins at (0,1), (2,1) and (1,0) in steps of COIN_STEP_PLACEMENT.
    /// </summary>
    public int AddCoinsInShape(Vector2 startPosition, String shape)
    {
        var holder = new GameObject("Coin Holder Shape");
        holder.transform.parent = gameObject.transform;
        String[] lines = shape.Split('\n');

        int maxL = 0;
        // Rows count from zero, so y runs from height down to 0.
        int height = lines.Count()-1;

        int y = height;
        foreach (var line in lines)
        {
            char[] chars = line.ToCharArray();

            int x = 0;
            foreach (char c in chars)
            {
                if (c == 'c')
                {
                    GameObject coin = pooledResource(Resource.Coin);
                    coin.transform.position = new Vector2(GameValues.COIN_STEP_PLACEMENT * x,
                        GameValues.COIN_STEP_PLACEMENT * y);
                    coin.transform.rotation = Quaternion.identity;
                    coin.transform.parent = holder.transform;
                }
                ++x;
            }
            maxL = Math.Max(maxL, x);
            --y;
        }

        // maxL is the longest line, so the holder is shifted back by a quarter of it, as in
        // AddCoinsAsGrid.
        startPosition.x = startPosition.x - maxL / 4f;
        startPosition.y = startPosition.y - height / 4f;
        holder.transform.position = startPosition;

        // E.g. start x 100 and longest row 8 put the holder at 98 and return 102.
        return Mathf.FloorToInt(startPosition.x + maxL /2f);
    }

    /// <summary>
    /// Spreads numberOfCoins evenly over archAngle degrees, each at the middle of its slice: 5
    /// coins over 180 sit at 18, 54, 90, 126 and 162 past startAngle. Angle 0 points to -x and 90
    /// straight up, since x subtracts the cosine; zero coins places nothing.
    /// </summary>
    public void AddCoinsInArc(Vector2 centerPosition, float radius, int numberOfCoins, float startAngle=0, float archAngle = 180)
    {
        float angleStep = archAngle/numberOfCoins;
        float angle = startAngle+(angleStep/2);
        while (numberOfCoins > 0)
        {
            GameObject coin = pooledResource(Resource.Coin);
            coin.transform.position = new Vector2(centerPosition.x - (radius * Mathf.Cos(angle * Mathf.Deg2Rad)),
                centerPosition.y + (radius * Mathf.Sin(angle * Mathf.Deg2Rad)));
            coin.transform.rotation = Quaternion.Euler(0, 0, 0);
            --numberOfCoins;
            angle += angleStep;

        }
    }

    /// <summary>
    /// Puts up to amount coins on consecutive ground spots from the one nearest positionX, each 0.4
    /// along the normal, and returns the floor of the last coin's x, or of positionX if none is
    /// placed.
    /// </summary>
    public int AddCoinsAlongTrack(float positionX, int amount)
    {
        float lastPointX = positionX;
        int spawnSpotIndex = ClosestInteractiveSpawnIndex(positionX);

        while (amount > 0)
        {

            // Stops when the walk passes the list's end; coins already placed stay.
            if (spawnSpotIndex > interactiveSpawnSpots.Count - 1)
            {
                Debug.LogWarning("Insufficient spots to fulfill AddCoinsAlongTrack for " + gameObject.name + " position " + positionX + " amount " + amount);
                
                break;
            }

            var hit = interactiveSpawnSpots[spawnSpotIndex];
            GameObject coin = pooledResource(Resource.Coin);
            coin.transform.position = hit.point +  hit.normal * 0.4f;

            coin.transform.rotation = Quaternion.identity;

            lastPointX = coin.transform.position.x;
            // Removing the used spot shifts the next one into this index, so the index never has
            // to advance.
            interactiveSpawnSpots.RemoveAt(spawnSpotIndex);
            --amount;
        }

        return Mathf.FloorToInt(lastPointX);
    }

    /// <summary>
    /// Places coins on track-relative positions, forward from leadingIndex and then backward from
    /// just before it once the end is passed. Returns the floor of the rightmost coin's world x,
    /// never below the leading spot's. E.g. 5 positions, leadingIndex 3, amount 4 place coins at 3,
    /// 4, 2 and 1.
    /// </summary>
    public int AddCoins(int leadingIndex,SpawnSpot[] positions, int amount)
    {
        int i = 0;
        int j = leadingIndex;
        int dir = 1;

        int lastPointX = Mathf.FloorToInt(positions[leadingIndex].position.x + transform.position.x);
        for (; i < amount; ++i)
        {
            if (j < positions.Length && j >= 0)
            {
                var hit = positions[j];
                GameObject coin = pooledResource(Resource.Coin);
                coin.transform.position = (Vector2)transform.position + hit.position + hit.normal * 0.4f;

                coin.transform.rotation = Quaternion.identity;
                var pos = coin.transform.position;

                if (pos.x > lastPointX)
                {
                    lastPointX = Mathf.FloorToInt(coin.transform.position.x);
                }
            }
            else
            {
                // Going out of range again while walking backward means both directions are spent;
                // setting i to amount ends the loop after the warning.
                if (dir == -1)
                {
                    Debug.LogWarning("Did not fit amount of coins, lacked " + (amount-i));
                    i = amount;
                }
                dir = -1;
                j = leadingIndex;
                // This turn placed no coin, so it does not count.
                --i;
            }
            j += (dir==1) ? 1 : -1;

        }
        return lastPointX;
    }

    /// <summary>
    /// Linear scan for the nearest x; ties keep the first, and an empty list gives 0.
    /// </summary>
    int ClosestInteractiveSpawnIndex(float positionX)
    {
        float minDist = 9999;
        int spawnSpotIndex = 0;
        for(var i=0;i<interactiveSpawnSpots.Count;++i){
            var hit = interactiveSpawnSpots[i];
            float distance = Mathf.Abs(hit.point.x - positionX);
            if (distance < minDist)
            {
                minDist = distance;
                spawnSpotIndex = i;
            }
        }
        return spawnSpotIndex;
    }

    public SpawnSpot ClosestInteractiveSpawnSpot(float positionX)
    {
        return InteractiveSpawnSpotForIndex(ClosestInteractiveSpawnIndex(positionX));
        
    }

    /// <summary>
    /// Null when no spots remain; otherwise a uniformly random spot, removed by default.
    /// </summary>
    public SpawnSpot RandomInteractiveSpawnSpot(bool consume = true)
    {
        if (interactiveSpawnSpots.Count <= 0)
            return null;
        return InteractiveSpawnSpotForIndex(random.Next(0, interactiveSpawnSpots.Count),consume);

    }

    /// <summary>
    /// With consume the spot leaves the list, so no later pick returns it.
    /// </summary>
    public SpawnSpot InteractiveSpawnSpotForIndex(int index, bool consume = true)
    {
        var hit = interactiveSpawnSpots[index];

        if (consume) { 
            interactiveSpawnSpots.Remove(hit);
        }

        return hit.spawnSpot();
        

    }

    public SpawnSpot RandomDecorativeSpawnSpot(bool consume = true)
    {
        if (deocrativeSpawnSpots.Count <= 0)
            return null;
        return DecorativeSpawnSpotForIndex(random.Next(0, deocrativeSpawnSpots.Count),consume);
    }

    public SpawnSpot DecorativeSpawnSpotForIndex(int index,bool consume = true)
    {
        var hit = deocrativeSpawnSpots[index];
        if(consume)
            deocrativeSpawnSpots.Remove(hit);
        return hit.spawnSpot();


    }

    /// <summary>
    /// Both fetch a path sprite, record it for release and parent it to the track; pooledTerrain
    /// picks the type for the current environment.
    /// </summary>
    public PathSprite pooledPath(PathSpriteType type)
    {
        var gObj = PoolSystem.pathSprite(type);
        pooledObjects.Add(gObj.gameObject);
        gObj.transform.parent = transform;
        return gObj;
    }
    public PathSprite pooledTerrain(GeneralTerrainType type)
    {
        var gObj = PoolSystem.pathSprite(type.PathSpriteForEnvironment(environment));
        pooledObjects.Add(gObj.gameObject);
        gObj.transform.parent = transform;
        return gObj;
    }

    public GameObject pooledResource(Resource resource)
    {
        var gObj = PoolSystem.resource(resource);
        // Outside the tutorial each coin asks the game's track generator whether its slot is still
        // available; an unavailable coin stays inactive, and the slot index is stored on its
        // Collectable either way.
        if (resource == Resource.Coin && Game.singleton != null && !Game.singleton.tutorial)
        {
            int index;
            gObj.gameObject.SetActive(Game.singleton.gameTrackGen.CoinAvailable(out index));
            gObj.GetComponent<Collectable>().index = index;

        }
        // && binds tighter than ||: in play mode cars and assassins are neither recorded nor
        // parented, so releasing the track leaves them; outside play mode everything is recorded.
        if (resource != Resource.Car && resource != Resource.AssassinSpeeder || !Application.isPlaying)
        {
            pooledObjects.Add(gObj);
            gObj.transform.parent = transform;
        }

        return gObj;
    }

}
