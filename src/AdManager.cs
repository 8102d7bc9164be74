/*
 * Wraps the Appodeal SDK as a scene-persistent singleton for interstitial and rewarded video ads.
 * Start may open the consent popup, then configures and initializes the SDK with the stored
 * consent flag and registers this object as the listener for both ad types. The show methods store
 * the caller's callback in a field, and the SDK listener methods invoke it when the interstitial
 * closes or the rewarded video finishes.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System.Collections;
using System;
using UnityEngine;

public class AdManager : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener
{
	private const string appKey = "YOUR_APPODEAL_APP_KEY";

	public static string PlacementResumeReward { get { return "ResumeRewardedAd"; } }
	public static string PlacementBoosterHype { get { return "RewardedBooster1"; } }
	public static string PlacementBoosterMultiplier { get { return "RewardedBooster2"; } }
	public static string PlacementBoosterTimer { get { return "RewardedBooster3"; } }

	public static AdManager Instance { get { return _instance; } }

	/// <summary>
	/// Each field holds only the latest caller's callback: a new show call replaces it, and it is
	/// not cleared after it runs.
	/// </summary>
	private Action callbackRewardedVideoFinished;
	private Action callbackInterstitialClosed;

	public UserConsent UserConsentPopup;

	static AdManager _instance;

	/// <summary>
	/// These are consent thresholds in seconds (600 is 10 minutes, 86400 is 1 day) plus a count of
	/// app starts, and ShouldShowConsent requires all three.
	/// </summary>
	private const float minPlayTimeForConsent =		600f;
	private const float minTimeSinceFirstAppStartForConsent = 86400f;
	private const int   minAppStartForConsent =		4;

	void Awake()
	{
		// A duplicate destroys its own GameObject, so the first instance stays the one that
		// Instance returns.
		if (_instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}

	void Start()
	{
		// A value of -1 means no answer has been stored yet, because UserConsent only writes 1 or
		// 0.
		int consentStatus = PlayerPrefs.GetInt("consent_gdpr", -1);
		if (consentStatus == -1 && ShouldShowConsent())
		{
			// The coroutine waits 0.5 seconds before asking, so the initialize call below runs
			// first and reads consent as unset.
			StartCoroutine(CollectConsent());
		}

		Appodeal.disableLocationPermissionCheck();
		Appodeal.disableWriteExternalStoragePermissionCheck();
		Appodeal.setTriggerOnLoadedOnPrecache(Appodeal.INTERSTITIAL, true);
		Appodeal.muteVideosIfCallsMuted(true);
		Appodeal.disableNetwork("yandex");
		
		// An unset consent defaults to 0 here, so the SDK is initialized without consent unless 1
		// has already been stored.
		consentStatus = PlayerPrefs.GetInt("consent_gdpr", 0);
		Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, consentStatus == 1);

		Appodeal.setInterstitialCallbacks(this);
		Appodeal.setRewardedVideoCallbacks(this);
	}

	/// <summary>
	/// Returns true only when all three usage thresholds from EventTracker are met, and each failed
	/// check returns false early.
	/// </summary>
	private bool ShouldShowConsent()
	{
		// should wait for at least 1 day after install
		if (DateTime.Now.Subtract(EventTracker.Instance.GetFirstAppStartTime()).TotalSeconds < minTimeSinceFirstAppStartForConsent)
		{
			return false;
		}

		// should stay in app for at least 10mins
		if (EventTracker.Instance.GetPlayTime() < minPlayTimeForConsent)
		{
			return false;
		}

		//should start the app at least 4 times
		if (EventTracker.Instance.GetNumAppStart() < minAppStartForConsent)
		{
			return false;
		}
		return true;
	}

	IEnumerator CollectConsent()
	{
		// wait for UI to load
		yield return new WaitForSeconds(0.5f);

		if (UserConsentPopup != null)
		{
			UserConsentPopup.AskForConsent();
			// Waits until UserConsent sets UserAnswered after either button; if no popup is
			// assigned, the coroutine simply ends.
			yield return new WaitUntil(() => UserConsentPopup.UserAnswered);
		}

		yield return null;
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
			Appodeal.onResume();
		}
	}

	#region Interstitial
	public bool IsInterstitialAvailable()
	{
		return Appodeal.isLoaded(Appodeal.INTERSTITIAL);
	}

	public void ShowInterstitial(System.Action closedCallback)
	{
		// A precache interstitial counts as unavailable here, so only a fully loaded ad is shown.
		if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) && !Appodeal.isPrecache(Appodeal.INTERSTITIAL))
		{
			// Every branch either stores closedCallback for onInterstitialClosed or calls it at
			// once, so the caller's continuation still runs.
			if (Appodeal.show(Appodeal.INTERSTITIAL))
			{
				callbackInterstitialClosed = closedCallback;
			}
			else
			{
				// the ad could not be shown, so just continue
				closedCallback();
			}
		}
		else
		{
			//the ad wasn't loaded, proceed to caching another one
			Appodeal.cache(Appodeal.INTERSTITIAL);

			// the ad wasn't loaded, so just continue
			closedCallback();
		}
	}

	public void onInterstitialLoaded(bool isPrecache) {}		// not implemented
	public void onInterstitialFailedToLoad() {}				// not implemented
	public void onInterstitialShown() {}					// not implemented

	/// <summary>
	/// Runs the callback stored by the last successful ShowInterstitial.
	/// </summary>
	public void onInterstitialClosed()
	{
		if (callbackInterstitialClosed != null)
		{
			callbackInterstitialClosed();
		}
	}

	public void onInterstitialClicked() {}					// not implemented
	#endregion

	#region Rewarded Video
	public bool IsRewardedVideoAvailable(string placementName)
	{
		return Appodeal.canShow(Appodeal.REWARDED_VIDEO, placementName);
	}

	/// <summary>
	/// When canShow is false, nothing happens and the callback is never called. BoosterRewardPopup
	/// checks availability first and grants the boost itself otherwise.
	/// </summary>
	public void ShowRewardedVideo(string placementName, System.Action finishedCallback)
	{
		if (Appodeal.canShow(Appodeal.REWARDED_VIDEO, placementName))
		{
			Appodeal.show(Appodeal.REWARDED_VIDEO, placementName);
			callbackRewardedVideoFinished = finishedCallback;
		}
	}

	//Rewarded ads multiplication
	public double GetRewardValue(string placementName)
	{
		// Returns the Value part of the reward parameters that the SDK reports for the placement.
		var data = Appodeal.getRewardParameters(placementName);
		return data.Value;
	}

	public void onRewardedVideoLoaded(bool isPrecache) { }	// not implemented
	public void onRewardedVideoFailedToLoad() { }			// not implemented
	public void onRewardedVideoShown() { }					// not implemented
	/// <summary>
	/// Closing the video without finishing it calls nothing, so the reward callback runs only from
	/// onRewardedVideoFinished.
	/// </summary>
	public void onRewardedVideoClosed(bool finished) { }	// not implemented
	public void onRewardedVideoFinished(double amount, string name)
	{
		if (callbackRewardedVideoFinished != null)
		{
			callbackRewardedVideoFinished();
		}
	}
	#endregion
}
