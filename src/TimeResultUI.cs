/*
 * Shows a race result panel. Awake collapses the menu items to zero scale. ShowTimeResults sets
 * the formatted time, trophy sprite and three position labels, then scales the items in.
 * HideTimeResults scales them out. The visible flag makes both calls repeat-safe.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeResultUI : MonoBehaviour
{
	public Image trophyImage;
	public Sprite[] trophies;

	public SuperTextMesh[] targetTimes;
	public MenuScaleTween[] menuItems;
	public SuperTextMesh timeResult;

	bool visible = false;

	// Use this for initialization
	void Awake ()
	{
		foreach(var menuItem in menuItems){
			menuItem.transform.localScale = Vector3.zero;
		}
	}

	public void ShowTimeResults(Trophy trophy, float time)
	{
		if (visible)
			return;
		
		visible = true;

		timeResult.Text = Utils.FormatFloatToTime(time);
		// The trophy value minus one indexes the sprite array, so a value of 3 selects
		// trophies[2].
		trophyImage.sprite = trophies[ (int)trophy - 1 ];

		targetTimes[ 0 ].Text = "3rd Position";
		targetTimes[ 1 ].Text = "2nd Position";
		targetTimes[ 2 ].Text = "1st Position";
	
		foreach (var menuItem in menuItems) {
			menuItem.startTween ();
		}
	}

	public void HideTimeResults()
	{
		if (!visible)
			return;
		
		visible = false;

		foreach(var menuItem in menuItems){
			menuItem.reverseTween();
		}
	}
}
