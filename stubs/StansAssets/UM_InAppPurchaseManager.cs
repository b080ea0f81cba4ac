// Stand-in for Stan's Assets Ultimate Mobile (in-app purchases): a local store that answers unpaid; only a test's MarkBought makes a purchase go through. Not the real library.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>A store product with a plain price.</summary>
public class UM_InAppProduct
{
    public string id { get; private set; }
    public bool IsConsumable { get; private set; }
    public float ActualPriceValue { get; private set; }
    public string CurrencyCode { get; private set; }
    public string LocalizedPrice { get; private set; }

    public UM_InAppProduct(string id, bool isConsumable, float price, string currencyCode, string localizedPrice)
    {
        this.id = id;
        IsConsumable = isConsumable;
        ActualPriceValue = price;
        CurrencyCode = currencyCode;
        LocalizedPrice = localizedPrice;
    }
}

/// <summary>Outcome of a store request.</summary>
public class UM_BaseResult
{
    public bool IsSucceeded { get; protected set; }
    public bool IsFailed { get { return !IsSucceeded; } }

    public UM_BaseResult(bool succeeded)
    {
        IsSucceeded = succeeded;
    }
}

/// <summary>Google Play's part of a purchase.</summary>
public class GooglePurchaseTemplate
{
    public string Signature { get; private set; }

    public GooglePurchaseTemplate(string signature)
    {
        Signature = signature;
    }
}

/// <summary>Outcome of a purchase; product is set whether or not it succeeded.</summary>
public class UM_PurchaseResult
{
    public UM_InAppProduct product { get; private set; }
    public bool isSuccess { get; private set; }
    public string TransactionId { get; private set; }
    public GooglePurchaseTemplate Google_PurchaseInfo { get; private set; }

    public UM_PurchaseResult(UM_InAppProduct product, bool isSuccess, string transactionId, GooglePurchaseTemplate googleInfo)
    {
        this.product = product;
        this.isSuccess = isSuccess;
        TransactionId = transactionId;
        Google_PurchaseInfo = googleInfo;
    }
}

/// <summary>A store client; requests finish through the events.</summary>
public abstract class UM_BaseInAppClient
{
    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public event Action<UM_BaseResult> OnRestoreFinished;

    public abstract void Connect();
    public abstract void Purchase(string productId);
    public abstract void Consume(UM_InAppProduct product);
    public abstract bool IsProductPurchased(string productId);
    public abstract void RestorePurchases();

    protected void FinishPurchase(UM_PurchaseResult result)
    {
        if (OnPurchaseFinished != null)
        {
            OnPurchaseFinished(result);
        }
    }

    protected void FinishRestore(UM_BaseResult result)
    {
        if (OnRestoreFinished != null)
        {
            OnRestoreFinished(result);
        }
    }
}

/// <summary>
/// The local store. A purchase finishes at the start of the next frame, as the store's dialog
/// would: unsuccessful, unless a test called UM_InAppPurchaseManager.MarkBought for it. Restore
/// succeeds and restores nothing. Consume drops ownership.
/// </summary>
public class UM_LocalInAppClient : UM_BaseInAppClient
{
    private readonly HashSet<string> owned = new HashSet<string>();
    private readonly HashSet<string> paid = new HashSet<string>();
    private readonly Queue<Action> pending = new Queue<Action>();
    private int transactions;

    internal UM_LocalInAppClient()
    {
        Engine.BeforeFrame += DeliverPending;
    }

    internal void Detach()
    {
        Engine.BeforeFrame -= DeliverPending;
        pending.Clear();
    }

    internal void MarkBought(string productId)
    {
        owned.Add(productId);
        paid.Add(productId);
    }

    public override void Connect()
    {
        Debug.Log("[Store] connected");
    }

    public override void Purchase(string productId)
    {
        var product = UM_InAppPurchaseManager.GetProductById(productId);
        if (product == null)
        {
            Debug.LogWarning("[Store] purchase of unknown product " + productId);
        }
        if (product != null && paid.Remove(productId))
        {
            transactions++;
            var transactionId = "LOCAL." + transactions.ToString("D6");
            var signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(productId + "|" + transactionId)));
            owned.Add(productId);
            Debug.Log("[Store] purchase of " + productId + " paid (" + transactionId + ")");
            var result = new UM_PurchaseResult(product, true, transactionId, new GooglePurchaseTemplate(signature));
            pending.Enqueue(() => FinishPurchase(result));
        }
        else
        {
            Debug.Log("[Store] purchase of " + productId + " not paid");
            var result = new UM_PurchaseResult(product, false, null, new GooglePurchaseTemplate(null));
            pending.Enqueue(() => FinishPurchase(result));
        }
    }

    public override void Consume(UM_InAppProduct product)
    {
        if (product == null) return;
        owned.Remove(product.id);
        Debug.Log("[Store] consumed " + product.id);
    }

    public override bool IsProductPurchased(string productId)
    {
        return productId != null && owned.Contains(productId);
    }

    public override void RestorePurchases()
    {
        Debug.Log("[Store] restore purchases: nothing to restore");
        pending.Enqueue(() => FinishRestore(new UM_BaseResult(true)));
    }

    private void DeliverPending()
    {
        var count = pending.Count;
        for (var i = 0; i < count; i++)
        {
            pending.Dequeue()();
        }
    }
}

/// <summary>
/// The store facade: Client and the product list (the ids the game sells, plain USD prices).
/// Test-only: MarkBought(productId). All of it is fresh again after Engine.Resetting.
/// </summary>
public static class UM_InAppPurchaseManager
{
    private static readonly Dictionary<string, UM_InAppProduct> products = new Dictionary<string, UM_InAppProduct>();
    private static UM_LocalInAppClient client;

    static UM_InAppPurchaseManager()
    {
        AddProduct("freecheckpoints", false, 2.99f);
        AddProduct("coinpack1", true, 0.99f);
        AddProduct("coinpack2", true, 2.99f);
        AddProduct("coinpack3", true, 4.99f);
        AddProduct("coinpack4", true, 9.99f);
        client = new UM_LocalInAppClient();
        Engine.Resetting += () =>
        {
            client.Detach();
            client = new UM_LocalInAppClient();
        };
    }

    private static void AddProduct(string id, bool consumable, float price)
    {
        var text = "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        products[id] = new UM_InAppProduct(id, consumable, price, "USD", text);
    }

    public static UM_BaseInAppClient Client
    {
        get { return client; }
    }

    /// <summary>The one product object for the id (the same object every call), or null.</summary>
    public static UM_InAppProduct GetProductById(string id)
    {
        UM_InAppProduct product;
        return id != null && products.TryGetValue(id, out product) ? product : null;
    }

    /// <summary>Test-only: the product counts as owned, and its next Purchase succeeds.</summary>
    public static void MarkBought(string productId)
    {
        client.MarkBought(productId);
    }
}
