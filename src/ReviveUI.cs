/*
 * Shows and hides the revive offer. ShowRevive fills the revives-left label, plays a sound, tweens
 * the menu items in and dims the screen, and HideRevive undoes this. The visible flag makes both
 * calls repeat-safe. Reviving runs only from the ad callback, which revives, hides the panel and
 * logs. Declining, or pressing Escape while the panel is visible, restarts the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using TMPro;

public class ReviveUI : MonoBehaviour
{
	// Public members.
	public MenuScaleTween[] menuItems;
	public DimmerPanel dimmerPanel;
	public AudioSource appearsound;

	// Shared members.
	bool visible = false;

	public TextMeshProUGUI revivesLeftLabel;

	// Called when user press "Revive" button.
	public void RevivePlayer(){
		HeyZapInit.singleton.ShowAd(() => {
			Game.singleton.Revive();
			HideRevive();
			CustomAnalytics.singleton.LogEvent("watched_ad_revive");
			CustomAnalytics.singleton.LogEvent("watched_rewarded_ad");
		});
	}

	// Called when user press "No Thanks" button.
	public void NoThanks(){
		CustomAnalytics.singleton.LogEvent("revive_no_thanks");
		Game.singleton.inGameUI.RestartScene();

		HideRevive();
	}

	void Update(){
		if((Input.GetKeyDown(KeyCode.Escape) && visible == true)){
			NoThanks();
		}
	}

	public void ShowRevive(){
		if(visible == true)
			return;
		visible = true;

		// Remaining revives are the daily limit minus revives used; for example, a limit of 3 with
		// 1 used shows 2.
		revivesLeftLabel.text = string.Format(Localisation.StringForKey(LocaleKey.RevivesLeft), (int)GameValues.NUMBER_OF_REVIVES_PER_DAY - Game.singleton.revivesUsed);

		appearsound.Play ();
		foreach(var menuItem in menuItems){
			menuItem.startTween();
		}

		dimmerPanel.Dim(0.4f);
	}

	public void HideRevive() {
		if(visible == false)
			return;
		visible = false;

		foreach(var menuItem in menuItems){
			menuItem.reverseTween();
		}

		dimmerPanel.Dim(0);
	}

	void Disable(){
		gameObject.SetActive(false);
	}

	void Enable(){
		gameObject.SetActive(true);
	}
}
