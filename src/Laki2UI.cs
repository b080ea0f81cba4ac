/*
 * Pops a set of scale-tweened elements in and out, playing a sound 0.3 s after showing. ScaleInit
 * runs on every item in Awake, and hiding deactivates the object once the first item's reverse
 * tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Laki2UI : MonoBehaviour 
{
	public MenuScaleTween[] menuItems;
	public AudioSource lakituSound;

	bool visible;

	void Awake () 
	{
		// init components
		Disable();

		foreach (MenuScaleTween item in menuItems) 
		{
			item.ScaleInit();
		}
	}

	public void ShowLakitu()
	{
		if (visible)
			return;

		visible = true;
		Enable();

		Utils.DelayedBlock(() => 
		{
			lakituSound.Play();
		}, 0.3f);

		foreach(MenuScaleTween item in menuItems)
		{
			item.startTween();
		}
	}

	public void HideLakitu()
	{
		if (!visible)
			return;

		visible = false;
			
		foreach(MenuScaleTween item in menuItems)
		{
			item.reverseTween();
		}

		menuItems[0].reverseTween().setOnComplete(()=> {
			Disable();
		});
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
