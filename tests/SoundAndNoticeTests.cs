/*
 * Checks audio playback and the bookkeeping of local notices in the running game. Scheduled
 * notices are kept in the ES2 key "lpnIds" as "type=id" entries joined by '|'. Kept filters that
 * store by the type's integer value, so tests can check it directly alongside the plugin's log
 * lines.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundAndNoticeTests : GameTest
{
    public SoundAndNoticeTests(SurveyService service) : base(service)
    {
    }

    [Fact]
    public void MusicPlaysAtTheSavedVolumeAndEffectsPlayThroughThePool()
    {
        PlayerPrefs.SetFloat("MusicVolume", 0.5f);
        Seed(100);
        Start();
        AudioSource music = AudioManager.Instance.MusicSpeaker;
        AudioSource ambience = Find("Ambience").GetComponent<AudioSource>();
        Assert.Equal("music", music.clip.name);
        Assert.True(music.isPlaying);
        // The music starts at the volume saved before launch.
        Assert.Equal(0.5f, music.volume);

        Play("click Network0/Trigger");
        // Playing(name) reports whether that effect clip is sounding. Expanding plays one of two
        // clips, and the click clip has ended after 0.5 s.
        Assert.True(Playing("click"));
        Play("click Network0/Expand");
        Assert.True(Playing("expand0") || Playing("expand1"));
        Play("click HomeButton");
        Assert.True(Playing("button"));
        Play("wait 0.5");
        Assert.False(Playing("click"));

        // One step down lowers music from 0.5 to 0.45 and ambience from 1 to 0.9. Two steps up
        // bring both back to those starting volumes without going past them.
        Play("key KeypadMinus");
        Assert.Equal(0.45f, music.volume, 0.001f);
        Assert.Equal(0.9f, ambience.volume, 0.001f);
        Play("key KeypadPlus", "key KeypadPlus");
        Assert.Equal(0.5f, music.volume, 0.001f);
        Assert.Equal(1f, ambience.volume, 0.001f);
    }

    private static string[] Kept(NoticeType type)
    {
        return ES2.Load<string>("lpnIds").Split('|').Where(n => n.StartsWith((int)type + "=")).ToArray();
    }

    [Fact]
    public void NoticesAreKeptByTypeClearedByTypeOrIdAndDroppedOnceFired()
    {
        Seed(1000);
        Start();
        Play("pause", "resume");
        string[] reminders = Kept(NoticeType.NOTICE_LAST_PLAYED);
        // Pausing schedules four last-played reminders.
        Assert.Equal(4, reminders.Length);

        Play("click HypeBooster", "wait 0.5", "click BoosterPopup/WatchAd", "wait 0.5");
        // Watching the booster ad keeps exactly one booster notice.
        string booster = Assert.Single(Kept(NoticeType.NOTICE_BOOSTER));

        Play("pause", "resume");
        Assert.Equal(4, Kept(NoticeType.NOTICE_LAST_PLAYED).Length);
        // A second pause replaces all four reminders with new ids and cancels the old ones. The
        // booster notice is left as it was.
        Assert.Empty(Kept(NoticeType.NOTICE_LAST_PLAYED).Intersect(reminders));
        Assert.Contains("EtceteraAndroid: cancelled notification " + reminders[0].Split('=')[1], Log);
        Assert.Equal(booster, Assert.Single(Kept(NoticeType.NOTICE_BOOSTER)));

        // A booster notice is cleared by its custom id, "booster" followed by its id.
        LocalPushWrapper.ClearWithCustomId("booster" + booster.Split('=')[1]);
        Assert.Empty(Kept(NoticeType.NOTICE_BOOSTER));
        Assert.Contains("EtceteraAndroid: cancelled notification " + booster.Split('=')[1], Log);

        // After the resume that follows, a received notification is logged and no booster notices
        // remain kept.
        LocalPushWrapper.ScheduleNotice(NoticeType.NOTICE_BOOSTER, DateTime.Now, "due now");
        LocalPushWrapper.ScheduleNotice(NoticeType.NOTICE_BOOSTER, DateTime.Now.AddHours(1), "due later");
        Assert.Equal(2, Kept(NoticeType.NOTICE_BOOSTER).Length);
        Play("pause", "resume");
        Assert.Contains(Log, l => l.StartsWith("EtceteraAndroid: received notification"));
        Assert.Empty(Kept(NoticeType.NOTICE_BOOSTER));
    }
}
