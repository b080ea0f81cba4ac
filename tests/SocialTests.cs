/*
 * Checks the social features: Facebook login through the descent screen, posting race times to
 * Firebase, the daily and friends leaderboards, invites, logout, push tokens, and the server login
 * used when Facebook is absent. Booted gives a game that is past the tutorial and connected to its
 * game service. OnThePhoneOf posts other players' races under their accounts and then switches
 * back to the local account. Read returns what the database holds at a path, and Count counts log
 * lines that contain a given text.
 */
using System;
using System.Linq;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Messaging;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class SocialTests
{
    static DatabaseReference Db => FirebaseDatabase.DefaultInstance.RootReference;

    static JToken Read(string path)
    {
        string json = null;
        Db.Child(path).GetValueAsync().ContinueWith(t => json = t.Result.GetRawJsonValue());
        // Returns null when nothing is stored at the path, or when the continuation has not set
        // json by the time this line runs.
        return json == null ? null : JToken.Parse(json);
    }

    static string Uid => FirebaseAuth.DefaultInstance.CurrentUser.UserId;

    static int Count(string line) => Debug.Lines.Count(l => l.Contains(line));

    /// <summary>A fresh game past the tutorial whose game service has connected, as after the boot.</summary>
    static void Booted()
    {
        Harness.Fresh();
        UserData.ResetCache();
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Done;
        // Connecting the game service here matches the state after boot, before any Facebook
        // login.
        UM_GameServiceManager.Instance.Connect();
    }

    /// <summary>A fresh game on a device in Simplified Chinese, a locale without Facebook.</summary>
    static void OnAChineseDevice(Action run)
    {
        Harness.Fresh();
        // The language is set after Harness.Fresh, so the reset does not undo it, and before run,
        // so everything run loads sees it.
        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        run();
    }

    [Fact]
    public void ConnectingFacebookOnDescentSignsInLoadsFriendsAndPaysTheBonusOnce()
    {
        Booted();
        FB.AddLocalFriend("100000000000002", "Ada Friend");
        Harness.Load(k.Scenes.DESCENT, 1.5f);
        var descent = Harness.Find<Descent>();
        var connect = descent.facebookConnectPanel;
        // Before login, the descent screen shows the connect panel and not the leaderboard.
        // Connecting swaps the two.
        Assert.True(connect.gameObject.activeSelf);
        Assert.False(descent.leaderboardPanel.gameObject.activeSelf);

        connect.Connect();
        Engine.Run(2f);
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(FB.LocalUserName, FirebaseAuth.DefaultInstance.CurrentUser.DisplayName);
        // The user node links the signed-in Firebase user to the Facebook id.
        Assert.Equal(FB.LocalUserId, (string)Read("users/" + Uid)["facebookId"]);
        Assert.Equal(new[] { "100000000000002" }, Read("facebookFriends/" + Uid).ToObject<string[]>());
        Assert.True(UserData.FacebookLoginBonusClaimed);
        Assert.Equal((int)GameValues.SOCIAL_CONNECT_BONUS, UserData.Coins);
        Assert.False(connect.gameObject.activeSelf);
        Assert.True(descent.leaderboardPanel.gameObject.activeSelf);

        // A second connect pays nothing, and the friends are not fetched again within the interval.
        connect.Connect();
        FBProxy.singleton.GetFriends();
        Assert.Equal((int)GameValues.SOCIAL_CONNECT_BONUS, UserData.Coins);
        // Only one friends load was logged, so both the second connect and the GetFriends call
        // fell within the interval.
        Assert.Equal(1, Count("Should load friends"));
        Assert.Empty(Harness.Errors());
    }

    [Fact]
    public void AFinishedRacePostsItsScoreOnlyWhenLoggedIn()
    {
        Booted();
        var races = RaceManager.singleton;
        races.AwardTrophyToCurrentRace(Trophy.Silver, 90000, new long[0], out _);
        // The player was not logged in for this race, so nothing was posted.
        Assert.Null(Read("races"));

        FBProxy.singleton.PresentLogin(ok => { });
        races.AwardTrophyToCurrentRace(Trophy.Gold, 83456, new long[0], out _);
        // The seed's node must hold exactly one entry, the logged-in race. Single throws
        // otherwise.
        var posted = ((JObject)Read("races/" + races.seed)).Properties().Single().Value;
        Assert.Equal(Uid, (string)posted["uid"]);
        Assert.Equal(83456, (long)posted["time"]);
        Assert.NotNull(posted["setup"]);
        Assert.False(string.IsNullOrEmpty((string)posted["checksum"]));
    }

    /// <summary>Another player's phone, without a game service: they connect Facebook, post races for today's seed, and log out.</summary>
    static void OnThePhoneOf(string facebookId, string name, params long[] times)
    {
        FB.UseAccount(facebookId, name);
        FBProxy.singleton.PresentLogin(ok => { });
        foreach (var time in times)
            FBProxy.singleton.PostScore(RaceManager.singleton.seed, time);
        // The social session is logged out and the local Facebook account restored, so the test's
        // own player logs in afterwards as itself.
        UserData.LogoutSocial();
        FB.UseAccount(FB.LocalUserId, FB.LocalUserName);
    }

    [Fact]
    public void TheDailyBoardsShowTheBestTimesThatRacesPostThenToggleToFriends()
    {
        Harness.Fresh();
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Done;
        OnThePhoneOf("100000000000002", "Ada Friend", 70500, 75000);
        OnThePhoneOf("100000000000003", "Cy Stranger", 99000);
        // This player logs in but posts no race.
        OnThePhoneOf("100000000000004", "Bob Friend");
        FB.AddLocalFriend("100000000000002", "Ada Friend");
        FB.AddLocalFriend("100000000000004", "Bob Friend");
        FB.AddLocalFriend("100000000000005", "Dee Notplaying");
        UM_GameServiceManager.Instance.Connect();
        FBProxy.singleton.PresentLogin(ok => { });
        // Both races count for the player, but 83456 ms beats 90000, so only 83456 is kept.
        RaceManager.singleton.AwardTrophyToCurrentRace(Trophy.Gold, 83456, new long[0], out _);
        RaceManager.singleton.AwardTrophyToCurrentRace(Trophy.Silver, 90000, new long[0], out _);

        // Each board holds who raced today at their best time (the later, slower races don't count);
        // the friends board holds the player and the friends who play, raced or not.
        Harness.Load(k.Scenes.DESCENT, 1.5f);
        var board = Harness.Find<Descent>().leaderboardPanel;
        Assert.Equal(Localisation.StringForKey(LocaleKey.MiniLeaderboardsTitle), board.leaderboardTitleLabel.text);
        // Rows are sorted by best time, with names shortened to a first name and an initial. For
        // example, 70500 ms shows as 01:10.500. The player who posted 75000 appears only once, at
        // their best time, and the player with no race is left off.
        Assert.Equal(new[] { "1 Ada F. 01:10.500", "2 " + UM_GameServiceManager.LocalPlayerName + " 01:23.456", "3 Cy S. 01:39.000" }, Rows(board));

        board.ToggleSocial();
        Engine.Step();
        Assert.Equal(Localisation.StringForKey(LocaleKey.MiniLeaderboardsTitleFriends), board.leaderboardTitleLabel.text);
        // The friends board drops the non-friend. It keeps the friend who plays but has not raced,
        // showing dashes for the time, and leaves out the friend who does not play.
        Assert.Equal(new[] { "1 Ada F. 01:10.500", "2 " + UM_GameServiceManager.LocalPlayerName + " 01:23.456", "3 Bob F. --:--:---" }, Rows(board));
        Assert.Empty(Harness.Errors());
    }

    static string[] Rows(MiniLeaderboardsUI board)
    {
        // Each child of the container is one row, read as its rank, name and time joined by
        // spaces.
        return board.leaderboardContainer.Cast<Transform>().Select(t => t.GetComponent<LeaderboardEntry>())
            .Select(e => e.rankSTM.text + " " + e.nameSTM.text + " " + e.timeSTM.text).ToArray();
    }

    [Fact]
    public void InvitingAFriendSendsAnAppRequestOrSharesTheFriendCode()
    {
        Booted();
        FBProxy.singleton.PresentLogin(ok => { });
        Harness.Load(k.Scenes.DESCENT, 0.5f);
        Harness.Find<Descent>().leaderboardPanel.OpenInviteFriendsDialog();
        // With Facebook available, inviting sends one app request with the localised invite
        // message.
        Assert.Equal(1, Count("[Facebook] app request \"" + Localisation.StringForKey(LocaleKey.InviteFriendsPlatformMessage)));

        OnAChineseDevice(() =>
        {
            // The invite token is set first, so the shared code can be checked against it.
            UserData.InviteToken = "K7QW2MZP";
            Harness.Load(k.Scenes.DESCENT, 0.5f);
            var board = Harness.Find<Descent>().leaderboardPanel;
            board.OpenInviteFriendsDialog();
            var friendCode = board.friendCodeUI;
            Assert.True(friendCode.gameObject.activeSelf);
            friendCode.ShareCode();
            // The shared text carries the invite token, and no Facebook app request is sent on
            // this device.
            Assert.Equal(1, Count("[Share] : https://invite.example/?invite=K7QW2MZP"));
            Assert.Equal(0, Count("[Facebook] app request"));
        });
    }

    [Fact]
    public void LoggingOutInSettingsSignsOutOfBothAndReloadsFriendsAtTheNextLogin()
    {
        Booted();
        FBProxy.singleton.PresentLogin(ok => { });
        Harness.Load(k.Scenes.SETTINGS);
        var settings = Harness.Find<Settings>();
        Assert.True(settings.logoutButton.activeSelf);

        settings.LogoutSocial();
        Assert.False(FB.IsLoggedIn);
        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
        Assert.False(FBProxy.singleton.isLoggedIn);
        // After logout, both Facebook and Firebase report no user, and the logout button is
        // hidden.
        Assert.False(settings.logoutButton.activeSelf);
        Assert.Equal(Localisation.StringForKey(LocaleKey.LogOutSocialSuccessMessage), ModalUI.singleton.modalBody.text);
        Assert.Empty(Harness.Errors());

        FBProxy.singleton.PresentLogin(ok => { });
        // Logging in again loads the friends a second time, so logout clears whatever held back
        // the earlier reload.
        Assert.Equal(2, Count("Should load friends"));
    }

    [Fact]
    public void AReceivedPushTokenIsKeptAndWrittenForTheSignedInUser()
    {
        Booted();
        FBProxy.singleton.PresentLogin(ok => { });
        // The token arrives on the next step. It is then saved locally and written under the
        // user's messaging node together with the language.
        Engine.Step();
        Assert.Equal(FirebaseMessaging.DeviceToken, UserData.MessageToken);
        Assert.Equal(FirebaseMessaging.DeviceToken, (string)Read("messaging/" + Uid + "/token"));
        Assert.Equal((long)Localisation.Languages.English, (long)Read("messaging/" + Uid + "/language"));
    }

    [Fact]
    public void WithoutFacebookTheGameServiceLoginSignsInThroughTheServer()
    {
        OnAChineseDevice(() =>
        {
            Assert.False(FBProxy.singleton.isLoggedIn);
            UM_GameServiceManager.Instance.Connect();
            Engine.Step();
            // Two steps are run so the game service connection can lead to the server login
            // request.
            Engine.Step();

            var request = GameServerStandIn.Requests.Single();
            Assert.Equal("/custom-player-login", request.Path);
            // The request must carry a bearer token in its Authorization header.
            Assert.StartsWith("Bearer ", request.Headers["Authorization"]);
            Assert.True(FBProxy.singleton.isLoggedIn);
            // The game keeps the invite token that the login's reply carries.
            Assert.NotNull(UserData.InviteToken);
            Assert.Empty(Harness.Errors());
        });
    }
}
