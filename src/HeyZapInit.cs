using System;
using UnityEngine;

/// <summary>
/// The game's ad and attribution boot object: rewarded and forced ads go through the ad network,
/// and events go to Tenjin.
/// </summary>
public class HeyZapInit : MonoBehaviour
{
    static HeyZapInit _singleton;

    /// <summary>
    /// Created on first access and kept across scene loads, so every scene shares one instance.
    /// </summary>
    public static HeyZapInit singleton
    {
        get{
            if (!_singleton) {
                GameObject go = new GameObject ("HeyZapInit");
                DontDestroyOnLoad (go);
                _singleton = go.AddComponent<HeyZapInit> ();

                _singleton.Setup();
            }
            return _singleton;
        }
    }

    public void Boo()
    {

    }

    void Setup()
    {
        Tenjin.getInstance(GameValues.tenjinKey).Connect();
    }

    /// <summary>
    /// Shows a rewarded ad. onRewarded runs only when the ad was watched to the end, and only then
    /// is the ad counted and its time kept.
    /// </summary>
    public void ShowAd(Action onRewarded)
    {
        Ads.AdNetwork.ShowRewarded(finished =>
        {
            if (!finished)
                return;

            UserData.NumberOfAdsWatched++;
            UserData.LastAdFinishedDate = DateTime.UtcNow.ToBinary();
            onRewarded();
        });
    }

    /// <summary>
    /// Never after a purchase switched forced ads off. Otherwise FORCED_AD_INTERVAL_IN_MINUTES must
    /// have passed since the forced-ad timer was reset, and AD_INTERVAL_IN_MINUTES since the last
    /// ad finished.
    /// </summary>
    public bool TimeForForcedAd()
    {
        if (UserData.ForcedAdsDisabled)
            return false;

        // The timer runs on game time. A reset time above Time.time was saved by an earlier run,
        // so it holds nothing back any more.
        float sinceReset = Time.time - UserData.LastForcedTimer;
        if (sinceReset >= 0 && sinceReset < GameValues.FORCED_AD_INTERVAL_IN_MINUTES * 60f)
            return false;

        TimeSpan sinceLastAd = DateTime.UtcNow - DateTime.FromBinary(UserData.LastAdFinishedDate);
        return sinceLastAd.TotalMinutes >= (float)GameValues.AD_INTERVAL_IN_MINUTES;
    }

    /// <summary>
    /// Shows a forced ad, then restarts the wait for the next one and calls onDone.
    /// </summary>
    public void ShowForcedAd(Action onDone)
    {
        Ads.AdNetwork.ShowInterstitial(() =>
        {
            UserData.LastAdFinishedDate = DateTime.UtcNow.ToBinary();
            ResetForcedAdTimer();
            onDone();
        });
    }

    /// <summary>
    /// Starts the forced-ad wait again from now.
    /// </summary>
    public void ResetForcedAdTimer()
    {
        UserData.LastForcedTimer = Time.time;
    }

    public static void TenjinSendEvent(string eventName)
    {
        Tenjin.getInstance(GameValues.tenjinKey).SendEvent(eventName);
    }

    public static void TenjinSendEvent(string eventName, string eventValue)
    {
        Tenjin.getInstance(GameValues.tenjinKey).SendEvent(eventName, eventValue);
    }
}
