/*
 * Chooses and spawns the weather effect for a track. Setup seeds a random generator, picks a
 * Weather for the environment by a weighted draw, and passes it to SetWeather. SetWeather replaces
 * any current weather object with a prefab loaded by name that follows the main camera. During
 * play the singleton is whichever instance ran Awake last.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;

public class WeatherSystem : BaseBehavior
{
    private static WeatherSystem _singleton;

    public Dictionary<TrackEnvironment, Dictionary<Weather, int>> weatherWeights;

    public GameObject currentWeather;

    private System.Random random;

    public static WeatherSystem singleton
    {
        get
        {
            if (Application.isPlaying)
            {
                return _singleton;
            }
            else
            {
                return FindObjectOfType<WeatherSystem>();
            }
        }
    }

    private void Awake()
    {
        base.Awake();

        _singleton = this;
    }

    public void Setup(int seed, TrackEnvironment environment)
    {
        // The same seed and the same weights give the same weather. An environment missing from
        // weatherWeights throws KeyNotFoundException.
        random = new System.Random(seed);

        Weather weather = weatherWeights[environment].RandomElementByWeight(random, e => { return e.Value; }).Key;

        SetWeather(weather);

    }

    public void SetWeather(Weather weather)
    {
        if (currentWeather != null)
        {
            Destroy(currentWeather);
        }

        // Clear leaves the scene with no weather object.
        if (weather == Weather.Clear)
        {
            return;
        }
        // The prefab path is the enum name, so each non-Clear value needs a matching prefab with an
        // ObjectFollow component.
        currentWeather = Instantiate(Resources.Load("Prefabs/Weather/" + weather)) as GameObject;
        currentWeather.GetComponent<ObjectFollow>().followTarget = Camera.main.transform;
    }
}
