/*
 * Keeps one object alive through Shop and Garage scene loads. The first instance becomes the
 * singleton and survives loads, and later ones destroy themselves. After any other scene loads, it
 * destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GarageMusic : MonoBehaviour
{
	public static GarageMusic singleton
	{
		get
		{
			return GarageMusic._singleton;
		}
	}

	private void Awake()
	{
		// A destroyed singleton compares equal to null under Unity's overloaded operator, so a
		// later instance can take its place.
		if (GarageMusic._singleton != null)
		{
			Debug.LogWarning("Multiple GarageMusic instances detected, removing duplicate.");
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			GarageMusic._singleton = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		SceneManager.sceneLoaded += this.OnLevelFinishedLoading;
	}

	private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		if (scene.name != R.Scene.Shop && scene.name != R.Scene.Garage)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= this.OnLevelFinishedLoading;
	}

	private static GarageMusic _singleton;
}
