// Stand-in for the Facebook SDK for Unity: a local log-in of the device's user and a Graph API that answers "/me" and its friends from local data; nothing leaves the machine. Not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        /// <summary>
        /// Only GET exists in this stub; the SDK's HttpMethod also has POST and DELETE.
        /// </summary>
        GET,
    }

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    /// <summary>The access token of the logged-in user.</summary>
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        /// <summary>
        /// In this stub an access token carries only its string; the SDK's AccessToken also gives
        /// UserId, ExpirationTime and Permissions.
        /// </summary>
        public string TokenString { get; private set; }

        internal AccessToken(string tokenString)
        {
            TokenString = tokenString;
        }
    }

    /// <summary>
    /// One result type for every call: RawResult is the JSON text and ResultDictionary the same
    /// JSON as Dictionary&lt;string, object&gt; / List&lt;object&gt; / string / long / double / bool,
    /// as the SDK parses it.
    /// </summary>
    internal class LocalResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        public bool Cancelled { get; private set; }
        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }

        internal LocalResult(JObject json, string error, bool cancelled)
        {
            RawResult = json.ToString(Formatting.None);
            ResultDictionary = (Dictionary<string, object>)ToPlain(json);
            Error = error;
            Cancelled = cancelled;
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                    return null;
                default:
                    return token.ToString();
            }
        }
    }

    /// <summary>
    /// The SDK facade. Init calls back at once. LogInWithReadPermissions logs in the device's
    /// user (id LocalUserId, name LocalUserName, unless a test set another account with
    /// UseAccount) with a fresh access token. API answers "/me" as the logged-in account with
    /// the fields the game asks for (id, name, picture, friends with .limit(n) and
    /// .after(cursor)); the friends are only those a test added with AddLocalFriend. AppRequest is
    /// logged and sent to the given ids, or cancelled when no one is given (no one can pick
    /// here). Everything is back to the start after Engine.Resetting.
    /// </summary>
    public sealed class FB
    {
        public const string LocalUserId = "100000000000001";
        public const string LocalUserName = "Local Player";

        private static readonly List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();
        // Access token -> the account it was issued to: { id, name }.
        private static readonly Dictionary<string, string[]> issuedTokens = new Dictionary<string, string[]>();
        private static string[] account = { LocalUserId, LocalUserName };
        private static int logins;
        private static int requests;

        static FB()
        {
            Engine.Resetting += () =>
            {
                IsInitialized = false;
                IsLoggedIn = false;
                AccessToken.CurrentAccessToken = null;
                friends.Clear();
                issuedTokens.Clear();
                account = new[] { LocalUserId, LocalUserName };
                logins = 0;
                requests = 0;
            };
        }

        private FB()
        {
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        /// <summary>Test-only: the account that logs in on this device from now on, e.g. a friend on their own phone.</summary>
        public static void UseAccount(string id, string name)
        {
            account = new[] { id, name };
        }

        /// <summary>Test-only: gives the local user a Facebook friend (listed in key order of adding).</summary>
        public static void AddLocalFriend(string id, string name)
        {
            friends.Add(new KeyValuePair<string, string>(id, name));
        }

        /// <summary>
        /// In this stub, onHideUnity and authResponse are ignored; the SDK calls onHideUnity when
        /// its own UI hides or shows the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] initialized");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            // In this stub this only writes a log line; the SDK reports an app activation event to
            // Facebook.
            Debug.Log("[Facebook] app activated");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // No log-in dialog appears in this stub, so the log-in cannot be cancelled: every
            // asked permission is granted and none is declined. The SDK lets the user refuse
            // permissions or cancel.
            logins++;
            var granted = permissions == null ? new List<string>() : permissions.ToList();
            var tokenString = "EAAL" + Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(account[0] + "#" + logins)))
                .TrimEnd('=').Replace('+', 'x').Replace('/', 'y');
            issuedTokens[tokenString] = account;
            AccessToken.CurrentAccessToken = new AccessToken(tokenString);
            IsLoggedIn = true;
            Debug.Log("[Facebook] logged in as " + account[1] + " (" + string.Join(",", granted) + ")");
            var json = new JObject
            {
                ["access_token"] = tokenString,
                ["user_id"] = account[0],
                ["granted_permissions"] = new JArray(granted),
                ["declined_permissions"] = new JArray(),
            };
            if (callback != null)
            {
                callback(new LocalResult(json, null, false));
            }
        }

        public static void LogOut()
        {
            if (AccessToken.CurrentAccessToken != null)
            {
                issuedTokens.Remove(AccessToken.CurrentAccessToken.TokenString);
            }
            AccessToken.CurrentAccessToken = null;
            IsLoggedIn = false;
            Debug.Log("[Facebook] logged out");
        }

        /// <summary>
        /// In this stub, method and formData are ignored, and only the "/me" path is answered; any
        /// other path fails with code 803. The SDK sends any Graph path with the given method and
        /// form data.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            LocalResult result;
            try
            {
                result = Answer(query, method);
            }
            catch (FormatException e)
            {
                result = Failure(100, "Invalid parameter: " + e.Message);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// In this stub, filters, excludeIds, maxRecipients, data and title are ignored and no
        /// friend picker is shown; the SDK opens a request dialog that uses them.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            var recipients = to == null ? new List<string>() : to.ToList();
            LocalResult result;
            if (recipients.Count == 0)
            {
                Debug.Log("[Facebook] app request \"" + message + "\": no recipients, cancelled");
                result = new LocalResult(new JObject { ["cancelled"] = true }, null, true);
            }
            else
            {
                requests++;
                var requestId = "1" + requests.ToString("D14", CultureInfo.InvariantCulture);
                Debug.Log("[Facebook] app request \"" + message + "\" sent to " + string.Join(",", recipients));
                result = new LocalResult(new JObject { ["request"] = requestId, ["to"] = new JArray(recipients) }, null, false);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>For the Firebase stand-in: the user an issued, still valid access token belongs to.</summary>
        internal static bool LookUpToken(string token, out string userId, out string userName)
        {
            string[] owner = null;
            var found = token != null && issuedTokens.TryGetValue(token, out owner);
            userId = found ? owner[0] : null;
            userName = found ? owner[1] : null;
            return found;
        }

        private static LocalResult Answer(string query, HttpMethod method)
        {
            if (!IsLoggedIn)
            {
                return Failure(2500, "An active access token must be used to query information about the current user.");
            }
            var path = query ?? "";
            var parameters = new Dictionary<string, string>();
            var queryStart = path.IndexOf('?');
            if (queryStart >= 0)
            {
                foreach (var pair in path.Substring(queryStart + 1).Split('&'))
                {
                    var equals = pair.IndexOf('=');
                    if (equals > 0)
                    {
                        parameters[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1));
                    }
                }
                path = path.Substring(0, queryStart);
            }
            path = path.Trim('/');
            string fieldsText;
            if (!parameters.TryGetValue("fields", out fieldsText))
            {
                fieldsText = "";
            }
            if (path != "me")
            {
                return Failure(803, "Some of the aliases you requested do not exist: " + path);
            }
            var user = issuedTokens[AccessToken.CurrentAccessToken.TokenString];
            var me = new JObject();
            foreach (var field in SplitFields(fieldsText))
            {
                switch (field.Name)
                {
                    case "id":
                        me["id"] = user[0];
                        break;
                    case "name":
                        me["name"] = user[1];
                        break;
                    case "picture":
                        // In this stub the picture is always a 50 by 50 silhouette, whatever the
                        // account; the SDK gives the user's actual profile picture.
                        me["picture"] = new JObject
                        {
                            ["data"] = new JObject
                            {
                                ["height"] = 50,
                                ["is_silhouette"] = true,
                                ["url"] = "https://graph.facebook.com/" + user[0] + "/picture",
                                ["width"] = 50,
                            },
                        };
                        break;
                    case "friends":
                        me["friends"] = FriendsPage(field);
                        break;
                    default:
                        return Failure(100, "Tried accessing nonexisting field (" + field.Name + ") on node type (User)");
                }
            }
            return Success(me);
        }

        /// <summary>One page of friends: data, paging cursors (opaque offsets), summary.</summary>
        private static JObject FriendsPage(GraphField field)
        {
            var limit = 25;
            var offset = 0;
            string modifier;
            if (field.Modifiers.TryGetValue("limit", out modifier))
            {
                limit = Math.Max(1, int.Parse(modifier, CultureInfo.InvariantCulture));
            }
            if (field.Modifiers.TryGetValue("after", out modifier))
            {
                offset = DecodeCursor(modifier) + 1;
            }
            var page = friends.Skip(offset).Take(limit).ToList();
            var data = new JArray(page.Select(f => new JObject { ["id"] = f.Key, ["name"] = f.Value }));
            var result = new JObject { ["data"] = data };
            if (page.Count > 0)
            {
                result["paging"] = new JObject
                {
                    ["cursors"] = new JObject
                    {
                        ["before"] = EncodeCursor(offset),
                        ["after"] = EncodeCursor(offset + page.Count - 1),
                    },
                };
            }
            result["summary"] = new JObject { ["total_count"] = friends.Count };
            return result;
        }

        private static string EncodeCursor(int index)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes("friend:" + index.ToString(CultureInfo.InvariantCulture)));
        }

        private static int DecodeCursor(string cursor)
        {
            var text = Encoding.UTF8.GetString(Convert.FromBase64String(cursor));
            if (!text.StartsWith("friend:", StringComparison.Ordinal)) throw new FormatException("unknown cursor " + cursor);
            return int.Parse(text.Substring("friend:".Length), CultureInfo.InvariantCulture);
        }

        private static LocalResult Success(JObject json)
        {
            return new LocalResult(json, null, false);
        }

        private static LocalResult Failure(int code, string message)
        {
            Debug.Log("[Facebook] graph error: " + message);
            var json = new JObject { ["error"] = new JObject { ["message"] = message, ["type"] = "OAuthException", ["code"] = code } };
            return new LocalResult(json, message, false);
        }

        /// <summary>A requested field with its .name(value) modifiers, e.g. friends.limit(100).after(X).</summary>
        private class GraphField
        {
            public readonly string Name;
            public readonly Dictionary<string, string> Modifiers = new Dictionary<string, string>();

            public GraphField(string name, string modifierText)
            {
                Name = name;
                var rest = modifierText;
                while (rest.StartsWith(".", StringComparison.Ordinal))
                {
                    var open = rest.IndexOf('(');
                    var close = rest.IndexOf(')');
                    if (open < 0 || close < open) break;
                    Modifiers[rest.Substring(1, open - 1)] = rest.Substring(open + 1, close - open - 1);
                    rest = rest.Substring(close + 1);
                }
            }
        }

        /// <summary>Splits "id,name,friends.limit(100)" at the commas outside parentheses.</summary>
        private static List<GraphField> SplitFields(string text)
        {
            var fields = new List<GraphField>();
            var depth = 0;
            var start = 0;
            for (var i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || (text[i] == ',' && depth == 0))
                {
                    var part = text.Substring(start, i - start).Trim();
                    if (part.Length > 0)
                    {
                        var dot = part.IndexOf('.');
                        fields.Add(dot < 0 ? new GraphField(part, "") : new GraphField(part.Substring(0, dot), part.Substring(dot)));
                    }
                    start = i + 1;
                }
                else if (text[i] == '(')
                {
                    depth++;
                }
                else if (text[i] == ')')
                {
                    depth--;
                }
            }
            return fields;
        }
    }
}
