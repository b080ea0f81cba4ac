/*
 * Drives the coin counter panel. Showing it reads the stored total from UserData.Coins. Adding or
 * spending writes the new total to UserData.Coins at once, while a two-second linear value tween
 * counts the displayed number toward it. A coloured +N or -N label shows the change, and a delayed
 * callback clears it when the tween ends. Gift coins also play a sound and emit coin particles,
 * while earned and spent amounts are reported to analytics. Show and hide are guarded by the
 * visible flag and run the menu tweens forward or in reverse.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PiggyBankUI : MonoBehaviour
{
    [Header("Piggy Bank")]
    public TextMeshProUGUI pigBankText;
    public TextMeshProUGUI operationText;
    public ParticleSystem coinParticles;
    public Transform shopButtonTransform;
    public GameObject piggyBankGraphic;

    public AudioSource pigSaysNo;
    public AudioSource giftCoins;

    [Header("Tweens")]
    public MenuTween[] menuItems;
    public MenuScaleTween shopButton;

    /// <summary>
    /// Tracks the intended state rather than the tween state, so it becomes false at the start of a
    /// hide, before the tweens finish.
    /// </summary>
    private bool visible;
    private int bankedCoins;
    // Where the graphic rests; a refusal's shake always returns it here.
    private Vector3 graphicRestPosition;

    /// <summary>
    /// Shared length for the counter tween and the delayed label clear, so both end together.
    /// </summary>
    float addSpendCoinValueTweenDuration = 2f;

    private void Awake()
    {
        operationText.text = string.Empty;
        // The shop button starts collapsed and only appears when ShowShopButton runs its scale
        // tween.
        shopButtonTransform.localScale = Vector3.zero;
        // Captured before anything can move the graphic, so the refusal shake has a fixed point to
        // return to.
        graphicRestPosition = piggyBankGraphic.transform.localPosition;
        Disable();
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }

    void Enable()
    {
        gameObject.SetActive(true);
    }

    public void ShowPiggyBank(bool forced = false)
    {
        // forced re-reads the coin total and restarts the tweens even when the panel is already
        // showing.
        if (visible && !forced)
            return;

        visible = true;
        Enable();

        bankedCoins = UserData.Coins;
        pigBankText.text = bankedCoins.ToString();
        operationText.text = string.Empty;

        foreach (MenuTween item in menuItems)
        {
            item.startTween();
        }
    }

    public void HidePiggyBank()
    {
        if (!visible)
            return;

        visible = false;

        foreach (MenuTween item in menuItems)
        {
            // Each item deactivates the panel when its own reverse tween completes.
            item.reverseTween().setOnComplete(Disable);
        }
    }

    public void AddGiftCoins(int coins)
    {
        if (coins == 0)
            return;

        operationText.text = "+" + coins;
        operationText.color = Color.yellow;
        giftCoins.Play();
        bankedCoins = UserData.Coins;

        // The display counts from the old total to the new one while the stored total changes at
        // once. For example, with 50 coins and a gift of 20, the text runs from 50 to 70 over two
        // seconds, but UserData.Coins is already 70.
        LeanTween.value(gameObject, TweenPiggyBank, bankedCoins, bankedCoins + coins, addSpendCoinValueTweenDuration).setEase(LeanTweenType.linear);
        UserData.Coins += coins;
        bankedCoins = UserData.Coins;

        // Particles emit only for the length of the counter tween and are switched off in the
        // delayed block.
        coinParticles.SetEmissionRate(10);

        Utils.DelayedBlock(
            delegate
            {
                coinParticles.SetEmissionRate(0);
                operationText.text = string.Empty;
            },
            addSpendCoinValueTweenDuration);
    }

    public void AddCoins(int coins)
    {
        if (coins == 0)
            return;

        operationText.text = "+" + coins;
        operationText.color = Color.yellow;
        bankedCoins = UserData.Coins;

        LeanTween.value(gameObject, TweenPiggyBank, bankedCoins, bankedCoins + coins, addSpendCoinValueTweenDuration).setEase(LeanTweenType.linear);
        UserData.Coins += coins;
        bankedCoins = UserData.Coins;

        CustomAnalytics.singleton.GainedCoinsWithHardWork(coins);
        

        Utils.DelayedBlock(
            delegate
            {
                operationText.text = string.Empty;
            },
            addSpendCoinValueTweenDuration);
    }

    public bool SpendCoins(int coins)
    {
        // A spend is refused only when it would leave the total below zero. With 30 coins,
        // spending 40 gives -10 and is refused, while spending exactly 30 is allowed.
        if (UserData.Coins - coins < 0)
        {
            Vector3 pos = graphicRestPosition;

            Vector3 brakePos = pos;
            brakePos.x -= 20;
            piggyBankGraphic.transform.localPosition = brakePos;
            // Cancelling first stops a shake that is still running from fighting the new one.
            LeanTween.cancel(piggyBankGraphic);
            LeanTween.moveLocal(piggyBankGraphic, pos, 0.7f).setEase(LeanTweenType.easeOutElastic);
            pigSaysNo.Play();
            return false;
        }
        operationText.text = "-" + coins;
        operationText.color = Color.red;
        bankedCoins = UserData.Coins;

        LeanTween.value(gameObject, TweenPiggyBank, bankedCoins, bankedCoins - coins, addSpendCoinValueTweenDuration).setEase(LeanTweenType.linear);
        UserData.Coins -= coins;
        bankedCoins = UserData.Coins;

        CustomAnalytics.singleton.SpentCoins(coins);

        Utils.DelayedBlock(
            delegate
            {
                operationText.text = string.Empty;
            }, 
            addSpendCoinValueTweenDuration);

        return true;
    }

    /// <summary>
    /// Mathf.Floor turns fractional tween values into whole numbers, so 63.7 is shown as "63".
    /// </summary>
    void TweenPiggyBank(float val, float ratio)
    {
        pigBankText.text = Mathf.Floor(val) + string.Empty;
    }

    public void ShowShopButton()
    {
        shopButton.startTween();
    }

    public void HideShopButton()
    {
        shopButton.reverseTween();
    }
}
