/*
 * Shows the end-of-game buttons by activating the object and tweening every button in. Hiding
 * reverses each tween and deactivates the object when they finish.
 */
using UnityEngine;

public class EndGameButtonsUI : MonoBehaviour {

	public MenuTween[] menuItems;

	bool visible = false;
	
	void Awake () {
		Disable();
	}
	
	public void ShowEndButtons() {
		if (visible) return;
		visible = true;
		Enable();
		foreach ( MenuTween m in menuItems ) {
			m.startTween();
		}
	}

	public void HideEndButtons() {
		if (!visible) return;
		visible = false;
		foreach ( MenuTween m in menuItems ) {
			// Each reverse tween calls Disable when it completes, so the first one to finish
			// deactivates the whole object.
			m.reverseTween().setOnComplete(Disable);
		}
	}

	void Disable () {
		gameObject.SetActive (false);
	}
	
	void Enable () {
		gameObject.SetActive (true);
	}
}
