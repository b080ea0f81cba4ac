// Stand-in for Stan's Assets Ultimate Mobile (local notifications): scheduling is logged and kept in a list; nothing is shown. Not the real library.
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

/// <summary>
/// ScheduleLocalNotification logs and returns an increasing id (1, 2, ...);
/// CancelAllLocalNotifications logs and empties the list. Test-visible: the static Scheduled
/// list. Ids and list start over after Engine.Resetting.
/// </summary>
public class UM_NotificationController : Singleton<UM_NotificationController>
{
    /// <summary>One scheduled local notification.</summary>
    public class ScheduledNotification
    {
        public string Message { get; internal set; }
        public int Seconds { get; internal set; }
    }

    public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

    private static int lastId;

    static UM_NotificationController()
    {
        Engine.Resetting += () =>
        {
            Scheduled.Clear();
            lastId = 0;
        };
    }

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        lastId++;
        Scheduled.Add(new ScheduledNotification { Message = message, Seconds = seconds });
        Debug.Log("[Notifications] scheduled #" + lastId + " in " + seconds + " s: " + title + ": " + message);
        return lastId;
    }

    public void CancelAllLocalNotifications()
    {
        Debug.Log("[Notifications] cancelled all (" + Scheduled.Count + ")");
        Scheduled.Clear();
    }
}
