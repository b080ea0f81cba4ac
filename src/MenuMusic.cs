/*
 * Keeps one object alive through PlayerShip, TitleScreen, Settings, Credits and Descent loads. The
 * first instance becomes the singleton and survives, and later ones destroy themselves.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMusic : MonoBehaviour
{
	public static MenuMusic singleton
	{
		get
		{
			return MenuMusic._singleton;
		}
	}

	private void Awake()
	{
		// A destroyed singleton compares equal to null here, so a later instance can replace it.
		if (MenuMusic._singleton != null)
		{
			Debug.LogWarning("Multiple MenuMusic instances detected, removing duplicate.");
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			MenuMusic._singleton = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		SceneManager.sceneLoaded += this.OnLevelFinishedLoading;
	}

	private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		// Any other scene destroys it, whatever the load mode.
		if (scene.name != R.Scene.PlayerShip && scene.name != R.Scene.TitleScreen && scene.name != R.Scene.Settings && scene.name != R.Scene.Credits && scene.name != R.Scene.Descent)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= this.OnLevelFinishedLoading;
	}

	private static MenuMusic _singleton;
}
