/*
 * Runs the loot chest sequence: ShowLootCrate builds the chest, picks and unlocks a random locked
 * part, and hands it to Setup. Once the camera has moved in, each tap raises chestState and the
 * fourth tap opens the chest and reveals the part. A new part offers equipping (EquipNow), and a
 * part already owned offers scrapping for junk (ScrapThisPart). Both paths end in destroyMe, which
 * reports the part and whether it was equipped to the handler, then plays destroySequence before
 * onComplete and destruction. The static flags let outside code check whether the chest was opened
 * or completed.
 */
using System;
using HedgehogTeam.EasyTouch;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;

public class LootCrate: MonoBehaviour {
	public MenuTween statsPanel;
    public GameObject parentPrefab;
    /// <summary>
    /// Number of taps so far; 0 means still waiting for the first tap, which is also what keeps
    /// Wiggle looping.
    /// </summary>
    public float chestState = 0;
    public WiggleMotion wiggleCam;
    public GameObject LootCamera;
    public AudioSource audioSource;
    public AudioSource scrapSound;
    public GameObject topLeft, topRight, bottomLeft, bottomRight;
    public ParticleSystem SakugaStar, Burst, BurstSoft, Sparkles, Ring, Flash, Debris, ScrapParts;
    public GameObject LootUICanvas, LootUI, UIShine1, UIShine2, UILootObject;
    public TextMeshProUGUI LootText;
    public MenuTween alreadyHavePanel;
    public MenuScaleTween scrapButton;
    public MenuTween[] menuTweens;
    public JunkBankUI junkBank;
    public GameObject bg;
    public Action onComplete;
    public Action onOpen;
	public TouchIcons touchHand;
	/// <summary>
	/// Stays false until the camera's fly-in tween ends, so taps made during the intro are ignored.
	/// </summary>
	private bool enableInput = false;
	private PartPathData unlockedPart;
	private bool havePart;
    public Button equipButton;
    public static Button equipButtonStatic;
	public SuperTextMesh[] statWeights;

	/// <summary>
	/// Receives the unlocked part and whether it was equipped.
	/// </summary>
	private Action<PartPathData, bool> lootcrateDoneHandler;

	private void Setup(PartPathData unlockedPart, bool havePart) {
		this.unlockedPart = unlockedPart;
		this.havePart = havePart;
		StartCoroutine(Wiggle());
        chestState = 0;
        LootUICanvas.SetActive(false);
        LootText.text = "";
        // Input is only enabled when this 1.3 s camera move completes.
        LeanTween.moveLocal(LootCamera, new Vector3(0, 0, 8), 1.3f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() => {
			enableInput = true;
		});
        LeanTween.alpha(bg, 1, 0.8f).setEase(LeanTweenType.easeInOutQuint).setDelay(0.2f);
		touchHand.ShowHand(HandType.Tap, new Vector2(0.92f, 0.12f), 1);

		var loot = UILootObject.GetComponent<Image>();
		loot.sprite = Resources.Load<Sprite>(unlockedPart.imagePath);
        // Uses the image path of the saved paint part as a material path, so the shown part is
        // tinted with the player's current paint.
        loot.material = Resources.Load<Material>(Unlocked.UnlockedPartForId(PartType.Paint, PartTypeExtensions.SavedId(PartType.Paint)).partData.imagePath);

        // The currently saved part of the same type is the baseline that the new part's stats are
        // compared with.
        var stats = Unlocked.UnlockedPartForId(unlockedPart.type, PartTypeExtensions.SavedId(unlockedPart.type));
        int[] weights = new[] {
            -stats.totalSpeed + unlockedPart.stats.speed,
            -stats.totalFlip + unlockedPart.stats.flip,
            -stats.totalArmor + unlockedPart.stats.armor,
        };
        // statWeights is indexed into the three-element weights array, so it may hold at most
        // three labels: speed, flip and armor.
        for (var i = 0; i < statWeights.Count(); i++) {
            var valueChange = weights[i];
            statWeights[i].color = (valueChange < 0 ? GameValues.STAT_NEGATIVE_COLOR : GameValues.STAT_POSITIVE_COLOR);
            // The positive section also covers zero, so current speed 3 and new speed 5 give "+2",
            // and equal stats give "+0".
            statWeights[i].Text = valueChange.ToString("+0;-#");
        }
	}

