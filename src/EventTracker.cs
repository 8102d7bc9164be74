/*
 * Keeps one persistent component that counts launches and play time in PlayerPrefs and reacts when
 * the app is paused or resumed. On pause it adds the session's elapsed time to the stored total,
 * saves the live game state and resets the last-played reminders. On resume it loads the saved
 * state and advances its income by the time spent away. It then either saves the state back, or
 * starts a coroutine that may show the survey before raising OnAppResumed with formatted text. The
 * logging methods send analytics events that carry the days since the first recorded start.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class EventTracker : MonoBehaviour 
{
    /// <summary>
    /// Receives the income number text, its scale suffix, and the time away as
    /// hours:minutes:seconds.
    /// </summary>
    public delegate void ResumedAction(string income, string suffix, string offline);
    public static event ResumedAction OnAppResumed;

    private static EventTracker _instance;

    private const float minOfflineTime = 5 * 60; // Five minutes
    private const float delayNotifyAppResume = 0.2f;

    /// <summary>
    /// Holds Time.time at the last resume, and the pause branch subtracts it to get the seconds of
    /// the session just ended. It starts at zero, so the first session counts from app start.
    /// </summary>
    private float lastLoggedTime;

    public static EventTracker Instance
    {
        get { return _instance; }
    }

    public static bool IsShowingAds { get; set; }

    void Awake()
    {
        // A second copy destroys its own object, so the first one stays the only instance.
        if (_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        int appStarted = PlayerPrefs.GetInt("num_app_start", 0);
        PlayerPrefs.SetInt("num_app_start", ++appStarted);
    }

	void OnApplicationPause(bool pauseStatus) 
	{
        // The pause and resume caused by an ad are skipped entirely, so no time, state or
        // reminders are touched; the reward popup clears the flag.
        if (IsShowingAds)
        {
            return;
        }

        // Check if first app
        string firstStart = PlayerPrefs.GetString("first_app_start", string.Empty);
        // The first pause or resume ever seen records the start time and deletes any saved state
        // file.
        if (string.IsNullOrEmpty(firstStart))
        {
            Debug.Log("was first app start");
            if (ES2.Exists("state.txt")) ES2.Delete("state.txt");
            PlayerPrefs.SetString("first_app_start", DateTime.Now.ToString());
        }
        
		if (pauseStatus == true) 
		{
            float timePlayed = Time.time - lastLoggedTime;
            float playTime = PlayerPrefs.GetFloat("play_time", 0.0f);
            PlayerPrefs.SetFloat("play_time", playTime + timePlayed);

            // The resume branch later loads this saved state and measures time away from its
            // TimeStamp.
            GameState.Save(MainLoop.Instance.State);
            PushHelper.InitLastPlayed(DateTime.Now);
        }
        else 
    	{            
            lastLoggedTime = Time.time;
            LocalPushWrapperAndroid.CheckForNotifications();

            GameState state = GameState.Load ();
    		TimeSpan timeOffline = DateTime.Now.Subtract(state.TimeStamp);
            // Advances the loaded state by the whole time away; the returned value is the income
            // earned meanwhile.
            BigNum income = state.IncomeEngine.UnPauseStep ((float)timeOffline.TotalSeconds, 1);

            // Example: 6 minutes away is 360 seconds, above the 300-second threshold, so nonzero
            // income leads to the popup. Two minutes away does so only when the survey is due, and
            // zero income always skips it.
            if (timeOffline.TotalSeconds > minOfflineTime || Survey.ShouldShow(state, API.InstallDate))
            {
                if (income.NonZero())
                {
                    // Returning here leaves the advanced state unsaved; the popup's buttons load,
                    // advance and save it themselves.
                    StartCoroutine(NotifyAppResume(income, timeOffline, state));
                    return;
                }
            }

            // No need to notify, but must update state
            GameState.Save(state);
            // MainLoop may not exist yet on this resume, and then only the saved state is updated.
            if (MainLoop.Instance)
                MainLoop.Instance.SetState(state);
		}
	}

    private IEnumerator NotifyAppResume(BigNum income, TimeSpan offline, GameState state)
    {
        yield return new WaitForSeconds(delayNotifyAppResume);

        if (Survey.ShouldShow(state, API.InstallDate))
        {
            // The survey uses MainLoop's popup, so this polls every 0.1 seconds until MainLoop
            // exists, then waits until the popup reports it is done.
            while (MainLoop.Instance == null)
            {
                yield return new WaitForSeconds(0.1f);
            }
            var surveyPopup = MainLoop.Instance.SurveyPopup.Open();
            while (!surveyPopup.IsDone)
            {
                yield return new WaitForSeconds(delayNotifyAppResume);
            }
        }

        // Whole hours, then minutes and seconds: 26 hours offline displays as "26:00:00".
        string offlineText = string.Format ("{0:D2}:{1:D2}:{2:D2}", (int)offline.TotalHours, offline.Minutes, offline.Seconds);
        // Waits for at least one listener, such as the reward popup, so the event is not raised
        // into nothing.
        while (OnAppResumed == null)
        {
            yield return new WaitForSeconds(delayNotifyAppResume);
        }
        OnAppResumed.Invoke(NumberFormatter.GetDisplayFormat(income, true), NumberFormatter.GetDisplayPrefix(income), offlineText);
    }

    public float GetPlayTime()
    {
        return PlayerPrefs.GetFloat("play_time", 0.0f);
    }

    public DateTime GetFirstAppStartTime()
    {
        string firstStart = PlayerPrefs.GetString("first_app_start", string.Empty);
        if (string.IsNullOrEmpty(firstStart))
        {
            // Before any start is recorded, now is returned, which makes the days since first
            // start zero.
            return DateTime.Now;
        }
        return DateTime.Parse(firstStart);
    }

    public int GetNumAppStart()
    {
        // Reports 1 before Start has ever stored a count.
        return PlayerPrefs.GetInt("num_app_start", 1);
    }

    // GDPR event
    public void LogGDPRConsent(bool consent)
    {
        double firstAppStart = DateTime.Now.Subtract(GetFirstAppStartTime()).TotalDays;

        Fabric.Answers.Answers.LogCustom ("GDPR Consent", new Dictionary<string, object>{
            { "Consent", consent }, 
            { "Play time", PlayerPrefs.GetFloat("play_time", 0.0f) },
            { "First app start", firstAppStart }
        });
    }

    // Generic event
    public void LogGeneric(string eventName)
    {
        double firstAppStart = DateTime.Now.Subtract(GetFirstAppStartTime()).TotalDays;

        Fabric.Answers.Answers.LogCustom (eventName, new Dictionary<string, object>{
            { "First app start", firstAppStart }
        });
    }

    // Prestige event
    public void LogPrestige()
    {
        // Counts prestiges locally, so the first call stores and logs 1.
        int prestige_count = PlayerPrefs.GetInt("prestige_count") + 1;
        PlayerPrefs.SetInt("prestige_count", prestige_count);
        LogGeneric("Prestige_Nr" + prestige_count + "'" + MainLoop.Instance.State.TotalSuperFollowers + "'_Super_Followers.");
    }
}
