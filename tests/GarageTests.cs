using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GarageTests
{
    /// <summary>Opens the garage for a player past the tutorial (after Harness.Fresh and any setup).</summary>
    static GarageEvents OpenGarage(int coins = 0, int junk = 0)
    {
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Done;
        UserData.Coins = coins;
        UserData.Junk = junk;
        Harness.Load(k.Scenes.GARAGE, 1.5f);
        return GarageEvents.singleton;
    }

    /// <summary>The carousel's cells in page order (the last one, but on the paint tab, buys a crate).</summary>
    static GaragePartButton[] Cells(GarageEvents garage) => garage.carouselContentPanel.GetComponentsInChildren<GaragePartButton>();

    /// <summary>A click on a button, as the event system gives it.</summary>
    static void Click(Button button)
    {
        button.OnPointerClick(null);
        Engine.Run(0.5f);
    }

    [Fact]
    public void ATabShowsItsUnlockedPartsAndEquippingOneRebuildsTheCar()
    {
        Harness.Fresh();
        Unlocked.UnlockPart(Parts.Front.Drill);
        var garage = OpenGarage();
        Assert.True(garage.notificationIconsPartTypeOrder[PartType.Front - PartType.Back].enabled);

        garage.LoadFrontParts();
        Engine.Run(1f);
        // The race front and the drill in catalogue order, then the crate cell; the badge is read.
        var cells = Cells(garage);
        Assert.Equal(3, cells.Length);
        Assert.False(garage.notificationIconsPartTypeOrder[PartType.Front - PartType.Back].enabled);
        Assert.False(UserData.Unlocked.newPartNotification[PartType.Front]);

        // The first click scrolls to the drill and shows what it changes, the second equips it.
        var drill = cells.First(c => c.partImage.sprite.name == "drill");
        Click(drill.button);
        Assert.Equal("+2", garage.speedStatBar.statValue.text);
        Assert.Equal("+5", garage.armorStatBar.statValue.text);
        Click(drill.button);
        Assert.Equal(Parts.Front.Drill.id, UserData.CarSetup.frontId);
        Assert.Equal("Drill Front", garage.car.assembler.frontPart.name);
        Assert.True(drill.equipButton.enabled);

        // A paint is sprayed on every part of the car.
        garage.LoadPaintParts();
        Engine.Run(1f);
        var red = Cells(garage).First(c => c.partImage.material.name == "FerrariRed");
        Click(red.button);
        Click(red.button);
        Assert.Equal(Parts.Paint.FerrariRed.id, UserData.CarSetup.paintId);
        Assert.Same(red.partImage.material, garage.car.assembler.frontPart.GetComponent<SpriteRenderer>().sharedMaterial);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void TheGarageTutorialDoesNotReplayOnceItHasSavedItsStep()
    {
        Harness.Fresh();
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Ship2;
        Harness.Load(k.Scenes.GARAGE, 2.5f);
        // No dialog leading to a second free crate.
        Assert.Null(Harness.Find<Dialog>());
    }

    [Fact]
    public void AnUpgradeTakesCoinsAndJunkOnlyWhenBothSufficeUpToTheMaximum()
    {
        Harness.Fresh();
        var garage = OpenGarage(coins: 300, junk: 500);
        // The back tab opens on the race back (all stats 0).
        garage.ShowUpgradeModal();
        Assert.Equal("+0", garage.upgradeModalUI.beforeStatLabels[0].text);
        Assert.Equal("+1", garage.upgradeModalUI.afterStatLabels[0].text);
        Assert.Equal("50", garage.upgradeModalUI.coinCost.text);
        Assert.Equal("100", garage.upgradeModalUI.junkCost.text);

        int speed = CarSetup.totalBonusSpeed();
        // Levels 1, 2 and 3 cost 50, 100 and 150 coins and 100, 200 and 300 junk: the third is refused.
        for (int i = 0; i < 3; i++)
        {
            garage.UpgradePart();
            Engine.Run(0.5f);
        }
        Assert.Equal(2, PartType.Back.UnlockedPart().unlockedPart.upgradeLevel);
        Assert.Equal(150, UserData.Coins);
        Assert.Equal(200, UserData.Junk);
        Assert.Equal(speed + 2, CarSetup.totalBonusSpeed());

        garage.junkBankUI.AddJunk(100);
        garage.UpgradePart();
        garage.UpgradePart();
        Engine.Run(0.5f);
        // Level 3 is the maximum: the second press takes nothing.
        Assert.Equal(3, PartType.Back.UnlockedPart().unlockedPart.upgradeLevel);
        Assert.Equal(0, UserData.Coins);
        Assert.Equal(0, UserData.Junk);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void ALootCrateCostsCoinsOpensOnTapsAndScrapsADuplicateForJunk()
    {
        Harness.Fresh();
        Unlocked.UnlockEverything();
        var garage = OpenGarage(coins: (int)GameValues.LOOTCRATE_COST + 50);
        Click(Cells(garage).Last().button);
        Assert.Equal(50, UserData.Coins);

        var crate = Harness.Find<LootCrate>();
        Engine.Run(1.5f);
        for (int i = 0; i < 4; i++)
            Harness.Tap();
        Assert.Equal(1, UserData.NumberOfLootboxesOpened);

        // Every part is owned, so the crate holds a duplicate, scrapped for 25 to 74 junk.
        Engine.Run(1.5f);
        crate.ScrapThisPart();
        Engine.Run(4f);
        Assert.InRange(UserData.Junk, (int)GameValues.SALVAGE_JUNK_MIN, (int)GameValues.SALVAGE_JUNK_MAX - 1);
        Assert.True(crate == null);
        Assert.Empty(Harness.Errors());

        // Too few coins for the next: refused, and the garage sends the player to the shop.
        Click(Cells(garage).Last().button);
        Engine.Run(1f);
        Assert.Equal(50, UserData.Coins);
        Assert.Equal(k.Scenes.SHOP, SceneManager.GetActiveScene().name);
        Assert.Equal(R.Scene.Garage, Shop.backToScene);
    }

    [Fact]
    public void ACratesPartEquippedFromAnotherTabIsFittedAsItsOwnType()
    {
        Harness.Fresh();
        Unlocked.UnlockEverything();
        // One back part is not owned yet, and the crate draws a part not owned.
        var unlocked = UserData.Unlocked;
        unlocked.parts[PartType.Back].RemoveAll(p => p.id == Parts.Back.Classic.id);
        UserData.Unlocked = unlocked;
        UserData.DoubleUnlockedCounter = 1000;
        var garage = OpenGarage(coins: (int)GameValues.LOOTCRATE_COST);
        garage.LoadWheelParts();
        Engine.Run(1f);
        Click(Cells(garage).Last().button);
        Engine.Run(1.5f);
        for (int i = 0; i < 4; i++)
            Harness.Tap();
        Engine.Run(1.5f);
        Harness.Find<LootCrate>().EquipNow();
        Engine.Run(2f);
        // The back part takes the next decoration, as it does when equipped on the back tab.
        Assert.Equal(Parts.Back.Classic.id, UserData.CarSetup.backId);
        Assert.Equal(Parts.Decoration.All[0].id, UserData.CarSetup.backDecorationId);
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void TheBanksRefuseToSpendMoreThanTheBalance()
    {
        Harness.Fresh();
        var garage = OpenGarage(coins: 40, junk: 10);
        var pig = garage.piggyBankUI.piggyBankGraphic.transform;
        var rest = pig.localPosition;
        garage.piggyBankUI.AddCoins(60);
        Assert.False(garage.piggyBankUI.SpendCoins(101));
        // A second refusal while the first shake runs.
        Engine.Run(0.1f);
        Assert.False(garage.piggyBankUI.SpendCoins(101));
        Assert.True(garage.piggyBankUI.SpendCoins(30));
        garage.junkBankUI.AddJunk(5);
        Assert.False(garage.junkBankUI.SpendJunk(16));
        Assert.True(garage.junkBankUI.SpendJunk(15));
        Engine.Run(2.5f);
        Assert.Equal(70, UserData.Coins);
        Assert.Equal(0, UserData.Junk);
        Assert.Equal("70", garage.piggyBankUI.pigBankText.text);
        Assert.Equal("0", garage.junkBankUI.junkBankText.text);
        Assert.True(pig.localPosition == rest);
    }
}
