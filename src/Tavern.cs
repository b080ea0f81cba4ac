/*
 * Sequences the tavern scene. Start places the main camera, tweens the transition panel and menu
 * items in after 0.5 s, and shows the character panels after 2 s. Leaving runs SceneTransition as
 * a coroutine: everything tweens out, a sound plays 0.1 s in, the transition panel reverses at 0.3
 * s, and the scene loads 1.8 s after the start.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public class Tavern : MonoBehaviour
{
	public MenuTween[] menuItems;
	public MenuTween[] characterPanels;
	public MenuTween transitionPanel;

	public AudioSource audioSource;

	void Start () {
		Camera.main.transform.position = new Vector3(0, 0.4f, 0);

		// Invoke looks the method up by name, so renaming startTween would silently stop these
		// calls.
		transitionPanel.Invoke("startTween", 0.5f);
		foreach(var menuItem in menuItems){
			menuItem.Invoke("startTween", 0.5f);
		}
		Invoke("ShowCharacterInfo", 2.0f);
	}
	public void ShowCharacterInfo()
	{
		foreach (var characterPanel in characterPanels) {
			characterPanel.startTween();
		}
	}

	public void BackToShip(){
		StartCoroutine(SceneTransition(R.Scene.PlayerShip));
	}

	public IEnumerator SceneTransition(string sceneName){
		foreach(var menuItem in menuItems){
			menuItem.reverseTween();
		}
		foreach(var menuItem in characterPanels){
			menuItem.Invoke("reverseTween", 0.0f);
		}

		audioSource.PlayDelayed(0.1f);

		yield return new WaitForSeconds(0.3f);
		transitionPanel.reverseTween();

		yield return new WaitForSeconds(0.3f);

		yield return new WaitForSeconds(1.2f);

		SceneManager.LoadScene(sceneName);
		yield return null;
	}
}
