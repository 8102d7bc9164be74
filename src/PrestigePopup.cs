/*
 * Each time the popup is shown, fills its texts with the current super-follower total and the
 * value of CalculateSuperFollowersGained. NumberFormatter splits each of these into a number and a
 * scale suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrestigePopup : MonoBehaviour
{
    public Text CurrentSuperFollowers;
    public Text CurrentSuperFollowersSuffix;

    public Text AccumulatedSuperFollowers;
    public Text AccumulatedSuperFollowersSuffix;

    // Use this for initialization
    void OnEnable()
    {
        // If the popup is enabled before MainLoop has a state, the texts keep their previous
        // values.
        if (MainLoop.Instance == null || MainLoop.Instance.State == null) return;
        BigNum totalSupers = MainLoop.Instance.State.TotalSuperFollowers;
        BigNum unclaimedSupers = MainLoop.Instance.State.CalculateSuperFollowersGained();

        CurrentSuperFollowers.text = NumberFormatter.GetDisplayFormat (totalSupers, true);
        CurrentSuperFollowersSuffix.text = NumberFormatter.GetDisplayPrefix (totalSupers);

        AccumulatedSuperFollowers.text = NumberFormatter.GetDisplayFormat (unclaimedSupers, true);
        AccumulatedSuperFollowersSuffix.text = NumberFormatter.GetDisplayPrefix (unclaimedSupers);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
