/*
 * Lets the player watch a rewarded video for a chosen booster. A selection method must run first
 * to set the placement name and booster type. OnEnable then sets the watch button's state, and
 * OnAdWatched triggers the boost, saves the game state and schedules booster notifications.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterRewardPopup : MonoBehaviour
{
    public BoosterType type;
	public Button WatchAdButton;

	private string placementName = string.Empty;

	public void OnHypeBoosterSelected()
	{
		placementName = AdManager.PlacementBoosterHype;
		type = BoosterType.Hype;
	}

	public void OnMultiplierBoosterSelected()
	{
		placementName = AdManager.PlacementBoosterMultiplier;
		type = BoosterType.Income;
	}

	public void OnTimerBoosterSelected()
	{
		placementName = AdManager.PlacementBoosterTimer;
		type = BoosterType.Speed;
	}

	public void OnEnable()
    {
       
		// When no ad is available the button is disabled, and the coroutine re-enables it once an
		// ad loads or after about five seconds, whichever comes first.
		if (!AdManager.Instance.IsRewardedVideoAvailable(placementName))
		{
			WatchAdButton.interactable = false;
            StartCoroutine(EnableAdbutton());
        }
		else
		{
			WatchAdButton.interactable = true;
		}

    }

	private System.Collections.IEnumerator EnableAdbutton()
	{
		float t = 5f;
		while (t > 0f && !AdManager.Instance.IsRewardedVideoAvailable(placementName))
		{
			t -= Time.deltaTime;
			yield return null;
		}
		WatchAdButton.interactable = true;
	}

	public void OnWatchAdClicked()
	{
		if (AdManager.Instance.IsRewardedVideoAvailable(placementName))
		{
			AdManager.Instance.ShowRewardedVideo(placementName, OnAdWatched);
			EventTracker.IsShowingAds = true;
		}
		else
		{
			// no rewarded ad available, grant the boost directly
			OnAdWatched();
		}
	}

	public void OnAdWatched()
	{
		EventTracker.IsShowingAds = false;
		MainLoop.Instance.TriggerBoost(type);

		GameState.Save(MainLoop.Instance.State);
		PushHelper.SetBoosterNotices(System.DateTime.Now, MainLoop.Instance.State.IncomeEngine.Boosters);
	}
}
