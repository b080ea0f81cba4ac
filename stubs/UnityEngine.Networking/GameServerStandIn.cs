// Stand-in for the game's own backend server (not part of any library, not in this repository): UnityWebRequest.Send hands each request to it in memory and it answers the one route the game calls. Nothing leaves this machine. Not the real server.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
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
