/*
 * Connects the game to Facebook, Firebase Auth, Firebase Realtime Database and Firebase Messaging
 * through one lazily created singleton that persists across scenes. Sign-in takes one of two
 * paths. In the first, the Facebook access token becomes a Firebase credential. In the second,
 * used where Facebook is unsupported, a POST to the game backend returns a Firebase custom token
 * once the game service connects. After sign-in the class uploads the Facebook profile and friend
 * ids, registers the messaging token, posts race times with a checksum, and builds global or
 * friends-only leaderboards. Results reach callers through the OnLogin, OnLeaderboardResults and
 * OnFriendsLoaded events, while the friends cache is a static dictionary whose first load is
 * signalled by a deferred promise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Messaging;
using Newtonsoft.Json;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.Networking;

public class FBProxy : MonoBehaviour
{
    private string apiURL = "https://api.racing-backend.example";

    /// <summary>
    /// Appended to the player id before hashing in CustomPlayerLogin; the Base64 digest becomes the
    /// bearer value of the request.
    /// </summary>
    private ObscuredString wottong = (ObscuredString) "API_SHARED_SECRET_PLACEHOLDER";
    /// <summary>
    /// Appended to every input of CalculateScore before hashing.
    /// </summary>
    private static readonly ObscuredString _solt = (ObscuredString)"SCORE_SALT_PLACEHOLDER";
    private static FBProxy _singleton;

    public delegate void OnLogin (bool friendsAreThere);

    public delegate void OnLeaderboardResults (LeaderboardResult result, string error);

    public delegate void OnFriendsLoaded (int friendCount);

    public event OnLogin OnLoginEvent;

    public event OnLeaderboardResults OnLeaderboardResultsEvent;

    public event OnFriendsLoaded OnFriendsLoadedEvent;

    /// <summary>
    /// Read permissions requested by PresentLogin; user_friends is what lets FetchFriendsWithCursor
    /// read the friends edge.
    /// </summary>
    private readonly List<string> requiredPermissions = new List<string>
    {
        "public_profile",
        "user_friends",
    };

    private Action<bool> loginHandler;

    /// <summary>
    /// Settles when the friends cache loads; GetLeaderboardResults waits on it only while it is
    /// unresolved.
    /// </summary>
    private uPromise.Deferred<bool> fireBaseFriendsDeferred = new uPromise.Deferred<bool>();

    /// <summary>
    /// Friends keyed by uid, shared by all instances because it is static; replaced whole on each
    /// successful load and null before the first one.
    /// </summary>
    static Dictionary<string, FireBaseFriend> firebaseFriends;

    private bool alreadyListening;

    public static FBProxy singleton
    {
        get
        {
            // Unity's bool test treats a destroyed object as false, so a new persistent GameObject
            // is built and Setup runs for each instance created here.
            if (!_singleton) {
                var openObject = new GameObject("FBProxy");
                DontDestroyOnLoad(openObject);
                _singleton = openObject.AddComponent<FBProxy>();
                _singleton.Setup();
            }

            return _singleton;
        }
    }

    /// <summary>
    /// Concatenates the input with _solt, hashes the UTF-8 bytes with SHA-256 and returns the
    /// 32-byte digest as Base64, which is 44 characters ending in one padding sign.
    /// </summary>
    private static ObscuredString CalculateScore (ObscuredString clearpwd)
    {
        using (var sha256 = SHA256.Create())
        {
            var combined = (string)clearpwd + (string)_solt;
            var hash = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(combined));
            return System.Convert.ToBase64String(hash);
        }
    }

    public bool isLoggedIn
    {
        get
        {
            // Facebook regions check only the Facebook session, which is why database callers also
            // test FirebaseAuth.CurrentUser: Firebase sign-in finishes after the Facebook login.
            if (Localisation.singleton.SupportsFacebook)
            {
                return FB.IsLoggedIn;
            }
            else {
                return FirebaseAuth.DefaultInstance.CurrentUser != null;
            }


        }
    }

    public void Boo ()
    {
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
        // The token is kept in UserData even when no Firebase user exists yet, so the
        // SendMessageToken calls made after sign-in can upload it.
        UserData.MessageToken = token.Token;
        SendMessageToken ();
    }





    void SendMessageToken() {
        var reference = FirebaseDatabase.DefaultInstance.RootReference;
        var auth = FirebaseAuth.DefaultInstance;
        // Without a Firebase user there is no uid for the path, so nothing is written; Setup and
        // both sign-in paths call this again.
        if (auth.CurrentUser == null) {
            return;
        }

        var data = new Dictionary<string, object>();
        data ["token"] = UserData.MessageToken;
        data ["language"] = Localisation.singleton.publicLanguage;
        var json = JsonConvert.SerializeObject(data);

        // Overwrites messaging/<uid> with a JSON object of the token and current language; the
        // write is not awaited.
        reference.Child("messaging").Child(auth.CurrentUser.UserId).SetRawJsonValueAsync(json);
    }

    public void ListenForNotifications ()

    {
        // Prevents adding the same handler twice, which would upload each new token twice.
        if (alreadyListening)
            return;
        alreadyListening = true;

        FirebaseMessaging.TokenReceived += OnTokenReceived;
    }

    void CacheRWFriends ()
    {
        if (!isLoggedIn || FirebaseAuth.DefaultInstance.CurrentUser == null) {
            return;
        }
        var reference = FirebaseDatabase.DefaultInstance.RootReference;
        var auth = FirebaseAuth.DefaultInstance;
        var userId = auth.CurrentUser.UserId;
        // A pending or resolved deferred is kept so waiting leaderboard requests still see it
        // settle; only a rejected one is replaced, letting a failed load be retried.
        if (fireBaseFriendsDeferred.State == uPromise.PromiseState.Rejected)
            fireBaseFriendsDeferred = new uPromise.Deferred<bool>();

        reference.Child("friends").Child(userId).GetValueAsync().ContinueWith(task => {
            if (task.IsFaulted) {
                Debug.LogError (task.Exception.Message);
                fireBaseFriendsDeferred.Reject ();
            } else if (task.IsCompleted) {
                var loadedFriends = new Dictionary<string, FireBaseFriend>();
                DataSnapshot snapshot = task.Result;

                if (snapshot.HasChildren) {
                    foreach (var child in snapshot.Children) {
                        var friend = JsonConvert.DeserializeObject<FireBaseFriend> (child.GetRawJsonValue ());
                        // Keyed by the uid inside the JSON, not the child key; a repeated uid
                        // keeps the last entry.
                        loadedFriends [friend.uid] = friend;

                    }
                }
                // The dictionary is swapped whole before resolving, so leaderboard code reading it
                // after the promise never sees a half-filled one.
                firebaseFriends = loadedFriends;
                fireBaseFriendsDeferred.Resolve (true);
            }
        });
    }

    /// <summary>
    /// Cancelled and replaced on each leaderboard request so callbacks from an older request return
    /// before raising the event.
    /// </summary>
    CancellationTokenSource cts;
    /// <summary>
    /// Reused between requests and cleared before each fill.
    /// </summary>
    List<LeaderboardRow> entries = new List<LeaderboardRow>();

    /// <summary>
    /// Seed selects the board; friends chooses between a friends-only board merged with the cached
    /// friends and the global top 20.
    /// </summary>
    public void GetLeaderboardResults (string seed, bool friends)
    {
        if (!isLoggedIn || FirebaseAuth.DefaultInstance.CurrentUser == null) {
            return;
        }
        // Refreshes the friends cache alongside the query; the friends branch waits on it only
        // while it has not resolved.
        CacheRWFriends ();

        if (cts != null) {
            cts.Cancel ();
        }

        cts = new CancellationTokenSource ();

        var reference = FirebaseDatabase.DefaultInstance.RootReference;
        var auth = FirebaseAuth.DefaultInstance;
        var leaderboardCancellationToken = cts.Token;

        if (friends) {

            // Snapshot.
            var deferredSnapshot = new uPromise.Deferred<DataSnapshot>();

            string userId;

            // In the editor a fixed test id is read instead of the signed-in user's.
            userId = Application.isEditor ? "EDITOR_TEST_USER_ID" : auth.CurrentUser.UserId;

            // Reads friendsLeaderboard/<seed>/<uid> ordered by time; each child key is a friend's
            // uid.
            reference.Child(string.Format("friendsLeaderboard/{0}/{1}", seed, userId)).OrderByChild("time").GetValueAsync().ContinueWith(task =>
            {
                if (leaderboardCancellationToken.IsCancellationRequested)
                    return;
                if (task.IsFaulted)
                {
                    Debug.LogError(task.Exception.Message);
                    deferredSnapshot.Reject();
                } else if (task.IsCompleted){
                    DataSnapshot dataSnapshot = task.Result;
                    deferredSnapshot.Resolve(dataSnapshot);
                }
            }, leaderboardCancellationToken);

            // Snapshot & Cached Friends.
            uPromise.Promise[] allList;
            // Once resolved, the deferred is left out and the current firebaseFriends is read
            // directly, even while CacheRWFriends reloads it.
            if (fireBaseFriendsDeferred.State != uPromise.PromiseState.Resolved)
                allList = new uPromise.Promise[] {deferredSnapshot.Promise, fireBaseFriendsDeferred.Promise};
            else
                allList = new uPromise.Promise[] {deferredSnapshot.Promise};

            uPromise.Promise.All(allList).Then(snapshots =>
            {
                if (leaderboardCancellationToken.IsCancellationRequested)
                    return;

                // The snapshot promise is passed first to All, so index 0 is cast back to it.
                var snapshot = (DataSnapshot) snapshots[0];
                entries.Clear();

                foreach (var child in snapshot.Children) {

                    var row = JsonConvert.DeserializeObject<LeaderboardRow>(child.GetRawJsonValue());

                    // Rows whose key is missing from the friends cache are logged and dropped, so
                    // only known friends appear.
                    if (firebaseFriends.ContainsKey(child.Key)) {
                        row.name = firebaseFriends[child.Key].name;
                        row.uid = child.Key;
                        // For the player's own row, today's race-day time replaces the stored one
                        // when lower, so a better time not yet on the board still shows.
                        if (row.uid == auth.CurrentUser.UserId)
                        {
                            var raceDay = RaceManager.singleton.RaceDayDataToday();
                            if (raceDay.time < row.time)
                                row.time = raceDay.time;
                        }

                        entries.Add(row);
                    } else {
                        Debug.LogWarning ("FRIEND DOES NOT EXIST IN " + child.Key);
                    }
                }

                // Fill the rest of the entries with cached values of the friends from facebook.
                var friendsWithoutRow = firebaseFriends.Where(e => entries.FirstOrDefault(z => z.uid == e.Key) == null);
                foreach (var friend in friendsWithoutRow)
                {
                    var row = new LeaderboardRow(friend.Value.name, friend.Value.uid, Int64.MaxValue);
                    if (row.uid == auth.CurrentUser.UserId)
                    {
                        var raceDay = RaceManager.singleton.RaceDayDataToday();
                        if (raceDay.time < row.time)
                            row.time = raceDay.time;
                    }

                    entries.Add(row);
                }


                // Ascending order puts the lowest time first, so smaller times rank higher.
                entries = entries.OrderBy (e => e.time).ToList ();

                // Checked again because a newer request may have started while the list was built.
                if (leaderboardCancellationToken.IsCancellationRequested)
                    return;
                
	            if (OnLeaderboardResultsEvent != null) {
                    OnLeaderboardResultsEvent(new LeaderboardResult(entries), null);
	            }
            }).Fail(e =>
            {
                // A rejection from either the snapshot or the friends load reports only a generic
                // message with a null result.
                if (OnLeaderboardResultsEvent != null) {
                    OnLeaderboardResultsEvent(null, "something went wrong");
                }
            });
        } else {

            // Takes the first 20 children by ascending time, so the board holds the 20 lowest
            // times; each row's uid comes from its child key.
            reference.Child(string.Format("leaderboard/{0}/", seed)).OrderByChild("time").LimitToFirst(20).GetValueAsync().ContinueWith(task =>
            {
                if (leaderboardCancellationToken.IsCancellationRequested)
                    return;
                if (task.IsFaulted)
                {
                    if (OnLeaderboardResultsEvent != null) {
                        OnLeaderboardResultsEvent(null, task.Exception.Message);
                    }
                } else if (task.IsCompleted){
                    DataSnapshot snapshot = task.Result;
                    entries.Clear();
                    if (snapshot.HasChildren) {
                        foreach (var child in snapshot.Children) {
                            var row = JsonConvert.DeserializeObject<LeaderboardRow> (child.GetRawJsonValue ());
                            row.uid = child.Key;
                            entries.Add (row);
                        }
                    }

                    if (leaderboardCancellationToken.IsCancellationRequested)
                        return;
                    
                    if (OnLeaderboardResultsEvent != null) {
                    	OnLeaderboardResultsEvent(new LeaderboardResult(entries), null);
                    }
                }
            }, leaderboardCancellationToken);
        }
    }

    /// <summary>
    /// Stores the handler for AuthCallback; a second call before the first login finishes replaces
    /// it, so only the latest handler runs.
    /// </summary>
    public void PresentLogin (Action<bool> successHandler)
    {
        loginHandler = successHandler;

        FB.LogInWithReadPermissions (requiredPermissions, AuthCallback);
    }

    private void AuthCallback (ILoginResult result)
    {
        if (FB.IsLoggedIn) {
            UM_GameServiceManager.Instance.UnlockAchievement (Achievements.CONNECT_SOCIAL);



            // The handler and OnLoginEvent(false) fire before the Firebase sign-in below
            // completes, so listeners cannot yet rely on a Firebase user.
            loginHandler (true);
			
            if (OnLoginEvent != null) {
                OnLoginEvent (false);
            }

            // Exchanges the Facebook access token for a Firebase credential so database paths use
            // the Firebase uid.
            var credential = FacebookAuthProvider.GetCredential(AccessToken.CurrentAccessToken.TokenString);
            FirebaseAuth auth = FirebaseAuth.DefaultInstance;
            auth.SignInWithCredentialAsync(credential).ContinueWith(task => {
                if (task.IsCanceled) {
                    Debug.LogError("SignInWithCredentialAsync was canceled.");
                    return;
                }
                if (task.IsFaulted) {
                    Debug.LogError("SignInWithCredentialAsync encountered an error: " + task.Exception);
                    return;
                }

                FirebaseUser newUser = task.Result;
                Debug.LogFormat("User signed in successfully: {0} ({1})",
                    newUser.DisplayName, newUser.UserId);

                // Both calls need the Firebase uid, so they run only after sign-in succeeds; a
                // cancelled or failed sign-in skips them.
                GetFriends ();
                SendMessageToken ();
            });

        } else {
            // Covers cancellation and errors alike, since only FB.IsLoggedIn is checked.
            loginHandler (false);
        }
    }

    /// <summary>
    /// Coroutine login for non-Facebook regions, started from GameServiceConnected; the backend
    /// swaps the game-service player id for a Firebase custom token.
    /// </summary>
    public IEnumerator CustomPlayerLogin ()
    {
        // Needs the connected game-service player for its id and name.
        if (!UM_GameServiceManager.Instance.IsConnected)
            yield break;
        
        var request = new UnityWebRequest();
        request.url = apiURL + "/custom-player-login";
        request.method = "POST";

        SHA256 sha256 = SHA256.Create();

        var playerId = UM_GameServiceManager.Instance.Player.PlayerId;
        var playerName = UM_GameServiceManager.Instance.Player.Name;
        // The bearer value is the Base64 SHA-256 digest of the player id followed by wottong.
        var hashed = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(playerId + (string) wottong));
        var hashedString =  System.Convert.ToBase64String(hashed);
        request.SetRequestHeader("Authorization", "Bearer " + hashedString);
        var data = new Dictionary<string, string> ();
        data ["nickname"] = playerName;
        data ["playerId"] = playerId;
        var rawBody = JsonConvert.SerializeObject (data);

        var bodyRaw = System.Text.Encoding.UTF8.GetBytes(rawBody);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.uploadHandler.contentType = "application/json";
        request.downloadHandler = new DownloadHandlerBuffer();

        yield return request.Send();

        // Transport errors and HTTP status 400 or higher both end the login with a log line.
        if (request.isError || request.responseCode >= 400) {
            Debug.Log ("error login: " + request.error);
            request.Dispose ();
            yield break;
        }
            
        var dict = JsonConvert.DeserializeObject<Dictionary<string, string> > (request.downloadHandler.text);
        request.Dispose ();
        // The response must carry both customToken and inviteToken; the indexer throws
        // KeyNotFoundException if either is missing.
        var token = dict ["customToken"];
		UserData.InviteToken = dict ["inviteToken"];
        var auth = FirebaseAuth.DefaultInstance;

        auth.SignInWithCustomTokenAsync(token).ContinueWith(task => {
            if (task.IsCanceled) {
                Debug.LogError("SignInWithCredentialAsync was canceled.");
                return;
            }
            if (task.IsFaulted) {
                Debug.LogError("SignInWithCredentialAsync encountered an error: " + task.Exception);
                return;
            }

            FirebaseUser newUser = task.Result;
            Debug.LogFormat("User signed in successfully: {0} ({1})",
                newUser.DisplayName, newUser.UserId);

			// Unlike the Facebook path, the event gets true here and fires only after Firebase
			// sign-in succeeds.
			if (OnLoginEvent != null) {
				OnLoginEvent (true);
			}
			SendMessageToken();
        });

    }


    /// <summary>
    /// Returns true once the write is started, not when it completes; returns false only when no
    /// Firebase user is signed in.
    /// </summary>
    public bool AddFriend (string inviteCode)
    {
        var reference = FirebaseDatabase.DefaultInstance.RootReference;
        var auth = FirebaseAuth.DefaultInstance;
        if (auth.CurrentUser == null) {
            return false;
        }

        // Stores the code under inviteTokenFriends/<uid>/<code> with the code as value, so adding
        // the same code twice rewrites one entry.
        reference.Child("inviteTokenFriends").Child(auth.CurrentUser.UserId).Child(inviteCode).SetValueAsync(inviteCode);

        return true;
    }
    /// <summary>
    /// Facebook friend ids collected across Graph API pages; cleared only when a new fetch starts.
    /// </summary>
    readonly List<string> friendIds = new List<string> ();

    /// <summary>
    /// Throttled by UserData.LastFriendsUpdateTime, which is written only after the last page has
    /// been saved.
    /// </summary>
    public void GetFriends ()
    {
        if (!FB.IsLoggedIn) {
            return;
        }

        var lastDate = DateTime.FromBinary (UserData.LastFriendsUpdateTime);
        // Span is now minus the interval minus the last update: with a 60-minute interval and a
        // last update 90 minutes ago it is +30 minutes and friends reload, while 20 minutes ago
        // gives -40 and skips; a stored 0 decodes to DateTime.MinValue and reloads.
        var span = DateTime.UtcNow.AddMinutes (-GameValues.FRIEND_RETRIEVE_INTERVAL_IN_MINUTES) - lastDate;
        if (span.TotalSeconds > 0) {
            print ("Should load friends");
            friendIds.Clear ();
            FetchFriendsWithCursor ();
        } else {
            print ("not loading friends, done recently");
        }
    }

    /// <summary>
    /// Without a cursor the first page is requested, otherwise the after cursor continues; each
    /// request asks for up to 100 friends plus the player's id, name and picture.
    /// </summary>
    void FetchFriendsWithCursor (string cursor = null)
    {
        if (cursor == null) {
            FB.API ("/me?fields=id,name,picture,friends.limit(100)", HttpMethod.GET, FriendsCallBack);
        } else {
            FB.API ("/me?fields=id,name,picture,friends.limit(100).after(" + cursor + ")", HttpMethod.GET, FriendsCallBack);
        }
    }

    /// <summary>
    /// Cancelled or failed pages stop the chain without saving or stamping the update time, so the
    /// next GetFriends retries.
    /// </summary>
    private void FriendsCallBack (IGraphResult result)
    {
        if (result.Cancelled) {
            print ("y u cancel");
            return;
        }
        if (result.Error != null) {
            print ("y u error " + result.Error);
            return;
        }
        // The casts follow the Graph response shape; a missing friends field makes the indexer
        // throw.
        var friends = (Dictionary<string, object>)result.ResultDictionary ["friends"];
        var friendData = (List<object>)friends ["data"];
        foreach (Dictionary<string, object> dict in friendData) {
            friendIds.Add ((string)dict ["id"]);
        }

        // Fetch next page
        if (friendData.Count == 100) {
            // A full page of 100 may have more after it, so the next page is requested and ids
            // keep accumulating; a total that is an exact multiple of 100 ends with an empty page.
            var paging = (Dictionary<string, object>)friends ["paging"];
            var cursors = (Dictionary<string, object>)paging ["cursors"];
            FetchFriendsWithCursor ((string)cursors ["after"]);
        } else {
            // save friends list
            var dict = new Dictionary<string, object> ();
            // Profile fields are read from the last page, as every request asks for them.
            var facebookName = (string)result.ResultDictionary ["name"];
            dict ["name"] = facebookName;

            string name = null;
            if (UM_GameServiceManager.Instance.Player != null) {
                name = UM_GameServiceManager.Instance.Player.Name;
            }
            if (name == null) {
                // The pattern takes leading letters, a space and one more letter, so "Foo Bar"
                // gives the nickname "Foo B."; it is used only when the game service gives no
                // player name.
                var match = System.Text.RegularExpressions.Regex.Match (facebookName, "([a-zA-Z]* [a-zA-Z])");
                dict ["nickname"] = match.Groups [0].Value + ".";
            } else {
                dict ["nickname"] = name;
            }
            dict ["facebookId"] = result.ResultDictionary ["id"];
            var pictureData = (Dictionary<string, object>)result.ResultDictionary ["picture"];
            var pictureContent = (Dictionary<string, object>)pictureData ["data"];
            dict ["pictureUrl"] = pictureContent ["url"];
            var dictJSON = JsonConvert.SerializeObject (dict);
            var friendsJSON = JsonConvert.SerializeObject (friendIds);

            var databaseRef = FirebaseDatabase.DefaultInstance.RootReference;
            var auth = FirebaseAuth.DefaultInstance;

            // Overwrites users/<uid> with the profile and facebookFriends/<uid> with the collected
            // id list.
            databaseRef.Child ("users").Child (auth.CurrentUser.UserId).SetRawJsonValueAsync (dictJSON);
            databaseRef.Child ("facebookFriends").Child (auth.CurrentUser.UserId).SetRawJsonValueAsync (friendsJSON);
            if (OnFriendsLoadedEvent != null) {
                OnFriendsLoadedEvent (friendIds.Count);
            }

            // Written last, so a chain interrupted earlier is fetched again on the next call.
            UserData.LastFriendsUpdateTime = DateTime.UtcNow.ToBinary ();
        }
    }
    /// <summary>
    /// The game-service hook and notification listener are set up in every region, while Facebook
    /// init and the token upload are skipped where leaderboards are unsupported.
    /// </summary>
    private void Setup ()
    {
        
        UM_GameServiceManager.OnPlayerConnected += GameServiceConnected;

        if (UserData.MetaTutorialStepProgress == UserData.MetaTutorialStep.Done) {
            ListenForNotifications ();
        }

        if (!Localisation.singleton.SupportsLeaderboards)
            return;

        if (Localisation.singleton.SupportsFacebook) {
            if (!FB.IsInitialized) {
                FB.Init (InitCallback);
            } else {
                FB.ActivateApp ();
            }
        }
        // Uploads the stored token if a Firebase user is already signed in; otherwise nothing is
        // written.
        SendMessageToken ();
    }

    void GameServiceConnected ()
    {
        // Only non-Facebook regions use the backend login, and only while no Firebase user is
        // signed in.
        if (!Localisation.singleton.SupportsFacebook && !isLoggedIn) {
            StartCoroutine (CustomPlayerLogin ());
        }
    }

    /// <summary>
    /// ActivateApp runs once the SDK reports initialization, matching the already-initialized
    /// branch in Setup.
    /// </summary>
    private void InitCallback ()
    {
        if (FB.IsInitialized) {
            FB.ActivateApp ();
        }
    }

    /// <summary>
    /// Skipped when not signed in; otherwise adds one entry per call under races/&lt;seed&gt;.
    /// </summary>
    public void PostScore (string seed, long time)
    {
        if (!isLoggedIn || FirebaseAuth.DefaultInstance.CurrentUser == null)
            return;
        
        var reference = FirebaseDatabase.DefaultInstance.RootReference;
        var auth = FirebaseAuth.DefaultInstance;
        var userId = auth.CurrentUser.UserId;

        var dict = new Dictionary<string, object>();
        dict ["uid"] = userId;
        dict ["time"] = time;
        dict ["setup"] = UserData.CarSetup;

        // Push creates a child with a new unique key, so each call adds a separate entry and that
        // key enters the checksum.
        var raceRef = reference.Child ("races").Child (seed).Push();
        var key = raceRef.Key;

        // The input is key, decimal time and uid concatenated: key K, time 61500 and uid U give
        // K61500U before _solt is appended and hashed.
        var checkSum = (CalculateScore (key + time + userId)).ToString();
        dict ["checksum"] = checkSum;

        var json = JsonConvert.SerializeObject (dict);

        raceRef.SetRawJsonValueAsync (json);
    }
}
