using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Button))]
public class InterstitialTrigger : MonoBehaviour
{
	public int TriggerFrequency;			// trigger the interstitial every X times the object is used
	public string InterstitialPlacementName;// use this name to identify the interactions made by the player

	// Use this for initialization
	void Start ()
	{
		GetComponent<Button>().onClick.AddListener(OnInterstitialPlacementTriggered);
	}

	public void OnInterstitialPlacementTriggered()
	{
		// The counter starts at 1 and grows by one per click until it reaches TriggerFrequency.
		// With a frequency of 3, the third click shows the ad.
		int count = PlayerPrefs.GetInt("start_times_"+InterstitialPlacementName, 1);
		if (count >= TriggerFrequency)
		{
			// show the interstitial ad
			AdManager.Instance.ShowInterstitial(() =>
			{
				// reset the count once the control returns to the app
				PlayerPrefs.SetInt("start_times_"+InterstitialPlacementName, 1);
			});
		}
		else
		{
			// save for the next time
			PlayerPrefs.SetInt("start_times_"+InterstitialPlacementName, ++count);
		}
	}
}
