/*
 * Drives the checkpoint purchase panel. It shows and hides the loot-crate, garage, free-gift and
 * unlock-checkpoint buttons with scale tweens, buys loot crates with piggy-bank coins and sends
 * the player to the garage. CheckPointUI calls ShowBeforeUnlockButtons on a skip,
 * ShowAfterUnlockButtons after an unlock and HideButtons on leaving. Game's checkpoint-enter event
 * sets which checkpoint purchases are logged against.
 */
using UnityEngine;
using TMPro;


public class BuyButtons : MonoBehaviour
{
	public TextMeshProUGUI lootcratePriceLabel;
	
	public bool visible;
	
	public FreeGiftButtonUI freeGiftAdButton;
	public MenuScaleTween freeGiftButton;
	
	public MenuScaleTween lootBoxButton;
	public MenuScaleTween garageButton;
	public MenuScaleTween unlockCheckpointsButton;
	
	public MenuScaleTween[] menuItems;
	
	// -1 = none, otherwise use target checkpoint
	private int checkpoint = -1;
	
	private void Awake()
	{
		foreach (var menuItem in menuItems)
		{
			// Items start at zero scale so their tweens grow them in from nothing.
			menuItem.transform.localScale = new Vector3(0,0,0);
		}

		lootcratePriceLabel.text = GameValues.LOOTCRATE_COST.ToString();
		
		Game.singleton.OnCheckpointEnterEvent += OnCheckPointEnter;
		
		Disable();
	}

	void OnCheckPointEnter(int index)
	{
		checkpoint = index;
	}

	public void ShowBeforeUnlockButtons()
	{
		visible = true;
		Enable();
		unlockCheckpointsButton.gameObject.SetActive(true);
		
		unlockCheckpointsButton.startTween();
		lootBoxButton.startTween();
		freeGiftButton.startTween();
	}

	public void ShowAfterUnlockButtons()
	{
		// Resetting to -1 sends later loot-crate purchases through the end-game analytics branch
		// until another checkpoint is entered.
		checkpoint = -1;
		visible = true;
		Enable();
		
		garageButton.startTween();
		// A button that was tweened in shrinks before it is deactivated; one that was never shown
		// is switched off at once.
		if (unlockCheckpointsButton.started)
		{
			unlockCheckpointsButton.reverseTween().setOnComplete(() =>
			{
				unlockCheckpointsButton.gameObject.SetActive(false);
			});
		}
		else
		{
			unlockCheckpointsButton.gameObject.SetActive(false);
		}

		if (!lootBoxButton.started)
		{
			lootBoxButton.startTween();
		}

		if (!garageButton.started)
		{
			garageButton.startTween();
		}

		if (!freeGiftButton.started)
		{
			freeGiftButton.startTween();
		}
	}

	public void HideButtons()
	{
		visible = false;
		
		foreach (var menuItem in menuItems)
		{
			menuItem.reverseTween();
		}

		// The panel stays active until the free-gift button's reverse tween ends, and then Disable
		// switches it off.
		freeGiftButton.reverseTween().setOnComplete(Disable);
	}

	public void BuyLootBox()
	{
		// The crate opens only when the piggy bank accepts the spend.
		if (Game.singleton.inGameUI.piggyBankUI.SpendCoins((int) GameValues.LOOTCRATE_COST))
		{
			LootCrate.ShowLootCrate();

			if (checkpoint == -1)
			{
				CustomAnalytics.singleton.BoughtLootCrateFromEndGame();
			}
			else
			{
				CustomAnalytics.singleton.BoughtLootCrateFromCheckpoint(checkpoint);
			}
		}
	}

	public void GoToGarage()
	{
		GarageEvents.wasCheckpoint = true;

		if (Game.singleton.finished)
		{
			GarageEvents.backToGame = false;
		}
		else
		{
			GarageEvents.backToGame = true;
		}

		Game.singleton.inGameUI.GoToGarage();
	}

	void Disable()
	{
		gameObject.SetActive(false);
	}

	void Enable()
	{
		// Re-activates the unlock button, because ShowAfterUnlockButtons may have switched it off.
		unlockCheckpointsButton.gameObject.SetActive(true);
		
		gameObject.SetActive(true);
	}
}
