/*
 * Shows the player's junk balance and animates changes to it. AddJunk and SpendJunk write the new
 * total to UserData.Junk at once, report it to analytics, count the label toward the new value
 * over 0.8 s and flash a signed amount that clears after 0.8 s. SpendJunk refuses an amount that
 * would leave a negative balance, shaking the panel and returning false instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class JunkBankUI : MonoBehaviour 
{	
	[Header("JunkBank")]
	public TextMeshProUGUI junkBankText;
	public TextMeshProUGUI operationText;

	[Header("Tweens")]
	public MenuTween[] menuItems;
	public GameObject wigglyParent;

	bool visible;

	int userJunk;

	void Awake () 
	{
		// init components
		Disable();
	}

	void Disable()
	{
		this.gameObject.SetActive(false);
	}

	void Enable()
	{
		this.gameObject.SetActive(true);
	}

	public void ShowJunkBank(bool forced = false) 
	{
		if (visible && !forced)
			return;

		visible = true;
		Enable();

		userJunk = UserData.Junk;

		junkBankText.text = $"{userJunk}";

			
		foreach(MenuTween item in menuItems)
		{
			item.startTween();
		}
	}

	public void AddJunk(int junkAmount)
	{
		operationText.text = "+"+junkAmount;
		operationText.color = Color.yellow;

		userJunk = UserData.Junk;

		// The label counts from the stored balance, which is read before the new total is written
		// below.
		LeanTween.value(gameObject, TweenJunkBank, userJunk, userJunk + junkAmount, 0.8f).setEase(LeanTweenType.linear);

		UserData.Junk = userJunk + junkAmount;
		userJunk = UserData.Junk;

		CustomAnalytics.singleton.GainedJunkWithHardWork(junkAmount);

		Utils.DelayedBlock(() =>
		{
			operationText.text = string.Empty;
		}, 0.8f);
	}

	public bool SpendJunk(int junkAmount)
	{
		// With 30 junk, spending 50 fails and spending exactly 30 succeeds.
		if (UserData.Junk - junkAmount < 0) {
			Vector3 restPosition = wigglyParent.transform.localPosition;
			Vector3 pos = restPosition;

			// The panel jumps 20 units left, then springs back to its rest position; the cancel
			// stops any earlier shake first.
			pos.x -= 20;

			wigglyParent.transform.localPosition = pos;
			LeanTween.cancel(wigglyParent);
			LeanTween.moveLocal(wigglyParent, restPosition, 0.7f).setEase(LeanTweenType.easeOutElastic);

			return false;
		}

		operationText.text = "-"+junkAmount;
		operationText.color = Color.red;

		userJunk = UserData.Junk;

		LeanTween.value(gameObject, TweenJunkBank, userJunk, userJunk - junkAmount, 0.8f).setEase(LeanTweenType.linear);

		UserData.Junk = userJunk - junkAmount;
		userJunk = UserData.Junk;
		CustomAnalytics.singleton.SpentJunk(junkAmount);

		Utils.DelayedBlock(() =>
		{
			operationText.text = string.Empty;
		}, 0.8f);

		return true;
	}

	public void HideJunkBank()
	{
		if (!visible)
			return;

		visible = false;
			
		foreach(MenuTween item in menuItems)
		{
			// Every item's reverse tween calls Disable when it completes, so the object
			// deactivates after the first one finishes.
			item.reverseTween().setOnComplete(()=> 
			{
				Disable();
			});
		}
	}

	void TweenJunkBank (float val, float ratio)
	{
		// Flooring keeps the label at whole numbers while the tweened value passes through
		// fractions.
		junkBankText.text = Mathf.Floor(val).ToString();
	}
}
