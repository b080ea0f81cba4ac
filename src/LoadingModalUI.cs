/*
 * Shows a modal over a DimmerPanel at 0.7 opacity and hides both together; the visible flag
 * ignores repeated show or hide calls, and the object deactivates when a reverse tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingModalUI : MonoBehaviour 
{
	public MenuScaleTween[] menuItems;
	bool visible;

	public DimmerPanel dimmer;

	void Awake () 
	{
		// init components
		Disable();
	}

	public void ShowLoadingModal() 
	{
		if (visible)
			return;

		visible = true;
		Enable();

		dimmer.Dim(0.7f);

		foreach(MenuScaleTween item in menuItems)
		{
			item.startTween();
		}
	}

	public void HideLoadingModal()
	{
		if (!visible)
			return;

		visible = false;
			
		foreach(MenuScaleTween item in menuItems)
		{
			item.reverseTween().setOnComplete(()=> 
			{
				Disable();
			});
		}

		dimmer.Dim(0f);
	}

	void Disable()
	{
		this.gameObject.SetActive(false);
	}

	void Enable()
	{
		this.gameObject.SetActive(true);
	}
}
