/*
 * Tracks spendable and lifetime income and advances every resource by a time step each tick. Step
 * builds booster multipliers from the shared Boosters list, counts their timers down, and adds up
 * each resource's payout under the global multipliers. UnPauseStep splits a long elapsed time into
 * several Step calls at booster expiry points. Upgrades, global milestones and boosters all feed
 * the multipliers that GetGlobalIncomeMultiplier and GetGlobalSpeedMultiplier hand to resources.
 * SetResources must run before Step, ApplyUpgrade or CheckGlobalMilestone, because those index or
 * loop over the resources array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IncomeEngine
{
    /// <summary>
    /// The two lists are kept as references, not copied, so entries added here through ApplyUpgrade
    /// or AddGlobalBooster are visible to whoever passed them in.
    /// </summary>
    public IncomeEngine(BigNum income, BigNum totalIncome, BigNum globalIncomeMultiplier, BigNum globalSpeedMultiplier, float superFollowerBonus, List<int> unlockedUpgrades, List<Booster> boosters)
    {
        Income = income;
        TotalIncome = totalIncome;
        GlobalIncomeMultiplier = globalIncomeMultiplier;
        GlobalSpeedMultiplier = globalSpeedMultiplier;
        SuperFollowerBonus = superFollowerBonus;
        UnlockedUpgrades = unlockedUpgrades;
        Boosters = boosters;

        // Both start at 1 so the Get*Multiplier methods return the plain global values before the
        // first Step has run.
        boosterIncomeMultiplier = new BigNum(1);
        boosterSpeedMultiplier = new BigNum(1);
    }

    public BigNum Income { get; private set; }

    /// <summary>
    /// Only Step adds to this, and SubtractFromIncome leaves it alone, so it counts income earned
    /// rather than income held.
    /// </summary>
    public BigNum TotalIncome { get; private set; }

    public BigNum GlobalIncomeMultiplier { get; private set; }

    public BigNum GlobalSpeedMultiplier { get; private set; }

    public float SuperFollowerBonus { get; private set; }

    public List<int> UnlockedUpgrades { get; private set; }

    public List<Booster> Boosters { get; private set; }

    /// <summary>
    /// Rebuilt from Constants.HypeMultiplier at the start of every Step, and then raised by any
    /// active hype booster.
    /// </summary>
    public float HypeMultiplier { get; private set; }

    private Resource[] resources;

    private BigNum boosterIncomeMultiplier;
    private BigNum boosterSpeedMultiplier;
    /// <summary>
    /// True when at least one booster had time left at the start of the last Step.
    /// </summary>
    public bool IsBoosted;

    private BigNum superFollowers;

    public void SetResources(Resource[] resources)
    {
        this.resources = resources;
    }

    public void SetSuperFollowers(BigNum followers)
    {
        superFollowers = followers;
    }

    /// <summary>
    /// The result is what the resources paid out during deltaTime, scaled by multiplier. It is
    /// added both to Income and to TotalIncome.
    /// </summary>
    public BigNum Step(float deltaTime, float multiplier = 1)
    {
        // A zero or negative step would otherwise count boosters down by nothing, or add time to
        // them.
        if (deltaTime <= 0)
        {
            Debug.LogWarning("Calling step with zero or negative deltaTime");
            return new BigNum(0);
        }

        BigNum netIncome = new BigNum(0);

        // Resetting these every call means a booster that ran out on the previous step stops
        // counting now.
        HypeMultiplier = Constants.HypeMultiplier;
        boosterIncomeMultiplier = new BigNum(1);
        boosterSpeedMultiplier = new BigNum(1);
        IsBoosted = false;

        //Take care of boosters
        foreach (var booster in Boosters)
        {
            if (booster.Time <= 0) continue;
            IsBoosted = true;
            if (booster.Type == BoosterType.Income)
            {
                // Boosters of the same type compound. For example, income boosters of 2 and 3 give
                // 6.
                boosterIncomeMultiplier = boosterIncomeMultiplier.Multiply(booster.Value);
            }
            else if (booster.Type == BoosterType.Speed)
            {
                boosterSpeedMultiplier = boosterSpeedMultiplier.Multiply(booster.Value);
            }
            else if (booster.Type == BoosterType.Hype)
            {
                // Only the part of hype above 1 is scaled. For example, a base of 2 with a booster
                // of 3 gives 1 + 1 * 3 = 4.
                HypeMultiplier = 1 + (HypeMultiplier - 1) * booster.Value;
            }
            // The booster counts for the whole step even if it had less time left, and its timer
            // is clamped at 0. UnPauseStep relies on this to split long steps.
            booster.Time -= deltaTime;
            if (booster.Time <= 0) booster.Time = 0;
        }
        //For each resource
        foreach (Resource r in resources)
        {
            // Every resource receives the same booster-adjusted global multipliers and the same
            // hype value computed above.
            netIncome = netIncome.Add(r.Step(deltaTime, GetGlobalIncomeMultiplier(), GetGlobalSpeedMultiplier(), HypeMultiplier));
        }

        // multiplier scales the combined payout once, after all resources are summed.
        netIncome = netIncome.Multiply(multiplier);

        //Send results back
        Income = Income.Add(netIncome);
        TotalIncome = TotalIncome.Add(netIncome);

        return netIncome;
    }

    /// <summary>
    /// Replays a long absence in pieces, so each booster applies only for the time it actually had
    /// left. For example, with boosters of 10 s and 30 s and deltaTime 60: Step(10) runs, the
    /// second booster is left with 20, Step(20) runs, and a final Step(30) runs with no booster
    /// active.
    /// </summary>
    public BigNum UnPauseStep(float deltaTime, float multiplier = 1)
    {
        BigNum netIncome = new BigNum(0);

        //If we have at least one booster
        float accumulatedTime = 0;
        if (Boosters.Count > 0)
        {
            //Take the boosters
            var ordered = Boosters.OrderBy(b => b.Time);

            //For each booster from smallest to largest
            foreach (var booster in ordered)
            {
                if (booster.Time <= 0) continue;
                //Take the time and see if it is smaller than deltaTime
                var time = booster.Time;
                // A booster that outlasts the time still remaining is skipped here. The final step
                // below covers that span with the booster still active.
                if (accumulatedTime + time < deltaTime)
                {
                    // Step counts every booster down, so each one's time is what is left of it.
                    netIncome = netIncome.Add(this.Step(time, multiplier));
                    accumulatedTime += time;
                }
            }
        }

        //At last we see what time our deltaTime left us with
        if (deltaTime > accumulatedTime)
        {
            //If we passed all those boosters than just apply a normal step
            netIncome = netIncome.Add(this.Step(deltaTime - accumulatedTime, multiplier));
        }

        return netIncome;
    }



    /// <summary>
    /// Clears Income to zero when num equals it exactly, otherwise takes num from it.
    /// </summary>
    public void SubtractFromIncome(BigNum num)
    {
        if (Income.IsEqualTo(num))
        {
            Income = new BigNum(0);
        }
        else
        {
            Income = Income.Subtract(num);
        }
    }

    /// <summary>
    /// Changes the global or per-resource multipliers for the upgrade type, records the upgrade as
    /// unlocked, and shows a toast.
    /// </summary>
    public void ApplyUpgrade(Upgrade upgrade)
    {
        //Apply
        switch (upgrade.Type)
        {
            case UpgradeType.Income:
                // A Target of -1 means the upgrade applies globally. Any other value indexes the
                // resources array.
                if (upgrade.Target == -1)
                    GlobalIncomeMultiplier = GlobalIncomeMultiplier.Multiply(upgrade.Value);
                else
                    resources[upgrade.Target].AddIncomeMultiplier(upgrade.Value);
                break;
            case UpgradeType.Speed:
                if (upgrade.Target == -1)
                    GlobalSpeedMultiplier = GlobalSpeedMultiplier.Multiply(upgrade.Value);
                else
                    resources[upgrade.Target].AddSpeedMultiplier(upgrade.Value);
                break;
            case UpgradeType.Prestige:
                // Value is read as a percentage, so a Value of 5 adds 0.05 to the bonus per super
                // follower.
                SuperFollowerBonus += upgrade.Value / 100f;
                break;
            case UpgradeType.Hype:
                // These types change nothing in the engine, but they still fall through to be
                // recorded as unlocked below.
                break;
            case UpgradeType.Boost:
                break;
            case UpgradeType.Milestone:
                break;
            default:
                break;
        }

        //Save it
        UnlockedUpgrades.Add(upgrade.Index);

        AnimationManager.TriggerToast((BonusFeedItem)upgrade.Target, upgrade.Title(), upgrade.Description());
    }

    public IEnumerable<Upgrade> GetAvailableUpgrades()
    {
        // Returns every upgrade in Constants.Upgrades whose Index is not yet in UnlockedUpgrades.
        // The check is a linear scan for each upgrade.
        return Constants.Upgrades.Where(x => !UnlockedUpgrades.Any(u => u == x.Index));
    }

    public void AddIncomeMultiplier(BigNum multiplier)
    {
        GlobalIncomeMultiplier = GlobalIncomeMultiplier.Multiply(multiplier);
    }

    public void AddSpeedMultiplier(BigNum multiplier)
    {
        GlobalSpeedMultiplier = GlobalSpeedMultiplier.Multiply(multiplier);
    }

    /// <summary>
    /// index selects a threshold in the last row of Constants.Milestones. The bonus is granted only
    /// when every resource's Count has reached that threshold.
    /// </summary>
    public void CheckGlobalMilestone(int index)
    {
        //If all resources have the at least the amount asked then its achieved
        bool achieved = true;
        // If the resources array is empty, achieved stays true and the bonus is granted.
        for (int i = 0; i < resources.Length; i++)
        {
            if (resources[i].Count < Constants.Milestones[Constants.Milestones.Length - 1][index].Count)
            {
                achieved = false;
                break;
            }
        }
        if (achieved)
        {
            var upgrade = Constants.Milestones[Constants.Milestones.Length - 1][index].Upgrade;
            if (upgrade.Type == UpgradeType.Income)
            {
                AddIncomeMultiplier(new BigNum(upgrade.Value));
            }
            else if (upgrade.Type == UpgradeType.Speed)
            {
                AddSpeedMultiplier(new BigNum(upgrade.Value));
            }
            AnimationManager.TriggerToast(BonusFeedItem.ALLNETWORKS, string.Empty, upgrade.Description());
            // The milestone effect plays on every resource view, not only on the resource that
            // triggered the check.
            foreach (var i in MainLoop.Instance.ResourceInteractionScripts)
            {
                i.TriggerMilestoneFX();
            }
        }
    }

    /// <summary>
    /// The result is global income × booster income, times superFollowers × SuperFollowerBonus when
    /// there are super followers. For example, 200 followers with a bonus of 0.05 add a factor of
    /// 10.
    /// </summary>
    public BigNum GetGlobalIncomeMultiplier()
    {
        //First we take account of boosters
        var result = GlobalIncomeMultiplier.Multiply(boosterIncomeMultiplier);

        // then the prestige multiplier;
        if (!superFollowers.IsSmallNumber() || (superFollowers.IsSmallNumber() && superFollowers.GetSmallNumber() > 0))
        {
            // This factor is applied only for a positive or large follower count, so zero
            // followers leave income unchanged instead of zeroing it.
            result = result.Multiply(superFollowers.Multiply(SuperFollowerBonus));
        }

        return result;
    }

    /// <summary>
    /// Unlike income, speed has no super follower factor.
    /// </summary>
    public BigNum GetGlobalSpeedMultiplier()
    {
        //First we take account of boosters
        return GlobalSpeedMultiplier.Multiply(boosterSpeedMultiplier);
    }

    /// <summary>
    /// A booster of the same type gets 3600 s more, capped at 10800 s. For example, 9000 s left
    /// becomes 12600 s, which is cut to 10800 s. Otherwise a new 3600 s booster is added with the
    /// given multiplier.
    /// </summary>
    public void AddGlobalBooster(float time, BoosterType type, float multiplier)
    {
        //See if there is one of the same type
        var existingOne = Boosters.Where(x => x.Type == type).FirstOrDefault();
        if (existingOne != null)
        {
            existingOne.AddTime(3600);
            if (existingOne.Time > 3 * 60 * 60)
            {
                existingOne.Time = 3 * 60 * 60;
            }
        }
        else
        {
            Boosters.Add(new Booster(3600, type, multiplier));
        }
    }

    /// <summary>
    /// Calls FinishCycle on every resource, which pushes each one that is partway through a cycle
    /// to a full bar so its next Step completes the cycle.
    /// </summary>
    private void PerformOneShot()
    {
        foreach (var r in resources)
        {
            r.FinishCycle();
        }
    }
}
