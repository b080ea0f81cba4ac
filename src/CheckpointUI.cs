/*
 * Runs the checkpoint screen. StartCheckPoint decides whether the reached checkpoint is already
 * unlocked, then either offers ways to unlock it (coins, rewarded ad, purchase or free unlock) or
 * goes straight to Unlock. Unlock saves the checkpoint through Game, plays effects and, after a
 * delay, hands off to the shared end-buy panel; SkipCheckpoint shows that panel without unlocking.
 * EndCheckPoint tweens everything out and disables the object once menuItems[1] has finished. The
 * visible and unlocked flags guard against repeated starts, ends and unlocks, and the code indexes
 * menuItems up to 2 and unlockItems up to 4.
 */
using UnityEngine;
using TMPro;

public class CheckPointUI : MonoBehaviour
{
	public CheckpointTrack checkPointTrack;
	public PiggyBankUI pigPanel;
	
	public MenuTween[] menuItems;
	public MenuTween[] unlockItems;

	public TMPro.TextMeshProUGUI checkPointTitle;

	public TMPro.TextMeshProUGUI stopwatchText;
	
	public MenuScaleTween unlockedText;
	
	public ParticleSystem unlockFX;
	public ParticleSystem unlockFX2;

	public int checkPointNumber;

	public AudioSource checkPointUnlockSound;
	
	private bool visible;
	private bool unlocked;
	
	private float time;

	public TextMeshProUGUI checkpointCostLabel;

	public GameObject freeCheckpointsButton;
	
	void Start()
	{
		checkpointCostLabel.text =  GameValues.CHECKPOINT_COST_INITIAL.ToString();

		// Subscribed here and removed in OnDestroy, so a destroyed screen gets no purchase
		// callbacks.
		UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
		
		Disable();
	}
	
	void OnDestroy()
	{
		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
	}

	/// <summary>
	/// Goes through Unlock, which itself handles a checkpoint that is already unlocked.
	/// </summary>
	public void FreeUnlock()
	{
		Unlock();
	}
	
	private void OnPurchaseFlowFinishedAction (UM_PurchaseResult result)
	{
		// Only a successful purchase of the free-checkpoints product unlocks; other results are ignored here.
		if (result.isSuccess && result.product.id == InAppPurchase.FreeCheckpoints.id())
		{
			Unlock();
		}
	}
	
	public void SetCheckPoint(CheckpointTrack checkPointTrackRef)
	{
		checkPointTrack = checkPointTrackRef;
		checkPointNumber = checkPointTrack.index;
	}

	public void SaveCheckPoint()
	{
		Game.singleton.UnlockedCheckpoint(checkPointTrack);
	}

	public void StartCheckPoint()
	{
		if (visible)
		{
			return;
		}
		
		visible = true;

		if (UM_InAppPurchaseManager.Client.IsProductPurchased(InAppPurchase.FreeCheckpoints.id()))
		{
			freeCheckpointsButton.SetActive(true);
		}
		
		Enable();

		// EndCheckPoint uses this start time to log how long the player waited.
		time = Time.time;
		
		// A checkpoint at or below the saved index counts as already unlocked; for example,
		// checkpoint 2 when 3 is saved.
		if (UserData.SavedCheckpoint != null && checkPointNumber <= UserData.SavedCheckpoint.index)
		{
			unlocked = true;
		}
		else if (Game.singleton.tutorial && UserData.MetaTutorialStepProgress == UserData.MetaTutorialStep.Checkpoint)
		{
			unlocked = true;
		}
		else
		{
			unlocked = false;
		}

		checkPointTitle.text = string.Format(Localisation.StringForKey(LocaleKey.CheckpointTitle),
			checkPointNumber, !Game.singleton.tutorial ? (int)GameValues.CHECKPOINT_COUNT : (int)GameValues.TUTORIAL_CHECKPOINT_COUNT);

		stopwatchText.text = Utils.FormatFloatToTime(Game.singleton.time);

		if (!unlocked)
		{
			Game.singleton.inGameUI.piggyBankUI.ShowPiggyBank(false);
			Game.singleton.inGameUI.endBuyPanel.freeGiftAdButton.MakeGiftAvailable();

			foreach (var menuItem in menuItems)
			{
				menuItem.startTween();
			}
		}
		else
		{
			Game.singleton.playerCamera.Center(-3, 0);
			// Only the middle menu item appears, and Unlock then hides items 0 and 2.
			menuItems[1].startTween();
			Unlock();
		}
	}

