/*
 * Checks that managers and upgrades are offered, bought and kept across a restart, by seeding a
 * save, tapping through the views and reading the live state. Restart quits the player loop and
 * reloads the scene, so anything asserted after it has come back from the save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ManagerAndUpgradeTests : GameTest
{
    public ManagerAndUpgradeTests(SurveyService service) : base(service)
    {
    }

    [Fact]
    public void AnAffordableManagerIsFlaggedAndHiredRunsItsNetworkAlsoAfterARestart()
    {
        Seed(150);
        Start();
        Assert.Null(Find("ManagersButton/NewManagerFlag"));
        // The new-manager flag is absent at start and appears only after a second of play, even
        // though 150 followers already cover the price.
        Play("wait 1.1");
        Assert.NotNull(Find("ManagersButton/NewManagerFlag"));

        Play("click ManagersButton", "wait 1");
        Assert.Null(Find("ManagersButton/NewManagerFlag"));
        Assert.True(Interactable("Manager0/Hire"));
        Assert.False(Interactable("Manager1/Hire"));
        // Hiring costs 100, so 150 drops to 50, and the first network switches to Auto.
        Play("click Manager0/Hire");
        Assert.Equal(50f, Followers, 0.01f);
        Assert.Equal(ResourceRunMode.Auto, State.Resources[0].Mode);
        Assert.NotNull(Find("Manager0/PurchaseConfirm"));

        Play("click HomeButton", "wait 3");
        // Three seconds of auto running earns about one follower a second, so the total lands
        // between 52 and 54.
        Assert.InRange(Followers, 52f, 54f);
        Play("click Network0/Trigger");
        // A tap on a network that is already running automatically hypes it.
        Assert.True(State.Resources[0].Hyped);

        Restart();
        Assert.Equal(ResourceRunMode.Auto, State.Resources[0].Mode);
        float followers = Followers;
        Play("wait 2");
        Assert.True(Followers > followers);
        Play("click ManagersButton", "wait 1");
        Assert.NotNull(Find("Manager0/PurchaseConfirm"));
        Assert.Null(Find("Manager0/Hire"));
    }

    [Fact]
    public void TheUpgradesViewListsWhatIsNotBoughtAndBuysWhatIsAffordable()
    {
        Seed(1500);
        Start();
        Play("click UpgradesButton", "wait 1");
        Assert.Equal(Constants.Upgrades.Length, Find("UpgradesView/List").transform.childCount);
        Assert.Equal("Catchy Hashtags", Text("Upgrade0/Title"));
        Assert.Equal("Income x3", Text("Upgrade0/Description"));
        // Prices are grouped by thousands with a space.
        Assert.Equal("1 000", Text("Upgrade0/Price"));
        Assert.True(Interactable("Upgrade0/Buy"));
        Assert.False(Interactable("Upgrade1/Buy"));

        Play("click Upgrade0/Buy", "wait 0.5");
        // 1500 less the 1000 price leaves 500, and the first network's income multiplier becomes
        // 3.
        Assert.Equal(500f, Followers, 0.01f);
        Assert.Equal(3f, State.Resources[0].IncomeMultiplier.GetSmallNumber());
        Assert.Equal("Catchy Hashtags", Text("Toast/Title"));
        Assert.True(Playing("toast"));
        // A bought upgrade leaves the list, which is then one child shorter.
        Assert.Null(Find("Upgrade0"));
        Assert.Equal(Constants.Upgrades.Length - 1, Find("UpgradesView/List").transform.childCount);

        Restart();
        Assert.Equal(new[] { 0 }, Engine.UnlockedUpgrades);
        Assert.Equal(3f, State.Resources[0].IncomeMultiplier.GetSmallNumber());
        Play("click UpgradesButton", "wait 1");
        Assert.Null(Find("Upgrade0"));
        Assert.NotNull(Find("Upgrade1"));
    }
}
