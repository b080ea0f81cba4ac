// Stand-in for the ad network behind the game's HeyZapInit: an ad is "shown" at once and reported finished; each one is logged and counted. Not the real library.
using System;
using UnityEngine;

namespace Ads
{
    /// <summary>Shown counts the ads shown since the start (or the last Engine.Resetting).</summary>
    public static class AdNetwork
    {
        public static int Shown { get; private set; }

        static AdNetwork()
        {
            Engine.Resetting += () => Shown = 0;
        }

        /// <summary>Shows a rewarded ad, watched to the end: onFinished(true).</summary>
        public static void ShowRewarded(Action<bool> onFinished)
        {
            Shown++;
            Debug.Log("[Ads] rewarded ad shown");
            if (onFinished != null)
            {
                onFinished(true);
            }
        }

        public static void ShowInterstitial(Action onFinished)
        {
            Shown++;
            Debug.Log("[Ads] interstitial ad shown");
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
