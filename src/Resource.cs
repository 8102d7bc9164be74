/*
 * Models one network: its unit count, the price of the next unit, its multipliers, and its
 * progress through a production cycle. Step turns elapsed time into whole completed cycles, keeps
 * the leftover in Fraction, and pays income for those cycles; in Single mode it pays for one cycle
 * and then stops. Buying units goes through AddCount, which runs milestone checks (these also
 * raise Count) and then grows Cost once for each unit. GetCost and GetMaxBuy repeat the same
 * price-growth rule to price bulk purchases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The different states a network can be
/// </summary>
public enum ResourceRunMode
{
    Stopped,
    Single,
    Auto
}

/// <summary>
/// A network is a resource, which is what we are managing.
/// </summary>
public class Resource
{
    /// <summary>
    /// These start at 1 and are multiplied into speed and income, so at 1 they leave the results
    /// unchanged.
    /// </summary>
    private BigNum boosterIncomeMultiplier;
    private BigNum boosterSpeedMultiplier;

    public Resource(int id, int count, BigNum cost, BigNum incomeMultiplier, BigNum speedMultiplier, float fraction, ResourceRunMode mode, bool hyped, List<Booster> boosters)
    {
        Id = id;
        Count = count;
        Cost = cost;
        Fraction = fraction;
        Mode = mode;
        IncomeMultiplier = incomeMultiplier;
        SpeedMultiplier = speedMultiplier;
        Hyped = hyped;
        Boosters = boosters;

        boosterIncomeMultiplier = new BigNum(1);
        boosterSpeedMultiplier = new BigNum(1);
    }

    public int Id { get; private set; }

    public int Count { get; private set; }

    public BigNum Cost { get; private set; }

    /// <summary>
    /// Progress through the current cycle, from 0 up to 1. It is the leftover after Step removes
    /// whole cycles.
    /// </summary>
    public float Fraction { get; private set; }

    public BigNum IncomeMultiplier { get; private set; }

    public BigNum SpeedMultiplier { get; private set; }

    public ResourceRunMode Mode { get; private set; }

    public bool Hyped { get; private set; }

    public List<Booster> Boosters { get; private set; }

    public void AddIncomeMultiplier(float multiplier)
    {
        IncomeMultiplier = IncomeMultiplier.Multiply(multiplier);
    }

    public void AddSpeedMultiplier(float multiplier)
    {
        SpeedMultiplier = SpeedMultiplier.Multiply(multiplier);
    }

    /// <summary>
    /// Returns the income for the cycles completed during deltaTime. Progress that does not reach a
    /// full cycle is kept in Fraction and pays nothing yet.
    /// </summary>
    public BigNum Step(float deltaTime, BigNum globalIncomeMultiplier, BigNum globalSpeedMultiplier, float HypeMultiplier)
    {
        if (Mode == ResourceRunMode.Stopped)
        {
            return new BigNum(0);
        }

        //Add all multipliers to calculate cycle progress
        var totalMultiplier = this.SpeedMultiplier.Multiply(globalSpeedMultiplier).Multiply(deltaTime).Multiply(boosterSpeedMultiplier);

        if (totalMultiplier.IsSmallNumber())
        {
            //Add fraction
            var fract = totalMultiplier.GetSmallNumber() + Fraction;
            // Worked example: a speed of 0.5 cycles/s over 1.5 s gives 0.75, plus a Fraction of
            // 0.5 makes 1.25. That is one cycle completed, with Fraction left at 0.25.
            int floor = Mathf.FloorToInt(fract);
            Fraction = fract - floor;
            totalMultiplier = new BigNum(floor);
        }
        else
        {
            // When the cycle count is too large for a small number, no remainder is tracked and
            // the bar is simply shown full.
            Fraction = 1;
        }

        if (!totalMultiplier.IsSmallNumber() || totalMultiplier.GetSmallNumber() >= 1f)
        {
            //If we are in single mode then this should stop it
            if (Mode == ResourceRunMode.Single)
            {
                // A single triggered run pays for exactly one cycle, whatever the time step, and
                // then returns to Stopped with an empty bar.
                totalMultiplier = new BigNum(1);
                Mode = ResourceRunMode.Stopped;
                Fraction = 0;
            }

            //Take hype into account
            float finalHypeMultiplier = Hyped ? HypeMultiplier : 1f;

            //Stop hyping the cycle no matter what
            Hyped = false;

            // Hype multiplies the whole payout of this step once. Hyped has already been cleared,
            // so the next cycle is not hyped.
            var total = GetIncomePerClick(globalIncomeMultiplier).Multiply(totalMultiplier).Multiply(finalHypeMultiplier);
            
            //Round if needed
            if (total.IsSmallNumber())
            {
                total = new BigNum(Mathf.RoundToInt(total.GetSmallNumber()));
            }
            return total;
        }
        else
        {
            return new BigNum(0);
        }
    }

    /// <summary>
    /// A click starts one cycle only from Stopped. It does nothing in Single or Auto mode.
    /// </summary>
    public void Trigger()
    {
        if (Mode == ResourceRunMode.Stopped)
        {
            Mode = ResourceRunMode.Single;
        }
    }

    /// <summary>
    /// CheckMilestone also adds number to Count, so milestones are compared against the count from
    /// before the purchase. Cost then grows once for each unit bought.
    /// </summary>
    public void AddCount(int number, IncomeEngine incomeEngine)
    {
        CheckMilestone(number, incomeEngine);

        for (int i = 0; i < number; i++)
        {
            Cost = Cost.Multiply(Constants.ResourceConstants[Id].CostMultiplier);
            //Round up if needed
            if (Cost.IsSmallNumber())
            {
                // Small prices are rounded up. For example, 10 × 1.07 = 10.7 becomes 11, and the
                // next price 11.77 becomes 12.
                Cost = new BigNum(Mathf.CeilToInt(Cost.GetSmallNumber()));
            }
        }

    }

    public void ChangeResourceRunMode(ResourceRunMode newMode)
    {
        Mode = newMode;
    }

    /// <summary>
    /// Sums the prices of the next num units using the same growth and rounding as AddCount. For
    /// example, Cost 10 with ×1.07 and num 3 gives 10 + 11 + 12 = 33. When num is 0 or negative the
    /// loop does not run, and the result is Cost.
    /// </summary>
    public BigNum GetCost(int num)
    {
        if (num == 1) return Cost;

        //Else run though and get stuff
        BigNum cost = new BigNum(Cost);
        BigNum accumulatedCost = new BigNum(Cost);
        for (int i = 1; i < num; i++)
        {
            cost = cost.Multiply(Constants.ResourceConstants[Id].CostMultiplier);
            //Round up if needed
            if (cost.IsSmallNumber())
            {
                cost = new BigNum(Mathf.CeilToInt(cost.GetSmallNumber()));
            }
            accumulatedCost = accumulatedCost.Add(cost);
        }

        return accumulatedCost;
    }

    /// <summary>
    /// Counts how many units can be bought in a row. The loop compares against the engine's current
    /// Income, not the income argument, and it continues only while that Income is strictly greater
    /// than the running total plus the next unrounded price.
    /// </summary>
    public int GetMaxBuy(BigNum income)
    {
        if (Cost.IsGreaterThan(income)) return 0;

        BigNum cost = new BigNum(Cost);
        BigNum accumulatedCost = new BigNum(Cost);
        int acumulatedCount = 1;
        // Worked example: Income 30, Cost 10, ×1.07. First 10 + 10.7 < 30, so the count becomes 2
        // and the total 21. Then 21 + 11.77 > 30, so the result is 2.
        while (MainLoop.Instance.State.IncomeEngine.Income.IsGreaterThan(accumulatedCost.Add(cost.Multiply(Constants.ResourceConstants[Id].CostMultiplier))))
        {
            acumulatedCount++;
            cost = cost.Multiply(Constants.ResourceConstants[Id].CostMultiplier);
            //Round up if needed
            if (cost.IsSmallNumber())
            {
                cost = new BigNum(Mathf.CeilToInt(cost.GetSmallNumber()));
            }
            accumulatedCost = accumulatedCost.Add(cost);
        }

        return acumulatedCount;
    }

    public BigNum GetIncomePerClick(BigNum globalIncomeMultiplier)
    {
        // Count is raised to at least 1, so a locked resource with no units still shows the value
        // of one unit.
        return new BigNum(Math.Max(1, Count)).Multiply(Constants.ResourceConstants[Id].BaseValue).Multiply(IncomeMultiplier).Multiply(boosterIncomeMultiplier).Multiply(globalIncomeMultiplier);
    }

    /// <summary>
    /// The result is in cycles per second. ResourceInteraction uses its inverse as the cycle time.
    /// </summary>
    public BigNum GetClicksPerSecond()
    {
        //Global speed multiplier is account for like this for now
        return SpeedMultiplier.Multiply(boosterSpeedMultiplier).Multiply(MainLoop.Instance.State.IncomeEngine.GetGlobalSpeedMultiplier());
    }

    public void SetHyped()
    {
        Hyped = true;
    }

    /// <summary>
    /// A milestone in this resource's row fires when the purchase crosses it, meaning Count was
    /// below it before and reaches or passes it after. For example, Count 24 plus 2 crosses 25.
    /// Each milestone crossed in one purchase fires.
    /// </summary>
    public void CheckMilestone(int increase, IncomeEngine incomeEngine)
    {
        //If we passed a milestone
        for (int i = 0; i < Constants.Milestones[Id].Length; i++)
        {
            //if the count is less than milestone
            if (Constants.Milestones[Id][i].Count > Count && //before the increase
                Constants.Milestones[Id][i].Count <= Count + increase) //Afte the increase
            {
                TriggerMilestone(i);
            }
        }

        //Add the max to count
        Count += increase;

        //If we passed a global milestone
        for (int i = 0; i < Constants.Milestones[6].Length; i++)
        {
            //if the count is less than milestone
            if (Constants.Milestones[6][i].Count > Count - increase && //before the increase
                Constants.Milestones[6][i].Count <= Count) //Afte the increase
            {
                incomeEngine.CheckGlobalMilestone(i);
            }
        }
    }

    /// <summary>
    /// Applies the milestone's income or speed upgrade to this resource only, then plays its toast
    /// and this resource's milestone effect.
    /// </summary>
    private void TriggerMilestone(int index)
    {
        //Add the stuff
        var upgrade = Constants.Milestones[Id][index].Upgrade;
        if (upgrade.Type == UpgradeType.Income)
        {
            AddIncomeMultiplier(upgrade.Value);
        }
        else if (upgrade.Type == UpgradeType.Speed)
        {
            AddSpeedMultiplier(upgrade.Value);
        }

        AnimationManager.TriggerToast((BonusFeedItem)upgrade.Target, string.Empty, upgrade.Description());
        MainLoop.Instance.ResourceInteractionScripts[Id].TriggerMilestoneFX();
    }

    /// <summary>
    /// Returns the first global threshold above Count, or 0 once Count is at or beyond all of them.
    /// </summary>
    public int GetNextGlobalMilestone()
    {
        for (int i = 0; i < Constants.Milestones[Constants.Milestones.Length - 1].Length; i++)
        {
            //if the count is less than milestone
            if (Constants.Milestones[Constants.Milestones.Length - 1][i].Count > Count)
            {
                return Constants.Milestones[Constants.Milestones.Length - 1][i].Count;
            }
        }
        return 0;
    }

    public int GetNextMilestone()
    {
        for (int i = 0; i < Constants.Milestones[Id].Length; i++)
        {
            //if the count is less than milestone
            if (Constants.Milestones[Id][i].Count > Count)
            {
                return Constants.Milestones[Id][i].Count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the threshold just before the first one above Count, so it reads the row as
    /// ascending. The first check guarantees that i is at least 1 when that return is reached. If
    /// Count is at or beyond every threshold, the result is 0.
    /// </summary>
    public int GetLastMilestone()
    {
        //Check if none achieved
        if (Count < Constants.Milestones[Id][0].Count)
        {
            return 0;
        }

        //The the ones after the first one
        for (int i = 0; i < Constants.Milestones[Id].Length; i++)
        {
            //if the count is less than milestone
            if (Constants.Milestones[Id][i].Count > Count)
            {
                return Constants.Milestones[Id][i - 1].Count;
            }
        }

        return 0;
    }

    public void AddBooster(int time, BoosterType type, float value)
    {
        Boosters.Add(new Booster(time, type, value));
        Debug.Log("Booster added of type: " + type.ToString());

    }

    /// <summary>
    /// A cycle already in progress jumps to a full bar, so the next Step completes it. A resource
    /// with Fraction exactly 0 is left idle.
    /// </summary>
    public void FinishCycle()
    {
        if (this.Fraction != 0)
        {
            this.Fraction = 1;
        }
    }
}
