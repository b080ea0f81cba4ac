/*
 * Runs a tap-driven message sequence. ShowText or ShowDialog takes a list of messages and shows
 * them one at a time. Each tap first completes the text still being revealed, then moves to the
 * next message, and after the last message closes the box. While it is open, the dialog switches
 * the game into the Dialog menu state and later restores the previous state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class Dialog : MonoBehaviour {

	public TMPReadText dialogText;
	public MenuTween dialogFrame;
	public MenuTween portrait;
	public TouchIcons touchIcon;
	public AudioSource audioSource;
	public Image touchBlocker;

	private bool visible = false;
	private bool started = false;
	private bool _finished = false;
	public bool finished { get { return _finished; } }

	void Start () {
		Disable();
	}

	/// <summary>
	/// Once the current message has fully appeared, the tap hand is shown as a prompt; NextMessage
	/// hides it again.
	/// </summary>
	void Update () {

		if (!started || !visible || (Game.singleton != null && Game.singleton.menuState != MenuState.Dialog)) return;

		if (!dialogText.reading)
		{
			touchIcon.ShowHand(HandType.Tap);
		}
	}

	public void Tap() {

		if (!started || !visible || (Game.singleton != null && Game.singleton.menuState != MenuState.Dialog)) return;

		if (dialogText.reading)
		{
			dialogText.SkipToEnd();
		}
		else if (dialog.Count > 0)
		{
			NextMessage();
		}
		else
		{
			Dismiss();
		}
	}

	/// <summary>
	/// The list passed to ShowText is held by reference, so NextMessage removes the shown messages
	/// from the caller's own list.
	/// </summary>
	List<string> dialog;

	void NextMessage()
	{
	    // First throws on an empty list, so ShowText needs at least one message.
	    dialogText.ShowText(dialog.First ());
		dialog.RemoveAt (0);
		touchIcon.HideHand();
	}

	public IEnumerator ShowText (List<string> dialog, float delay = 0) {

		// While a dialog is open, further calls end at once, so a second sequence cannot replace
		// the first.
		if (visible) yield break;

		visible = true;
		_finished = false;
		touchBlocker.raycastTarget = true;

		if (delay > 0)
		{
	         yield return new WaitForSeconds (delay);
		}

		// The started flag is set only after the delay, so Update and Tap ignore input while the
		// box is still waiting to appear.
		started = true;

		this.dialog = dialog;

		NextMessage ();

		audioSource.PlayOneShot (ResourceSystem.singleton.dialogAppearClip);
		dialogFrame.startTween ();
		portrait.startTween ();

		if (Game.singleton != null)
			Game.singleton.SetMenuState (MenuState.Dialog);

	}

	public void Dismiss () {
		if (!visible) return;
		visible = false;
		started = false;
		touchBlocker.raycastTarget = false;
		_finished = true;
		// The object is deactivated only when the frame's closing tween finishes, so the exit
		// animation can still play.
		dialogFrame.reverseTween ().setOnComplete (Disable);
		portrait.reverseTween ();
		audioSource.PlayOneShot (ResourceSystem.singleton.endSentenceClip);
		if (Game.singleton != null)
			Game.singleton.RestorePreviousMenuState ();
	}

	/// <summary>
	/// Turns the object on first so the coroutine can start on it, then blocks the caller until
	/// Dismiss sets finished.
	/// </summary>
	public IEnumerator ShowDialog (List<string> dialogText, float delay = 0f)
	{
		Enable();
		StartCoroutine( ShowText (dialogText, delay) );
		yield return new WaitUntil( ()=> finished );
	}

	void Disable () {
		gameObject.SetActive (false);
	}

	void Enable () {
		gameObject.SetActive (true);
	}
}
