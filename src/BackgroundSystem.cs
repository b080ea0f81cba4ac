/*
 * Picks and spawns the background prefab and sets the camera clear colour for a track environment.
 * Setup seeds a System.Random, so the same seed always picks the same sand variant, then calls
 * SetBackground, which destroys any earlier instance before creating the new one.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;
using Random = System.Random;

public class BackgroundSystem : BaseBehavior
{
    private static BackgroundSystem _singleton;

    public Dictionary<TrackEnvironment, Color> colors;

    private GameObject currentBackground;

    private Random random;

    /// <summary>
    /// The static field is only set in Awake, so outside play mode the getter searches the scene
    /// instead.
    /// </summary>
    public static BackgroundSystem singleton
    {
        get
        {
            if (Application.isPlaying)
            {
                return _singleton;
            }

            return FindObjectOfType<BackgroundSystem>();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        _singleton = this;
    }

    public void Setup(int seed, TrackEnvironment environment)
    {
    	random = new Random(seed);

		string theme;

        switch (environment)
        {
            case TrackEnvironment.Desert:
        		// Next(1, 3) returns 1 or 2, giving "Sand1" or "Sand2".
        		theme = "Sand" + random.Next(1, 3); 
                break;
            case TrackEnvironment.Snow:
                theme = "Snow";
                break;
            case TrackEnvironment.Jungle:
                theme = "Jungle";
                break;
            default:
        		theme = "Sand" + random.Next(1, 3); 
                break;
        }

        // colors needs an entry for every environment passed in, otherwise the lookup throws.
        Camera.main.backgroundColor = colors[environment];

        SetBackground(theme);
    }

    public void SetBackground(string background)
    {
        if(currentBackground != null)
        {
            Destroy(currentBackground);
        }

        // Snow loads "Prefabs/Backgrounds/Snow".
        currentBackground = Instantiate(Resources.Load("Prefabs/Backgrounds/" + background)) as GameObject;
    }
}
