// Stand-in for Firebase Cloud Messaging: no push service here; the device hands its registration token to the game once the game listens for it. Not the real library.
using System;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }

        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }
    }

    /// <summary>
    /// A listener added to TokenReceived gets the device's token on the next frame, as a device
    /// hands it over. Handlers are dropped on Engine.Resetting.
    /// </summary>
    public static class FirebaseMessaging
    {
        /// <summary>This device's registration token.</summary>
        public static readonly string DeviceToken = Guid.NewGuid().ToString("N");

        static EventHandler<TokenReceivedEventArgs> tokenReceived;

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenReceived += value;
                UnityEngine.Engine.BeforeFrame -= HandToken;
                UnityEngine.Engine.BeforeFrame += HandToken;
            }
            remove { tokenReceived -= value; }
        }

        static FirebaseMessaging()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                tokenReceived = null;
                UnityEngine.Engine.BeforeFrame -= HandToken;
            };
        }

        static void HandToken()
        {
            UnityEngine.Engine.BeforeFrame -= HandToken;
            UnityEngine.Debug.Log("[Firebase] messaging token received");
            tokenReceived?.Invoke(null, new TokenReceivedEventArgs(DeviceToken));
        }
    }
}
