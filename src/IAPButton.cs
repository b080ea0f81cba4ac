/*
 * Runs the purchase of one in-app product from a UI button and shows either its localized price or
 * a purchased label. Start looks up the product, hooks Purchase to the button and subscribes to
 * the client's purchase-finished event, which OnDestroy removes. Purchase shows the loading modal
 * and sets didPressBuy. The callback acts only when the result is for this product and this button
 * started the flow. On success it grants coins to the piggy bank or directly to UserData.Coins,
 * and outside the editor it reports the transaction to Tenjin.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPButton : MonoBehaviour
{
    public InAppPurchase iap;
    public Text currencyLabel;
    public Button button;

    public PiggyBankUI piggyBank;
    
    public LoadingModalUI loadingModal;

    /// <summary>
    /// Looked up once in Start; the callback matches results against this same reference.
    /// </summary>
    private UM_InAppProduct product;

    /// <summary>
    /// True once a non-consumable is owned or bought; it makes Purchase do nothing and swaps the
    /// price for the purchased label.
    /// </summary>
    private bool purchased;
    /// <summary>
    /// The finished event is shared by every button, so this flag keeps the others from reacting to
    /// a flow they did not start.
    /// </summary>
    private bool didPressBuy = false;

    // Start is called before the first frame update
    void Start()
    {
        product = UM_InAppPurchaseManager.GetProductById(iap.id());
        button.onClick.AddListener(Purchase);
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
        // Checked at startup so an already-owned product shows the purchased label at once.
        purchased = UM_InAppPurchaseManager.Client.IsProductPurchased(iap.id());
        UpdateCurrencyLabel();
    }

    private void UpdateCurrencyLabel()
    {
        currencyLabel.text = !purchased ? product.LocalizedPrice : Localisation.StringForKey(LocaleKey.PurchasedLabel);
    }

    private void OnDestroy()
    {
        // Unsubscribes so the shared client event no longer calls back into a destroyed component.
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
    }

    public void Purchase()
    {
        if (purchased)
        {
            return;
        }
        loadingModal.ShowLoadingModal();

        UM_InAppPurchaseManager.Client.Purchase(iap.id());
        CustomAnalytics.singleton.LogPurchase(iap.ToString(), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        didPressBuy = true;
    }

    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        // A result for another product, or for a flow started elsewhere, leaves the modal and the
        // flag as they are.
        if (result.product != product || !didPressBuy) return;
        didPressBuy = false;
        loadingModal.HideLoadingModal();

        if (result.isSuccess)
        {
            // Disables forced ad showing after any purchase
            UserData.ForcedAdsDisabled = true;
			
            if (!product.IsConsumable)
            {
                purchased = true;
                UpdateCurrencyLabel();
            }

            var rewardCoins = 0;
            // Coin packs are consumed after the grant, for example CoinPack2 gives 6000; the two
            // checkpoint products give coins without Consume.
            switch (iap)
            {
                case InAppPurchase.CoinPack1:
                    rewardCoins = 2000;
                    UM_InAppPurchaseManager.Client.Consume(product);
                    break;
                case InAppPurchase.CoinPack2:
                    rewardCoins = 6000;
                    UM_InAppPurchaseManager.Client.Consume(product);
                    break;
                case InAppPurchase.CoinPack3:
                    rewardCoins = 10000;
                    UM_InAppPurchaseManager.Client.Consume(product);
                    break;
                case InAppPurchase.CoinPack4:
                    rewardCoins = 20000;
                    UM_InAppPurchaseManager.Client.Consume(product);
                    break;
                case InAppPurchase.FreeCheckpoints:
                    rewardCoins = 1000;
                    break;
                case InAppPurchase.FreeCheckpoints24Offer:
                    rewardCoins = 3000;
                    break;
            }

            // Zero means the product is not in the switch, so no coins are granted.
            if (rewardCoins != 0)
            {
                if (piggyBank != null)
                {
                    piggyBank.AddGiftCoins(rewardCoins);
                }
                else
                {
                    UserData.Coins += rewardCoins;
                }
            }

            if (!Application.isEditor)
            {
                Tenjin.getInstance(GameValues.tenjinKey).Transaction(result.product.id, result.product.CurrencyCode, 1,
                    result.product.ActualPriceValue, result.TransactionId, null, result.Google_PurchaseInfo.Signature);
            }
        }
        else
        {
            // On failure only an error dialog appears; the modal was already hidden above.
            new MobileNativeMessage(Localisation.StringForKey(LocaleKey.ErrorTitle), Localisation.StringForKey(LocaleKey.ErrorPurchaseMessage));
        }
    }
}
