/*
 * On start, the credits screen reveals the scene and tweens its items in. Escape or
 * StartPlayership tweens them out and, 0.4 s later, transitions to the Settings scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsEvents : MonoBehaviour
{
	public TransitionPanel transitionPanel;

	public MenuTween[] menuItems;

	// Use this for initialization
	void Start()
	{
		transitionPanel.Hide(TransitionDirection.Up);
		
		foreach (var item in menuItems)
		{
			item.startTween();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			StartPlayership();
		}
	}

	public void StartPlayership()
	{
		foreach (var item in menuItems)
		{
			item.reverseTween(); 
		}
		
		Utils.DelayedBlock(() =>
		{
			transitionPanel.TransitionTo(R.Scene.Settings);
		}, 0.4f);
	}
}
