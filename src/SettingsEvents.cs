/*
 * Runs the settings scene flow. Start reveals the screen and tweens the menu items in. Escape
 * (ignored while a modal is open) or the back button leads to the ship scene, and startCredits
 * leads to the credits scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

using UnityEngine.UI;

public class SettingsEvents : MonoBehaviour {
	public TransitionPanel transitionPanel;
	
	public MenuTween[] menuItems;

	// Use this for initialization
	void Start () {
		transitionPanel.Hide(TransitionDirection.Up);
		foreach(var menuItem in menuItems){
			menuItem.startTween();
		}
	}

	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape) && !ModalUI.singleton.IsVisible){
			StartPlayership();
		}
	}

	public void startCredits(){
		transitionPanel.TransitionTo(R.Scene.Credits);
	}

	public void StartPlayership()
	{
		transitionPanel.TransitionTo(R.Scene.PlayerShip);
	}
}
