/*
 * Tests the game's pure rules without loading a scene: how numbers are displayed, how BigNum
 * arithmetic keeps its value across powers of ten, how network prices grow, and how upgrades and
 * boosters change the income engine. Each test builds its own values or its own GameState, so the
 * tests share no state.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The number and income rules the jobs rest on, called as the game calls them.
/// </summary>
public class RuleTests
{
    [Fact]
    public void SmallNumbersShowInFullAndLargeOnesWithTheirUnit()
    {
        // 12.34 is shown with one decimal. 123456 is grouped with a space. 999999 gets no unit, so
        // units begin only at a million.
        Assert.Equal("12.3", NumberFormatter.GetDisplayFormat(new BigNum(12.34f), false));
        Assert.Equal("123 456", NumberFormatter.GetDisplayFormat(new BigNum(123456), false));
        Assert.Equal("", NumberFormatter.GetDisplayPrefix(new BigNum(999999)));
        Assert.Equal("1.5 Million", NumberFormatter.GetDisplayFormat(new BigNum(1500000), false));
        // With the third argument true, the short unit "M" is used in place of "Million".
        Assert.Equal("1.5 M", NumberFormatter.GetDisplayFormat(new BigNum(1500000), false, true));
        // BigNum(2.5, 10) is 2.5×10^10, which is 25 billion. With the second argument true, only
        // the leading "25" is returned, and the unit comes separately from GetDisplayPrefix.
        Assert.Equal("25", NumberFormatter.GetDisplayFormat(new BigNum(2.5f, 10), true));
        Assert.Equal("Billion", NumberFormatter.GetDisplayPrefix(new BigNum(2.5f, 10)));
        Assert.Equal("4 Quadrillion", NumberFormatter.GetDisplayFormat(new BigNum(4, 15), false));
    }

    [Fact]
    public void BigNumbersKeepTheirValueAcrossPowers()
    {
        var five = new BigNum(5, 3);
        // BigNum(5, 3) is 5000, and BigNum(2, 2) is 200. So adding gives 5200 and subtracting
        // gives 4800.
        Assert.Equal(5200f, five.Add(new BigNum(2, 2)).GetSmallNumber(), 0.01f);
        Assert.Equal(4800f, five.Subtract(new BigNum(2, 2)).GetSmallNumber(), 0.01f);
        // Subtracting more than the value held stops at zero instead of going negative. The same
        // happens when 0.5 is taken from 0 below.
        Assert.Equal(0f, five.Subtract(new BigNum(6, 3)).GetSmallNumber());
        var half = new BigNum(0.5f);
        Assert.True(half.IsGreaterThan(new BigNum(0)));
        Assert.Equal(0f, new BigNum(0).Subtract(half).GetSmallNumber());
        // 3 900 000 × 1000 × 3 is 1.17×10^10, so the result is normalised to value 1.17 at pow 10.
        BigNum big = new BigNum(3900000).Multiply(1000f).Multiply(3);
        Assert.Equal(10, big.pow);
        Assert.Equal(1.17f, big.value, 0.0001f);
        Assert.True(big.IsGreaterThan(new BigNum(9.9f, 9)));
        Assert.False(big.IsSmallNumber());
        // The square root of 10^5 is about 316.2, so Sqrt handles an odd power.
        Assert.Equal(316.2f, new BigNum(1, 5).Sqrt().GetSmallNumber(), 0.1f);
    }

    [Fact]
    public void PricesGrowByTheNetworksMultiplierRoundedUp()
    {
        var network = new GameState().Resources[1];
        // GetCost(n) is the total for n successive purchases, so three units cost 60 + 69 + 80 =
        // 209.
        Assert.Equal(60f, network.GetCost(1).GetSmallNumber());
        // 60, then 69, then 79.35 rounded up to 80.
        Assert.Equal(209f, network.GetCost(3).GetSmallNumber(), 0.01f);
    }

    [Fact]
    public void UpgradesApplyToOneNetworkOrAllAndBoostersStackUpToThreeHours()
    {
        var state = new GameState();
        var engine = state.IncomeEngine;
        // Target 1 limits this income upgrade to Resources[1], while Target -1 applies the next
        // two upgrades to every network.
        engine.ApplyUpgrade(new Upgrade { Index = 1, ResourceKey = "upgrade.test", Target = 1, Type = UpgradeType.Income, Value = 3 });
        engine.ApplyUpgrade(new Upgrade { Index = 2, ResourceKey = "upgrade.test", Target = -1, Type = UpgradeType.Speed, Value = 2 });
        engine.ApplyUpgrade(new Upgrade { Index = 3, ResourceKey = "upgrade.test", Target = -1, Type = UpgradeType.Prestige, Value = 5 });
        Assert.Equal(3f, state.Resources[1].IncomeMultiplier.GetSmallNumber());
        Assert.Equal(1f, state.Resources[0].IncomeMultiplier.GetSmallNumber());
        Assert.Equal(2f, engine.GlobalSpeedMultiplier.GetSmallNumber());
        Assert.Equal(1.06f, engine.SuperFollowerBonus, 0.0001f);
        // Each applied upgrade's Index is recorded in UnlockedUpgrades, in the order it was
        // applied.
        Assert.Equal(new List<int> { 1, 2, 3 }, engine.UnlockedUpgrades);

        // Four one-hour boosters of the same type merge into a single booster. Its time is capped
        // at 10800 s (three hours) rather than reaching 14400.
        for (int i = 0; i < 4; i++) engine.AddGlobalBooster(3600, BoosterType.Income, 2);
        Assert.Equal(10800f, Assert.Single(engine.Boosters).Time);

        // After one second of earning, subtracting the whole income leaves it at zero.
        engine.Step(1);
        engine.SubtractFromIncome(engine.Income);
        Assert.False(engine.Income.NonZero());
    }
}
