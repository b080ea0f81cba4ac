// Stand-in for Firebase Authentication: a local sign-in for one user, with a user id derived from the credential or token. Not the real library.
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Firebase.Auth
{
    /// <summary>A sign-in credential of one provider.</summary>
    public class Credential
    {
        internal string Provider { get; private set; }
        internal string Token { get; private set; }

        internal Credential(string provider, string token)
        {
            Provider = provider;
            Token = token;
        }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential("facebook.com", accessToken);
        }
    }

    /// <summary>The signed-in user.</summary>
    public class FirebaseUser
    {
        public string UserId { get; private set; }
        public string DisplayName { get; private set; }

        internal FirebaseUser(string userId, string displayName)
        {
            UserId = userId;
            DisplayName = displayName;
        }
    }

    /// <summary>
    /// Sign-in finishes at once (a finished FirebaseTask). A Facebook credential must carry the
    /// access token the Facebook stand-in issued to its logged-in user: the user id is derived
    /// from that Facebook user's id and the display name is that user's name. A custom token that
    /// is a JWT with a "uid" claim signs in that uid; any other non-empty token signs in a user
    /// id derived from the token. Anything else faults. CurrentUser is null again after SignOut
    /// and Engine.Resetting.
    /// </summary>
    public class FirebaseAuth
    {
        private static FirebaseAuth defaultInstance;

        static FirebaseAuth()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                if (defaultInstance != null)
                {
                    defaultInstance.CurrentUser = null;
                }
            };
        }

        private FirebaseAuth()
        {
        }

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new FirebaseAuth();
                }
                return defaultInstance;
            }
        }

        public FirebaseUser CurrentUser { get; private set; }

        public FirebaseTask<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (credential == null || string.IsNullOrEmpty(credential.Token))
            {
                return Fail("The supplied auth credential is malformed or has expired.");
            }
            string facebookId;
            string facebookName;
            if (credential.Provider != "facebook.com" || !Facebook.Unity.FB.LookUpToken(credential.Token, out facebookId, out facebookName))
            {
                return Fail("The supplied auth credential is malformed or has expired.");
            }
            return SignIn(new FirebaseUser(DeriveUserId(credential.Provider + ":" + facebookId), facebookName));
        }

        public FirebaseTask<FirebaseUser> SignInWithCustomTokenAsync(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return Fail("The custom token format is incorrect.");
            }
            var uid = UidClaim(token) ?? DeriveUserId("custom:" + token);
            return SignIn(new FirebaseUser(uid, null));
        }

        public void SignOut()
        {
            if (CurrentUser != null)
            {
                UnityEngine.Debug.Log("[Firebase] signed out " + CurrentUser.UserId);
            }
            CurrentUser = null;
        }

        private FirebaseTask<FirebaseUser> SignIn(FirebaseUser user)
        {
            CurrentUser = user;
            UnityEngine.Debug.Log("[Firebase] signed in " + user.UserId);
            return FirebaseTask<FirebaseUser>.FromResult(user);
        }

        private static FirebaseTask<FirebaseUser> Fail(string message)
        {
            UnityEngine.Debug.Log("[Firebase] sign-in failed: " + message);
            return FirebaseTask<FirebaseUser>.Failed(new Exception(message));
        }

        /// <summary>28 letters and digits derived from the text, like a Firebase user id.</summary>
        private static string DeriveUserId(string source)
        {
            const string alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(source));
            var id = new StringBuilder(28);
            for (var i = 0; i < 28; i++)
            {
                id.Append(alphabet[hash[i] % alphabet.Length]);
            }
            return id.ToString();
        }

        /// <summary>The "uid" claim of a JWT-shaped token, or null.</summary>
        private static string UidClaim(string token)
        {
            var parts = token.Split('.');
            if (parts.Length != 3) return null;
            try
            {
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                var uid = claims["uid"];
                return uid != null && uid.Type == JTokenType.String && uid.ToString().Length > 0 ? uid.ToString() : null;
            }
            catch (FormatException)
            {
                return null;
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }
    }
}
