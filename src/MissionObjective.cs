/*
 * Holds a mission title and a progress label written as "progress/goal", with fixed starting text,
 * and scales in through a MenuScaleTween as soon as it wakes.
 */
using UnityEngine;

public class MissionObjective : MonoBehaviour {
	public SuperTextMesh missionTitle;
	public SuperTextMesh missionGoal;

	public MenuScaleTween scaleTween;

	void Awake()
	{
		missionTitle.Text = "foo";
		missionGoal.Text = "4/5";
		// Starting at zero scale lets the tween grow it from nothing.
		this.transform.localScale = Vector3.zero;
		ShowMission();
	}

	public void ShowMission()
	{
		scaleTween.startTween();
	}

	public void HideMission()
	{
		scaleTween.reverseTween();
	}

	void SetMissionGoal(string title)
	{
		missionTitle.Text = title;
	}

	void UpdateMissionProgress(int progress, int goal)
	{
		missionGoal.Text = progress + "/" + goal;
	}
}
