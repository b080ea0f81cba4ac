/*
 * Slides a set of stat panels in and out as one group; the visible flag makes repeated show or
 * hide calls do nothing, so tweens are not restarted.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CarPartStatsUI : MonoBehaviour {

	public MenuTween[] menuItems;

	bool visible = false;

	public void ShowStats() {
		if (visible) return;
		visible = true;
		foreach ( MenuTween m in menuItems ) {
			m.startTween();
		}
	}

	public void HideStats() {
		if (!visible) return;
		visible = false;
		foreach ( MenuTween m in menuItems ) {
			m.reverseTween();
		}
	}
}
