using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the player does: a fresh engine with its own saved-data folder and the scene table.</summary>
public static class Harness
{
    public static string DataDir { get; private set; }

    /// <summary>A new engine with no saved data (or the folder given, to keep a previous run's data).</summary>
    public static void Fresh(string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Engine.Reset(DataDir);
        // A new run starts with the game's static caches empty.
        UserData.ResetCache();
        TrackPartExtensions.ClearCache();
        foreach (var field in tutorialStatics)
            field.SetValue(null, Activator.CreateInstance(field.FieldType));
        SceneTable.RegisterAll();
    }

    /// <summary>Loads a scene and runs the given seconds of game time.</summary>
    public static void Load(string scene, float seconds = 0.5f)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
        Engine.Run(seconds);
    }

    /// <summary>A tap as the player's argument `tap` gives it: a touch held for two frames, then released.</summary>
    public static void Tap()
    {
        HedgehogTeam.EasyTouch.EasyTouch.Touch(Vector2.zero);
        Engine.Step();
        Engine.Step();
        HedgehogTeam.EasyTouch.EasyTouch.Release();
        Engine.Step();
    }

    static readonly FieldInfo[] tutorialStatics =
    {
        typeof(TutorialTrackGenerator).GetField("_tutorialStep", BindingFlags.NonPublic | BindingFlags.Static),
        typeof(TutorialTrackGenerator).GetField("flipCount", BindingFlags.NonPublic | BindingFlags.Static),
    };

    public static Collider2D CarCollider => Game.singleton.playerCar.body.GetComponent<Collider2D>();

    /// <summary>
    /// Carries the player's car along the ground to x, a few units a frame, as the physics engine
    /// would move it; stops early once until (asked after each frame) says so.
    /// </summary>
    public static void DriveTo(float x, Func<bool> until = null)
    {
        var car = Game.singleton.playerCar;
        while (car.position.x < x)
        {
            car.body.transform.position = Ground(Mathf.Min(x, car.position.x + 4f)) + Vector2.up * 0.5f;
            Engine.Step();
            if (until != null && until()) return;
        }
    }

    /// <summary>The ground under x, as a ray cast finds it.</summary>
    public static Vector2 Ground(float x) => Physics2D.Raycast(new Vector2(x, 100f), Vector2.down, 500f, R.Layer.GroundMask).point;

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>Sends an engine message (a trigger, a collision...) to a component, as the engine would.</summary>
    public static void Send(Component target, string message, params object[] args)
    {
        var method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method.Invoke(target, args);
    }

    /// <summary>The log lines that report an exception or error.</summary>
    public static string[] Errors() => Debug.Lines.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")).ToArray();
}
