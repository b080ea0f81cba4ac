/*
 * Fills in and shows an upgrade preview for one part: cost labels, before and after stat values,
 * two rows of stars and copies of the part image. It also dims the screen and scales in the menu
 * items. visible is set to true at once on show, but is cleared only when the first item's reverse
 * tween completes. As a result, a new show can't start while the modal is still closing. Escape
 * closes the modal while it is visible.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UpgradeModalUI : MonoBehaviour
{
    public MenuScaleTween[] menuItems;

    bool visible;

    public bool IsVisible { get { return visible; } }

    public DimmerPanel dimmer;

    public Image[] partImages;

    public TextMeshProUGUI coinCost;
    public TextMeshProUGUI junkCost;

    public Image[] beforeStars;
    public Image[] afterStars;

    public Color activatedStarColor;
    public Color deactivateStarColor;

    public TextMeshProUGUI[] beforeStatLabels;
    public TextMeshProUGUI[] afterStatLabels;
    
    public void ShowUpgradeModal(Image partImage, UnlockedPartData part)
    {
        if (visible)
            return;

        visible = true;
        dimmer.Dim(0.7f);

        int upgradeLevel = part.unlockedPart.upgradeLevel;
        int nextUpgradeLevel = upgradeLevel + 1;

        // The cost is priced at the next level and doubled for Legendary parts. With upgradeLevel
        // 2, the cost is 3 × the per-level coin value, or 6 × for a Legendary part; junk follows
        // the same rule.
        coinCost.text = ((int)GameValues.COINS_PER_UPGRADE_LEVEL * nextUpgradeLevel * (part.partData.rarity != Rarity.Legendary ? 1 : 2)).ToString();
        junkCost.text = ((int)GameValues.JUNK_PER_UPGRADE_LEVEL * nextUpgradeLevel * (part.partData.rarity != Rarity.Legendary ? 1 : 2)).ToString();

        // Each upgrade level adds one point to each of the three base stats.
        int speedBefore = part.partData.stats.speed + upgradeLevel;
        int flipBefore = part.partData.stats.flip + upgradeLevel;
        int armorBefore = part.partData.stats.armor + upgradeLevel;

        // The "+0;-#" format puts a plus sign on positive values and zero, so 3 shows as "+3", 0
        // as "+0" and -2 as "-2"; a zero value also gets the positive colour.
        beforeStatLabels[0].text = speedBefore.ToString("+0;-#");
        if (speedBefore >= 0)
        {
            beforeStatLabels[0].color = GameValues.STAT_POSITIVE_COLOR;
        }
        else
        {
            beforeStatLabels[0].color = GameValues.STAT_NEGATIVE_COLOR;
        }

        beforeStatLabels[1].text = flipBefore.ToString("+0;-#");
        if ( flipBefore >= 0)
        {
            beforeStatLabels[1].color = GameValues.STAT_POSITIVE_COLOR;
        }
        else
        {
            beforeStatLabels[1].color = GameValues.STAT_NEGATIVE_COLOR;
        }

        beforeStatLabels[2].text = armorBefore.ToString("+0;-#");
        if ( armorBefore >= 0)
        {
            beforeStatLabels[2].color = GameValues.STAT_POSITIVE_COLOR;
        }
        else
        {
            beforeStatLabels[2].color = GameValues.STAT_NEGATIVE_COLOR;
        }

        // The after values are exactly one point above the before values for each stat.
        int speedAfter = part.partData.stats.speed + nextUpgradeLevel;
        int flipAfter = part.partData.stats.flip + nextUpgradeLevel;
        int armorAfter = part.partData.stats.armor + nextUpgradeLevel;

        afterStatLabels[0].text = speedAfter.ToString("+0;-#");
        // As with the before labels, zero is shown in the positive colour.
        if (speedAfter >= 0)
        {
            afterStatLabels[0].color = GameValues.STAT_POSITIVE_COLOR;
        }
        else
        {
            afterStatLabels[0].color = GameValues.STAT_NEGATIVE_COLOR;
        }

        afterStatLabels[1].text = flipAfter.ToString("+0;-#");
        if ( flipAfter >= 0)
        {
            afterStatLabels[1].color = GameValues.STAT_POSITIVE_COLOR;
        }
        else
        {
            afterStatLabels[1].color = GameValues.STAT_NEGATIVE_COLOR;
        }

        afterStatLabels[2].text = armorAfter.ToString("+0;-#");
        if ( armorAfter >= 0)
        {
            afterStatLabels[2].color = GameValues.STAT_POSITIVE_COLOR;
        }
        else
        {
            afterStatLabels[2].color = GameValues.STAT_NEGATIVE_COLOR;
        }

        foreach (var item in menuItems)
        {
            item.startTween();
        }

        // Each preview copies both the sprite and the material, so a painted part looks the same
        // as in the source image.
        foreach (var upgradePreviewImage in partImages)
        {
            upgradePreviewImage.sprite = partImage.sprite;
            upgradePreviewImage.material = partImage.material;
        }
        
        for (int i = 0; i < beforeStars.Length; i++)
        {
            var star = beforeStars[i];

            // The lit stars are those below upgradeLevel, so level 2 lights stars 0 and 1.
            star.color = i >= upgradeLevel ? deactivateStarColor : activatedStarColor;
        }

        for (int i = 0; i < afterStars.Length; i++)
        {
            var star = afterStars[i];
            // The after row lights one more star than the before row.
            star.color = i >= nextUpgradeLevel ? deactivateStarColor : activatedStarColor;
        }
    }

    private void Update()
    {
        if (visible && Input.GetKeyDown(KeyCode.Escape))
        {
            HideUpgradeModal();
        }
    }

    public void HideUpgradeModal()
    {
        if (!visible)
            return;

        dimmer.Dim(0f);

        foreach (var item in menuItems)
        {
            item.reverseTween();
        }

        // menuItems needs at least one entry; its completion callback is what allows the modal to
        // be shown again.
        menuItems[0].reverseTween().setOnComplete(delegate
        {
            visible = false;
        });
    }
}
