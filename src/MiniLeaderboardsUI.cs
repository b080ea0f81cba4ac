/*
 * Shows a small leaderboard that switches between the world board and the friends board and fills
 * rows from FBProxy results. FetchData clears old rows, shows the loader and asks FBProxy for the
 * current race seed; ScoresListLoaded then builds one entry per row. Login and friends-loaded
 * events trigger fresh fetches. Row times are milliseconds, and long.MaxValue means no time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Firebase.Database;
using Firebase.Auth;
using UnityEngine.Analytics;
using SA.Common.Pattern;
using Facebook.Unity;
using HedgehogTeam.EasyTouch;
using HedgehogTeam;

public class LeaderboardResult {
	public readonly List<LeaderboardRow> rows;
	public LeaderboardResult(List<LeaderboardRow> rows) {
        this.rows = rows;
	}
}

public class LeaderboardRow {
    public string name;
    public string uid;
	/// <summary>
	/// Milliseconds; long.MaxValue marks a row with no time.
	/// </summary>
	public long time;

    public LeaderboardRow(string name, string uid, long time) {
        this.name = name;
        this.uid = uid;
        this.time = time;
    }
}

public class MiniLeaderboardsUI : MonoBehaviour {
    public MenuTween[] menuItems;
    public MenuScaleTween errorLabel;
    public MenuScaleTween inviteFriendsButton;
    public MenuScaleTween wheelLoader;
    private bool visible = false;

    /// <summary>
    /// True for the world board; it selects the title and is negated into the friends argument of
    /// the request.
    /// </summary>
    private bool social = true;

    public FriendCodeUI friendCodeUI;
    public Image rankIcon;
    public Sprite friendIcon,worldIcon;

    public RectTransform leaderboardContainer;
    public GameObject EntryPrefab;

    public TextMeshProUGUI leaderboardTitleLabel;

    /// <summary>
    /// Set by the first login event and never cleared here, so every later friends-loaded event
    /// refetches.
    /// </summary>
    private bool justLoggedIn;

    void Start() {
        Disable();
        FBProxy.singleton.OnLoginEvent += LoginEvent;
        FBProxy.singleton.OnLeaderboardResultsEvent += ScoresListLoaded;
        FBProxy.singleton.OnFriendsLoadedEvent += FriendsLoaded;
    }

    /// <summary>
    /// Unsubscribes from the events that Start subscribed to on the singleton.
    /// </summary>
    void OnDestroy() {
        FBProxy.singleton.OnLoginEvent -= LoginEvent;
        FBProxy.singleton.OnLeaderboardResultsEvent -= ScoresListLoaded;
        FBProxy.singleton.OnFriendsLoadedEvent -= FriendsLoaded;
    }

    /// <summary>
    /// social true means the world board. The icon shows the board being loaded.
    /// </summary>
    public void ToggleSocial() {
        social = !social;
        FetchData();
        if (!social) {
            rankIcon.sprite = friendIcon;
        } else {
            rankIcon.sprite = worldIcon;
        }
    }

    public void FetchData() {
        // Unity defers Destroy to the end of the frame, so looping over the children while
        // destroying them is fine.
        foreach (Transform child in leaderboardContainer) {
            GameObject.Destroy(child.gameObject);
        }
        errorLabel.reverseTween();
        inviteFriendsButton.reverseTween();
        wheelLoader.startTween();
        leaderboardTitleLabel.text = Localisation.StringForKey(social ? LocaleKey.MiniLeaderboardsTitle : LocaleKey.MiniLeaderboardsTitleFriends);
        FBProxy.singleton.GetLeaderboardResults(RaceManager.singleton.seed, !social);
    }

    /// <summary>
    /// With friends already present it fetches at once; otherwise the fetch waits for
    /// FriendsLoaded.
    /// </summary>
    private void LoginEvent(bool friendsAreThere) {
        justLoggedIn = true;
        if (friendsAreThere) {
            FetchData();
        }
    }

    private void FriendsLoaded(int count) {
        if (justLoggedIn) {
            FetchData();
        }
    }

    private void ScoresListLoaded(LeaderboardResult result, string error) {
        // The loader is hidden before the error check so it also stops on failure.
        wheelLoader.reverseTween();
        var db = FirebaseDatabase.DefaultInstance.RootReference;
        var auth = FirebaseAuth.DefaultInstance;
        if (error != null) {
            Debug.Log(error);
            ShowErrorLabel();
            return;
        }
        // An empty board shows the invite button instead of rows.
        if (result.rows.Count == 0) {
            inviteFriendsButton.startTween();
        } else {
            inviteFriendsButton.reverseTween();
        }
        var isInTable = false;
        for (var rank = 0; rank < result.rows.Count; rank++) {
            var row = result.rows[rank];
            // Relies on a signed-in Firebase user; CurrentUser is read for every row.
            var isMe = row.uid == auth.CurrentUser.UserId;
            if (isMe) {
                isInTable = true;
            }
            var entry = GameObject.Instantiate(EntryPrefab, leaderboardContainer).GetComponent<LeaderboardEntry>();
            entry.rankSTM.text = (rank + 1).ToString();
            entry.nameSTM.text = row.name == null ? "unknown" : row.name.ToString();
            var span = new TimeSpan(row.time * TimeSpan.TicksPerMillisecond);
            // e.g. 83456 ms gives 1 min 23 s 456 ms, shown as "01:23.456". TimeSpan.Minutes stops
            // at 59, so hours are dropped.
            entry.timeSTM.text = row.time != long.MaxValue ? string.Format("{0:00}:{1:00}.{2:000}", span.Minutes, span.Seconds, span.Milliseconds) : "--:--:---";
            entry.rankSTM.color = isMe ? Color.yellow : Color.white;
            entry.nameSTM.color = isMe ? Color.yellow : Color.white;
            entry.timeSTM.color = isMe ? Color.yellow : Color.white;
            if (isMe) {
                // The achievement needs the player to have a time and a time from the row below.
                if (row.time != long.MaxValue && rank < result.rows.Count - 1 && result.rows.Count > 1) {
                    LeaderboardRow nextRow = result.rows[rank + 1];
                    if (nextRow.time != long.MaxValue) {
                        UM_GameServiceManager.Instance.UnlockAchievement(Achievements.BEAT_A_FRIEND);
                    }
                }
            }
        }
        // On the friends board a player missing from the rows still sees their own line, with rank
        // "--" and today's time from RaceManager.
        if (!social && !isInTable) {
	        var entry = GameObject.Instantiate(EntryPrefab, leaderboardContainer).GetComponent<LeaderboardEntry>();
	        var player = UM_GameServiceManager.Instance.Player;
	        // Prefers the game-service player name and falls back to the Firebase display name.
	        var name = (player != null ? player.Name : null) ?? auth.CurrentUser.DisplayName;
	        entry.nameSTM.text = name;;
	        entry.rankSTM.color = Color.yellow;
	        entry.nameSTM.color = Color.yellow;
	        entry.timeSTM.color = Color.yellow;
	        entry.rankSTM.text = "--";
            var today = RaceManager.singleton.RaceDayDataToday();
            var span = new TimeSpan(today.time * TimeSpan.TicksPerMillisecond);
            entry.timeSTM.text = today.time != long.MaxValue ? string.Format("{0:00}:{1:00}.{2:000}", span.Minutes, span.Seconds, span.Milliseconds) : "--:--:---";
        }
    }

    public void ShowLeaderboard(bool loadData) {
        // Does nothing while already shown or when the locale has no leaderboard support. loadData
        // false shows the panel without fetching.
        if (visible || !Localisation.singleton.SupportsLeaderboards) {
            return;
        }
        visible = true;
        Enable();
        foreach (var item in menuItems) {
            item.startTween();
        }
        if (loadData) {
            FetchData();
        }
    }

    public void HideLeaderboard() {
        if (!visible) {
            return;
        }
        visible = false;
        foreach (var item in menuItems) {
            item.reverseTween();
        }
        // Deactivation is tied to the second menu item's reverse tween, so menuItems needs at
        // least two entries.
        menuItems[1].reverseTween().setOnComplete(Disable);
        inviteFriendsButton.reverseTween();
        errorLabel.reverseTween();
        wheelLoader.reverseTween();
    }

    public void ShowErrorLabel() {
        errorLabel.startTween();
    }

    public void HideErrorLabel() {
        errorLabel.reverseTween();
    }

    private void Disable() {
        gameObject.SetActive(false);
    }

    private void Enable() {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Facebook app requests where the locale supports them, the friend-code panel otherwise; each
    /// branch logs its own analytics event.
    /// </summary>
    public void OpenInviteFriendsDialog() {
        if (Localisation.singleton.SupportsFacebook) {
	        FB.AppRequest(
	            message: Localisation.StringForKey(LocaleKey.InviteFriendsPlatformMessage),
	            title: null,
	            to: null,
	            filters: null,
                excludeIds: null,
            	maxRecipients: null,
				data: null,
	            callback: result => {
	                Debug.Log(result.RawResult);
	            });
            CustomAnalytics.singleton.LogEvent("invite_friends_dialog_opened");
        } else {
            friendCodeUI.ShowFriendCode();
            CustomAnalytics.singleton.LogEvent("invite_friends_show_friend_code");
        }
    }
}
