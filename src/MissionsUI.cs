/*
 * Instantiates three mission objective entries under the container on Awake and slides the menu
 * items in or out on show and hide, with the visible flag making repeated calls do nothing. Unlike
 * the other panels, it never toggles its GameObject's active state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MissionsUI : MonoBehaviour
{
    public MenuTween[] menuItems;
    private bool visible = false;

    [Header("Mission Objects")]
    public GameObject MissionObjectivePrefab;
    public GameObject MissionContainer;

    void Awake() {
        GameObject Missionone = Instantiate(MissionObjectivePrefab, MissionContainer.transform);
        GameObject Missiontwo = Instantiate(MissionObjectivePrefab, MissionContainer.transform);
        GameObject Missionthree = Instantiate(MissionObjectivePrefab, MissionContainer.transform);
    }

    public void ShowMissions() {
        if (visible) {
            return;
        }
        visible = true;
        foreach (var item in menuItems) {
            item.startTween();
        }
	}

    public void HideMissions() {
        if (!visible) {
            return;
        }
        visible = false;
        foreach (var item in menuItems) {
            item.reverseTween();
        }
    }
}
