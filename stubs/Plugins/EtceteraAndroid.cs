// Stand-in for the Etcetera plug-in's Android notifications: scheduled notices are kept in memory
// and delivered by checkForNotifications once their time has come.
using System;
using System.Collections.Generic;
using System.Linq;

public static class EtceteraAndroid
{
    class Notice
    {
        public DateTime FireTime;
        public string Title;
        public string Subtitle;
        public string TickerText;
        public string ExtraData;
    }

    static readonly Dictionary<int, Notice> notices = new Dictionary<int, Notice>();
    static int nextId = 1;

    /// <summary>
    /// Keeps the notice under requestCode, or under a new id when it is -1, and returns that id.
    /// </summary>
    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, string smallIcon, string largeIcon, int requestCode)
    {
        int id = requestCode;
        if (id == -1)
        {
            while (notices.ContainsKey(nextId))
            {
                nextId++;
            }
            id = nextId++;
        }

        var notice = new Notice { FireTime = DateTime.Now.AddSeconds(secondsFromNow), Title = title, Subtitle = subtitle, TickerText = tickerText, ExtraData = extraData };
        notices[id] = notice;
        UnityEngine.Debug.Log("EtceteraAndroid: notification " + id + " at " + notice.FireTime + " \"" + title + "\" \"" + subtitle + "\" data=" + extraData);
        return id;
    }

    public static void cancelNotification(int notificationId)
    {
        notices.Remove(notificationId);
        UnityEngine.Debug.Log("EtceteraAndroid: cancelled notification " + notificationId);
    }

    public static void cancelAllNotifications()
    {
        notices.Clear();
        UnityEngine.Debug.Log("EtceteraAndroid: cancelled all notifications");
    }

    /// <summary>
    /// Raises notificationReceivedEvent with the data of every notice whose time has come, and
    /// drops those notices.
    /// </summary>
    public static void checkForNotifications()
    {
        DateTime now = DateTime.Now;
        // A copy, since the handlers cancel notices while this runs.
        foreach (var entry in notices.Where(n => n.Value.FireTime <= now).OrderBy(n => n.Value.FireTime).ToList())
        {
            notices.Remove(entry.Key);
            UnityEngine.Debug.Log("EtceteraAndroid: received notification " + entry.Key + " data=" + entry.Value.ExtraData);
            EtceteraAndroidManager.RaiseNotificationReceived(entry.Value.ExtraData);
        }
    }
}

public class EtceteraAndroidManager
{
    public static event Action<string> notificationReceivedEvent;

    internal static void RaiseNotificationReceived(string data)
    {
        if (notificationReceivedEvent != null)
        {
            notificationReceivedEvent(data);
        }
    }
}
