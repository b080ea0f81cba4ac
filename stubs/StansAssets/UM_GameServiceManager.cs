// Stand-in for Stan's Assets Ultimate Mobile (game services): a local sign-in with one player and achievements kept in memory, each call logged. Not the real library.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

/// <summary>The signed-in game-service player.</summary>
public class UM_PlayerTemplate
{
    public string Name { get; private set; }
    public string PlayerId { get; private set; }

    public UM_PlayerTemplate(string playerId, string name)
    {
        PlayerId = playerId;
        Name = name;
    }
}

/// <summary>
/// Connect signs the one local player in (Player is null before), sets IsConnected and raises
/// OnPlayerConnected. Achievements live in a dictionary of progress (0 to 100 percent) on this
/// component; unlocking sets 100.
/// </summary>
public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    public const string LocalPlayerId = "local_player";
    public const string LocalPlayerName = "Local Player";

    public static event Action OnPlayerConnected;

    private readonly Dictionary<string, float> achievementProgress = new Dictionary<string, float>();

    static UM_GameServiceManager()
    {
        Engine.Resetting += () => OnPlayerConnected = null;
    }

    public bool IsConnected { get; private set; }

    public UM_PlayerTemplate Player { get; private set; }

    public void Connect()
    {
        if (IsConnected)
        {
            Debug.Log("[GameService] already connected as " + Player.Name);
            return;
        }
        Player = new UM_PlayerTemplate(LocalPlayerId, LocalPlayerName);
        IsConnected = true;
        Debug.Log("[GameService] connected as " + Player.Name + " (" + Player.PlayerId + ")");
        if (OnPlayerConnected != null)
        {
            OnPlayerConnected();
        }
    }

    public void UnlockAchievement(string id)
    {
        if (GetAchievementProgress(id) >= 100f)
        {
            return;
        }
        achievementProgress[id] = 100f;
        Debug.Log("[GameService] achievement unlocked: " + id);
    }

    public float GetAchievementProgress(string id)
    {
        float progress;
        return id != null && achievementProgress.TryGetValue(id, out progress) ? progress : 0f;
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("[GameService] achievements UI shown (" + achievementProgress.Count + " unlocked)");
    }
}
