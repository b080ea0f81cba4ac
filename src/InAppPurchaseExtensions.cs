/// <summary>
/// Maps InAppPurchase values to lowercase id strings. Both free-checkpoint variants share
/// "freecheckpoints" and each coin pack has its own id. Any other value, including ones added to
/// the enum later, yields null, so callers must handle a null id.
/// </summary>
public static class InAppPurchaseExtensions
{
    public static string id(this InAppPurchase iap)
    {
        switch (iap)
        {
            case InAppPurchase.FreeCheckpoints:
            case InAppPurchase.FreeCheckpoints24Offer:
                return "freecheckpoints";

            case InAppPurchase.CoinPack1:
                return "coinpack1";

            case InAppPurchase.CoinPack2:
                return "coinpack2";

            case InAppPurchase.CoinPack3:
                return "coinpack3";

            case InAppPurchase.CoinPack4:
                return "coinpack4";

            default:
                return null;
        }
    }
}
