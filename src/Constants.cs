/*
 * Loads game balance data from JSON TextAssets in a Resources folder named "constants" into static
 * arrays read by the rest of the game. The static constructor runs Load before the first use of a
 * static field, and Load sends each asset by its name to a parser; assets with other names are
 * ignored. Resources, upgrades and milestones are parsed from arrays of objects with Newtonsoft's
 * JArray.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

//Some constants
public static class Constants
{
    public const float SuperFollowerBonus = 1.01f;
    //Resource specific values
    public static ResourceConstant[] ResourceConstants;

    //Hype multiplier
    public const float HypeMultiplier = 1.1f; //10%

    //Upgrades array - index is the same key as resource in the array 
    public static Upgrade[] Upgrades;
    public static Milestone[][] Milestones;
    public static Booster[][] Boosters;

    static Constants()
    {
        Load();
    }

    static void Load()
    {
        var assets = Resources.LoadAll<TextAsset>("constants");
        foreach (var a in assets)
        {
            switch (a.name)
            {
                case "resources":
                    LoadResourceConstants(a.text);
                    break;
                case "upgrades":
                    LoadUpgrades(a.text);
                    break;
                case "milestones":
                    LoadMileStones(a.text);
                    break;
                default:
                    break;
            }
        }
    }

    static void LoadResourceConstants(string asset)
    {
        JArray resources = JArray.Parse(asset);

        // Exactly six resource entries are read: fewer in the JSON throws at resources[i], and
        // extra entries are ignored.
        ResourceConstants = new ResourceConstant[6];
        for(var i=0; i<6; i++)
        {
            var resConst = new ResourceConstant
            {
                BaseValue = resources[i].Value<int>("baseValue"),
                Cost = resources[i].Value<int>("cost"),
                CostMultiplier = resources[i].Value<float>("costMultiplier"),
                Speed = resources[i].Value<float>("speed"),
            };

            Constants.ResourceConstants[i] = resConst;
        }
    }

    static void LoadUpgrades(string asset)
    {
        var upgrades = JArray.Parse(asset);
        Upgrades = new Upgrade[upgrades.Count];

        Upgrade upgrade;
        // Only the first upgrade's cost is absolute, and an empty array throws here at
        // upgrades[0]. Enum.Parse is case-sensitive and throws on an unknown type name.
        upgrade = new Upgrade
        {
            Index = 0,
            ResourceKey = upgrades[0].Value<string>("resourceKey"),
            Cost = new BigNum(upgrades[0].Value<float>("cost")),
            Target = upgrades[0].Value<int>("target"),
            Type = (UpgradeType)Enum.Parse(typeof(UpgradeType), upgrades[0].Value<string>("type")),
            Value = upgrades[0].Value<float>("value"),
        };

        Upgrades[0] = upgrade;
        BigNum prevCost = upgrade.Cost;
        for (var i=1; i<upgrades.Count; i++)
        {
            upgrade = new Upgrade
            {
                Index = i,
                ResourceKey = upgrades[i].Value<string>("resourceKey"),
                Cost = prevCost.Multiply(upgrades[i].Value<float>("cost")).RoundToEven(),
                Target = upgrades[i].Value<int>("target"),
                Type= (UpgradeType)Enum.Parse(typeof(UpgradeType), upgrades[i].Value<string>("type")),
                Value = upgrades[i].Value<float>("value"),
            };
            Upgrades[i] = upgrade;
            // The rounded cost is carried forward, so rounding compounds along the chain.
            prevCost = upgrade.Cost;
        }
    }

    static void LoadMileStones(string asset)
    {
        var milestones = JArray.Parse(asset);
        // The outer index is the resource index, and each inner array holds that resource's
        // milestones.
        Milestones = new Milestone[milestones.Count][];
        for(var res = 0; res < milestones.Count; res ++)
        {
            var mile = milestones[res].Value<JArray>();
            Milestones[res] = new Milestone[mile.Count];
            for(var j = 0; j < mile.Count; j ++ )
            {
                // Milestone upgrades set only Target, Type and Value, so Index, ResourceKey and
                // Cost keep their defaults.
                var upgrade = new Upgrade
                {
                    Target = mile[j].Value<int>("target"),
                    Type = (UpgradeType)Enum.Parse(typeof(UpgradeType), mile[j].Value<string>("type")),
                    Value = mile[j].Value<float>("value"),
                };

                Milestones[res][j] = new Milestone
                {
                    Count = mile[j].Value<int>("count"),
                    Upgrade = upgrade
                };
            }
        }
    }

    static void LoadBoosters(string asset)
    {
        var boosters = JArray.Parse(asset);
        Boosters = new Booster[boosters.Count][];
        for (var pType = 0; pType < boosters.Count; pType++)
        {
            var b = boosters[pType].Value<JArray>();
            Boosters[pType] = new Booster[b.Count];
            for (var i = 0; i < b.Count; i++)
            {
                Boosters[pType][i] = new Booster
                {
                    Time = b[i].Value<float>("time"),
                    Type = (BoosterType)Enum.Parse(typeof(BoosterType), b[i].Value<string>("type")),
                    Value = b[i].Value<float>("value"),
                };
            }
        }
    }
}
