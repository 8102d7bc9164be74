/*
 * Rebuilds the two kinds of local reminders through LocalPushWrapper, which drops them while push
 * is turned off. Each call first cancels every notice of its type, so calling again replaces the
 * reminders rather than adding to them. InitLastPlayed sets reminders 2, 8, 24 and 96 hours ahead.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class PushHelper
{
    public static void InitLastPlayed(DateTime now)
    {
        LocalPushWrapper.ClearAllOfType (NoticeType.NOTICE_LAST_PLAYED);
        LocalPushWrapper.ScheduleNotice (NoticeType.NOTICE_LAST_PLAYED, now.AddHours (2.0), TextResource.GetString ("push.last.played.2hours"));
        LocalPushWrapper.ScheduleNotice (NoticeType.NOTICE_LAST_PLAYED, now.AddHours (8.0), TextResource.GetString ("push.last.played.8hours"));
        LocalPushWrapper.ScheduleNotice (NoticeType.NOTICE_LAST_PLAYED, now.AddHours (24.0), TextResource.GetString ("push.last.played.24hours"));
        LocalPushWrapper.ScheduleNotice (NoticeType.NOTICE_LAST_PLAYED, now.AddHours (96.0), TextResource.GetString ("push.last.played.96hours"));
    }

    public static void SetBoosterNotices(DateTime now, List<Booster> boosters)
    {
        LocalPushWrapper.ClearAllOfType (NoticeType.NOTICE_BOOSTER);
        foreach (Booster b in boosters)
        {
            // Boosters with no time left get no reminder; one with 90 seconds left fires 90
            // seconds after now.
            if (b.Time <= 0.0f)
                continue;

            DateTime fireDate = now.AddSeconds (b.Time);
            LocalPushWrapper.ScheduleNotice (NoticeType.NOTICE_BOOSTER, fireDate, TextResource.GetString ("push.booster.notice"));
        }
    }
}
