/*
 * Simulates time away by pausing, back-dating the saved time stamp and resuming, then checks the
 * offline earnings popup and what it pays. StartManaged seeds a hired first network so earnings
 * grow at a known rate. Away returns the followers saved at the pause, so each check can compare
 * against them. The last test calls UnPauseStep on an engine built by hand, without the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class OfflineTests : GameTest
{
    public OfflineTests(SurveyService service) : base(service)
    {
    }

    /// <summary>
    /// Reads followers from the save file rather than from the running game.
    /// </summary>
    private static float SavedFollowers
    {
        get { return ES2.Load<IncomeEngine>("state.txt?tag=incomeEngine").Income.GetSmallNumber(); }
    }

    // A hired first network earns one follower a second, also while the app is away.
    private void StartManaged()
    {
        Seed(10, 0, state => state.Resources[0].ChangeResourceRunMode(ResourceRunMode.Auto));
        Start();
    }

    // Stays paused for this long, as the saved time tells.
    private float Away(TimeSpan away)
    {
        // Each pause schedules four reminder notifications and saves a time stamp of now;
        // rewriting it earlier makes the resume see that much time away.
        int reminders = Log.Count(l => l.StartsWith("EtceteraAndroid: notification"));
        Play("pause");
        Assert.Equal(reminders + 4, Log.Count(l => l.StartsWith("EtceteraAndroid: notification")));
        Assert.InRange((DateTime.Now - ES2.Load<DateTime>("state.txt?tag=timeStamp")).TotalSeconds, 0, 5);
        ES2.Save(DateTime.Now - away, "state.txt?tag=timeStamp");
        float saved = SavedFollowers;
        // The second of waiting after resume adds live earnings, which is why the range checks
        // allow a few followers of slack.
        Play("resume", "wait 1");
        return saved;
    }

    [Fact]
    public void AfterFiveMinutesAwayThePopupOffersTheEarningsOnceOrTwiceForAnAd()
    {
        StartManaged();
        float saved = Away(TimeSpan.FromMinutes(10));
        Assert.NotNull(Find("ResumeRewardPopup"));
        // 600 s at one follower a second gives 600.
        Assert.Equal("600", Text("ResumeRewardPopup/Earnings"));
        Assert.StartsWith("00:10:0", Text("ResumeRewardPopup/TimeOffline"));
        Play("click ResumeRewardPopup/Continue", "wait 1");
        Assert.Null(Find("ResumeRewardPopup"));
        Assert.InRange(Followers, saved + 600, saved + 603);

        // An hour's income booster runs out while away: the popup and both buttons pay it for its hour alone.
        Play("click IncomeBooster", "wait 0.5", "click BoosterPopup/WatchAd", "wait 0.5");
        saved = Away(TimeSpan.FromHours(2));
        float shown = float.Parse(Text("ResumeRewardPopup/Earnings").Replace(" ", ""));
        // The booster doubles only the first 3600 s: 3600 × 2 + 3600 = 10800, slightly less
        // because the booster had ticked before the pause.
        Assert.InRange(shown, 10795, 10800);
        Play("click ResumeRewardPopup/Continue", "wait 1");
        Assert.InRange(Followers, saved + shown, saved + shown + 3);

        Play("click IncomeBooster", "wait 0.5", "click BoosterPopup/WatchAd", "wait 0.5");
        saved = Away(TimeSpan.FromHours(26));
        // For 26 hours, the boosted hour gives 7200 and the remaining 25 hours give 90000, so
        // 97200; the ad button pays twice that.
        Assert.Equal("26:00:00", Text("ResumeRewardPopup/TimeOffline"));
        shown = float.Parse(Text("ResumeRewardPopup/Earnings").Replace(" ", ""));
        Assert.InRange(shown, 97195, 97200);
        Play("click ResumeRewardPopup/WatchAd", "wait 1");
        Assert.Contains("Appodeal: showing rewarded video at placement ResumeRewardedAd", Log);
        Assert.InRange(Followers, saved + 2 * shown, saved + 2 * shown + 3);

        // Taking the ad does not stop the popup from returning after a later absence.
        saved = Away(TimeSpan.FromMinutes(10));
        Assert.NotNull(Find("ResumeRewardPopup"));
    }

    [Fact]
    public void AShortAbsenceAddsTheEarningsSilently()
    {
        StartManaged();
        float saved = Away(TimeSpan.FromMinutes(1));
        // A minute away is short enough that the 60 followers are added without the popup and
        // saved at once.
        Assert.Null(Find("ResumeRewardPopup"));
        Assert.InRange(Followers, saved + 60, saved + 62);
        Assert.InRange(SavedFollowers, saved + 60, saved + 61);
    }

    [Fact]
    public void AnAbsenceIsSteppedWholeWithEachBoosterForItsOwnTime()
    {
        var resources = new GameState().Resources;
        resources[0].ChangeResourceRunMode(ResourceRunMode.Auto);
        var boosters = new List<Booster> { new Booster(300, BoosterType.Income, 2), new Booster(100, BoosterType.Income, 2), new Booster(5000, BoosterType.Speed, 2) };
        var engine = new IncomeEngine(new BigNum(0), new BigNum(0), new BigNum(1), new BigNum(1), Constants.SuperFollowerBonus, new List<int>(), boosters);
        engine.SetResources(resources);
        engine.SetSuperFollowers(new BigNum(0));

        // Two cycles a second throughout: x4 for 100 s, x2 for 200 s, then x1 for 700 s.
        Assert.Equal(2 * (4 * 100 + 2 * 200 + 700), engine.UnPauseStep(1000).GetSmallNumber(), 0.01f);
        // Each booster's time falls by the 1000 s but stops at zero, so both income boosters end
        // at 0 and the speed booster keeps 4000.
        Assert.Equal(new[] { 0f, 0f, 4000f }, boosters.Select(b => b.Time));
    }
}
