/*
 * Shows a date banner. Awake hides the date object. ShowDatePanel activates the panel, plays a
 * sound, joins the day title, day number, month title and year title into the label, and tweens
 * items in. HideDatePanel tweens them out and deactivates the panel as each finishes. The visible
 * flag makes both calls repeat-safe.
 */
using UnityEngine;
using UnityEngine.UI;

public class TheDateUI : MonoBehaviour {
	public MenuTween[] menuItems;

	public GameObject date;
	public Text dateText;
	public AudioSource audioSource;

	bool visible = false;

	void Awake () 	{
		date.SetActive(false);
	}

	public void ShowDatePanel()
	{
		if (visible)
			return;

		Enable ();
		visible = true;
		date.SetActive(true);
		audioSource.Play();
		dateText.text = RaceManager.singleton.DayTitle() + ", " + RaceManager.singleton.Today().ToString() + " " + RaceManager.singleton.MonthTitle() + " " + RaceManager.singleton.YearTitle();

		foreach(var menuItem in menuItems){
			menuItem.startTween();
		}
	}

	public void HideDatePanel()
	{
		if(!visible)
			return;

		visible = false;
		foreach(var menuItem in menuItems){
			menuItem.reverseTween().setOnComplete( Disable );
		}	
	}

	void Disable(){
		gameObject.SetActive(false);
	}

	void Enable(){
		gameObject.SetActive(true);
	}
}
