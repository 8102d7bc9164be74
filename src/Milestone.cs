/*
 * Pairs a Count with the Upgrade that Constants loads for it from milestone data.
 */
using UnityEngine;
public class Milestone
{
    public int Count;
    public Upgrade Upgrade;

    public Milestone() { }
}
