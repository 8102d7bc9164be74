/*
 * Holds one play-through's progress (six resources, the income engine, lifetime income and super
 * followers) and saves it with ES2 under separate tags in state.txt. A new state builds fresh
 * resources from Constants.ResourceConstants and hands them, together with the super follower
 * count, to a new IncomeEngine; Load does the same wiring on saved data. Prestige turns
 * accumulated income into super followers, adds this session's income to LifeTimeIncome, then
 * rebuilds the income state while keeping those two totals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameState
{
    const string STATE_LOCATION = "state.txt";

    public Resource[] Resources { get; private set; }
    public IncomeEngine IncomeEngine { get; private set; }
    public BigNum LifeTimeIncome { get; private set; }
    public BigNum TotalSuperFollowers { get; private set; }
    public DateTime TimeStamp { get; private set; }

    public GameState()
    {
        LifeTimeIncome = new BigNum(0);
        TotalSuperFollowers = new BigNum(0);
        // A new game gets DateTime.MaxValue, while Load restores the time the state was last
        // saved.
        TimeStamp = DateTime.MaxValue;
        // This must run after TotalSuperFollowers is set, because CreateNewIncomeState passes that
        // value to the engine.
        CreateNewIncomeState();
    }

    public GameState(DateTime timeStamp, Resource[] resources, IncomeEngine incomeEngine, BigNum lifeTimeIncome, BigNum totalSuperFollowers)
    {
        TimeStamp = timeStamp;
        Resources = resources;
        IncomeEngine = incomeEngine;
        LifeTimeIncome = lifeTimeIncome;
        TotalSuperFollowers = totalSuperFollowers;
    }

    void CreateNewIncomeState()
    {
        var resources = new Resource[6];
        var resCon = Constants.ResourceConstants[0];
        // Resource 0 differs from the others only in its second argument, which is 1 instead of 0.
        resources[0] = new Resource(0, 1, new BigNum(resCon.Cost), new BigNum(1), new BigNum(resCon.Speed), 0f, ResourceRunMode.Stopped, false, new List<Booster>());
        for (var i = 1; i < 6; i++)
        {
            resCon = Constants.ResourceConstants[i];
            resources[i] = new Resource(i, 0, new BigNum(resCon.Cost), new BigNum(1), new BigNum(resCon.Speed), 0f, ResourceRunMode.Stopped, false, new List<Booster>());
        }

        Resources = resources;

        IncomeEngine = new IncomeEngine(new BigNum(0), new BigNum(0), new BigNum(1), new BigNum(1), Constants.SuperFollowerBonus, new List<int>(), new List<Booster>());
        IncomeEngine.SetResources(resources);
        IncomeEngine.SetSuperFollowers(TotalSuperFollowers);
    }

    public BigNum CalculateSuperFollowersGained()
    {
        //TIMW TO CALCULATE SOME SUPER FOLLOWERS
        //We need Lifetime Total + Income This session to calculate super followers
        var totalFollowers = LifeTimeIncome.Add(IncomeEngine.TotalIncome);

        //you get one super folower for every 1 quadrillion followers
        var div = totalFollowers.Divide(new BigNum(1, 15)); //this is now super followers
        //and the square root of the number you get
        div = div.Sqrt();
        // For example, 4e15 total followers divides down to 4, the square root is 2, and times 150
        // gives 300, from which owned super followers are then subtracted.
        div = div.Multiply(150);
        //rounding temp
        if (div.IsSmallNumber())
        {
            // When IsSmallNumber holds, the value is rounded to a whole number with
            // Mathf.RoundToInt, which rounds halves to even.
            div = new BigNum(Mathf.RoundToInt(div.GetSmallNumber()));
        }
        //now we subtract the existing superfollowers
        // The result is the gain over what is already owned, not the total.
        return div.Subtract(TotalSuperFollowers);
    }

    //Calculates and adds the super followers
    public void Prestige()
    {
        Debug.Log("PRESTIGE");
        // The gain must be computed before LifeTimeIncome grows, or this session's income would be
        // counted twice.
        var followersGot = CalculateSuperFollowersGained();
        TotalSuperFollowers = TotalSuperFollowers.Add(followersGot);
        LifeTimeIncome = LifeTimeIncome.Add(IncomeEngine.TotalIncome);
        // This resets resources and the engine, and passes the new TotalSuperFollowers to the new
        // engine.
        CreateNewIncomeState();
    }

    #region Save/Load
    public static GameState Load()
    {
        // With no file, or with an exception while reading any tag, loading starts a brand-new
        // game.
        if (!ES2.Exists(STATE_LOCATION))
        {
            return new GameState();
        }
        else
        {
            try
            {
                var timeStamp = ES2.Load<DateTime>(STATE_LOCATION + "?tag=timeStamp");
                Debug.Log("found game state from " + timeStamp);
                var resources = ES2.LoadArray<Resource>(STATE_LOCATION + "?tag=resources");
                var incomeEngine = ES2.Load<IncomeEngine>(STATE_LOCATION + "?tag=incomeEngine");
                var lifeTimeIncome = ES2.Load<BigNum>(STATE_LOCATION + "?tag=lifeTimeIncome");
                var totalSuperFollowers = ES2.Load<BigNum>(STATE_LOCATION + "?tag=totalSuperFollowers");

                // A loaded engine needs its resources and super followers set again, just as a new
                // one does.
                incomeEngine.SetResources(resources);
                incomeEngine.SetSuperFollowers(totalSuperFollowers);

                return new GameState(timeStamp, resources, incomeEngine, lifeTimeIncome, totalSuperFollowers);
            }
            catch
            {
                return new GameState();
            }
        }
    }

    public static void Save(GameState state)
    {
        Debug.Log("state save");
        try
        {
            // The stored time stamp is the current time, not state.TimeStamp.
            ES2.Save(DateTime.Now, STATE_LOCATION + "?tag=timeStamp");
            ES2.Save(state.Resources, STATE_LOCATION + "?tag=resources");
            ES2.Save(state.IncomeEngine, STATE_LOCATION + "?tag=incomeEngine");
            ES2.Save(state.LifeTimeIncome, STATE_LOCATION + "?tag=lifeTimeIncome");
            ES2.Save(state.TotalSuperFollowers, STATE_LOCATION + "?tag=totalSuperFollowers");
        }
        catch
        {
            Debug.Log("ERROR SAVING STATE - REMOVED STATE");
            // If any save step throws, the whole file is deleted, so the next Load starts a new
            // game.
            ES2.Delete(STATE_LOCATION);
        }
    }
    #endregion
}
