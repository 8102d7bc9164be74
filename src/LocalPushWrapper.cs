using UnityEngine;
using System;

public class LocalPushWrapper
{
	static LocalPushWrapper()
	{
	}

	public static void ClearAll ()
	{
        LocalPushWrapperAndroid.ClearAll ();
	}

    /// <summary>
    /// Notifications count as allowed until the player switches them off.
    /// </summary>
    public static bool IsAllowed()
    {
        return PlayerPrefs.GetInt ("allowPush", 1) == 1;
    }

    /// <summary>
    /// Switching off also cancels everything already scheduled, so no reminders arrive afterwards.
    /// </summary>
    public static void Toggle(bool on)
    {
        PlayerPrefs.SetInt ("allowPush", on ? 1 : 0);
        if (!on)
        {
            ClearAll ();
        }
    }

    public static void ClearAllOfType(NoticeType t)
    {
        LocalPushWrapperAndroid.ClearAllOfType (t);
    }

    public static void ClearWithCustomId(string id)
    {
        LocalPushWrapperAndroid.ClearWithCustomId(id);
    }

	public static void ScheduleNotice (NoticeType t, DateTime fireDate, string message, string customId = "")
	{
        if (!IsAllowed())
        {
            return;
        }
        LocalPushWrapperAndroid.ScheduleNotice (t, fireDate, message, customId);
    }
}

/// <summary>
/// The kind of a scheduled reminder. The number is saved with each Android notice id, so existing
/// values must keep their numbers.
/// </summary>
public enum NoticeType
{
    NOTICE_LAST_PLAYED = 0,
    NOTICE_BOOSTER = 1
}
