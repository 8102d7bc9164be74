/*
 * Shows the offline-earnings popup when EventTracker raises OnAppResumed, then applies the
 * player's choice. Continue loads the saved state, advances it by the time away passing 1 to
 * UnPauseStep, saves it and hands it to MainLoop. Watching an ad does the same passing 2, either
 * after the ad calls back or at once when no ad is available. IsShowingAds is set while the ad
 * plays, so EventTracker ignores the pause and resume it causes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using System;

public class ResumeRewardPopup : MonoBehaviour
{
    public AnimationManager AnimManager;
    public Text TimeOffline;
    public Text Earnings;
    public Text EarningsSuffix;
	public Button WatchAdButton;

    void Awake()
    {
        if (AnimManager == null)
        {
            AnimManager = GetComponentInParent<AnimationManager> ();
        }

        // Subscribing before the object is deactivated lets the inactive popup still receive the
        // event; OnDestroy removes the handler.
        EventTracker.OnAppResumed += OnAppResumed;
        this.GetComponent<AnimationElement> ().IsActive = false;
        this.GetComponent<AnimationElement> ().Setup ();
        this.gameObject.SetActive (false);
    }

    void OnDestroy()
    {
        EventTracker.OnAppResumed -= OnAppResumed;
    }

    public void OnAppResumed(string income, string suffix, string timeOffline)
    {
        // A resume event that arrives while the ad flag is set is consumed: the flag is cleared
        // and no popup shows.
        if (EventTracker.IsShowingAds)
        {
            EventTracker.IsShowingAds = false;
            return;
        }

        Earnings.text = income;
        EarningsSuffix.text = suffix;
        TimeOffline.text = timeOffline;
        AnimManager.OpenElement (GetComponent<AnimationElement>());

		if (!AdManager.Instance.IsRewardedVideoAvailable (AdManager.PlacementResumeReward)) {
			WatchAdButton.interactable = false;
			StartCoroutine (EnableAdbutton ());
		} else {
			WatchAdButton.interactable = true;
		}
    }

	private IEnumerator EnableAdbutton() {
		float t = 5.0f;
		// Counts down by frame time, so the button turns on after about 5 seconds even with no ad.
		// Tapping it then applies the ad reward directly.
		while (t > 0.0f && !AdManager.Instance.IsRewardedVideoAvailable (AdManager.PlacementResumeReward)) {
			t -= Time.deltaTime;
			yield return null;
		}
		WatchAdButton.interactable = true;
	}

    public void OnContinueClicked()
    {
        GameState state = GameState.Load ();
        TimeSpan timeOffline = DateTime.Now.Subtract(state.TimeStamp);
        state.IncomeEngine.UnPauseStep ((float)timeOffline.TotalSeconds, 1);
        GameState.Save(state);
        MainLoop.Instance.SetState (state);
    }

    public void OnWatchAdClicked()
    {
		if (AdManager.Instance.IsRewardedVideoAvailable (AdManager.PlacementResumeReward)) {
			AdManager.Instance.ShowRewardedVideo (AdManager.PlacementResumeReward, OnAdWatched);
			EventTracker.IsShowingAds = true;
		} else {
			OnAdWatched ();
		}
    }

    public void OnAdWatched()
    {
        // Clearing the flag first lets later real pauses be tracked again.
        EventTracker.IsShowingAds = false;
        float rewardMultiplier = Mathf.Max(1.0f, (float)(AdManager.Instance.GetRewardValue(AdManager.PlacementResumeReward)));
        GameState state = GameState.Load ();
        TimeSpan timeOffline = DateTime.Now.Subtract(state.TimeStamp);
        state.IncomeEngine.UnPauseStep ((float)timeOffline.TotalSeconds, 2);
        GameState.Save(state);
        MainLoop.Instance.SetState (state);
    }
}
