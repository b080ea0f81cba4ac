/*
 * Covers the shop screen: buying store products with and without payment, buying a loot crate with
 * coins, and the social link rewards. Shop loads the shop scene and finds the button for one
 * product. The tests press that button directly and then read coins, labels, store state and the
 * game's log lines. After each test, Dispose checks that no error reached the log.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : IDisposable
{
    // No exception or error reached the game's log.
    public void Dispose() => Assert.Empty(Harness.Errors());

    static IAPButton Shop(InAppPurchase product)
    {
        Harness.Load(R.Scene.Shop);
        // Single throws unless the scene has exactly one button for the product.
        return UnityEngine.Object.FindObjectsOfType<IAPButton>().Single(b => b.iap == product);
    }

    [Theory]
    [InlineData(InAppPurchase.CoinPack1)]
    public void AnUnpaidPurchaseEndsInThePurchaseError(InAppPurchase product)
    {
        Harness.Fresh();
        var buy = Shop(product);
        Assert.Equal(UM_InAppPurchaseManager.GetProductById(product.id()).LocalizedPrice, buy.currencyLabel.text);

        buy.button.OnPointerClick(null);
        // The loading modal appears as soon as the button is pressed, before any time has passed.
        Assert.True(buy.loadingModal.gameObject.activeSelf);
        Engine.Run(1f);

        Assert.Contains(Debug.Lines, l => l.Contains(Localisation.StringForKey(LocaleKey.ErrorPurchaseMessage)));
        Assert.False(buy.loadingModal.gameObject.activeSelf);
        Assert.Equal(0, UserData.Coins);
        Assert.False(UserData.ForcedAdsDisabled);
        Assert.False(UM_InAppPurchaseManager.Client.IsProductPurchased(product.id()));
    }

    [Theory]
    [InlineData(InAppPurchase.CoinPack2, 6000, false)]
    [InlineData(InAppPurchase.FreeCheckpoints, 1000, true)]
    public void APaidPurchasePaysItsCoinsAndStopsForcedAds(InAppPurchase product, int coins, bool kept)
    {
        Harness.Fresh();
        var buy = Shop(product);
        // The product is marked as bought in the store before the press, so this purchase goes
        // through as paid.
        UM_InAppPurchaseManager.MarkBought(product.id());

        buy.button.OnPointerClick(null);
        Engine.Run(2.5f);

        Assert.Equal(coins, UserData.Coins);
        Assert.Equal(coins.ToString(), buy.piggyBank.pigBankText.text);
        Assert.True(UserData.ForcedAdsDisabled);
        // A coin pack is consumed and can be bought again; the checkpoints product is kept.
        Assert.Equal(kept, UM_InAppPurchaseManager.Client.IsProductPurchased(product.id()));
        // A kept product's button shows the purchased label instead of a price.
        Assert.Equal(kept, buy.currencyLabel.text == Localisation.StringForKey(LocaleKey.PurchasedLabel));

        // A kept product is not asked for again; a coin pack is, and now goes unpaid.
        buy.button.OnPointerClick(null);
        Engine.Run(1f);
        // Each purchase the store is asked for logs one line. A kept product is asked for once,
        // and a coin pack is asked for on both presses.
        Assert.Equal(kept ? 1 : 2, Debug.Lines.Count(l => l.StartsWith("[Store] purchase of")));
        // The second coin-pack purchase goes unpaid, so the coins stay at the first pack's amount.
        Assert.Equal(coins, UserData.Coins);
        // The next visit shows a kept product as purchased.
        Assert.Equal(kept, Shop(product).currencyLabel.text == Localisation.StringForKey(LocaleKey.PurchasedLabel));
    }

    [Fact]
    public void ALootCrateCostsItsCoinsAndIsRefusedWhenTooFew()
    {
        Harness.Fresh();
        UserData.Coins = 250;
        Harness.Load(R.Scene.Shop);
        var shop = Harness.Find<Shop>();

        shop.BuyLootBox();
        // 250 coins minus the crate's cost leaves 50, so the crate costs 200.
        Assert.Equal(50, UserData.Coins);

        shop.BuyLootBox();
        // 50 coins is less than the cost, so the purchase is refused and the balance stays the
        // same.
        Assert.Equal(50, UserData.Coins);
    }

    [Fact]
    public void TheSocialLinksOpenTheirPageAndPayOnce()
    {
        Harness.Fresh();
        Harness.Load(R.Scene.Shop);
        var shop = Harness.Find<Shop>();

        shop.FacebookLink();
        Engine.Run(1f);
        shop.FacebookLink();
        Engine.Run(1f);
        shop.TwitterLink();
        Engine.Run(1f);

        Assert.Equal(2, Debug.Lines.Count(l => l.StartsWith("[Application] OpenURL https://www.facebook.com/")));
        Assert.Single(Debug.Lines, l => l.StartsWith("[Application] OpenURL https://twitter.com/"));
        Assert.True(UserData.LikeUsRewarded && UserData.FollowUsRewarded);
        // Facebook was opened twice and Twitter once, but each reward is paid only once, and the
        // two rewards together make 200 coins.
        Assert.Equal(200, UserData.Coins);
        // Unity's == counts a destroyed object as null, so this passes once the panel has been
        // destroyed.
        Assert.True(shop.likeUsPanel == null);
    }
}
