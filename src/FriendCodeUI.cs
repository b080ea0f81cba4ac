/*
 * Shows a share panel holding the player's invite link, dimming the background. The share button
 * sends the link text on screen, so ShowFriendCode must fill that text first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FriendCodeUI : MonoBehaviour {

	public DimmerPanel dimmerPanel;
	public MenuScaleTween[] menuItems;

	public Image shareImage;
	public Sprite androidShareIcon;
	public Sprite iOSShareIcon;

	public TextMeshProUGUI inviteURL;

	bool visible = false;
	
	void Awake () {
		Disable();
	}

	public void ShareCode() {
		UM_ShareUtility.ShareMedia(string.Empty, inviteURL.text);
	}

	public void ShowFriendCode() {
		visible = true;

		inviteURL.text = "https://invite.example/?invite="+UserData.InviteToken;

		Enable();

		shareImage.sprite = androidShareIcon;

		foreach ( MenuScaleTween m in menuItems ) {
			m.startTween();
		}

		if (dimmerPanel != null)
			dimmerPanel.Dim (0.4f);
	}
	
	/// <summary>
	/// Hiding only reverses the tweens and removes the dimming, so the object stays active.
	/// </summary>
	public void HideFriendCode() {

		if (!visible) return;
		visible = false;

		foreach ( MenuScaleTween m in menuItems ) {
			m.reverseTween();
		}

		if (dimmerPanel != null)
			dimmerPanel.Dim (0f);
	}

	void Disable () {
		gameObject.SetActive (false);
	}
	
	void Enable () {
		gameObject.SetActive (true);
	}
}
