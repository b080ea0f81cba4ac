/*
 * Runs the garage screen. It loads the unlocked parts of one category into a snapping carousel,
 * previews how the centred part would change the stats, and equips, upgrades or buys parts. The
 * tab handlers start LoadPartsTransition, which replaces carouselData and rebuilds the buttons
 * list through ReloadCarousel. Both lists share indices, and for every category except paint one
 * extra buy button sits at the end. PageChanged keeps activeIndex and activeButton in step with
 * the centred page, and EquipPart, UpgradePart and ShowUpgradeModal all act on the part at
 * activeIndex. The loading flag holds back button activation until the loading panel has tweened
 * out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Random = UnityEngine.Random;

public class GarageEvents : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent instance.
    /// </summary>
    public static GarageEvents singleton;

    public MenuTween[] menuItems;
    public MenuScaleTween[] menuScaleItems;

    public CarPartStatsUI statsPanel;
    public StatBar speedStatBar;
    public StatBar flipStatBar;
    public StatBar armorStatBar;

    public MenuTween[] tabs;
    public Dialog dialog;
    public TouchIcons touchIcon;
    public TransitionPanel transitionPanel;

    public AudioSource equipSound;
    public ParticleSystem equipParticlesCar;
    public ParticleSystem equipParticlesUI;

    public CarControl car;
    public PiggyBankUI piggyBankUI;
    public JunkBankUI junkBankUI;

    public GameObject morePartsPrefab;
    public MenuTween loadingPanel;
    public bool loadingParts = false;

    public GarageEquipButton equipButton;
    public MenuScaleTween upgradeButton;

    public Transform carouselContentPanel;
    public GameObject garagePartPrefab;
    /// <summary>
    /// Unlocked parts of the category on show; entry i belongs to buttons[i]. It is replaced on
    /// every category load.
    /// </summary>
    UnlockedPartData[] carouselData;
    public AudioSource tabSound;
    public AudioSource buySound;
    public AudioSource upgradeSound;
    public AudioSource errorSound;

    public HorizontalScrollSnap horizontalScrollSnap;

    public UpgradeModalUI upgradeModalUI;

    /// <summary>
    /// Walks through Parts.Decoration.All so that each equip of a decorated part takes the next
    /// decoration, wrapping back to zero.
    /// </summary>
    int decorationIndex;

    /// <summary>
    /// Starts as Front so the same-category check does not skip Start's load of the Back category.
    /// </summary>
    private PartType currentlyShowingPartType = PartType.Front;
    /// <summary>
    /// Carousel buttons in page order: one per carouselData entry, followed by the buy button
    /// except for paint.
    /// </summary>
    readonly List<GaragePartButton> buttons = new List<GaragePartButton>();
    /// <summary>
    /// Index of the centred page. It is reset to -1 on reload so PageChanged does not return early
    /// for the first page.
    /// </summary>
    int activeIndex = -1;
    GaragePartButton activeButton = null;
    /// <summary>
    /// Button that shows the equip marker, meaning the part saved in the car setup for this
    /// category.
    /// </summary>
    private GaragePartButton lastEquipedButton;
    
    /// <summary>
    /// Static so the values survive scene loads. backToShip reads them to pick the destination
    /// scene and analytics label, then clears them.
    /// </summary>
    public static bool backToGame = false;
    public static bool wasCheckpoint = false;

    public Sprite goldenPlate;
    /// <summary>
    /// Element i is the badge for (PartType)(i + 1), so the badges follow PartType values starting
    /// at 1.
    /// </summary>
    public Image[] notificationIconsPartTypeOrder;

    /// <summary>
    /// Time.time on entering the garage, used to report the time spent when leaving.
    /// </summary>
    float enterTime;
    /// <summary>
    /// True while a category transition runs. PageChanged then leaves activation to the
    /// transition's completion.
    /// </summary>
    bool loading;
    public Sprite paintIcon;
    
    void Awake()
    {
        singleton = this;
        enterTime = Time.time;
    }

    void Start ()
    {
        transitionPanel.Hide(TransitionDirection.Right);

        tabs[0].startTween();

        RefreshNewPartBadges();

        statsPanel.ShowStats();

        // Invoke calls startTween by name after 0.5 s, so the string must match the method name.
        foreach (var t in menuItems)
            t.Invoke("startTween", 0.5f);

        foreach (var t in menuScaleItems)
            t.Invoke("startTween", 0.1f);

        // The coin and junk banks appear half a second after the menus start.
        Utils.DelayedBlock(() =>
        {
            piggyBankUI.ShowPiggyBank(false);
            junkBankUI.ShowJunkBank(false);
        }, 0.5f);

        // The tutorial runs only until it has saved the Ship2 step.
        if (UserData.MetaTutorialStepProgress < UserData.MetaTutorialStep.Ship2)
        {
            StartCoroutine(ShowTutorial());
        }
        
        ReloadStats();
        
        // Loads the first category. It is not skipped because currentlyShowingPartType starts as
        // Front.
        LoadPartsCategory(PartType.Back);
	}

    void Update()
    {
        // Escape also receives the Android back button. It leaves the garage unless the upgrade
        // modal is open.
        if (Input.GetKeyDown(KeyCode.Escape) && !upgradeModalUI.IsVisible) {
            backToShip();
        }
    }

    void RefreshNewPartBadges()
    {
        for (var i = 0; i < notificationIconsPartTypeOrder.Length; i++)
        {
            // A category with no entry in newPartNotification gets no badge. For example, i = 0
            // looks up PartType value 1.
            notificationIconsPartTypeOrder[i].enabled = UserData.Unlocked.newPartNotification.ContainsKey((PartType)(i + 1)) && UserData.Unlocked.newPartNotification[(PartType) (i + 1)];
        }
    }

    public void ShowUpgradeModal()
    {
        // Relies on activeIndex pointing at a part entry, not at the buy button or -1.
        upgradeModalUI.ShowUpgradeModal(activeButton.partImage, carouselData[activeIndex]);
    }

    void ReloadStats()
    {
        // Paint is left out, so only the four equipped body parts add to the bars. For example,
        // armor values 2, 3, 1 and 0 set the armor bar to 6.
        var partArray = new []
        {
            Unlocked.UnlockedPartForId(PartType.Back, UserData.CarSetup.backId),
            Unlocked.UnlockedPartForId(PartType.Middle, UserData.CarSetup.midId),
            Unlocked.UnlockedPartForId(PartType.Front, UserData.CarSetup.frontId),
            Unlocked.UnlockedPartForId(PartType.Wheel, UserData.CarSetup.wheelId)
        };

        int totalArmor = 0, totalSpeed = 0, totalFlip = 0;
        
        foreach (var data in partArray)
        {
            totalArmor += data.totalArmor;
            totalSpeed += data.totalSpeed;
            totalFlip += data.totalFlip;
        }

        armorStatBar.SetBar(totalArmor);
        speedStatBar.SetBar(totalSpeed);
        flipStatBar.SetBar(totalFlip);
    }

    /// <summary>
    /// Equips the centred part after 0.2 s. It moves the equip marker from the last equipped button
    /// to the active one, saves the part and refreshes the bars. It then clears the modifiers,
    /// because the preview now matches the saved setup.
    /// </summary>
    public void EquipPart()
    {
        Utils.DelayedBlock(() =>
        {
            lastEquipedButton.equipButton.enabled = false;
            lastEquipedButton = activeButton;
            lastEquipedButton.equipButton.enabled = true;

            EquipPart(carouselData[activeIndex].partData);
            ReloadStats();

            speedStatBar.SetModifier(0);
            flipStatBar.SetModifier(0);
            armorStatBar.SetModifier(0);

            // The achievement is only granted once the tutorial is done.
            if (UserData.MetaTutorialStepProgress == UserData.MetaTutorialStep.Done)
            {
                UM_GameServiceManager.Instance.UnlockAchievement(Achievements.CUSTOMIZED_CAR_PART);
            }
			
        }, .2f);
    }
    
    /// <summary>
    /// Applies a part to the car and saves it; the type checks use data.type, not the open
    /// category, since a crate's part may be of another type.
    /// </summary>
    void EquipPart(PartPathData data)
    {
        equipSound.pitch = Random.Range(0.9f, 1.1f);
        equipSound.Play();
        equipParticlesUI.Emit(10);
        equipParticlesCar.Emit(20);

        // A downward impulse makes the car bounce as the part is fitted.
        car.body.AddForce(new Vector2(0, -2000), ForceMode2D.Impulse);

        if(data.type == PartType.Paint)
        {
            car.assembler.SprayPaintId(data.id);
            // Counts every paint equip, including repeats, so the 13th equip unlocks the
            // achievement.
            UserData.PaintUsedProgression++;

            if (UserData.PaintUsedProgression > 12)
            {
                UM_GameServiceManager.Instance.UnlockAchievement(Achievements.ALL_PAINTS_USED);
            }
        }
        else
        {
			
            if (data.type.SupportsDecoration())
            {
                // Takes the current decoration and then advances the index. With three
                // decorations, index 2 becomes 3, which exceeds 2, so it wraps to 0.
                var decoration = Parts.Decoration.All[decorationIndex];
                decorationIndex++;
                if (decorationIndex > Parts.Decoration.All.Count() - 1)
                {
                    decorationIndex = 0;
                }
                CarSetup.SetDecoration(data.type, decoration);
                // Passes a factory that loads the part's prefab from Resources and instantiates
                // it.
                car.assembler.SetPart(data.type, () => Instantiate(Resources.Load<GameObject>(data.prefabPath)), false, decoration);
            }
            else
                car.assembler.SetPart(data.type, () => Instantiate(Resources.Load<GameObject>(data.prefabPath)), false, null);
        
            // Sorts the car again after the part swap.
            car.Sort();
        }

        // Saves the part for every type, paint included.
        CarSetup.SetPart(data.type, data);
    }

    /// <summary>
    /// Each tab handler loads its category and then reverses all tab tweens.
    /// </summary>
    public void LoadFrontParts()
    {
        LoadPartsCategory(PartType.Front);
        DeactivateTabs();
    }

    public void LoadMiddleParts()
    {
        LoadPartsCategory(PartType.Middle);
        DeactivateTabs();
    }
    
    public void LoadBackParts()
    {
        LoadPartsCategory(PartType.Back);
        DeactivateTabs();
    }

    public void LoadWheelParts()
    {
        LoadPartsCategory(PartType.Wheel);
        DeactivateTabs();
    }
    
    public void LoadPaintParts()
    {
        LoadPartsCategory(PartType.Paint);
        DeactivateTabs();
    }
    
    public void LoadPartsCategory(PartType type)
    {
		// Runs as a coroutine. It does nothing if the category is already on show, unless forced.
		StartCoroutine (LoadPartsTransition (type));
    }

    void DeactivateTabs()
    {
        foreach (var t in tabs)
        {
            // Cancels any running tween first so the reverse tween does not compete with it.
            LeanTween.cancel(t.gameObject);
            t.reverseTween();
        }
    }

    public void popOutTab(GameObject tab)
    {
        tabSound.Play();
        
        // Cancels tweens still running on the tab before popping it out again.
        LeanTween.cancel(tab.gameObject);
        tab.GetComponent<MenuTween>().startTween();
    }

    public void PageChanged(int page)
    {
        // Returns on a repeat of the same page, so activation and its sound are not replayed.
        if (page == activeIndex)
            return;

        if (activeButton != null)
        {
            activeButton.DeactivateButton();
        }

        activeIndex = page;
        activeButton = buttons[page];

        // During a load, activation is left to the loading panel's completion callback.
        if (!loading)
        {
            activeButton.ActivateButton();
        }

        // A page past the data is the buy button. For example, with four parts, pages 0 to 3 are
        // parts and page 4 hides the stats, upgrade and equip controls.
        if (page > carouselData.Count() - 1)
        {
            ResetModifiers();
            upgradeButton.reverseTween();
            equipButton.HideEquip();

            return;
        }

        var data = carouselData[page];

        // Parts without stats hide the upgrade button and clear the modifiers, and then return
        // before the equip button is shown.
        if (!data.partData.type.SupportsStats())
        {
            ResetModifiers();
            upgradeButton.reverseTween();
            return;
        }

        equipButton.ShowEquip();

        // Level 3 is the top level, so the upgrade button is hidden there.
        if (carouselData[page].unlockedPart.upgradeLevel == 3)
            upgradeButton.reverseTween();
        else
            upgradeButton.startTween();

        //show gained/lost speed, flip, armor when previewing a new part
        if (data.partData.id != data.partData.type.SavedId())
        {
            var saveData = Unlocked.UnlockedPartForId(data.partData.type, data.partData.type.SavedId());

            // Shows the difference from the saved part. For example, a saved speed of 4 and a
            // previewed speed of 6 show +2.
            speedStatBar.SetModifier(-saveData.totalSpeed + data.totalSpeed);
            flipStatBar.SetModifier(-saveData.totalFlip + data.totalFlip);
            armorStatBar.SetModifier(-saveData.totalArmor + data.totalArmor);
        }
        else
        {
            ResetModifiers();
        }
    }

    void ResetModifiers()
    {
        speedStatBar.SetModifier(0);
        flipStatBar.SetModifier(0);
        armorStatBar.SetModifier(0);
    }

    public void UpgradePart()
    {
        var partData = carouselData[activeIndex];

        //the level the part is upgraded to
        int nextLevel = partData.unlockedPart.upgradeLevel + 1;

        //stop the upgrade process if the requested upgradelevel > 3
        if (nextLevel > 3)
            return;

        // Legendary parts cost double. Going from level 1 to 2 on a legendary part needs
        // COINS_PER_UPGRADE_LEVEL × 2 × 2 coins, and junk is worked out the same way.
        int rarityMultiplier = partData.partData.rarity != Rarity.Legendary ? 1 : 2;
        int coinsNeeded = (int)GameValues.COINS_PER_UPGRADE_LEVEL * nextLevel * rarityMultiplier;
        int junkNeeded = (int)GameValues.JUNK_PER_UPGRADE_LEVEL * nextLevel * rarityMultiplier;
        bool canAfford = coinsNeeded <= UserData.Coins;
        bool canAffordJunk = junkNeeded <= UserData.Junk;

        // The upgrade only goes ahead when both coins and junk are enough. It then spends both,
        // saves the level, refreshes the stars, closes the modal and reloads the stats.
        if (canAfford)
        {
            if (canAffordJunk)
            {
                junkBankUI.SpendJunk(junkNeeded);
                piggyBankUI.SpendCoins(coinsNeeded);
                upgradeSound.Play();
                Unlocked.UpgradePart(partData);
                ReloadCellAtIndex(activeIndex);

                upgradeModalUI.HideUpgradeModal();

                ReloadStats();
            }
        }

        if (!canAfford)
        {
            piggyBankUI.SpendCoins(coinsNeeded);
            errorSound.Play();
        }

        if (!canAffordJunk)
        {
            junkBankUI.SpendJunk(junkNeeded);
            errorSound.Play();
        }

        // Logged on every call that passes the level check, whether or not the upgrade happened.
        CustomAnalytics.singleton.LogEvent("garage_upgrade_part");
    }

    /// <summary>
    /// Refreshes the stars of one button and shows or hides the upgrade button for its level.
    /// </summary>
    void ReloadCellAtIndex(int i)
    {
        var partButton = buttons[i];
        partButton.SetUpgradeLevel(carouselData[i].unlockedPart.upgradeLevel);

        if (carouselData[i].unlockedPart.upgradeLevel == 3)
            upgradeButton.reverseTween();
        else
            upgradeButton.startTween();
    }

    void ReloadCarousel()
    {
        activeIndex = -1;

        // Destroys the old buttons and clears both lists so that page indices start at 0 again.
        foreach (Transform child in carouselContentPanel)
            Destroy(child.gameObject);
        
        buttons.Clear();
        horizontalScrollSnap.RemoveAllChildren(out _);
        
        // Material of the saved paint, applied to the non-paint part images so they preview in the
        // car's current colour.
        var paintMaterial = Resources.Load<Material>(Unlocked.UnlockedPartForId(PartType.Paint, PartType.Paint.SavedId()).partData.imagePath);

        int selectedPartIdx = 0;
        foreach (var index in Enumerable.Range(0, carouselData.Length))
        {
            var part = carouselData[index].partData;
            var partButton = Instantiate(garagePartPrefab).GetComponent<GaragePartButton>();

            if (part.rarity == Rarity.Legendary)
            {
                partButton.panelImage.sprite = goldenPlate;
            }

            partButton.button.onClick.RemoveAllListeners();
            // Each handler keeps its own index. Tapping the centred part equips it, and tapping
            // any other part scrolls to it.
            partButton.button.onClick.AddListener(() =>
            {
                if (index == activeIndex)
                    EquipPart();
                else
                    horizontalScrollSnap.GoToScreen(index);;
            });

            // Paint entries show the paint icon with that paint's material. A level of -1 hides
            // their stars.
            if (part.type == PartType.Paint)
            {
                partButton.partImage.sprite = paintIcon;
                partButton.partImage.material = Resources.Load<Material>(part.imagePath);
                partButton.SetUpgradeLevel(-1);
            }
            else
            {
                partButton.SetUpgradeLevel(carouselData[index].unlockedPart.upgradeLevel);
                partButton.partImage.sprite = Resources.Load<Sprite>(part.imagePath);
                partButton.partImage.material = paintMaterial;
            }

            // The saved part becomes the starting page and carries the equip marker. If no entry
            // matches, the carousel opens at page 0.
            if (part.type.SavedId() == part.id)
            {
                selectedPartIdx = index;
                lastEquipedButton = partButton;
                partButton.equipButton.enabled = true;
            }
            else
            {
                partButton.equipButton.enabled = false;
            }

            buttons.Add(partButton);
            horizontalScrollSnap.AddChild(partButton.gameObject);
        }

        // Paint has no buy button. Every other category gets one at the end.
        if (currentlyShowingPartType != PartType.Paint)
        {
            //add the more parts button
            var moreParts = Instantiate(morePartsPrefab).GetComponent<GaragePartButton>();

            moreParts.button.onClick.AddListener(() =>
            {
                // When SpendCoins returns false, the shop opens with the garage set as the scene
                // to return to.
                if (!piggyBankUI.SpendCoins((int)GameValues.LOOTCRATE_COST))
                {
                    Shop.backToScene = R.Scene.Garage;
                    transitionPanel.TransitionTo(R.Scene.Shop);
                    return;
                }

                LootCrate.ShowLootCrate(ShowLootCrateHandler);
                buySound.Play();

                CustomAnalytics.singleton.BoughtLootCrateFromGarage();

                // Rechecks whether the button should show buy or shop after the coins were spent.
                moreParts.gameObject.GetComponent<GaragePartBuyButton>().UpdateButton();
            });

            horizontalScrollSnap.AddChild(moreParts.gameObject);
            buttons.Add(moreParts);

            upgradeButton.startTween();
            
            // Showing a category marks its new parts as seen, and the badges are then refreshed.
            Unlocked.ReadPartNotification(currentlyShowingPartType);
            RefreshNewPartBadges();
        }
        else
        {
            upgradeButton.reverseTween();
        }

        horizontalScrollSnap.GoToScreen(selectedPartIdx);
        // activeButton is set directly while activeIndex stays -1.
        activeButton = buttons[selectedPartIdx];

    }

    /// <summary>
    /// Callback for a finished loot crate. equipNow fits the part after 1.25 s.
    /// </summary>
    void ShowLootCrateHandler(PartPathData part, bool equipNow)
    {
        if (equipNow)
        {
            Utils.DelayedBlock(() =>
            {
                EquipPart(part);
            }, 1.25f);
        }

        // Reloads the open category, forced, when the new part belongs to it, so the part appears
        // in the carousel.
        if (currentlyShowingPartType == part.type)
            StartCoroutine(LoadPartsTransition(currentlyShowingPartType, true));

        RefreshNewPartBadges();

        junkBankUI.ShowJunkBank(true);
        
        // Before the Ship6 tutorial step, the garage switches to the category of the part just
        // won.
        if (UserData.MetaTutorialStepProgress < UserData.MetaTutorialStep.Ship6)
        {
            StartCoroutine(LoadPartsTransition(part.type, true));
        }
    }

    IEnumerator LoadPartsTransition(PartType type, bool forced = false)
    {
        // Skips the reload when the category is already on show, unless forced.
        if (currentlyShowingPartType == type && !forced)
            yield break;

        currentlyShowingPartType = type;

        loading = true;

        if (activeButton != null)
        {
            activeButton.DeactivateButton();
        }

        loadingPanel.gameObject.SetActive(true);
        loadingPanel.startTween();

        equipButton.HideEquip();
        upgradeButton.reverseTween();

        // Real time, so the loading panel covers the carousel whatever the time scale is.
        yield return new WaitForSecondsRealtime(.4f);

        carouselData = Unlocked.UnlockedPartsForType(type);

        ReloadCarousel();

        // Once the panel has tweened out, it clears loading and activates the button that
        // ReloadCarousel chose.
        loadingPanel.reverseTween().setOnComplete(() =>
        {
            loadingPanel.gameObject.SetActive(false);
            loading = false;
            activeButton.ActivateButton();
            equipButton.ShowEquip();
        });
    }
    
    /// <summary>
    /// Tutorial steps: an intro dialog, a free loot crate, a hint to equip its part, and a final
    /// dialog.
    /// </summary>
    IEnumerator ShowTutorial()
    {
        var dialogText = new List<string>();

        dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialGarage));
        yield return StartCoroutine(dialog.ShowDialog(dialogText, 1f));
        
        // Saved after the first dialog, so the tutorial does not start again on a later visit.
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Ship2;
        
        LootCrate.ShowLootCrate(ShowLootCrateHandler);

        yield return new WaitUntil(() => LootCrate.openedLootCrate == true);
        
        dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialGarageLootbox));
        yield return StartCoroutine(dialog.ShowDialog(dialogText, 1f));

        // Points the touch icon at the crate's equip button.
        StartCoroutine(touchIcon.ForceButton(LootCrate.equipButtonStatic));
        
        yield return new WaitUntil(() => LootCrate.completedLootCrate == true);
        
        dialogText.Add(Localisation.StringForKey(LocaleKey.TutorialGarageFinal));
        yield return StartCoroutine(dialog.ShowDialog(dialogText, 0.5f));
    }

    /// <summary>
    /// Returns to the game when coming from a checkpoint, otherwise to the ship. The analytics
    /// label tells checkpoint, finish or ship apart.
    /// </summary>
    public void backToShip()
    {
        Garage.singleton.StartCarFast();
        if(backToGame)
        {
            CustomAnalytics.singleton.GarageTimeSpent(Time.time - enterTime, "checkpoint");
			transitionPanel.TransitionTo(R.Scene.Game);
        }
        else
        {
            CustomAnalytics.singleton.GarageTimeSpent(Time.time - enterTime, wasCheckpoint ? "finish" : "ship");
			transitionPanel.TransitionTo(R.Scene.PlayerShip);
        }

        // Clears the static flags so the next visit starts with the defaults.
        wasCheckpoint = false;
        backToGame = false;
    }
}
