// The prefabs that track generation loads by path: the pooled resources ("Prefabs/Pooled/..."), the
// pooled path sprites ("Prefabs/PathSprites/_Env/..."), the handmade track parts ("Prefabs/Track/..."),
// the weather ("Prefabs/Weather/...") and the backgrounds ("Prefabs/Backgrounds/..."): the plainest
// working form of what the missing prefabs held. Blank placeholders serve for pure decoration.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    // Stands for the scene's PoolSystem: the resources every environment pools...
    static readonly Resource[] GeneralResources =
    {
        Resource.GroundExplosion, Resource.Explosion, Resource.RockBreaking, Resource.Car, Resource.Bullet,
        Resource.MuzzleFlash, Resource.Crosshair, Resource.Coin, Resource.Debris, Resource.CoinTrail,
        Resource.CoinExplosion, Resource.CameraRaycastBlock, Resource.AssassinSpeeder, Resource.EnemyBullet,
        Resource.Rocket, Resource.FlipSign,
    };

    // ...and the ones each environment pools under "Prefabs/Pooled/_Env/" (those that
    // PathSpriteExtensions.ResourceForEnvironment names, plus the desert-only decorations).
    static readonly Dictionary<TrackEnvironment, Resource[]> EnvironmentResources = new Dictionary<TrackEnvironment, Resource[]>
    {
        [TrackEnvironment.Desert] = new[]
        {
            Resource.RockObstacle, Resource.SandPlant, Resource.RockFormation, Resource.SandHouse, Resource.WindMill,
            Resource.Flag, Resource.CheckpointBase, Resource.StartLine, Resource.Finish, Resource.SandElement,
            Resource.SandTransitionTile, Resource.SandMidDeco, Resource.JunkYard, Resource.TempleDeco, Resource.Bune,
        },
        [TrackEnvironment.Snow] = new[]
        {
            Resource.IceObstacle, Resource.IcePlants, Resource.IcePlants2, Resource.IceRockFormation, Resource.IceDeco,
            Resource.IceDeco2, Resource.IceFlag, Resource.IceCheckpoint, Resource.IceStart, Resource.IceFinish,
        },
        [TrackEnvironment.Jungle] = new[]
        {
            Resource.RockObstacle, Resource.JunglePlant, Resource.JungleDecoration, Resource.JungleVines,
            Resource.JungleCheckpoint, Resource.JungleStartLine, Resource.JungleFinish,
        },
    };

    // The path sprites each environment pools (its main, secondary and metal path terrain).
    static readonly Dictionary<TrackEnvironment, PathSpriteType[]> EnvironmentPathSprites = new Dictionary<TrackEnvironment, PathSpriteType[]>
    {
        [TrackEnvironment.Desert] = new[] { PathSpriteType.DesertTrack, PathSpriteType.SandTrack, PathSpriteType.RampPath },
        [TrackEnvironment.Snow] = new[] { PathSpriteType.SnowTrack, PathSpriteType.SnowSandTrack, PathSpriteType.SnowMetalPath },
        [TrackEnvironment.Jungle] = new[] { PathSpriteType.JungleTrack, PathSpriteType.JungleWood, PathSpriteType.JungleMetalPath },
    };

    /// <summary>Stands for the scene's PoolSystem dictionaries: one object made up front, one more each time a pool runs dry.</summary>
    static void FillPoolSystem(PoolSystem pool)
    {
        int[] sizes() => new[] { 1, 1 };
        pool.generalResources = GeneralResources.ToDictionary(r => r, r => sizes());
        pool.environmentBasedResources = EnvironmentResources.ToDictionary(e => e.Key, e => e.Value.ToDictionary(r => r, r => sizes()));
        pool.environmentBasedPathSprites = EnvironmentPathSprites.ToDictionary(e => e.Key, e => e.Value.ToDictionary(p => p, p => sizes()));
    }

    static void RegisterTrackPrefabs()
    {
        Resources.Register("Prefabs/Pooled/Coin", Coin);
        Resources.Register("Prefabs/Pooled/CoinExplosion", go => go.AddComponent<CoinExplosion>());
        Resources.Register("Prefabs/Pooled/Debris", go =>
        {
            var debris = go.AddComponent<CarDebris>();
            debris.spriteRenderer = go.AddComponent<SpriteRenderer>();
            debris.body = go.AddComponent<Rigidbody2D>();
            debris.allDebris = Blank<Sprite>(3);
        });
        Resources.Register("Prefabs/Pooled/Crosshair", Crosshair);
        Resources.Register("Prefabs/Pooled/AssassinSpeeder", Assassin);
        Resources.Register("Prefabs/Pooled/CameraRaycastBlock", go =>
        {
            go.layer = LayerMask.NameToLayer(R.Layer.CameraRaycastBlock);
            go.AddComponent<BoxCollider2D>();
        });
        foreach (var environment in EnvironmentResources.Keys)
        {
            string folder = "Prefabs/Pooled/_" + environment + "/";
            Resources.Register(folder + GeneralResourceType.Checkpoint.ResourceForEnvironment(environment), Checkpoint);
            Resources.Register(folder + GeneralResourceType.Start.ResourceForEnvironment(environment), StartLine);
            Resources.Register(folder + GeneralResourceType.Obstacle.ResourceForEnvironment(environment), Obstacle);
            foreach (var type in EnvironmentPathSprites[environment])
                Resources.Register("Prefabs/PathSprites/_" + environment + "/" + type, PathSprite);
        }
        Resources.Register("Prefabs/Pooled/_Desert/SandElement", go =>
        {
            var seeded = go.AddComponent<SeededSprite>();
            seeded.sprite = go.AddComponent<SpriteRenderer>();
            // BasicGeneratedTrack picks one of five.
            seeded.sprites = Blank<Sprite>(5);
        });
        foreach (TrackPart part in Enum.GetValues(typeof(TrackPart)))
        {
            if (part > TrackPart.Finish)
                Resources.Register("Prefabs/Track/" + part, HandMadeTrack);
        }
        foreach (Weather weather in Enum.GetValues(typeof(Weather)))
            Resources.Register("Prefabs/Weather/" + weather, go => go.AddComponent<ObjectFollow>());
    }

    /// <summary>A coin: the trigger the car enters, its animator, and the body and collider used when it flies.</summary>
    static void Coin(GameObject go)
    {
        go.layer = LayerMask.NameToLayer(R.Layer.CollectableTrigger);
        var coin = go.AddComponent<Collectable>();
        go.AddComponent<SpriteRenderer>();
        coin.animator = go.AddComponent<Animator>();
        coin.body = go.AddComponent<Rigidbody2D>();
        Trigger(go, Vector2.one);
        coin.physicsCollider = Node(go, "Physics", R.Layer.Collectable).AddComponent<CircleCollider2D>();
        coin.physicsCollider.radius = 0.3f;
    }

    /// <summary>The start line: its trigger stands across the entry piece, just past the rivals' grid.</summary>
    static void StartLine(GameObject go)
    {
        var line = Node(go, "Line");
        line.transform.localPosition = new Vector3(35f, 5f, 0f);
        Trigger(line, new Vector2(1f, 20f)).gameObject.AddComponent<StartLine>();
    }

    /// <summary>A checkpoint: the trigger that stops the car, the stop it drives to and the crew.</summary>
    static void Checkpoint(GameObject go)
    {
        go.layer = LayerMask.NameToLayer(R.Layer.Checkpoint);
        var checkpoint = Trigger(go, new Vector2(4f, 20f)).gameObject.AddComponent<Checkpoint>();
        checkpoint.targetStop = Node(go, "Stop").transform;
        checkpoint.weldingDroid = Node(go, "Welding Droid");
        checkpoint.maintenanceDroid = Node(go, "Maintenance Droid");
        checkpoint.beam = Effect(go, "Beam");
    }

    /// <summary>A rock: the obstacle sits on a child, since breaking it releases its parent.</summary>
    static void Obstacle(GameObject go)
    {
        var rock = Node(go, "Rock", R.Layer.Obstacle);
        var obstacle = rock.AddComponent<Obstacle>();
        obstacle.actualCollider = rock.AddComponent<BoxCollider2D>();
        obstacle.audioSource = rock.AddComponent<AudioSource>();
        obstacle.spriteRenderer = rock.AddComponent<SpriteRenderer>();
        // The trigger in which a car that breaks rocks breaks it (Obstacle.OnTriggerEnter2D).
        Trigger(rock, new Vector2(2f, 2f));
    }

    static void Crosshair(GameObject go)
    {
        var crosshair = go.AddComponent<Crosshair>();
        crosshair.rectTransform = (RectTransform)go.transform;
        crosshair.button = go.AddComponent<AeButton>();
        crosshair.objectFollow = go.AddComponent<ObjectFollowUI>();
        crosshair.reference = go.AddComponent<PoolReference>();
        crosshair.image = go.AddComponent<Image>();
        crosshair.upperLevelImage = Node(go, "Upper").AddComponent<Image>();
        // The target and the lock-on sprite.
        crosshair.crosshairs = Blank<Sprite>(2);
        crosshair.audiosource = go.AddComponent<AudioSource>();
    }

    static void Assassin(GameObject go)
    {
        go.layer = LayerMask.NameToLayer(R.Layer.CombatTarget);
        var assassin = go.AddComponent<AssassinEnemy>();
        assassin.combatTarget = go.AddComponent<CombatTarget>();
        assassin.combatTarget.aggroOnTrigger = true;
        assassin.combatTarget.warningSystem = Effect(go, "Warning");
        Trigger(go, new Vector2(10f, 10f));
        assassin.objectFollow = go.AddComponent<ObjectFollow>();
        var gunGo = Node(go, "Gun");
        assassin.pipa = gunGo.AddComponent<GunControl>();
        assassin.pipa.gunAnchor = gunGo;
        assassin.pipa.gunGraphic = Node(gunGo, "Graphic");
        assassin.pipa.bulletSpawnPoint = Node(assassin.pipa.gunGraphic, "Muzzle");
        assassin.pipa.shellCasingLauncher = Effect(gunGo, "Shells");
        assassin.pipa.audioSource = gunGo.AddComponent<AudioSource>();
        // Two boosters (Aggro sets both) and the muzzle flash.
        assassin.boosters = new[] { Effect(go, "Booster L"), Effect(go, "Booster R") };
        assassin.muzzle = Effect(go, "Muzzle Flash");
    }

    /// <summary>A pooled path sprite: ground-layer mesh with an edge collider, edge and fill textures.</summary>
    static void PathSprite(GameObject go)
    {
        go.layer = LayerMask.NameToLayer(R.Layer.Ground);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<EdgeCollider2D>();
        go.AddComponent<PlatformEffector2D>().enabled = false;
        var path = go.AddComponent<PathSprite>();
        path.edgeTexture = new Texture2D(256, 128) { name = go.name + " edge" };
        path.fillTexture = new Texture2D(256, 256) { name = go.name + " fill" };
    }

    /// <summary>
    /// A handmade track part: one flat 100-unit stretch of ground laid out in the editor (the last two
    /// points close it at the bottom), with no interactives or decorations marked on it.
    /// </summary>
    static void HandMadeTrack(GameObject go)
    {
        var track = go.AddComponent<HandMadeGeneratedTrack>();
        var ground = Node(go, "Ground");
        PathSprite(ground);
        var path = ground.GetComponent<PathSprite>();
        path.points = new List<PathPoint>
        {
            new PathPoint(new Vector2(0f, 0f), new Vector2(-10f, 0f), new Vector2(10f, 0f)),
            new PathPoint(new Vector2(50f, 0f), new Vector2(-10f, 0f), new Vector2(10f, 0f)),
            new PathPoint(new Vector2(100f, 0f), new Vector2(-10f, 0f), new Vector2(10f, 0f)) { disableOutControlPoint = true },
            new PathPoint(new Vector2(100f, -60f)),
            new PathPoint(new Vector2(0f, -60f)),
        };
        track.mainTrackPathSprite = path;
        track.pathsprites = new[] { path };
        track.interactives = new Dictionary<int, Interactive>();
        track.interactiveSpawns = new Dictionary<int, List<InteractiveSpawn>>();
        track.decorationSpawns = new DecorationSpawn[0];
    }

    static BoxCollider2D Trigger(GameObject go, Vector2 size)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
        return box;
    }
}
