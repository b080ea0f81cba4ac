// Stand-in for the Tenjin attribution SDK: each call is logged as "[Tenjin] ..."; nothing is sent. Not the real library.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>The SDK object for one API key.</summary>
public class BaseTenjin
{
    private readonly string apiKey;

    internal BaseTenjin(string apiKey)
    {
        this.apiKey = apiKey;
    }

    public void Connect()
    {
        Debug.Log("[Tenjin] connect (" + apiKey + ")");
    }

    public void SendEvent(string eventName)
    {
        Debug.Log("[Tenjin] event " + eventName);
    }

    public void SendEvent(string eventName, string eventValue)
    {
        Debug.Log("[Tenjin] event " + eventName + "=" + eventValue);
    }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        Debug.Log("[Tenjin] transaction " + productId + " " + quantity + " x " + unitPrice.ToString(CultureInfo.InvariantCulture)
            + " " + currencyCode + " (" + transactionId + ")");
    }
}

/// <summary>getInstance gives the one BaseTenjin of each API key.</summary>
public static class Tenjin
{
    private static readonly Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

    public static BaseTenjin getInstance(string apiKey)
    {
        BaseTenjin instance;
        var key = apiKey ?? "";
        if (!instances.TryGetValue(key, out instance))
        {
            instance = new BaseTenjin(key);
            instances[key] = instance;
        }
        return instance;
    }
}