	public void SkipCheckpoint()
	{
		CustomAnalytics.singleton.SkipCheckpoint(checkPointNumber);
		
		menuItems[0].reverseTween();
		menuItems[2].reverseTween();

		unlockItems[0].startTween();
		unlockItems[3].startTween();
		unlockItems[4].startTween();

		Game.singleton.inGameUI.endBuyPanel.ShowBeforeUnlockButtons();
	}

	public void EndCheckPoint()
	{
		if (!visible)
		{
			return;
		}
		
		visible = false;
		
		Game.singleton.ExitCheckpoint();
		
		CustomAnalytics.singleton.TimeWaitedAtCheckpoint(Time.time - time);
		
		foreach (var menuItem in menuItems)
		{
			menuItem.reverseTween();
		}

		menuItems[1].reverseTween().setOnComplete(Disable);
		
		foreach (var uItem in unlockItems)
		{
			uItem.reverseTween();
		}

		Game.singleton.inGameUI.endBuyPanel.HideButtons();
		
		pigPanel.HidePiggyBank();
	}

	public void UnlockByCoins()
	{
		if (unlocked)
		{
			return;
		}
		
		// Nothing happens if the piggy bank cannot spend the cost.
		if (Game.singleton.inGameUI.piggyBankUI.SpendCoins((int) GameValues.CHECKPOINT_COST_INITIAL))
		{
			Unlock();
			
			CustomAnalytics.singleton.UnlockedCheckpointForCoins(checkPointNumber);
		}
	}

	public void UnlockByAd()
	{
		if (unlocked)
		{
			return;
		}
		
		HeyZapInit.singleton.ShowAd(() =>
		{
			Unlock();
			
			CustomAnalytics.singleton.UnlockedCheckpointForAd(checkPointNumber);
			CustomAnalytics.singleton.LogEvent("watched_rewarded_ad");
		});
	}

	private void Unlock()
	{
		checkPointTrack.ActivateCrew();
		
		// On a first unlock the code saves, plays the sound and particles, and after 1 s shows the
		// after-unlock buttons. unlocked is set before the delay, so repeated calls take the else
		// branch.
		if (!unlocked)
		{
			SaveCheckPoint();
			
			unlockedText.startTween();
			
			checkPointUnlockSound.Play();
			
			unlockFX.Emit(1);
			unlockFX2.SetEmissionRate(10);
			
			Utils.DelayedBlock(() =>
			{
				unlockFX2.SetEmissionRate(0);
			}, 1f);
			
			Utils.DelayedBlock(() =>
			{
				unlockedText.reverseTween();
			}, 1f);
			
			Game.singleton.playerCamera.Center(-3, 2);
			unlocked = true;
			Utils.DelayedBlock(() =>
			{
				if (!Game.singleton.tutorial)
					Game.singleton.inGameUI.endBuyPanel.ShowAfterUnlockButtons();
				
				foreach (var uItem in unlockItems)
				{
					uItem.startTween();
				}
			}, 1f);
		}
		else
		{
			// For a checkpoint that is already unlocked (re-entry or a saved checkpoint), saving
			// and effects are skipped and the unlock items show at once.
			if (!Game.singleton.tutorial)
				Game.singleton.inGameUI.endBuyPanel.ShowAfterUnlockButtons();
			
			foreach (var uItem in unlockItems)
			{
				uItem.startTween();
			}
		}
		
		menuItems[0].reverseTween();
		menuItems[2].reverseTween();
		
		pigPanel.ShowPiggyBank(false);
	}

	void Disable()
	{
		gameObject.SetActive(false);
	}

	void Enable()
	{
		gameObject.SetActive(true);
	}
}
