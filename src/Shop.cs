/*
 * Runs the shop screen. Start reveals the screen, shows the piggy bank and price, tweens items in
 * and removes reward panels that no longer apply. A loot crate is granted only if the piggy bank
 * accepts the spend. Each social link pays 100 gift coins once. Leaving tweens everything out and
 * then transitions 0.2 s later.
 */
using TMPro;

using UnityEngine.SceneManagement;
using UnityEngine;

public class Shop : MonoBehaviour
{
	/// <summary>
	/// Null means return to the ship. It is cleared after each exit, so a value applies to one
	/// visit only.
	/// </summary>
	public static string backToScene;

	public MenuTween[] menuItems;

	public TransitionPanel transitionPanel;
	public PiggyBankUI piggyPanel;

	public AudioSource buySound;

	public TextMeshProUGUI lootcratePrice;

	public GameObject followUsPanel;
	public GameObject likeUsPanel;

	string bravelorfb = "https://www.facebook.com/examplegamestudio/";
	string bravelortw = "https://twitter.com/ExampleGameStudio";

	void Start () {
		transitionPanel.Hide(TransitionDirection.Right);
		piggyPanel.ShowPiggyBank(false);

		lootcratePrice.text = GameValues.LOOTCRATE_COST.ToString();

		foreach(var menuItem in menuItems){
			menuItem.startTween();
		}

		// Moves the offer state from 1 to 2 once the shop has been seen; any other value is left
		// unchanged.
		if( UserData.LimitedOfferShownInShip == 1 )
		{
			UserData.LimitedOfferShownInShip = 2;
		}

		Check();
	}

	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape) && !ModalUI.singleton.IsVisible){
			backToShip();
		}
	}

	void Check(){
		bool facebookSupported = Localisation.singleton.SupportsFacebook;

		// Panels are removed if their reward was already given or if the locale has no Facebook
		// support.
		if ( UserData.FollowUsRewarded || facebookSupported == false)
		{
			Destroy(followUsPanel);
		}
		if(UserData.LikeUsRewarded || facebookSupported == false)
		{
			Destroy(likeUsPanel);
		}
	}

	public void BuyLootBox()
	{
		if (piggyPanel.SpendCoins((int)GameValues.LOOTCRATE_COST)) {
			buySound.Play ();
			LootCrate.ShowLootCrate (null);
			CustomAnalytics.singleton.BoughtLootCrateFromShop ();
		}
	}

	public void backToShip()
	{
		foreach (var menuItem in menuItems) {
			menuItem.reverseTween ();
		}
		piggyPanel.HidePiggyBank ();

		Utils.DelayedBlock(() => {
			if (backToScene == null) {
				backToScene = R.Scene.PlayerShip;
			}
			transitionPanel.TransitionTo(backToScene);
			backToScene = null;
		},0.2f);
	}

	public void FacebookLink() {
		// The flag is saved at once, so repeated taps before the delayed grant still pay out only
		// once.
		if(UserData.LikeUsRewarded == false){
			UserData.LikeUsRewarded = true;
			Utils.DelayedBlock(delegate {
				piggyPanel.AddGiftCoins(100);
				Check();
			}, 0.5f);
		}
		Application.OpenURL(bravelorfb);
	}

	public void TwitterLink(){
		if(UserData.FollowUsRewarded == false) {
			UserData.FollowUsRewarded = true;
			Utils.DelayedBlock(delegate {
				piggyPanel.AddGiftCoins(100);

				Check();
			}, 0.5f);
		}
		Application.OpenURL(bravelortw);
	}
}
