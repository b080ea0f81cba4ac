// Stand-in for Firebase Cloud Messaging: no push service here; a test hands a token in with ReceiveToken. Not the real library.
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
    /// TokenReceived is raised only by the test-visible ReceiveToken(token). Handlers are dropped
    /// on Engine.Resetting.
    /// </summary>
    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        static FirebaseMessaging()
        {
            UnityEngine.Engine.Resetting += () => TokenReceived = null;
        }

        /// <summary>Test-only: the device got a registration token; raises TokenReceived.</summary>
        public static void ReceiveToken(string token)
        {
            UnityEngine.Debug.Log("[Firebase] messaging token received");
            var handler = TokenReceived;
            if (handler != null)
            {
                handler(null, new TokenReceivedEventArgs(token));
            }
        }
    }
}
