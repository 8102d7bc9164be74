/*
 * Drives the booster popup and the prestige flow through typed player commands, then checks the
 * UI, the income engine and the log after each step. The Watch helper opens a booster's popup and
 * accepts its rewarded ad, the same steps the first test takes by hand. Each test seeds a save,
 * starts the scene, and then reads Engine and State from the running main loop, so the assertions
 * see the live game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoosterAndPrestigeTests : GameTest
{
    public BoosterAndPrestigeTests(SurveyService service) : base(service)
    {
    }

    /// <summary>
    /// The half-second waits give the popup time to open and close, so calls can follow one
    /// another.
    /// </summary>
    private static void Watch(string booster)
    {
        Play("click " + booster, "wait 0.5", "click BoosterPopup/WatchAd", "wait 0.5");
    }

    [Fact]
    public void WatchingTheAdGrantsTheChosenBoosterForAnHourUpToThree()
    {
        Seed(1000);
        Start();
        Assert.True(Interactable("SpeedBooster"));

        // One popup serves the three boosters, each showing its own icon alone.
        Play("click HypeBooster", "wait 0.5");
        // The hype popup has no Networks group, while the speed popup shows only the all-networks
        // icon and neither a per-network nor a hype icon.
        Assert.Null(Find("BoosterPopup/Networks"));
        Play("click BoosterPopup/Close", "wait 0.5", "click SpeedBooster", "wait 0.5");
        Assert.Equal(TextResource.GetString("booster.popup.body.timer"), Text("BoosterPopup/Header"));
        Assert.NotNull(Find("BoosterPopup/Networks/AllNetworksIcon"));
        Assert.Null(Find("BoosterPopup/Networks/Network0Icon"));
        Assert.Null(Find("BoosterPopup/HypeIcon"));
        Play("click BoosterPopup/WatchAd", "wait 0.5");
        Assert.Contains("Appodeal: showing rewarded video at placement RewardedBooster3", Log);
        Booster speed = Assert.Single(Engine.Boosters);
        Assert.Equal(BoosterType.Speed, speed.Type);
        // One watch gives one hour, and the timer has already ticked below 01:00:00 by the time
        // the popup has closed.
        Assert.Equal("00:59:59", Text("SpeedBooster/Timer"));
        Assert.NotNull(Find("SpeedBooster/FX"));
        Assert.Null(Find("HypeBooster/FX"));
        // While the speed booster runs, the global speed multiplier reads 2.
        Assert.Equal(2f, Engine.GetGlobalSpeedMultiplier().GetSmallNumber());
        Assert.Contains(Log, l => l.StartsWith("EtceteraAndroid: notification") && l.EndsWith("data=t:1"));

        Watch("SpeedBooster");
        Watch("SpeedBooster");
        // The two further watches extend the same booster object rather than adding new entries: 3
        // × 3600 = 10800 s, less the time spent in the waits, after which the button refuses a
        // fourth.
        Assert.InRange(speed.Time, 10790f, 10800f);
        Assert.StartsWith("02:59:5", Text("SpeedBooster/Timer"));
        Assert.False(Interactable("SpeedBooster"));

        Play("click IncomeBooster", "wait 0.5");
        Assert.Equal(TextResource.GetString("booster.popup.body.multiplier"), Text("BoosterPopup/Header"));
        Play("click BoosterPopup/WatchAd", "wait 0.5");
        Assert.Equal(BoosterType.Income, Engine.Boosters.Last().Type);
        Assert.Equal(2f, Engine.GetGlobalIncomeMultiplier().GetSmallNumber());

        Play("click HypeBooster", "wait 0.5");
        Assert.Equal(TextResource.GetString("booster.popup.body.hype"), Text("BoosterPopup/Header"));
        Assert.NotNull(Find("BoosterPopup/HypeIcon"));
        Play("click BoosterPopup/WatchAd", "wait 0.5");
        Assert.Equal(BoosterType.Hype, Engine.Boosters.Last().Type);
        Assert.Equal(1.2f, Engine.HypeMultiplier, 0.001f);
        // Buys the second network and taps it twice, the second tap hyping the running cycle, so
        // one hyped cycle pays out within the 2.1 s wait.
        Play("click Network1/BuyableItemFrame/BuyableButton", "click Network1/Trigger", "click Network1/Trigger");
        float followers = Followers;
        Play("wait 2.1");
        // Worked: one cycle's 20 followers, doubled by the income booster and scaled by the hype
        // multiplier 1.2, adds 48.
        Assert.Equal(followers + 20 * 2 * 1.2f, Followers, 0.01f);

        // Reopening the income popup after the hype one shows the popup swaps its icons back to
        // the chosen booster.
        Play("click IncomeBooster", "wait 0.5");
        Assert.NotNull(Find("BoosterPopup/Networks/AllNetworksIcon"));
        Assert.Null(Find("BoosterPopup/HypeIcon"));
    }

    [Fact]
    public void PrestigeAddsSuperFollowersResetsTheRunAndMultipliesIncome()
    {
        // Seeds 1e15 followers out of 4e15 earned, with the first network already hired, so the
        // prestige has counts, a manager and an upgrade to reset.
        Seed(1e15f, 4e15f, state => state.Resources[0].ChangeResourceRunMode(ResourceRunMode.Auto));
        Start();
        // With the multiplier at x10, the buy button takes ten units of the second network at
        // once, which gives the count of 10 checked below.
        Play("click UpgradesButton", "wait 1", "click Upgrade0/Buy", "click ManagersButton", "wait 1", "click HomeButton", "wait 1", "click ExpandMultiplier", "click Network1/BuyableItemFrame/BuyableButton");
        Assert.Equal(10, State.Resources[1].Count);

        Play("click PrestigeButton", "wait 0.5");
        Assert.Equal("0", Text("PrestigePopup/Current"));
        // Earnings of 4e15 give 300 super followers, added to none held so far.
        Assert.Equal("300", Text("PrestigePopup/Gained"));
        Play("click PrestigePopup/Confirm", "wait 1");
        Assert.Null(Find("PrestigePopup"));
        Assert.Equal(300f, State.TotalSuperFollowers.GetSmallNumber());
        // Lifetime income survives the reset, while the network counts, the first network's hired
        // mode, the bought upgrades and the expand multiplier all return to their start values.
        Assert.True(State.LifeTimeIncome.IsGreaterThan(new BigNum(3.9f, 15)));
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, State.Resources.Select(r => r.Count));
        Assert.Equal(ResourceRunMode.Stopped, State.Resources[0].Mode);
        Assert.Empty(Engine.UnlockedUpgrades);
        Assert.Equal("x1", Text("ExpandMultiplier/Label"));
        Assert.Equal(1, MainLoop.Instance.ExpandMultiplier);
        Assert.Contains(Log, l => l.StartsWith("Answers: Prestige_Nr1'"));

        Play("click Network0/Trigger", "wait 1.1");
        // After the reset, one manual cycle of the first network ends at 303 followers, the figure
        // the test uses to show the super followers feed into income.
        Assert.Equal(303f, Followers, 0.01f);
        Play("click UpgradesButton", "wait 1");
        Assert.NotNull(Find("Upgrade0"));
        Play("click ManagersButton", "wait 1");
        // The manager hired before prestige is gone: its hire button is back and the confirmation
        // mark is absent.
        Assert.Null(Find("Manager0/PurchaseConfirm"));
        Assert.True(Interactable("Manager0/Hire"));
        Assert.False(Interactable("Manager3/Hire"));
    }
}
