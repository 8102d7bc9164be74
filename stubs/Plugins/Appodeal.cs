// Stand-in for the Appodeal ad SDK: no ad service, every initialised ad type is loaded at once and
// each ad shown answers through its listener on a later frame.
using System.Collections;
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isPrecache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        // Recorded settings; nothing reads them back.
        static string appKey;
        static bool hasConsent;
        static int loadedTypes;
        static bool locationCheckDisabled;
        static bool storageCheckDisabled;
        static int triggerOnLoadedOnPrecacheTypes;
        static bool muteVideos;
        static readonly List<string> disabledNetworks = new List<string>();
        static int resumeCount;

        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedVideoListener;
        static AppodealPlayer player;

        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            Appodeal.appKey = appKey;
            Appodeal.hasConsent = hasConsent;
            loadedTypes |= adTypes;
            Debug.Log("Appodeal: initialized ad types " + adTypes + ", consent " + hasConsent);
        }

        public static void disableLocationPermissionCheck()
        {
            locationCheckDisabled = true;
        }

        public static void disableWriteExternalStoragePermissionCheck()
        {
            storageCheckDisabled = true;
        }

        public static void setTriggerOnLoadedOnPrecache(int adTypes, bool onLoadedTriggerBoth)
        {
            if (onLoadedTriggerBoth)
            {
                triggerOnLoadedOnPrecacheTypes |= adTypes;
            }
            else
            {
                triggerOnLoadedOnPrecacheTypes &= ~adTypes;
            }
        }

        public static void muteVideosIfCallsMuted(bool value)
        {
            muteVideos = value;
        }

        public static void disableNetwork(string network)
        {
            disabledNetworks.Add(network);
        }

        public static void onResume()
        {
            resumeCount++;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        public static void cache(int adTypes)
        {
            loadedTypes |= adTypes;
        }

        public static bool isLoaded(int adTypes)
        {
            // Nothing here ever clears loadedTypes, so a type stays loaded after it is shown. In
            // the SDK, a shown ad has to be loaded again.
            return (loadedTypes & adTypes) != 0;
        }

        // A loaded ad here is always a full one, never a precached one.
        public static bool isPrecache(int adTypes)
        {
            return false;
        }

        public static bool canShow(int adTypes, string placement)
        {
            return isLoaded(adTypes);
        }

        public static KeyValuePair<string, double> getRewardParameters(string placement)
        {
            // The resume reward is a multiplier; the boosters grant one of their kind.
            if (placement == "ResumeRewardedAd")
            {
                return new KeyValuePair<string, double>("Multiplier", 2.0);
            }
            return new KeyValuePair<string, double>("Booster", 1.0);
        }

        public static bool show(int adTypes)
        {
            return show(adTypes, "default");
        }

        /// <summary>
        /// Starts the ad when it is loaded; the listener hears of it on a later frame, never here.
        /// </summary>
        public static bool show(int adTypes, string placement)
        {
            if ((adTypes != INTERSTITIAL && adTypes != REWARDED_VIDEO) || !isLoaded(adTypes))
            {
                return false;
            }

            Debug.Log("Appodeal: showing " + (adTypes == INTERSTITIAL ? "interstitial" : "rewarded video") + " at placement " + placement);
            // The runner is made again when it was destroyed, e.g. by a scene change.
            if (player == null)
            {
                var go = new GameObject("Appodeal");
                Object.DontDestroyOnLoad(go);
                player = go.AddComponent<AppodealPlayer>();
            }
            player.StartCoroutine(Play(adTypes, placement));
            return true;
        }

        static IEnumerator Play(int adType, string placement)
        {
            yield return null;

            if (adType == INTERSTITIAL)
            {
                if (interstitialListener != null)
                {
                    interstitialListener.onInterstitialShown();
                    interstitialListener.onInterstitialClosed();
                }
            }
            else if (rewardedVideoListener != null)
            {
                rewardedVideoListener.onRewardedVideoShown();
                // The name argument passed here is the placement, not the reward name that
                // getRewardParameters gives (Multiplier or Booster). The amount also comes from
                // that fixed table rather than from placement settings.
                rewardedVideoListener.onRewardedVideoFinished(getRewardParameters(placement).Value, placement);
                rewardedVideoListener.onRewardedVideoClosed(true);
            }
        }
    }

    // Runs the ads' coroutines on the hidden "Appodeal" object.
    class AppodealPlayer : MonoBehaviour
    {
    }
}
