/*
 * Exercises the network rows: tapping to run and hype a cycle, expanding at each multiplier step,
 * unlocking a locked network, and the milestone speed-ups. Costs and payouts are read from the
 * followers total, which each test seeds before Start. Some checks read the resources straight
 * from the save file to show that a purchase is written at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetworkTests : GameTest
{
    public NetworkTests(SurveyService service) : base(service)
    {
    }

    [Fact]
    public void ATapRunsOneCycleAndASecondTapHypesIt()
    {
        Seed(1000);
        Start();
        // Buying the second network costs 60, as the unlock test shows, which leaves 940.
        Play("click Network1/BuyableItemFrame/BuyableButton");
        Resource network = State.Resources[1];

        // The first tap runs a single cycle with a click sound; the second tap hypes it with its
        // own sound and a particle clone.
        Play("click Network1/Trigger");
        Assert.Equal(ResourceRunMode.Single, network.Mode);
        Assert.False(network.Hyped);
        Assert.True(Playing("click"));
        Assert.Null(Find("HypeParticle(Clone)"));

        Play("click Network1/Trigger");
        Assert.True(network.Hyped);
        Assert.True(Playing("hype"));
        Assert.NotNull(Find("HypeParticle(Clone)"));

        Play("wait 1.5");
        // The hyped cycle has not finished at 1.5 s but has by 2.1 s, adding 22; the network then
        // stops and loses its hype.
        Assert.Equal(940f, Followers, 0.01f);
        Play("wait 0.6");
        Assert.Equal(962f, Followers, 0.01f);
        Assert.Equal(ResourceRunMode.Stopped, network.Mode);
        Assert.False(network.Hyped);
    }

    [Fact]
    public void ExpandBuysByTheMultiplierAtAGrowingPriceAndSaves()
    {
        Seed(1000);
        Start();
        Resource network = State.Resources[0];

        // Expanding from one unit to two costs 4 and raises the next unit's price to 5, and the
        // new count is in the save straight away.
        Play("click Network0/Expand");
        Assert.Equal(2, network.Count);
        Assert.Equal(996f, Followers, 0.01f);
        Assert.Equal(5f, network.Cost.GetSmallNumber());
        Assert.Equal(2, ES2.LoadArray<Resource>("state.txt?tag=resources")[0].Count);

        Play("click ExpandMultiplier");
        Assert.Equal("x10", Text("ExpandMultiplier/Label"));
        // The x10 price is read from GetCost before buying, so the check holds however the price
        // grows.
        float ten = network.GetCost(10).GetSmallNumber();
        Play("click Network0/Expand");
        Assert.Equal(12, network.Count);
        Assert.Equal(996f - ten, Followers, 0.01f);

        Play("click ExpandMultiplier");
        Assert.Equal("x100", Text("ExpandMultiplier/Label"));
        // At x100 the expand is unaffordable, so the button is disabled and a click changes
        // nothing.
        Assert.False(Find("Network0/Expand").GetComponent<Button>().interactable);
        Play("click Network0/Expand");
        Assert.Equal(12, network.Count);

        Play("click ExpandMultiplier");
        Assert.Equal("MAX", Text("ExpandMultiplier/Label"));
        // MAX buys as many units as the income covers, read from GetMaxBuy before the tap, after
        // which the next unit costs more than is left.
        int max = network.GetMaxBuy(Engine.Income);
        Assert.True(max > 1);
        Play("click Network0/Expand");
        Assert.Equal(12 + max, network.Count);
        Assert.True(network.Cost.IsGreaterThan(Engine.Income));
        Assert.Equal(12 + max, ES2.LoadArray<Resource>("state.txt?tag=resources")[0].Count);

        // The multiplier cycles through x1, x10, x100 and MAX, then back to x1.
        Play("click ExpandMultiplier");
        Assert.Equal("x1", Text("ExpandMultiplier/Label"));
    }

    [Fact]
    public void TheFirstUnitUnlocksALockedNetwork()
    {
        Seed(100);
        Start();
        Assert.NotNull(Find("Network2/LockedItemFrame"));
        Assert.Null(Find("Network2/BuyableItemFrame/BuyableButton"));
        Assert.True(Find("Network2").GetComponent<GrayscaleElement>().IsGray);

        Play("click Network1/BuyableItemFrame/BuyableButton");
        Assert.Equal(1, State.Resources[1].Count);
        // 100 less the 60 price leaves 40; the second network loses its locked frame and an unlock
        // event is logged.
        Assert.Equal(40f, Followers, 0.01f);
        Assert.Null(Find("Network1/LockedItemFrame"));
        Assert.Contains("Answers: Unlock_network_1 {", Log.Last(l => l.StartsWith("Answers")));
    }

    [Fact]
    public void MilestonesMultiplyTheNetworkAndThenAllNetworks()
    {
        Seed(1e9f);
        Start();
        // At x10, two expands take the first network from 1 to 21 units, still below a milestone.
        Play("click ExpandMultiplier", "click Network0/Expand", "click Network0/Expand");
        Assert.Equal(21, State.Resources[0].Count);
        Assert.Equal(1f, State.Resources[0].SpeedMultiplier.GetSmallNumber());

        // The third expand, to 31, passes a milestone: this network's speed doubles, with a toast
        // and a particle effect on this network only.
        Play("click Network0/Expand", "wait 0.5");
        Assert.Equal(2f, State.Resources[0].SpeedMultiplier.GetSmallNumber());
        Assert.Equal("Speed x2", Text("Toast/Body"));
        Assert.Equal("TwitterIcon", Find("Toast/Icon").GetComponent<Image>().sprite.name);
        Assert.True(Find("Network0/MilestoneFX").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Find("Network1/MilestoneFX").GetComponent<ParticleSystem>().isPlaying);

        // At x10, each buy gives ten units and each expand ten more, so networks 1 to 5 reach 20,
        // which does not yet raise the global speed.
        for (int i = 1; i < 6; i++)
        {
            Play("click Network" + i + "/BuyableItemFrame/BuyableButton", "click Network" + i + "/Expand");
        }
        Assert.Equal(1f, Engine.GlobalSpeedMultiplier.GetSmallNumber());
        // One more expand each puts every network at 30 or more, and this doubles the global speed
        // multiplier.
        for (int i = 1; i < 6; i++)
        {
            Play("click Network" + i + "/Expand");
        }
        Assert.Equal(2f, Engine.GlobalSpeedMultiplier.GetSmallNumber());
        Assert.True(Find("Network1/MilestoneFX").GetComponent<ParticleSystem>().isPlaying);
        // Two more expands take the first network to 51, doubling its own speed again to 4, while
        // the global multiplier stays at 2.
        Play("wait 3", "click Network0/Expand", "click Network0/Expand", "wait 0.5");
        Assert.Equal(2f, Engine.GlobalSpeedMultiplier.GetSmallNumber());
        Assert.Equal(4f, State.Resources[0].SpeedMultiplier.GetSmallNumber());
    }
}
