/*
 * Maps track parts to environments and to scene objects. SupportedTrackEnvironments gives the
 * environment flags each part may appear in, and the prefab cache loads hand-built parts from
 * Resources by enum name. ToComponentOnGameObject either builds a procedural part as a new object
 * with its track component or instantiates the cached prefab for any other part. The cache is
 * static, so loaded prefabs stay shared until ClearCache.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TrackPartExtensions
{
    /// <summary>
    /// Keyed by part; CachePrefab fills it and Prefab reads it.
    /// </summary>
    static readonly Dictionary<TrackPart, GameObject> trackPartPrefabCache = new Dictionary<TrackPart, GameObject>();

    /// <summary>
    /// Flags are combined with bitwise OR: the six generic parts fit Desert, Snow and Jungle, while
    /// each handmade part fits exactly one environment.
    /// </summary>
    public static TrackEnvironment SupportedTrackEnvironments(this TrackPart tp)
    {
        switch(tp)
        {
            case TrackPart.BasicDesert:
                return TrackEnvironment.Desert | TrackEnvironment.Snow | TrackEnvironment.Jungle;
            case TrackPart.Ramp:
                return TrackEnvironment.Desert | TrackEnvironment.Snow | TrackEnvironment.Jungle;
            case TrackPart.MetalRail:
                return TrackEnvironment.Desert | TrackEnvironment.Snow | TrackEnvironment.Jungle;
            case TrackPart.MetalMindGap:
                return TrackEnvironment.Desert | TrackEnvironment.Snow | TrackEnvironment.Jungle;
            case TrackPart.Bumpy:
                return TrackEnvironment.Desert | TrackEnvironment.Snow | TrackEnvironment.Jungle;
            case TrackPart.Dive:
                return TrackEnvironment.Desert | TrackEnvironment.Snow | TrackEnvironment.Jungle;


            // Handmade tracks
            case TrackPart.HandMadeChickenTemple:
            case TrackPart.HandMadeBuneRamp:
            case TrackPart.HandMadeWallRamp:
            case TrackPart.HandMadeDogCave:
            case TrackPart.HandMadeCanuckCave:
            case TrackPart.HandMadeChemicalSand:
            case TrackPart.HandMadePoffertjesTemple:
            case TrackPart.HandMadeFourtyFive:
            case TrackPart.HandMadeSandBite:
            case TrackPart.HandMadeKopKip:
            case TrackPart.HandMadeTheTower:
            case TrackPart.HandMadeUnderMine:
            case TrackPart.HandMadeDimmu:
            case TrackPart.HandMadeZoofer:
            case TrackPart.HandMadeLumberMill:
            case TrackPart.HandMadeKillingRoad:
            case TrackPart.HandMadeSnakeWay:
            case TrackPart.HandMadeMoreMetal:
            case TrackPart.HandMadeCarnivalCreation:
            case TrackPart.HandMadeSandBurger:
            case TrackPart.HandMadeKoekoek:
            case TrackPart.HandMadeCaveKing:
            case TrackPart.HandMadeCatHills:
            case TrackPart.HandMadeLoop:
            case TrackPart.HandMadeLoopz:
                return TrackEnvironment.Desert;

            case TrackPart.IceHandMadeHond:
            case TrackPart.IceHandMadePoppop:
            case TrackPart.IceHandMadeSDoekoes:
            case TrackPart.IceHandMadeSkotoe:
            case TrackPart.IceHandMadeSLolly:
            case TrackPart.IceHandMadeSOdyssey:
            case TrackPart.IceHandMadeTempuru:
            case TrackPart.IceHandMadeDownz:
            case TrackPart.IceHandMadeDerpz:
            case TrackPart.IceHandMadeSCaves:
            case TrackPart.IceHandMadeCorner:
            case TrackPart.IceHandMadeCoaster:
            case TrackPart.IceHandMadeKoekoek:
            case TrackPart.IceHandMadeKrakaka:
            case TrackPart.IceHandMadePaprika:
                return TrackEnvironment.Snow;
            case TrackPart.JungleHandMadeZulu:
            case TrackPart.JungleHandMadeZaka:
            case TrackPart.JungleHandMadeBoko:
            case TrackPart.JungleHandMadeHaram:
            case TrackPart.JungleHandMadePool:
            case TrackPart.JungleHandMadeCaves:
            case TrackPart.JungleHandMadeRuins:
            case TrackPart.JungleHandMadeZaku:
            case TrackPart.JungleHandMadeTemple:
            case TrackPart.JungleHandMadeTower:
            case TrackPart.JungleHandMadeCastle:
            case TrackPart.JungleHandMadeRampu:
            case TrackPart.JungleHandMadeBerg:
            case TrackPart.JungleHandMadeVine:
                return TrackEnvironment.Jungle;
        }

        // Any part without a case, such as Entry, CheckPoint and Finish, counts as Desert only.
        return TrackEnvironment.Desert;
    }

    public static void CachePrefab(this TrackPart tp)
    {
        // The path is Prefabs/Track/ plus the enum name, for example Prefabs/Track/HandMadeLoop. A
        // missing prefab logs a warning and leaves the cache unchanged, as happens for parts built
        // in code.
        var prefab = Resources.Load<GameObject>("Prefabs/Track/" + tp);
        if(prefab == null)
        {
            Debug.LogWarning("Not Found or no need to cache" + tp);
            return;
        }
        // Overwrites any existing entry for the part.
        trackPartPrefabCache[tp] = prefab;
    }

    public static GameObject Prefab(this TrackPart tp)
    {
        // Loads on demand when a part was not cached first; if that load also fails, the lookup
        // below throws KeyNotFoundException.
        if (!trackPartPrefabCache.ContainsKey(tp))
        {
            Debug.LogWarning("TP Not pre-cached for some reason.");
            CachePrefab(tp);
        }
        return trackPartPrefabCache[tp];
    }

    public static void ClearCache()
    {
        trackPartPrefabCache.Clear();
    }

    /// <summary>
    /// Nine parts (BasicDesert, Ramp, MetalRail, Bumpy, MetalMindGap, Entry, Dive, CheckPoint and
    /// Finish) get a fresh object named after the enum, carrying their track component.
    /// </summary>
    public static GameObject ToComponentOnGameObject(this TrackPart tp)
    {
        GameObject go;
        switch (tp)
        {
            case TrackPart.BasicDesert:
                go = new GameObject(tp + string.Empty);
                go.AddComponent<BasicGeneratedTrack>();
                break;
            case TrackPart.Ramp:
                go = new GameObject(tp + string.Empty);
                go.AddComponent<RampGeneratedTrack>();
                break;
            case TrackPart.MetalRail:
                go = new GameObject(tp + string.Empty);
                go.AddComponent<MetalPath>();
                break;
            case TrackPart.Bumpy:
                go = new GameObject(tp + string.Empty);
                go.AddComponent<BumpyDesert>();
                break;
            case TrackPart.MetalMindGap:
                go = new GameObject(tp + string.Empty);
                go.AddComponent<MetalMindTheGap>();
                break;
            case TrackPart.Entry:
                go = new GameObject(tp + string.Empty);
                go.AddComponent<EntryTrack>();
                break;
            case TrackPart.Dive:
                go = new GameObject(tp + string.Empty);
                go.AddComponent<DiveTrack>();
                break;
            case TrackPart.CheckPoint:
                go = new GameObject(tp + string.Empty);
                go.AddComponent<CheckpointTrack>();
                break;
            case TrackPart.Finish:
                go = new GameObject(tp + string.Empty);
                go.AddComponent<FinishTrack>();
                break;
            default:
                // Every other part clones its prefab, and the clone is renamed to the plain enum
                // name in place of the name Instantiate gives it.
                go = GameObject.Instantiate(tp.Prefab());
                go.name = tp + string.Empty;
                break;
        }
        return go;
    }
   
}
