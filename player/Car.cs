// The car as its prefab holds it (the player's car in the Game and Garage scenes, the rival cars of
// "Prefabs/Pooled/Car"), and the car parts' prefabs under "Prefabs/Garage/Parts/...": the plainest
// working form of what the missing prefabs held.
using System.Linq;
using UnityEngine;

public static partial class SceneTable
{
    /// <summary>
    /// Builds a car on root (a scene object or a prefab template): CarControl, PlayerControl (enabled
    /// for the player's car), a disabled ComputerControl, the body with its joints and combat target,
    /// the Assembler with the default parts and wheels, the driver tagged "Driver", the gun, the
    /// booster flames and the effects the code plays.
    /// </summary>
    public static CarControl Car(GameObject root, bool player)
    {
        var car = root.AddComponent<CarControl>();
        var control = root.AddComponent<PlayerControl>();
        control.enabled = player;
        var computer = root.AddComponent<ComputerControl>();
        computer.enabled = false;
        computer.car = car;
        root.AddComponent<PoolReference>();
        car.audioSource = root.AddComponent<AudioSource>();
        car.boosterAudio = root.AddComponent<AudioSource>();
        car.engineSource = root.AddComponent<AudioSource>();
        control.audioSource = car.audioSource;
        control.autoTiltLayerMask = R.Layer.GroundMask;
        car.parentCamera = Node(root, "CameraParent");
        car.parentCamera.AddComponent<ObjectFollow>();

        var body = Node(root, "Body", R.Layer.Car);
        car.body = body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.8f);
        car.combatTarget = body.AddComponent<CombatTarget>();
        car.combatTarget.warningSystem = Effect(body, "Warning");
        body.AddComponent<CrashCheck>();
        car.backWheelJoint = body.AddComponent<WheelJoint2D>();
        car.frontWheelJoint = body.AddComponent<WheelJoint2D>();
        car.targetJoint = body.AddComponent<TargetJoint2D>();
        car.targetJoint.enabled = false;

        var assemblerGo = Node(body, "Assembler");
        var assembler = car.assembler = assemblerGo.AddComponent<Assembler>();
        assembler.car = car;
        // The car comes with its default parts, each with its decoration connected.
        assembler.rearPart = Part(Node(assemblerGo, "Race Back"), PartType.Back, true);
        assembler.middlePart = Part(Node(assemblerGo, "Race Middle"), PartType.Middle, true);
        assembler.frontPart = Part(Node(assemblerGo, "Race Front"), PartType.Front, true);
        assembler.wheelsParent = Node(assemblerGo, "Wheels").transform;
        assembler.rearWheel = Part(Node(assembler.wheelsParent.gameObject, "Rear Wheel"), PartType.Wheel);
        assembler.frontWheel = Part(Node(assembler.wheelsParent.gameObject, "Front Wheel"), PartType.Wheel);
        car.backWheel = assembler.rearWheel.GetComponentInChildren<Rigidbody2D>();
        car.frontWheel = assembler.frontWheel.GetComponentInChildren<Rigidbody2D>();
        car.backWheelJoint.connectedBody = car.backWheel;
        car.frontWheelJoint.connectedBody = car.frontWheel;

        var driver = Node(assemblerGo, "Driver");
        driver.tag = R.Tag.Driver;
        car.driver = driver.AddComponent<SpriteRenderer>();
        control.bobbleHead = Node(driver, "Head").AddComponent<BobbleHeads>();

        // The back wheel's ground check sits under the body as the wheels do, so it turns with the car;
        // CarControl.SetRearWheel keeps it at the foot of the back wheel in the body's space.
        var groundCheck = Node(body, "GroundCheck");
        car.backWheelGroundCheck = groundCheck.AddComponent<GroundHitCheck>();
        car.backWheelGroundCheck.groundLayers = R.Layer.GroundMask;
        car.backWheelGroundCheck.circleCollider = groundCheck.AddComponent<CircleCollider2D>();
        car.backWheelGroundCheck.circleCollider.radius = 0.5f;
        car.backWheelGroundCheck.circleCollider.isTrigger = true;
        var follow = groundCheck.AddComponent<ObjectFollow>();
        follow.followTarget = car.backWheel.transform;
        follow.keepCurrentOffset = true;
        follow.localSpace = true;
        follow.distance = 0f;

        var gunGo = Node(body, "Gun");
        var gun = gunGo.AddComponent<GunControl>();
        gun.gunAnchor = Node(gunGo, "Anchor");
        gun.gunGraphic = Node(gun.gunAnchor, "Graphic");
        gun.gunGraphic.tag = R.Tag.Gun;
        gun.gunGraphic.AddComponent<SpriteRenderer>();
        gun.bulletSpawnPoint = Node(gun.gunGraphic, "Muzzle");
        gun.bulletSpawnPoint.transform.localPosition = new Vector3(1f, 0f, 0f);
        gun.shellCasingLauncher = Effect(gunGo, "Shells");
        gun.audioSource = gunGo.AddComponent<AudioSource>();

        var boosterGo = Node(body, "Booster");
        car.boosterFX = boosterGo.AddComponent<BoosterFX>();
        // One flame object per boost level (CarControl.Boost uses levels 0 to 2).
        car.boosterFX.boosterFlameLvls = Enumerable.Range(1, 3).Select(i =>
        {
            var flame = Node(boosterGo, "Flame " + i);
            Effect(flame, "Flames");
            return flame;
        }).ToArray();
        car.boosterFX.groundBoosterFlames = Node(boosterGo, "Ground Flames");

