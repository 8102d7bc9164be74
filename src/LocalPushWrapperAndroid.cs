/*
 * Schedules and cancels Android local notifications through the EtceteraAndroid plugin. It keeps a
 * list of the ids it scheduled, each with its notice type, saved with ES2 under "lpnIds" so later
 * runs can cancel them by type. The static constructor loads that list and subscribes to the
 * plugin's received event before any method runs. Every schedule, clear or receipt edits the list
 * and writes it back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LocalPushWrapperAndroid
{
    /// <summary>
    /// In-memory copy of the scheduled ids; changes are followed by saveNotificationIds so the file
    /// matches.
    /// </summary>
    private static List<AndroidNoticeId> localNotificationIds = new List<AndroidNoticeId> ();

    static LocalPushWrapperAndroid()
    {
        loadNotificationIds ();
        EtceteraAndroidManager.notificationReceivedEvent += NotificationRecieved;
    }

    public static void CheckForNotifications()
    {
        EtceteraAndroid.checkForNotifications ();
    }

    public static void ClearAll ()
    {
        EtceteraAndroid.cancelAllNotifications ();
        localNotificationIds.Clear ();
        ES2.Delete ("lpnIds");
    }

    public static void ClearAllOfType(NoticeType t)
    {
        // The index steps back after RemoveAt so the element that shifted into slot i is checked
        // too.
        for (int i = 0; i < localNotificationIds.Count; ++i)
        {
            if (localNotificationIds [i].type == t)
            {
                EtceteraAndroid.cancelNotification (localNotificationIds [i].id);
                localNotificationIds.RemoveAt (i);
                i--;
            }
        }
        saveNotificationIds ();
    }

	public static void ClearWithCustomId(string id)
    {
        // Only the digits count, e.g. "boost_12" becomes 12; with no digits nothing is cancelled
        // or saved.
        int strippedId = stripText(id);
        if(strippedId != -1)
        {
            EtceteraAndroid.cancelNotification (strippedId);
            for (int i = 0; i < localNotificationIds.Count; ++i)
            {
                if (localNotificationIds [i].id == strippedId)
                {
                    localNotificationIds.RemoveAt (i);
                    break;
                }
            }
            saveNotificationIds ();
        }
    }

    public static void ScheduleNotice (NoticeType t, DateTime fireDate, string message, string customId = "")
    {
        // -1 means no custom id; either way the id returned by the plugin is what gets stored.
        int id = -1;
        if (!string.IsNullOrEmpty (customId))
        {
            id = stripText (customId);
        }

        // A fire date in the past gives a negative delay, which is passed on unchanged.
        TimeSpan time = fireDate - DateTime.Now;
        long sec = 0;

        // Any exception from the conversion or the plugin call is swallowed, and the id is then
        // not added to the list.
        try {
            sec = (long)time.TotalSeconds;
            // The data string is the custom id's digits, or "t:" plus the type number, and
            // NotificationRecieved parses it back.
            id = EtceteraAndroid.scheduleNotification (sec, TextResource.GetString ("push.header"), message, message, id != -1 ? id.ToString() : "t:" + ((int)t), "small_icon", "large_icon", id);
            localNotificationIds.Add (new AndroidNoticeId() { type=t, id=id });
            saveNotificationIds ();
        }
        catch
        {}
    }

    private static int stripText(string id)
    {
        int strippedId = -1;
        string strippedString = string.Empty;
        foreach (char c in id)
        {
            if (Char.IsDigit (c))
            {
                strippedString += c;
            }
        }
        // With no digits there is no id, which -1 tells the callers.
        if (!int.TryParse (strippedString, out strippedId))
            strippedId = -1;
        return strippedId;
    }

    private static void saveNotificationIds()
    {
        string serialized = string.Empty;
        foreach (AndroidNoticeId id in localNotificationIds)
        {
            // Entries are type=id joined by "|", e.g. a type-0 notice 7 and a type-1 notice 9 give
            // "0=7|1=9".
            serialized = serialized + (serialized.Length > 1 ? "|" : string.Empty) + (int)(id.type) + "=" + id.id;
        }
        ES2.Save (serialized, "lpnIds");
    }

    private static void loadNotificationIds()
    {
        if (!ES2.Exists ("lpnIds")) return;

        string serialized = ES2.Load<string> ("lpnIds");
        string[] allLocalNotifications = serialized.Split ("|".ToCharArray ());
        if (allLocalNotifications.Length <= 0) return;

        localNotificationIds.Clear ();
        foreach (string noticeId in allLocalNotifications)
        {
            string[] arr = noticeId.Split ("=".ToCharArray ());
            // Entries without "=", such as the single empty one from an empty saved string, are
            // skipped.
            if (arr.Length < 2) continue;

            NoticeType t = (NoticeType)int.Parse (arr [0]);
            int id = int.Parse (arr [1]);
            localNotificationIds.Add (new AndroidNoticeId() { type = t, id = id });
        }
    }

    public static void NotificationRecieved(string data)
    {
        // Check for notification type
        if (data.StartsWith ("t:"))
        {
            // Example: "t:1" becomes "1", the booster type, so every booster notice is cancelled
            // and removed.
            data = data.Replace ("t:", string.Empty);
            NoticeType t = (NoticeType)int.Parse (data);
            ClearAllOfType (t);
        }
        else
        {
            ClearWithCustomId (data);
        }
    }
}

/// <summary>
/// A scheduled Android notification's id together with the kind of reminder it is.
/// </summary>
public class AndroidNoticeId
{
    public NoticeType type;
    public int id;
}