    void Update() {
        if (!enableInput) {
            return;
        }
        CheckTap();
    }

    private void CheckTap() {
        var tap = EasyTouch.current;
        if (tap.type == EasyTouch.EvtType.On_TouchUp) {
            TapChest();
        }
    }

    IEnumerator Wiggle()
    {
        LeanTween.rotateLocal(gameObject, new Vector3(0, 0, 15 * Random.Range(-1f, 1f)), 0.2f).setEase(LeanTweenType.easeInBack);
        LeanTween.scale(gameObject, new Vector3(0.8f, 1.2f, 1), 0.2f).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(0.3f);
        LeanTween.scale(gameObject, new Vector3(1, 1, 1), 0.7f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.rotateLocal(gameObject, new Vector3(0, 0, 0), 0.6f).setEase(LeanTweenType.easeOutBounce);
        // Once any tap has raised chestState, the loop ends after this pass.
        if(chestState == 0) { // we keep wiggling!
            yield return new WaitForSeconds(1.2f);
            StartCoroutine(Wiggle());
        }
    }

	IEnumerator FastWiggle() {
        LeanTween.rotateLocal(gameObject, new Vector3(0, 0, 20 * Random.Range(-1f, 1f)), 0.1f).setEase(LeanTweenType.easeInBack);
        LeanTween.scale(gameObject, new Vector3(0.8f, 1.2f, 1), 0.1f).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(0.1f);
        LeanTween.scale(gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.rotateLocal(gameObject, new Vector3(0, 0, 0), 0.3f).setEase(LeanTweenType.easeOutBounce);
	}

    /// <summary>
    /// Taps 1 to 3 each wiggle the chest, shake the camera, raise the sparkle rate and play a bump;
    /// the fourth opens it. Taps after the fourth match no branch and do nothing.
    /// </summary>
    void TapChest() {
        chestState = chestState + 1;
        var tapsNeeded = 4;
        if (chestState < tapsNeeded) {
			// Stops the idle wiggle tweens so FastWiggle starts from a clean rotation and scale.
			LeanTween.cancel(gameObject);
            StartCoroutine(FastWiggle());
            LeanTween.value(gameObject, shaker, 0.35f, 0, 0.5f).setEase(LeanTweenType.easeOutQuad);
			// Sparkle rate equals the tap count, so it grows 1, 2, 3 toward the opening.
			Sparkles.SetEmissionRate(chestState);
            BurstSoft.Emit(2);
            audioSource.PlayOneShot(ResourceSystem.singleton.chestBumpClip);
        }
        if (chestState == 1) {
            LeanTween.moveLocal(topLeft, new Vector3(-0.135f, 0.333f, 0), 0.3f).setEase(LeanTweenType.easeInOutQuint);
            LeanTween.moveLocal(topRight, new Vector3(0.235f, 0.333f, 0), 0.3f).setEase(LeanTweenType.easeInOutQuint);
            LeanTween.moveLocal(LootCamera, new Vector3(0, 0, 8), 10).setEase(LeanTweenType.easeInOutSine);
            
		}
        if (chestState == 2) {
            LeanTween.moveLocal(topLeft, new Vector3(-0.14f, 0.333f, 0), 0.3f).setEase(LeanTweenType.easeInOutQuint);
            LeanTween.moveLocal(topRight, new Vector3(0.24f, 0.333f, 0), 0.3f).setEase(LeanTweenType.easeInOutQuint);
            LeanTween.moveLocal(bottomLeft, new Vector3(-0.19f, 0.139f, 0), 0.3f).setEase(LeanTweenType.easeInOutQuint);
            LeanTween.moveLocal(bottomRight, new Vector3(0.248f, 0.139f, 0), 0.3f).setEase(LeanTweenType.easeInOutQuint);
        }
        if (chestState == 3) {
            SakugaStar.Emit(1);
		}
        if (chestState == tapsNeeded) {
            audioSource.PlayOneShot(ResourceSystem.singleton.chestOpenClip);
            LeanTween.moveLocal(topLeft, new Vector3(-3.5f, 1.5f, 0), 0.5f).setEase(LeanTweenType.easeOutQuint);
            LeanTween.moveLocal(topRight, new Vector3(3.5f, 1.5f, 0), 0.6f).setEase(LeanTweenType.easeOutQuint);
            LeanTween.moveLocal(bottomLeft, new Vector3(-3.5f, -0.9f, 0), 0.4f).setEase(LeanTweenType.easeOutQuint);
            LeanTween.moveLocal(bottomRight, new Vector3(3.5f, -0.9f, 0), 0.45f).setEase(LeanTweenType.easeOutQuint);
            // Cancels the slow 10 s camera drift that tap 1 started, so the move toward the opened
            // chest takes over.
            LeanTween.cancel(LootCamera);
            LeanTween.cancel(gameObject);
            Burst.Emit(30);
            BurstSoft.Emit(5);
            Sparkles.Emit(20);
            Ring.Emit(1);
            Flash.Emit(1);
            Debris.Emit(1);
			Sparkles.SetEmissionRate(0);
            LeanTween.value(gameObject, shaker, 0.6f, 0, 1.5f).setEase(LeanTweenType.easeOutQuad);
            LeanTween.moveLocal(LootCamera, new Vector3(0, 0, 7.5f), 1).setEase(LeanTweenType.easeOutQuad);
            StartCoroutine(enableUI());
			touchHand.HideHand();
			if(onOpen != null) {
				onOpen();
			}
            UserData.NumberOfLootboxesOpened++;
            // The "3" event is sent only when the count reaches exactly 3, while the "1" event
            // goes out on every opening.
            if (UserData.NumberOfLootboxesOpened == 3) {
                HeyZapInit.TenjinSendEvent("open_lootbox", "3");
            }
            HeyZapInit.TenjinSendEvent("open_lootbox", "1");
        }
    }

    /// <summary>
    /// LeanTween value callback: the tweened value (e.g. 0.35 falling to 0) drives the camera
    /// wiggle scale, and the ratio is unused.
    /// </summary>
    void shaker(float val, float ratio) {
		wiggleCam.scale = val;
    }

    IEnumerator enableUI() {
		// Every piece starts at zero scale so the staggered elastic tweens below grow each one in
		// from nothing.
		LootUI.transform.localScale = new Vector3(0, 0, 0);
        UIShine1.transform.localScale = new Vector3(0, 0, 0);
        UIShine2.transform.localScale = new Vector3(0, 0, 0);
        UILootObject.transform.localScale = new Vector3(0, 0, 0);
        LootUICanvas.SetActive(true);
        BurstSoft.Emit(5);
        yield return new WaitForSeconds(0.4f);
        BurstSoft.Emit(5);
        LeanTween.scale(LootUI, new Vector3(1, 1, 1), 1.5f).setEase(LeanTweenType.easeOutElastic).setDelay(0.2f);
        LeanTween.scale(UIShine1, new Vector3(4, 4, 4), 1.5f).setEase(LeanTweenType.easeOutElastic).setDelay(0.4f);
        LeanTween.scale(UIShine2, new Vector3(6, 6, 6), 2f).setEase(LeanTweenType.easeOutElastic).setDelay(0.4f);
        LeanTween.scale(UILootObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f).setEase(LeanTweenType.easeOutElastic).setDelay(0.8f);
        yield return new WaitForSeconds(0.6f);
        Ring.Emit(1);
		// A new part gets the equip menu, stats panel and message; an owned part gets the scrap
		// panel and junk bank instead.
		if (!havePart) {
			foreach (var trans in menuTweens) {
				trans.startTween();
			}
			statsPanel.startTween();
			LootText.text = Localisation.StringForKey(LocaleKey.LootGetMessage);
		} else {
			alreadyHavePanel.startTween();
			scrapButton.startTween();
			junkBank.ShowJunkBank(false);
		}
    }

	/// <summary>
	/// The scrapped flag makes a second tap do nothing. Junk is added after 0.35 s with the scrap
	/// effects, and the close starts at 2 s, so the handler sees equipedNow false.
	/// </summary>
	public void ScrapThisPart() {
		if (scrapped) {
			return;
		}
		scrapped = true;
		alreadyHavePanel.reverseTween();
		scrapButton.reverseTween();
		LeanTween.cancel(LootUI.gameObject);
		LeanTween.scale(LootUI, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInBack);
		LeanTween.cancel(UIShine1.gameObject);
		LeanTween.scale(UIShine1, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInBack);
		LeanTween.cancel(UIShine2.gameObject);
		LeanTween.scale(UIShine2, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInBack);
		LeanTween.cancel(UILootObject.gameObject);
		LeanTween.scale(UILootObject, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInBack);
        Utils.DelayedBlock(() => {
            // Integer Random.Range excludes its upper bound, so the award runs from
            // SALVAGE_JUNK_MIN to SALVAGE_JUNK_MAX minus one.
            junkBank.AddJunk(Random.Range((int)GameValues.SALVAGE_JUNK_MIN, (int)GameValues.SALVAGE_JUNK_MAX));
			scrapSound.Play();
			ScrapParts.Emit(25);
            Burst.Emit(15);
            BurstSoft.Emit(5);
            Sparkles.Emit(10);
            Ring.Emit(1);
            Flash.Emit(1);
        }, 0.35f);
		Utils.DelayedBlock(() => {
			destroyMe();
		}, 2f);
	}

    private bool scrapped;
    private bool equipedNow;

    public void EquipNow() {
        // Guards against a double tap running the done handler and closing twice.
        if (equipedNow) {
            return;
        }
        CarSetup.SetPart(unlockedPart.type, unlockedPart);
        Unlocked.ReadPartNotification(unlockedPart.type);
        // Set before destroyMe so the done handler receives true.
        equipedNow = true;
        destroyMe();
    }

    /// <summary>
    /// Calls the handler at once, before the closing animation starts; destroySequence then runs
    /// the close.
    /// </summary>
    public void destroyMe() {
        if (lootcrateDoneHandler != null) {
            lootcrateDoneHandler(unlockedPart, equipedNow);
        }
        StartCoroutine(destroySequence());
    }

    IEnumerator destroySequence() {
        foreach (var trans in menuTweens) {
            trans.reverseTween();
        }
        statsPanel.reverseTween();
        LootText.text = "";
        junkBank.HideJunkBank();
        LeanTween.cancel(LootUI.gameObject);
        LeanTween.scale(LootUI, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.cancel(UIShine1.gameObject);
        LeanTween.scale(UIShine1, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.cancel(UIShine2.gameObject);
        LeanTween.scale(UIShine2, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.cancel(UILootObject.gameObject);
        LeanTween.scale(UILootObject, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInBack);
        // Waits for most of the 0.5 s shrink before moving the camera away.
        yield return new WaitForSeconds(0.4f);
        LeanTween.moveLocal(LootCamera, new Vector3(0, -4, 8), 1).setEase(LeanTweenType.easeInOutQuint);
        LeanTween.alpha(bg, 0, 0.4f).setEase(LeanTweenType.easeInOutQuint).setDelay(0.3f);
        yield return new WaitForSeconds(1);
        if (onComplete != null) {
            onComplete();
        }
        // onComplete runs before this destroy, so the menu state is restored while the chest still
        // exists.
        Destroy(parentPrefab);
    }

    public static bool completedLootCrate;
    public static bool openedLootCrate;

    /// <summary>
    /// Resets the static flags, then creates and sets up the chest. The part is unlocked here,
    /// before the chest is shown or opened.
    /// </summary>
    public static void ShowLootCrate(Action<PartPathData, bool> handler = null) {
        completedLootCrate = false;
        openedLootCrate = false;
        var lootChestObject = Instantiate(ResourceSystem.singleton.lootChest);
        var lootChest = lootChestObject.GetComponentInChildren<LootCrate>();
        bool havePart;
        var unlockedPart = Unlocked.RandomLockedPart(out havePart);
        Unlocked.UnlockPart(unlockedPart);
		lootChest.Setup(unlockedPart, havePart);
		lootChest.lootcrateDoneHandler = handler;
        lootChest.onComplete = () => {
            completedLootCrate = true;
            if (Game.singleton != null) {
                Game.singleton.RestorePreviousMenuState();
            }
        };
        // Runs from the fourth tap, so openedLootCrate turns true when the chest opens, well
        // before completedLootCrate.
        lootChest.onOpen = () => {
            openedLootCrate = true;
        };
        if (Game.singleton != null) {
            Game.singleton.SetMenuState(MenuState.LootBox);
        }
		// Exposes the new chest's equip button through a static field.
		equipButtonStatic = lootChest.equipButton;
    }
}
