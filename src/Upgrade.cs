using System;
using System.Text;
using UnityEngine;

public class Upgrade
{
    public int Index;
    public string ResourceKey;
    public BigNum Cost;
    public int Target;
    public UpgradeType Type;
    public float Value;
    public bool IsAffordable;
    public Upgrade() { }
}
public static class UpgradeExtenstions
{
    public static string Description(this Upgrade u)
    {
        // The key is built from the lower-cased type name, as upgrade.<type>.description, and
        // Value is passed as the format argument.
        return TextResource.GetStringFormat("upgrade." + u.Type.ToString().ToLower() + ".description", u.Value);
    }

    public static string Title(this Upgrade u)
    {
        return TextResource.GetString(u.ResourceKey);
    }

    /// <summary>
    /// Returns the stored flag without recomputing it, so it is only as current as its last
    /// assignment.
    /// </summary>
    public static bool IsAffordable(this Upgrade u)
    {
        return u.IsAffordable;
    }
}

/// <summary>
/// What an upgrade or milestone raises. The data names these by their exact names, which are
/// parsed with Enum.Parse.
/// </summary>
public enum UpgradeType
{
    Income,
    Speed,
    Prestige,
    Hype,
    Boost,
    Milestone
}
