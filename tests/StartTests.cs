using System.Linq;
using Xunit;

public class StartTests : GameTest
{
    public StartTests(SurveyService service) : base(service)
    {
    }

    [Fact]
    public void NewGameOwnsTheFirstNetworkShowsPricesGrowsAndRegistersTheDeviceOnce()
    {
        Start();

        Assert.Null(Find("Network0/LockedItemFrame"));
        Assert.NotNull(Find("Network1/LockedItemFrame"));
        // Prices use the short unit name.
        Assert.Equal("60", Text("Network1/BuyableItemFrame/Price"));
        Assert.Equal("1.5 M", Text("Network5/BuyableItemFrame/Price"));
        Assert.Equal("0", Text("MainView/Total"));

        // Each tap runs one cycle that pays one follower in just over a second.
        Play("click Network0/Trigger", "wait 1.1");
        Assert.Equal("1", Text("MainView/Total"));

        Play("click Network0/Trigger", "wait 1.1");
        Assert.Equal("2", Text("MainView/Total"));

        Assert.False(string.IsNullOrEmpty(API.DeviceToken));
        Assert.Equal(API.DeviceToken, ES2.Load<string>("api.txt?tag=deviceToken"));
        Restart();
        // The token is saved, so a restart does not register the device again.
        Assert.Single(Service.Lines, l => l.StartsWith("RegisterDevice"));
        Assert.Contains("RegisterDevice new device=" + UnityEngine.SystemInfo.deviceUniqueIdentifier + " token=" + API.DeviceToken, Service.Lines);
    }

    [Fact]
    public void AQuitGameComesBackWhole()
    {
        Seed(10000);
        Start();
        // At x10, Network0 reaches 11 units and the buy button gives Network1 10 units. The two
        // taps leave a hyped single cycle halfway through.
        Play("click ExpandMultiplier", "click Network0/Expand", "click Network1/BuyableItemFrame/BuyableButton", "click Network1/Trigger", "click Network1/Trigger", "wait 0.5");
        float fraction = State.Resources[1].Fraction;

        Restart();
        Assert.Equal(11, State.Resources[0].Count);
        Assert.Equal(10, State.Resources[1].Count);
        Assert.Equal(ResourceRunMode.Single, State.Resources[1].Mode);
        Assert.True(State.Resources[1].Hyped);
        // The cycle carries on from about where it was when quit.
        Assert.InRange(State.Resources[1].Fraction, fraction, fraction + 0.05f);
        Assert.True(State.Resources[0].Cost.IsGreaterThan(new BigNum(4)));

        // A save whose time cannot be read gives a new game.
        UnityEngine.PlayerLoop.Quit();
        ES2.Save("not a time", "state.txt?tag=timeStamp");
        Start();
        Assert.Equal(1, State.Resources[0].Count);
        Assert.Equal(0, State.Resources[1].Count);
    }
}