        var flip = Node(body, "FlipIndicator").AddComponent<FlipIndicator>();
        // One mesh and one particle system per flip count (SetFlip takes 1 to 3).
        flip.meshes = Enumerable.Range(1, 3).Select(i => Node(flip.gameObject, "Flip " + i).AddComponent<MeshRenderer>()).ToArray();
        flip.particles = flip.meshes.Select(m => Effect(m.gameObject, "Sparks")).ToArray();
        car.flipIndicator = flip;

        car.coinPickupFX = Effect(body, "CoinPickup");
        car.landFX = Effect(body, "Land");
        car.jumpFX = Effect(body, "Jump");
        car.dustFX = Effect(body, "Dust");
        car.rubbleFX = Effect(body, "Rubble");
        car.RingFX = Effect(body, "Ring");
        car.smokoeFX = Effect(body, "Smoke");
        car.slingshotFX = Effect(Node(body, "Slingshot"), "Sling");
        return car;
    }

    /// <summary>
    /// A car part as its prefab under "Prefabs/Garage/Parts/..." holds it: a chassis part with its
    /// connectables (its decoration slot empty unless decorated), a wheel, or a decoration.
    /// </summary>
    static GameObject Part(GameObject go, PartType type, bool decorated = false)
    {
        switch (type)
        {
            case PartType.Back:
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<CarPart>();
                Connect(go, ConnectableType.LeftChassis, Vector2.zero);
                Connect(go, ConnectableType.Wheel, new Vector2(-0.3f, -0.5f));
                Decorate(go, new Vector2(0f, 0.3f), decorated);
                break;
            case PartType.Middle:
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<CarPart>();
                Connect(go, ConnectableType.LeftChassis, new Vector2(-0.5f, 0f));
                Connect(go, ConnectableType.RightChassis, new Vector2(0.5f, 0f));
                Connect(go, ConnectableType.DriverSeat, new Vector2(0f, 0.4f));
                Decorate(go, new Vector2(0f, 0.5f), decorated);
                break;
            case PartType.Front:
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<CarPart>();
                Connect(go, ConnectableType.RightChassis, Vector2.zero);
                Connect(go, ConnectableType.Wheel, new Vector2(0.3f, -0.5f));
                Decorate(go, new Vector2(0f, 0.3f), decorated);
                break;
            case PartType.Wheel:
                // The root's own renderer is removed by Assembler.SetPart; the tire carries the body.
                go.AddComponent<SpriteRenderer>();
                var wheel = go.AddComponent<Wheel>();
                var tire = Node(go, "Tire", R.Layer.Car);
                tire.AddComponent<Rigidbody2D>();
                tire.AddComponent<CircleCollider2D>().radius = 0.5f;
                wheel.sprite = tire.AddComponent<SpriteRenderer>();
                wheel.hydraulics = Node(go, "Hydraulics").AddComponent<SpriteRenderer>();
                wheel.frontWheelBacking = Node(go, "Front Backing").AddComponent<SpriteRenderer>();
                wheel.behindWheelBacking = Node(go, "Behind Backing").AddComponent<SpriteRenderer>();
                break;
            case PartType.Decoration:
                go.tag = R.Tag.Decoration;
                go.AddComponent<SpriteRenderer>();
                Connect(go, ConnectableType.Decoration, Vector2.zero);
                break;
        }
        return go;
    }

    static Connectable Connect(GameObject go, ConnectableType type, Vector2 anchor)
    {
        var c = go.AddComponent<Connectable>();
        c.type = type;
        c.anchor = anchor;
        return c;
    }

    /// <summary>A decoration slot, with a decoration connected to it when the part is decorated.</summary>
    static void Decorate(GameObject go, Vector2 anchor, bool decorated)
    {
        var slot = Connect(go, ConnectableType.Decoration, anchor);
        if (decorated)
            slot.connectedTo = Part(Node(go, "Decoration"), PartType.Decoration).GetComponent<Connectable>();
    }

    /// <summary>The car parts' prefabs, registered by the paths of the parts' catalogue.</summary>
    static void RegisterCarPrefabs()
    {
        foreach (var pair in Parts.collectionEverything.Where(p => p.Key != PartType.Paint))
            foreach (var part in pair.Value)
            {
                var type = pair.Key;
                Resources.Register(part.prefabPath, go => Part(go, type));
            }
        Resources.Register("Prefabs/Pooled/Car", go => Car(go, false));
        // The car's scene object and prefab leave the stop it drives to empty until a checkpoint sets it.
        UnityEngine.SceneManagement.SceneManager.LeaveEmpty(typeof(CarControl), nameof(CarControl.targetTransform));
    }

    /// <summary>A new child of parent (on the given layer), parented before anything is added to it.</summary>
    static GameObject Node(GameObject parent, string name, int layer = -1)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.layer = layer >= 0 ? layer : parent.layer;
        return go;
    }

    static GameObject Node(GameObject parent, string name, string layer)
    {
        return Node(parent, name, LayerMask.NameToLayer(layer));
    }

    static ParticleSystem Effect(GameObject parent, string name)
    {
        return Node(parent, name).AddComponent<ParticleSystem>();
    }
}
