// Stand-in for the game's own backend server (not part of any library, not in this repository): UnityWebRequest.Send hands each request to it in memory and it answers the one route the game calls; it also fills the daily boards in the database from what the game writes there. Nothing leaves this machine. Not the real server.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using Firebase.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Networking
{
    public static class GameServerStandIn
    {
        public sealed class Request
        {
            public string Method;
            public string Url;
            public string Path;
            public Dictionary<string, string> Headers;
            public string ContentType;
            public string Body;
        }

        public sealed class Response
        {
            public long StatusCode;
            public string Body;
        }

        // Test-visible: every request answered since the start or the last Engine.Reset.
        public static readonly List<Request> Requests = new List<Request>();

        private const string InviteAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        static GameServerStandIn()
        {
            Engine.Resetting += () => Requests.Clear();
        }

        // POST /custom-player-login with a bearer token and a JSON body {"nickname", "playerId"}
        // answers 200 {"customToken", "inviteToken"}, both made from the player id. A missing
        // bearer token answers 401, a body without playerId 400, any other route 404.
        public static Response Handle(Request request)
        {
            Requests.Add(request);
            Response response = Route(request);
            Debug.Log("[Server] " + request.Method + " " + request.Path + " -> " + response.StatusCode);
            return response;
        }

        // The custom sign-in token for a player: a JWT-shaped token (unsigned) whose payload holds
        // the player id as "uid" and the nickname.
        public static string CustomTokenFor(string playerId, string nickname)
        {
            var header = new JObject { ["alg"] = "none", ["typ"] = "JWT" };
            var payload = new JObject { ["uid"] = playerId, ["nickname"] = nickname ?? string.Empty };
            return Base64Url(header.ToString(Formatting.None)) + "." + Base64Url(payload.ToString(Formatting.None)) + ".";
        }

        // The player's friend invite code: 8 characters drawn from a hash of the player id, the
        // same in every run.
        public static string InviteTokenFor(string playerId)
        {
            byte[] hash;
            using (var sha = SHA256.Create())
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes("invite:" + playerId));
            var sb = new StringBuilder(8);
            for (int i = 0; i < 8; i++)
                sb.Append(InviteAlphabet[hash[i] % InviteAlphabet.Length]);
            return sb.ToString();
        }

        private static Response Route(Request request)
        {
            if (request.Path.TrimEnd('/') == "/custom-player-login")
            {
                if (!string.Equals(request.Method, "POST", StringComparison.OrdinalIgnoreCase))
                    return Error(405, "method not allowed");
                return CustomPlayerLogin(request);
            }
            return Error(404, "not found");
        }

        private static Response CustomPlayerLogin(Request request)
        {
            string auth;
            request.Headers.TryGetValue("Authorization", out auth);
            if (auth == null || !auth.StartsWith("Bearer ", StringComparison.Ordinal) || auth.Length <= "Bearer ".Length)
                return Error(401, "unauthorized");

            JObject body;
            try
            {
                body = JObject.Parse(string.IsNullOrEmpty(request.Body) ? "{}" : request.Body);
            }
            catch (JsonException)
            {
                return Error(400, "body is not JSON");
            }

            string playerId = (string)body["playerId"];
            string nickname = (string)body["nickname"];
            if (string.IsNullOrEmpty(playerId))
                return Error(400, "playerId missing");

            var reply = new Dictionary<string, string>
            {
                ["customToken"] = CustomTokenFor(playerId, nickname),
                ["inviteToken"] = InviteTokenFor(playerId),
            };
            return new Response { StatusCode = 200, Body = JsonConvert.SerializeObject(reply) };
        }

        // The daily boards, rebuilt after each write the game makes under races/, users/ or
        // facebookFriends/, from those alone, in the forms that FBProxy reads:
        // - leaderboard/{seed}/{uid}: a LeaderboardRow {name, time}: the uid's best time among the
        //   races pushed under races/{seed}, named with the nickname written under users/{uid}
        //   (else its name). The row's key is its uid.
        // - friends/{uid}/{friendUid}: a FireBaseFriend {name, uid} for the user and for each user of
        //   the game whose facebookId is in facebookFriends/{uid}; the friends board ranks the user
        //   among them (FBProxy gives the user's own row the local best time).
        // - friendsLeaderboard/{seed}/{uid}/{friendUid}: the leaderboard row of each of those who
        //   raced on that seed.
        internal static void DatabaseWritten(string[] path)
        {
            if (path.Length == 0 || (path[0] != "races" && path[0] != "users" && path[0] != "facebookFriends"))
                return;
            var users = Node("users");
            var world = new JObject();
            foreach (var seed in Node("races").Properties())
            {
                var rows = new JObject();
                foreach (var race in seed.Value.Children<JProperty>().Select(p => p.Value as JObject).Where(r => r != null))
                {
                    var uid = race["uid"] as JValue;
                    var time = race["time"] as JValue;
                    if (uid == null || uid.Type != JTokenType.String || time == null || time.Type != JTokenType.Integer)
                        continue;
                    var row = rows[(string)uid];
                    if (row == null || (long)time < (long)row["time"])
                        rows[(string)uid] = new JObject { ["name"] = NameOf(users[(string)uid]), ["time"] = (long)time };
                }
                world[seed.Name] = rows;
            }

            var friends = new JObject();
            foreach (var user in users.Properties())
            {
                var facebookIds = new HashSet<string>(Node("facebookFriends", user.Name).PropertyValues().Select(id => id.ToString()));
                var list = new JObject();
                foreach (var other in users.Properties())
                {
                    if (other.Name == user.Name || (other.Value is JObject o && o["facebookId"] != null && facebookIds.Contains(o["facebookId"].ToString())))
                        list[other.Name] = new JObject { ["name"] = NameOf(other.Value), ["uid"] = other.Name };
                }
                friends[user.Name] = list;
            }

            var friendBoards = new JObject();
            foreach (var seed in world.Properties())
            {
                var boards = new JObject();
                foreach (var user in friends.Properties())
                {
                    var rows = new JObject();
                    foreach (var friend in ((JObject)user.Value).Properties().Where(f => seed.Value[f.Name] != null))
                        rows[friend.Name] = seed.Value[friend.Name].DeepClone();
                    boards[user.Name] = rows;
                }
                friendBoards[seed.Name] = boards;
            }

            var before = Node("leaderboard");
            DatabaseTree.Write(new[] { "leaderboard" }, world);
            DatabaseTree.Write(new[] { "friends" }, friends);
            DatabaseTree.Write(new[] { "friendsLeaderboard" }, friendBoards);
            foreach (var seed in world.Properties().Where(s => s.Value.HasValues && !JToken.DeepEquals(before[s.Name], Node("leaderboard", s.Name))))
            {
                var rows = ((JObject)seed.Value).Properties().OrderBy(r => (long)r.Value["time"]).Select((r, i) => (i + 1) + " " + r.Value["name"] + " " + r.Value["time"] + " ms");
                Debug.Log("[Server] leaderboard/" + seed.Name + ": " + string.Join(", ", rows));
            }
        }

        private static JObject Node(params string[] path)
        {
            return DatabaseTree.Read(path) as JObject ?? new JObject();
        }

        // The user's name as the game wrote it under users/{uid}, or null (the row then has none).
        private static JToken NameOf(JToken user)
        {
            var fields = user as JObject;
            return fields == null ? null : (fields["nickname"] ?? fields["name"])?.DeepClone();
        }

        private static Response Error(long status, string message)
        {
            return new Response
            {
                StatusCode = status,
                Body = JsonConvert.SerializeObject(new Dictionary<string, string> { ["error"] = message }),
            };
        }

        private static string Base64Url(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        internal static string PathOf(string url)
        {
            if (string.IsNullOrEmpty(url))
                return "/";
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                return uri.AbsolutePath;
            int q = url.IndexOf('?');
            string p = q >= 0 ? url.Substring(0, q) : url;
            return p.StartsWith("/") ? p : "/" + p;
        }
    }
}
