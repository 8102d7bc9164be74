/*
 * A timed modifier: BoosterType says what it raises, Value by how much, and Time is extended by
 * AddTime.
 */
using System;
using UnityEngine;
public class Booster
{
    public float Time;
    public BoosterType Type;
    public float Value;

    public Booster() { }

    public Booster(int time, BoosterType type, float value)
    {
        Time = time;
        Type = type;
        Value = value;
    }

    public void AddTime(float time)
    {
        Time += time;
    }
}

public enum BoosterType
{
    Hype,
    Speed,
    Income
}
